/*
 * Loads and saves FMUToTypeSLIMF rows per unit, keeping the rows of several units together in
 * DsDaten. Each GetDaten call fetches the unit's rows from the database and swaps them in for the
 * cached ones, leaving the other units' rows alone. GetDatenHist places history rows in the
 * class-wide meta set under a name the caller picks. Update saves the whole table in one
 * transaction.
 */
#region NameSpaces
using System;
using System.Data;
using ValnoVio.eCInterfaces;
#endregion

namespace Midetec.eCLib
{
	public class FMUToTypeSLIMF : eCDataLib, IDataLib
    {
        #region Felder

        #endregion

        #region Properties
        /// <summary>
        /// Static backing field, shared by all instances.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
		{
			get { return _dsMeta ; }
			set	{_dsMeta = value;}
        }

        #endregion
        
        #region Public Sub New()
        public FMUToTypeSLIMF()
		{
		}
        #endregion

        #region Public Methods

        public override void GetMetaDaten()
		{
			// Left empty: this class adds no lookup tables.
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
            // A second parameter carries the history date as text.
            GetDaten(new string[] { fk_fmu, dtHistory.ToString() });
        }

        public void GetDatenHist(string fk_fmu, string tableName)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUToTypeSLIMFHist");
            DataTable dt = dao.GetDaten(new string[] { fk_fmu });
            dt.TableName = tableName;
            // Old rows under the name are cleared so a reload replaces them.
            if (DsMeta.Tables.Contains(tableName))
                DsMeta.Tables[tableName].Clear();
            DsMeta.Merge(dt);
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUToTypeSLIMF");
                // Fetched before the old rows are removed, so a failed load keeps them.
                ds.Tables.Add(dao.GetDaten(param));
                if (DsDaten.Tables.Contains("FMUToTypeSLIMF"))
                {
                    // Selects by unit key; Remove then drops these rows together with any edits
                    // not yet saved.
                    DataRow[] rows = DsDaten.Tables["FMUToTypeSLIMF"].Select("FK_ForestManagementUnit = '" + param[0] + "'");
                    foreach (DataRow dr in rows)
                    {
                        DsDaten.Tables["FMUToTypeSLIMF"].Rows.Remove(dr);
                    }
                }
                DsDaten.Merge(ds);
                // DsMetaDaten is merged after the rows on each load.
                DsDaten.Merge(DsMetaDaten);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUToTypeSLIMF", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["FMUToTypeSLIMF"]);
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
