namespace Midetec.eCLib.Samples {
	using System.Data;

	using IDataAccessLayerBase;

	using ValnoVio.eCInterfaces;
	using Midetec.Core;

	/// <summary>
	/// dataaccessobject KoDialogSample für TD_KoDialogSample
	/// </summary>
	/// <remarks>
	///	Created by MultiTierQuickStart on 06.12.2013
	/// </remarks>
	public class KoDialogSample : SampleDescription {
		/// <summary>
		/// dataaccessobject KoDialogSample für TD_KoDialogSample
		/// </summary>
		public const string _KoDialogSample							= "KoDialogSample";
		public const string _Dialog = "Dialog";
		#region private static fields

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
			DataSet newDs = this.DsMeta = new DataSet();
		}

		#endregion

		/// <summary>
		/// Built the same way as in GetDaten, so it finds "KoDialogSample_Dialog".
		/// </summary>
		public System.Data.DataTable DtKoDialogSample { get { return DsDaten.Tables[BuildTableName(_KoDialogSample, _Dialog)]; } }


		/// <summary>
		/// Loads the "DialogDescr" texts in the given language, then the dialog rows.
		/// </summary>
		public DataTable GetDaten(string sprache) {
			GetDaten(_KoDialogSample, "DialogDescr", sprache);

			string tableName = BuildTableName(_KoDialogSample, _Dialog);

			// No parameters are passed, so the table name alone selects the query.
			var dt= addDsTable(tableName);
			return dt;
		}
	}
}
