namespace Midetec.eCLib.SCM {
	using System;
	using System.Data;

	using IDataAccessLayerBase;

	using ValnoVio.eCInterfaces;
	using Midetec.Core;

	/// <summary>
	/// dataaccessobject SCMPortal für TD_SCMPortal
	/// </summary>
	/// <remarks>
	///	Created by MultiTierQuickStart on 07.09.2015
	/// </remarks>
	public class SCMPortal : eCDataLib, IDataLib {
		/// <summary>
		/// dataaccessobject SCMPortal für TD_SCMPortal
		/// </summary>
		public const string _SCMPortal								= "SCMPortal";

		#region private static fields

		/// <summary>
		/// Static, so every SCMPortal instance shares one cached meta DataSet.
		/// </summary>
		private static DataSet	_dsMeta;

		#endregion


		#region abstract methods overriden

		/// <summary>
		/// DataSet used for communication with informix database; defined for caching with static!
		/// </summary>
		protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
		/// <summary>
		/// Loads meta data used for communication with database; defined overriden for caching with static!
		/// </summary>
		/// <remarks>
		/// Meta data may be put in Singleton. Caching for performance increase. 
		/// </remarks>
		public override void GetMetaDaten() {
			// This class needs no lookup tables; the cached set stays empty.
			DataSet newDs = this.DsMeta = new DataSet();
		}

		#endregion

		public System.Data.DataTable DtSCMPortal { get { return DsDaten.Tables[_SCMPortal]; } }

		void IDataLib.GetDaten(string[] param) {
		}

		public void GetDaten(Guid fk_Person) {
		}


		public void Update() {
		}
		
		/// <summary>
		/// The flag goes through ToBitStr, as a bit string rather than "True"/"False". The rows
		/// land in a table named "SCMonitorZertifikate", which DtSCMPortal does not read.
		/// </summary>
		public void GetZertifikate(Guid pkPersonUi, bool nurUngueltige) {
			addDsTable("SCMonitorZertifikate", pkPersonUi.ToString(), nurUngueltige.ToBitStr());
		}
	}
}
