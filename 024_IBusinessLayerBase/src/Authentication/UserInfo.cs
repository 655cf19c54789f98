using System;

namespace IBusinessLayerBase.Authentication {
	/// <summary>
	/// Holds public available information about the logged in user.
	/// </summary>
	public struct UserInfo {
		/// <summary>
		/// Nullable: a default UserInfo has PkUser null, not Guid.Empty.
		/// </summary>
		public Guid? PkUser { get; set; }
		public string Nachname { get; set; }
		public string Vorname { get; set; }
		public string Name { get; set; }
	}
}
