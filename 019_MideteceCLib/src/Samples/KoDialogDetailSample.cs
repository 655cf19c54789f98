namespace Midetec.eCLib.Samples {
	using System;
	using System.Data;

	using IDataAccessLayerBase;

	using ValnoVio.eCInterfaces;
	using Midetec.Core;

	/// <summary>
	/// dataaccessobject KoDialogDetailSample für TD_KoDialogDetailSample
	/// </summary>
	/// <remarks>
	///	Created by MultiTierQuickStart on 06.12.2013
	/// </remarks>
	public class KoDialogDetailSample : SampleDescription {
		/// <summary>
		/// dataaccessobject KoDialogDetailSample für TD_KoDialogDetailSample
		/// </summary>
		public const string _KoDialogDetailSample = "KoDialogDetailSample";
		public const string _Dialog = "Dialog";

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

		public System.Data.DataTable DtKoDialogDetailSample { get { return DsDaten.Tables[_KoDialogDetailSample]; } }


		/// <summary>
		/// First loads the description texts for "DialogDescr" in the given language, then the
		/// dialog rows for one product.
		/// </summary>
		public DataTable GetDatenDetail(Guid fk_Product, string sprache) {
			// The base GetDaten loads each form/item only once per instance, and adds a fallback
			// text when the language has none.
			GetDaten(_KoDialogDetailSample, "DialogDescr", sprache);

			// Gives "KoDialogDetailSample_Dialog", used both as the data access object name and as
			// the table name.
			string tableName = BuildTableName(_KoDialogDetailSample, _Dialog);

			var dt = addDsTable(tableName, fk_Product.ToString());
			return dt;
		}


		public void Update() {
			string tableName = BuildTableName(_KoDialogDetailSample, _Dialog);
			var dao = getDataAccessObject(_KoDialogDetailSample, true);
			try {
				BeginnTran();

				// Saves only the table named "KoDialogDetailSample_Dialog". The description texts are
				// saved by the base class Update.
				dao.Update(DsDaten.Tables[tableName]);

				CommitTran();
			} catch {
				RollBackTran();
				throw;
			}
		}
	}
}
