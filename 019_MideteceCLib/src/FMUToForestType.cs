/*
 * Loads and saves FMUToForestType rows per unit in the shared DsDaten table. Every GetDaten call
 * goes to the database and then replaces only the requested unit's rows, leaving the rows of other
 * units in place. There is no cache check and no history list. GetDatenHist loads history rows
 * into the static meta set under a table name the caller gives.
 */
#region NameSpaces
using System;
using System.Data;
using ValnoVio.eCInterfaces;
#endregion

namespace Midetec.eCLib
{
	public class FMUToForestType : eCDataLib, IDataLib
    {
        #region Felder

        #endregion

        #region Properties
        /// <summary>
        /// Static backing field: one meta set for every instance of this class.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
		{
			get { return _dsMeta ; }
			set	{_dsMeta = value;}
        }

        #endregion
        
        #region Public Sub New()
        public FMUToForestType()
		{
		}
        #endregion

        #region Public Methods

        public override void GetMetaDaten()
		{
			// The meta set is replaced by a new one and nothing is added to it.
			DsMeta = new System.Data.DataSet();
			DataSet dsMeta = DsMeta;
			try
			{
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
            // The date travels as the second parameter, formatted by DateTime.ToString.
            GetDaten(new string[] { fk_fmu, dtHistory.ToString() });
        }

        public void GetDatenHist(string fk_fmu, string tableName)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUToForestTypeHist");
            DataTable dt = dao.GetDaten(new string[] { fk_fmu });
            dt.TableName = tableName;
            // Clearing first makes a repeated call replace the rows under that name.
            if (DsMeta.Tables.Contains(tableName))
                DsMeta.Tables[tableName].Clear();
            DsMeta.Merge(dt);
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUToForestType");
                // The load runs first, so if it throws the cached rows are kept.
                ds.Tables.Add(dao.GetDaten(param));
                if (DsDaten.Tables.Contains("FMUToForestType"))
                {
                    DataRow[] rows = DsDaten.Tables["FMUToForestType"].Select("FK_ForestManagementUnit = '" + param[0] + "'");
                    foreach (DataRow dr in rows)
                    {
                        // Rows.Remove drops the unit's cached rows without marking them deleted,
                        // so any edits to them that were not saved are gone after the reload.
                        DsDaten.Tables["FMUToForestType"].Rows.Remove(dr);
                    }
                }
                DsDaten.Merge(ds);
                // The lookup data is merged in again on every load.
                DsDaten.Merge(DsMetaDaten);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUToForestType", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["FMUToForestType"]);
                CommitTran();
            }
            catch(Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        #endregion
    }
}
