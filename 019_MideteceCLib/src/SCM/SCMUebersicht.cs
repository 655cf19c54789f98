namespace Midetec.eCLib.SCM {
	using System;
	using System.Data;
	using System.Linq;

	using IDataAccessLayerBase;

	using ValnoVio.eCInterfaces;

	using Midetec.Core;

	/// <summary>
	/// DAO KoCommonSCM
	/// </summary>
	public class SCMUebersicht : eCDataLib, IDataLib {
		#region DAO
		#region constants
		/// <summary>
		///  DAO: SCMUebersicht
		/// </summary>
		public const string _SCMUebersicht = "SCMUebersicht";
		#endregion
		#endregion

		#region private static fields

		private static DataSet _dsMeta;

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
			DataSet newDs = this.DsMeta = new DataSet();
		}

		#endregion
		#region DataTable-property
		/// <summary>
		/// DateTable für Tabelle "KoCommonSCM" (DAO: SCMUebersicht)
		/// </summary>
		public DataTable DtSCMUebersicht { get { return DsDaten.Tables[_SCMUebersicht]; } }
		#endregion


		void IDataLib.GetDaten(string[] param) {
		}

		/// <summary>
		/// A null isSupplyChain sends a null filter; otherwise it sends "1" or "0". integrityStatus
		/// goes as "True" or "False" from bool.ToString.
		/// </summary>
		public DataTable GetDaten(Guid PK_Person, bool? isSupplyChain = null, bool integrityStatus = false) {
			string nurScm = null;
			if (isSupplyChain.HasValue) nurScm = isSupplyChain.Value ? "1" : "0";
			DataTable dt = addDsTable(_SCMUebersicht, PK_Person.ToString(), nurScm, integrityStatus.ToString() );
			return dt;
		}

		/// <summary>
		/// Creates the monitoring entries whose rows have AllowCreate = 1, AutoCreate = 1 and
		/// Created = 0. allow tells whether more entries can still be added.
		/// </summary>
		public void AutoCreate(Guid pk_Person, bool isSupplyChain, bool isMonitoringList, out bool allow) {
			allow = true;
			var hinzuefuegenRepo = new SCMHinzufuegen();
			// With both flags false nothing is created and allow becomes false.
			if (isSupplyChain | isMonitoringList) {
				// The table of possibilities is disposed when this block ends.
				using (var dtméglichkeiten = hinzuefuegenRepo.allowAddCertMonitorUser(pk_Person, isSupplyChain)) {

					var autoCretatable = dtméglichkeiten.Select("AllowCreate = 1 and AutoCreate = 1 and Created = 0");
					for (int i = 0; i < autoCretatable.Length; i++) {
						hinzuefuegenRepo.AuoCreateCertMonitorUser(Midetec.Core.GuidEx.NewCombGuid(), pk_Person, isSupplyChain, (Guid)autoCretatable[i]["PK_CertMonitor"]);
						// Lowers only the in-memory count of open slots, so the check below sees
						// the entries just created. Example: a limited row with offen 1 drops to 0
						// and no longer counts.
						if((bool)autoCretatable[i]["IsLimited"])
							autoCretatable[i]["offen"] = (int)autoCretatable[i]["offen"] -1;  
					}
					// allow is true if at least one row is unlimited or still has open slots.
					allow = dtméglichkeiten.Select("IsLimited = 0 or offen > 0").Length > 0;
				} 

			} else allow = false;
		}

		public DataTable LoadAndAutoCreateSCM(Guid pk_Person, bool isSupplyChain, bool isMonitoringList, out bool allow, bool integrityStatus = false) {
			// Runs the creation first, so the reload below already contains the new entries.
			AutoCreate(pk_Person, isSupplyChain, isMonitoringList, out allow);
			return GetDaten(pk_Person, isSupplyChain, integrityStatus);
			
		}

		public void Update() {
			var daoSCSettings = getDataAccessObject(_SCMUebersicht, true);
			try {
				// The save is one transaction: on any error it rolls back and rethrows the
				// original exception.
				BeginnTran();

				daoSCSettings.Update(DtSCMUebersicht);

				CommitTran();
			} catch {
				RollBackTran();
				throw;
			}
		}
	}
}
