/*
 * Loads and saves the catch data of one fishery for one year. GetDatenDetail first writes a helper
 * row for the fishery and year, then fills the gear-type, species, summary and detail tables. An
 * empty detail table is filled from the suggestion query instead. Update collects the catch keys
 * touched in the detail and gear-type tables and adds gear-type rows for new detail rows. It then
 * writes both tables and one history row per collected key inside a single transaction. PkFishery,
 * Year and FkFisheryAssessment carry the context across these calls.
 */
using System;
using BusinessLayerBase;
using Midetec.eCLib;
using IDataAccessLayerBase;
using System.Collections.Generic;
using Midetec.Core;
using Midetec.Core.Data;
using System.Linq;
using System.Data;
namespace Midetec.eCLib
{

	public class FisheryCatchData : eCDataLib
    {
        #region constants
        public const string DataTableNameDetail = "FisheryCatchData";
        public const string DataTableNameDetailGearType = "FisheryCatchDataGearType";
        public const string DataTableNameSummary = "FisheryCatchDataSummary";
        public const string DataTableNameHilEinheitFaktorCmb = "EinheitFaktorCmb";
        public const string DataTableNameDenormAllGearTypes = "FisheryCatchDataDenormGearType";
        #endregion constants

        #region constructor
        /// <summary>
        /// fkFisheryAssessment defaults to Guid.Empty and is copied into every history row that
        /// Update writes.
        /// </summary>
        public FisheryCatchData(Guid pkFishery, Guid fkFisheryAssessment = default(Guid))
		{
            PkFishery = pkFishery;
            FkFisheryAssessment = fkFisheryAssessment;
		}
        #endregion constructor
        #region properties
        public int Year { get; set; }

        public Guid PkFishery { get; private set; }

        public Guid FkFisheryAssessment { get; private set; }

        #endregion properties

        #region private members
        /// <summary>
        /// Static, so one lookup DataSet is shared by every instance of this class.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
        }
        #endregion members

        #region methods

        /// <summary>
        /// Nachschlagewerte
        /// </summary>
        public override void GetMetaDaten()
		{
			// Each call replaces the shared metadata with a new DataSet that holds one lookup
			// table, read in the current Sprache.
			DataSet ds = DsMeta = new DataSet();

			var dao = getDataAccessObject(DataTableNameHilEinheitFaktorCmb);
			dao.Sprache = Sprache;
			ds.Tables.Add(dao.GetDaten(new string[] { "2" }));
		}

