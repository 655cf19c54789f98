/*
 * Reads and writes REST import data through the RestImport data-access objects, keeping loaded
 * rows in the inherited DsDaten set. Writes run inside a transaction that is rolled back and
 * rethrown on failure.
 */
using System;
using ValnoVio.eCInterfaces;
using System.Data;


namespace Midetec.eCLib.Reminder
{
    public class RestImport : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance shares the same metadata set.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region IDataLib Members

        public RestImport()
        {
        }

        /// <summary>
        /// Data is loaded into a fresh set first, so DsDaten is cleared and refilled only after the
        /// fetch has succeeded.
        /// </summary>
        public void GetDaten(string[] param)
        {  
            DataSet tmpDs = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("RestImport");
                tmpDs.Tables.Add(dao.GetDaten(param));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            DsDaten.Clear();
            DsDaten.Merge(tmpDs);
        }

        /// <summary>
        /// Returns the schema table directly and leaves DsDaten untouched.
        /// </summary>
        public DataTable GetDatenSchema()
        {
            DataSet tmpDs = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("RestImportSchema");
                return dao.GetDaten();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Saves only the DsDaten table named RestImport.
        /// </summary>
        public void Update()
        {
            try
            {
                BeginnTran();
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("RestImport", true);
                dao.Update(DsDaten.Tables["RestImport"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Writes the given table through the same RestImport access object that Update uses, not
        /// the schema one.
        /// </summary>
        public void UpdateSchema(DataTable restImportSchemaDataTable)
        {
            try
            {
                BeginnTran();
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("RestImport", true);
                dao.Update(restImportSchemaDataTable);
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
