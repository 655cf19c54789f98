/*
 * Loads and saves FMUToAAFCategory rows per unit, caching each unit's rows in one shared DsDaten
 * table and noting which units were last loaded for a history date. GetDaten chooses between the
 * cache and a reload. Before replacing cached rows it saves their pending changes through
 * UpdateRows, in a transaction of its own. GetDatenHist puts history rows into the static meta set
 * under a table name the caller picks, and Update saves the whole table.
 */
#region NameSpaces
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces;
#endregion

namespace Midetec.eCLib
{
	public class FMUToAAFCategory : eCDataLib, IDataLib
    {
        #region Felder
        // Units whose cached rows were loaded for a history date.
        private List<string> histUnits = new List<string>();
        #endregion

        #region Properties
        /// <summary>
        /// Static, so one backing meta set serves every instance of this class, including the
        /// tables GetDatenHist adds.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
		{
			get { return _dsMeta ; }
			set	{_dsMeta = value;}
        }

        #endregion
        
        #region Public Sub New()
        public FMUToAAFCategory()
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
                // new string[1] passes one null parameter.
                dsMeta.Tables.Add(dao.GetDaten(new string[1]));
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
            // The second element marks a history load in GetDaten(string[]); the date is passed as
            // text formatted in the current culture.
            GetDaten(new string[] { fk_fmu, dtHistory.ToString()});
        }

        public void GetDatenHist(string fk_fmu, string tableName)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUToAAFCategoryHist");
            DataTable dt = dao.GetDaten(new string[] { fk_fmu });
            dt.TableName = tableName;
            // Rows already under that name are cleared first, so a repeated call replaces them
            // instead of adding to them.
            if (DsMeta.Tables.Contains(tableName))
                DsMeta.Tables[tableName].Clear();
            DsMeta.Merge(dt);
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUToAAFCategory");
                DataRow[] rows = null;
                if (DsDaten.Tables.Contains("FMUToAAFCategory"))
                {
                    // Finds the cached rows of the requested unit; rows stays null when the table
                    // was never loaded.
                    rows = DsDaten.Tables["FMUToAAFCategory"].Select("FK_ForestManagementUnit = '" + param[0] + "'");
                }

                // Loads from the database unless current rows of this unit are cached; a history
                // date, or a load without one after a history load, replaces the unit's cached
                // rows, whose pending changes are saved first.
                if (rows == null || rows.Length == 0 || param.Length > 1 || histUnits.Contains(param[0]))
                {
                    // Saves first because Rows.Remove below drops the rows outright instead of
                    // marking them deleted, so their changes would otherwise be lost.
                    if (rows != null && rows.Length > 0) UpdateRows(rows);
                    // The load runs before the removal, so if it throws the cached rows stay in
                    // place.
                    ds.Tables.Add(dao.GetDaten(param));
                    if (rows != null)
                        foreach (DataRow dr in rows)
                            DsDaten.Tables["FMUToAAFCategory"].Rows.Remove(dr);
                    DsDaten.Merge(ds);
                    // Removing and then re-adding keeps one entry per unit. Example: GetDaten(A,
                    // date) adds A, then GetDaten(A) reloads the current rows and drops A, and a
                    // third GetDaten(A) is served from the cache.
                    histUnits.Remove(param[0]);
                    if (param.Length > 1) histUnits.Add(param[0]);
                }
                // The table keeps the rows of every unit loaded so far; only its default view is
                // narrowed to this unit.
                DsDaten.Tables["FMUToAAFCategory"].DefaultView.RowFilter = "FK_ForestManagementUnit='" + param[0] + "'";
                DsDaten.Merge(DsMetaDaten);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUToAAFCategory", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["FMUToAAFCategory"]);
                CommitTran();
            }
            catch(Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Saves only the given rows, in their own transaction, before cached rows are replaced.
        /// </summary>
        private void UpdateRows(DataRow[] dr)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUToAAFCategory", true);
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