        /// <summary>
        /// Load Catch Data detail
        /// </summary>
        /// <param name="year"></param>
        public void GetDatenDetail(int year)
        {
            // Year is stored first, because the fills below and the column defaults at the end use
            // it.
            Year = year;
            // Writes the helper row in its own committed transaction, before the fills below that
            // take the same fishery and year.
            DenormCatchMasterData(PkFishery, Year);
            FillDaten(DataTableNameDenormAllGearTypes, new string[] { PkFishery.ToString(), Year.ToString() });

            FillDaten("FisheryCatchDataDenormSpecies", new string[] { PkFishery.ToString(), Year.ToString() });

            // create extra table just to display the sum of all catchdata for this fishery
            base.FillDaten(DataTableNameDetailGearType, new string[] { PkFishery.ToString(), Year.ToString() });
            FillDaten(DataTableNameSummary, new string[] { PkFishery.ToString(), Year.ToString() });
            base.FillDaten(DataTableNameDetail, new string[] { PkFishery.ToString(), Year.ToString() });
            if(Daten.Tables[DataTableNameDetail].Rows.Count ==0)
            {
                // if no data available, create based on last year.
                base.FillDaten("FisheryCatchDataSuggestion", new string[] { PkFishery.ToString(), Year.ToString() }, default(SearchMethod), DataTableNameDetail);
                SetAdd(Daten.Tables[DataTableNameDetail]);
            }

			// Rows the user adds later get this year and fishery as default values.
			Daten.Tables[DataTableNameDetail].Columns["Year"].DefaultValue = Year;
            Daten.Tables[DataTableNameDetail].Columns["FK_Fishery"].DefaultValue = PkFishery;
        }

    
		/// <summary>
		/// Speicherung der neuen Daten
		/// </summary>
		public void Update()
		{
            // retrieves fisherycatchdata ids of records that were changed
            List<Guid> liPkFisheryCatchDataId = GetCatchDataChangesList();
			
			IDataAccessObject daFisheryCatchDataDetail = getDataAccessObject(DataTableNameDetail, true);
            IDataAccessObject daFisheryCatchDataGearType = getDataAccessObject(DataTableNameDetailGearType, true);
			IDataAccessObject daFisheryCatchDataHistory = getDataAccessObject("FisheryCatchDataHistoryWrite", true);

			BeginnTran();
			try
			{
                AddMissingCatchData();

				// The detail table is written before the gear-type table, and both are written
				// after the missing gear-type rows were added.
				daFisheryCatchDataDetail.Update(Daten.Tables[DataTableNameDetail]);
                daFisheryCatchDataGearType.Update(Daten.Tables[DataTableNameDetailGearType]);
				if (liPkFisheryCatchDataId.Count > 0)
				{

					DataTable dtFisheryCatchDataHistory = new DataTable("FisheryCatchDataHistoryWrite");
					dtFisheryCatchDataHistory.Columns.Add("PK_FisheryCatchData", typeof(Guid));
                    dtFisheryCatchDataHistory.Columns.Add("TimestampForUpdate", typeof(DateTime));
                    dtFisheryCatchDataHistory.Columns.Add("FK_FisheryAssessment", typeof(Guid));
					// One timestamp is shared by every history row of this save.
					DateTime timestampNow = DateTime.Now;
                    foreach (Guid catchDataId in liPkFisheryCatchDataId)
                    {
                        DataRow dr = dtFisheryCatchDataHistory.NewRow();
						dr.SetFieldI("PK_FisheryCatchData", catchDataId, false);
						dr.SetFieldI("TimestampForUpdate", timestampNow, false);
                        dr.SetFieldI("FK_FisheryAssessment", FkFisheryAssessment, false);
						dtFisheryCatchDataHistory.Rows.Add(dr);
					}
					// AcceptChanges turns the new rows from Added to Unchanged, so the state they
					// are written with comes from SetMod and not from Rows.Add.
					dtFisheryCatchDataHistory.AcceptChanges();
					SetMod(dtFisheryCatchDataHistory);
					daFisheryCatchDataHistory.Update(dtFisheryCatchDataHistory);
				}

				CommitTran();
			}
			catch (Exception ex)
			{
				RollBackTran();
				throw ex;
			}
        }

