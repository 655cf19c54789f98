/*
 * Static conversion helpers that pass Guid and int conversions straight to Midetec.Core.ConvertEx,
 * with no added checks, so its results and failures come through unchanged.
 */
using System;

namespace IBusinessLayerBase.Werkzeuge {
	#region class Werkzeuge

	/// <summary>
	/// Übersetzer Guid, String etc.
	/// </summary>
	public class Werkzeuge {

		/// <summary>
		/// Instance forwarders to the static StrToGuid and ToGuid, for callers that hold a
		/// Werkzeuge object.
		/// </summary>
		public Guid strToGuid(string s) { return StrToGuid(s); }
		public Guid toGuid(object o) { return ToGuid(o); }

        public static string GuidToStr(Guid g)
        {
            return Midetec.Core.ConvertEx.ToString(g);
        }

        public static Guid StrToGuid(string s)
        {
            return Midetec.Core.ConvertEx.GuidFromString(s);
        }

		public static Guid ToGuid(object o)
        {
            return Midetec.Core.ConvertEx.GuidFromValue(o);
		}

        public static int ToInt32(object o)
        {
            return Midetec.Core.ConvertEx.ToInt32(o);
        }
	}
	#endregion
}
