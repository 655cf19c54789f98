namespace Midetec.eCLib.Samples {
	using System.Data;

	using IDataAccessLayerBase;

	using ValnoVio.eCInterfaces;
	using Midetec.Core;

	/// <summary>
	/// dataaccessobject KoListTemplateSample für TD_KoListTemplateSample
	/// </summary>
	/// <remarks>
	///	Created by MultiTierQuickStart on 06.12.2013
	/// </remarks>
	public class KoListTemplateSample : SampleDescription {
		/// <summary>
		/// dataaccessobject KoListTemplateSample für TD_KoListTemplateSample
		/// </summary>
		public const string _KoListTemplateSample							= "KoListTemplateSample";
		/// <summary>
		/// Item name that forms the table name "KoListTemplateSample_BusinessCards".
		/// </summary>
		public const string _BusinessCards = "BusinessCards";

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
		/// Reads the plain name "KoListTemplateSample"; GetDatenBusinessCards stores its rows under
		/// "KoListTemplateSample_BusinessCards".
		/// </summary>
		public System.Data.DataTable DtKoListTemplateSample { get { return DsDaten.Tables[_KoListTemplateSample]; } }

		/// <summary>
		/// Loads the "BusinessCardsDescr" texts in the given language, then the business card rows,
		/// with no parameters.
		/// </summary>
		public DataTable GetDatenBusinessCards( string sprache) {
			GetDaten(_KoListTemplateSample, "BusinessCardsDescr", sprache);

			string tableName = BuildTableName(_KoListTemplateSample, _BusinessCards);

			var newDt = addDsTable(tableName);
			return newDt;
		}
	}
}