        /// <summary>
        /// Checks for catch entries which are not existing for a specific gear type (it can happen that gear types are added afterwards)
        /// </summary>
        private void AddMissingCatchData()
        {
            // Only rows in state Added are considered. A detail row that already has any gear-type
            // row is skipped.
            foreach (DataRow row in Daten.Tables[DataTableNameDetail].Rows) 
            {
                if(row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
				if(row.RowState != DataRowState.Added)
                {
                    continue;
                }

                // created based on species key (or DataRowState.Deleted check)
                Guid catchKey = row.FieldI<Guid>("PK_FisheryCatchData");

                DataTable tblCatchDataDenormGearType = Daten.Tables[DataTableNameDetailGearType];
                DataRow[] entries = tblCatchDataDenormGearType.Select(string.Format("FK_FisheryCatchData='{0}'", catchKey.ToString()));
                if (entries.Any())
                {
                    // it's existing
                    continue;
                }

                // user just added the entry in the overview table, get the required information from denorm table
                DataTable tblDenormGearTypeRow = Daten.Tables[DataTableNameDenormAllGearTypes];
                
                // Adds one child row for each row of the all-gear-types denorm table. Example: a
                // new detail row with no children and three gear types gets three rows, each with
                // a new comb GUID and Del false.
                foreach (DataRow grow in tblDenormGearTypeRow.Rows)
                {
                    int gearType = grow.FieldI<int>("FK_FisheryGearType");

                    // add subrow
                    DataRow newRow = tblCatchDataDenormGearType.NewRow();
                    newRow.SetFieldI("PK_FisheryCatchDataGearType", GuidEx.NewCombGuid(), false);

                    newRow.SetFieldI("FK_FisheryCatchData", catchKey, false);
                    newRow.SetFieldI("FK_GearType", gearType, false);
                    newRow.SetFieldI("Del", false, false);

                    tblCatchDataDenormGearType.Rows.Add(newRow);
                }
            }
        }

		private List<Guid> GetCatchDataChangesList()
		{
            List<Guid> liPkFisheryCatchData = new List<Guid>();




            CheckChanges(ref liPkFisheryCatchData, DataTableNameDetail);
            CheckChanges(ref liPkFisheryCatchData, DataTableNameDetailGearType);

            return liPkFisheryCatchData;
		}

		/// <summary>
		/// Adds each distinct catch key changed in one table to the shared list, in the order first
		/// seen. An unchanged table gives null from GetChanges and adds nothing.
		/// </summary>
		private void CheckChanges(ref List<Guid> liPkFisheryCatchData, string tableName)
		{

			DataTable dtChanges = DsDaten.Tables[tableName];
            string fk_FisheryCatchDataIdColumnName;

            // The detail table holds the key as PK_FisheryCatchData and the gear-type table as
            // FK_FisheryCatchData, so both tables give the same catch key.
            if (dtChanges.Columns.Contains("PK_FisheryCatchData"))
                fk_FisheryCatchDataIdColumnName = "PK_FisheryCatchData";
            else
                fk_FisheryCatchDataIdColumnName = "FK_FisheryCatchData";

            dtChanges = dtChanges.GetChanges();

			if (dtChanges != null)
			{
				foreach (DataRow drChanges in dtChanges.Rows)
				{
					if (drChanges.RowState == DataRowState.Deleted)
					{
                        // The current values of a deleted row cannot be read, so the key comes
                        // from its Original version.
                        Guid key = new Guid(drChanges[fk_FisheryCatchDataIdColumnName, DataRowVersion.Original].ToString());
                        if (!liPkFisheryCatchData.Contains(key))
                            liPkFisheryCatchData.Add(key);
                    }
					else if (drChanges.RowState == DataRowState.Added)
					{
                        Guid key = new Guid(drChanges[fk_FisheryCatchDataIdColumnName].ToString());
                        if (!liPkFisheryCatchData.Contains(key))
                            liPkFisheryCatchData.Add(key);
                    }
					else
					{
						var changedColumns = drChanges.GetChangedColumns().ToList();
						// A modified row counts only when GetChangedColumns reports at least one
						// column. Example: an edited detail row with key K and two added gear-type
						// rows of K still give K once.
						if (changedColumns.Count > 0)
						{

                            Guid pk_fisheryDenormGearType = drChanges.FieldI<Guid>(fk_FisheryCatchDataIdColumnName);

                            if (!liPkFisheryCatchData.Contains(pk_fisheryDenormGearType))
                                liPkFisheryCatchData.Add(pk_fisheryDenormGearType);
						}

					}


				}
			}


        }

        /// <summary>
        /// Gets the most current year with catch data
        /// </summary>
        /// <returns>Catch Data year</returns>
        public int GetYearSuggestion()
        {

            // Returns the highest Year among the loaded rows, or 0 when there are none; a missing
            // Year counts as 0.
            string dataTableName = "FisheryCatchDataYearSuggestion";
            FillDaten(dataTableName, new string[] { PkFishery.ToString() });
            int year = 0;
            foreach (DataRow r in Daten.Tables[dataTableName].Rows)
            {
                if (r.FieldI<int>("Year", 0) > year)
                    year = r.FieldI<int>("Year", 0);
            }
            return year;
        }

		/// <summary>
		/// Creates and sets the denorm data (helper row) for a specific fishery and year
		/// </summary>
		/// <param name="fkFishery"></param>
		/// <param name="year"></param>
		public void DenormCatchMasterData(Guid fkFishery, int year)
		{

			// Builds a table named FisheryCatchDataDenorm from two column parameters, the fishery
			// key and the year. SetMod is applied before it is written in its own transaction. A
			// failure rolls back and rethrows, which stops GetDatenDetail before any fill.
			string dataTableName = "FisheryCatchDataDenorm";
			List<Midetec.Core.Data.DataTableExtensions.DataTableCreateColumnParam> columns = new List<Midetec.Core.Data.DataTableExtensions.DataTableCreateColumnParam>();
			columns.Add(new Midetec.Core.Data.DataTableExtensions.DataTableCreateColumnParam() { ColumnName = "PK_Fishery", DataType = typeof(Guid), Value = fkFishery });
			columns.Add(new Midetec.Core.Data.DataTableExtensions.DataTableCreateColumnParam() { ColumnName = "Year", DataType = typeof(int), Value = year });
			DataTable tblDenombExtraData = Midetec.Core.Data.DataTableExtensions.CreateTableWithValues(dataTableName, columns);

			SetMod(tblDenombExtraData);

			IDataAccessObject daCatchDenormTemp =
				getDataAccessObject(dataTableName, true);

			try
			{

				BeginnTran();

				daCatchDenormTemp.Update(tblDenombExtraData);

				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}
    #endregion methods
    }
}
