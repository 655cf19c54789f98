/*
 * Loads and saves FMUToFlaeche rows per unit. It uses the same per-unit cache and history list as
 * FMUToAAFCategory, but returns early on a cache hit. On the first load it sets column defaults
 * and nullability on the fresh table before merging it into DsDaten. GetMetaDaten fills the static
 * meta set with four lookup tables, and GetDatenHist adds history rows there under a name the
 * caller chooses.
 */
#region NameSpaces
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces;
#endregion

namespace Midetec.eCLib
{
	public class FMUToFlaeche : eCDataLib, IDataLib
    {
        #region Felder
        // Units whose cached rows were loaded for a history date.
        private List<string> histUnits = new List<string>();
        #endregion

        #region Properties
        private static System.Data.DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
		{
			get { return _dsMeta ; }
			set	{_dsMeta = value;}
        }

        #endregion
        
        #region Public Sub New()
        public FMUToFlaeche()
		{
		}
        #endregion

        #region Public Methods

        public override void GetMetaDaten()
		{
			DsMeta = new System.Data.DataSet();
			DataSet dsMeta = DsMeta;
			try
			{
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("STKulturOptions");
                // new string[1] is a single null parameter.
                dsMeta.Tables.Add(dao.GetDaten(new string[1]));
                dsMeta.Tables.Add(GetHilfsDatenLeer("Kulturkategorie", eCDataLib.StDeletedRow.Show));
                dsMeta.Tables.Add(GetAlleKulturen(new object[]{"Kultur", true}));
                dsMeta.Tables.Add(GetAlleSorten("Sorte"));
            }
			catch(Exception ex)
			{
				throw ex;
			}
		}

        public void GetDaten(string fk_fmu)
        {
            GetDaten(new string[] { fk_fmu });
        }

        public void GetDaten(string fk_fmu, DateTime dtHistory)
        {
            // Any second element makes the call a history load.
            GetDaten(new string[] { fk_fmu, dtHistory.ToString() });
        }

        public void GetDatenHist(string fk_fmu, string tableName)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUToFlaecheHist");
            DataTable dt =  dao.GetDaten(new string[] { fk_fmu });
            dt.TableName = tableName;
            // Clearing first means a repeated call replaces the rows under that name.
            if (DsMeta.Tables.Contains(tableName))
                DsMeta.Tables[tableName].Clear();
            DsMeta.Merge(dt);
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUToFlaeche");
                DataRow[] rows = null;
                if (DsDaten.Tables.Contains("FMUToFlaeche"))
                {
                    // rows stays null only while DsDaten has no FMUToFlaeche table.
                    rows = DsDaten.Tables["FMUToFlaeche"].Select("FK_ForestManagementUnit = '" + param[0] + "'");  
                }

                if (rows != null)
                {
                    // With only a unit key, rows that are already cached are kept as they are and
                    // nothing is loaded, unless they came from a history load.
                    if (rows.Length > 0 && param.Length == 1 && !histUnits.Contains(param[0])) return;
                    // Otherwise pending changes to the cached rows are saved first, then the rows
                    // are replaced by a fresh load.
                    if (rows.Length > 0) UpdateRows(rows);
                }

                // The load comes before the removal, so a failing load leaves the cached rows in
                // place.
                ds.Tables.Add(dao.GetDaten(param));
                if (DsDaten.Tables.Contains("FMUToFlaeche"))
                {
                    // rows is non-null here because the table exists. Rows.Remove drops the rows
                    // without marking them deleted, which is why they were saved above.
                    foreach (DataRow dr in rows)
                    {
                        DsDaten.Tables["FMUToFlaeche"].Rows.Remove(dr);
                    }
                }
                else
                {
                    // This runs only on the first load, when DsDaten has no such table, so
                    // defaults and nullability are set on the loaded table once, before the merge.
                    // The TimeStamp default is read at that moment.
                    DataTable dt = ds.Tables[0];
                    dt.Columns["Del"].DefaultValue = 0;
                    dt.Columns["RowStateID"].DefaultValue = 0;
                    dt.Columns["TimeStamp"].DefaultValue = DateTime.Now;
                    dt.Columns["GesamtFlaeche"].DefaultValue = 0;
                    dt.Columns["Flaeche1"].DefaultValue = 0;
                    dt.Columns["Flaeche2"].DefaultValue = 0;
                    dt.Columns["Flaeche3"].DefaultValue = 0;
                    dt.Columns["FK_Sorte"].AllowDBNull = true;
                    dt.Columns["SortenName"].AllowDBNull = true;
                    dt.Columns["CodeSorte"].AllowDBNull = true;
                    dt.Columns["Anmerkung"].AllowDBNull = true;
                }
                DsDaten.Merge(ds);
                // As in FMUToAAFCategory, the unit is listed only when this call was a history
                // load.
                histUnits.Remove(param[0]);
                if (param.Length > 1) histUnits.Add(param[0]);
                // A cache hit returns earlier and skips this merge.
                DsDaten.Merge(DsMetaDaten);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUToFlaeche", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["FMUToFlaeche"]);
                CommitTran();
            }
            catch(Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Saves the cached rows of one unit in their own transaction before a reload replaces
        /// them.
        /// </summary>
        private void UpdateRows(DataRow[] dr)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUToFlaeche", true);
            try
            {
                BeginnTran();
                dao.Update(dr);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        #endregion
    }
}
