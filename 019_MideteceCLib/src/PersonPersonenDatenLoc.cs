/*
 * Holds localized person master data and addresses in six named tables, all loaded with the same
 * parameters. Only the two Loc tables are written back by Update, in one transaction. The metadata
 * set contains a list of all languages.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class PersonPersonenDatenLoc : eCDataLib, IDataLib
	{
		public PersonPersonenDatenLoc() { }

		/// <summary>
		/// The constants serve as both DataSet table names and data access object names, so
		/// renaming one affects loading, lookup and saving.
		/// </summary>
		public const string DataTableNamePersonPersonenDatenLocStammDaten = "PersonPersonenDatenLocStammDaten";
		public const string DataTableNamePersonPersonenDatenLocStammDatenAllLanguages = "PersonPersonenDatenLocStammDatenAllLanguages";
		public const string DataTableNamePersonPersonenDatenLocAdressen = "PersonPersonenDatenLocAdressen";
		public const string DataTableNamePersonPersonenDatenLocAdressenAllLanguages = "PersonPersonenDatenLocAdressenAllLanguages";
    public const string DataTableNamePersonPersonenDatenLocStammDatenLoc = "PersonPersonenDatenLocStammDatenLoc";
    public const string DataTableNamePersonPersonenDatenLocAdressenLoc = "PersonPersonenDatenLocAdressenLoc";

		#region MetaDaten

		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get
			{
				return _dsMeta;
			}
			set
			{
				_dsMeta = value;
			}
		}
		/// <summary>
		/// Replaces the metadata set with a new one holding the AlleSprachen table.
		/// </summary>
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DsMeta.Tables.Add(GetAlleSprachen("AlleSprachen"));
		}
		#endregion

		public DataTable DtPersonPersonenDatenLocStammDatenAllLanguages { get { return GetDataTable(DataTableNamePersonPersonenDatenLocStammDatenAllLanguages, false); } }
		public DataTable DtPersonPersonenDatenLocAdressenAllLanguagess { get { return GetDataTable(DataTableNamePersonPersonenDatenLocAdressenAllLanguages, false); } }

		#region Daten holen
		public void GetDaten(string[] param)
		{
			// DsDaten is emptied once, before the six loads, and each load then adds its table.
			DsDaten.Clear();

			addDsTable(DataTableNamePersonPersonenDatenLocStammDaten, param);
			addDsTable(DataTableNamePersonPersonenDatenLocStammDatenAllLanguages, param);
			addDsTable(DataTableNamePersonPersonenDatenLocAdressen, param);
			addDsTable(DataTableNamePersonPersonenDatenLocAdressenAllLanguages, param);
      addDsTable(DataTableNamePersonPersonenDatenLocStammDatenLoc, param);
      addDsTable(DataTableNamePersonPersonenDatenLocAdressenLoc, param);
		}

		/// <summary>
		/// Formats the person key as a single string parameter for the main overload.
		/// </summary>
		public void GetDaten(Guid pkPerson)
		{
			GetDaten(new string[] { pkPerson.ToString() });
		}
		#endregion

		#region Update
		public void Update()
		{
      // Only the two Loc tables are saved. The StammDaten, Adressen and AllLanguages tables loaded
      // by GetDaten are not written here.
      IDataAccessLayerBase.IDataAccessObject daoStammLoc = getDataAccessObject(DataTableNamePersonPersonenDatenLocStammDatenLoc, sp_Update: true);
      IDataAccessLayerBase.IDataAccessObject daoOrtLoc = getDataAccessObject(DataTableNamePersonPersonenDatenLocAdressenLoc, sp_Update: true);

		  try
			{
				BeginnTran();
        daoStammLoc.Update(DsDaten.Tables[DataTableNamePersonPersonenDatenLocStammDatenLoc]);
        daoOrtLoc.Update(DsDaten.Tables[DataTableNamePersonPersonenDatenLocAdressenLoc]);
				CommitTran();
			}
			catch (Exception)
			{
				RollBackTran();
				throw;
			}
		}
		#endregion
	}
}
