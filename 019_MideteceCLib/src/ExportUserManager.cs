/*
 * Holds one table, ExportUserManager. GetDaten loads it through the data access object of the same
 * name and replaces DsDaten with it, and Update writes it back inside a transaction.
 */
using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Verwaltung der Zuweisung der Benutzer zu den Exportberechtigungen...
    /// </summary>
    public class ExportUserManager : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region Fields
        /// <summary>
        /// Static, so every ExportUserManager instance shares one metadata DataSet.
        /// </summary>
        private static DataSet _dsMeta;
        #endregion

        #region Properties
        /// <summary>
        /// DataSet der Metadaten
        /// </summary>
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
        #endregion

        #region Methoden
        #region Konstruktor
        /// <summary>
        /// Default Konstruktor
        /// </summary>
        public ExportUserManager()
        {
        }

        #endregion
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dataSetMeta = DsMeta;
            
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void GetDaten(string[] param)
        {
            // The table is loaded into a local DataSet first, so DsDaten is cleared and refilled
            // only when the load succeeds.
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject daoExport = getDataAccessObject("ExportUserManager");
                ds.Tables.Add(daoExport.GetDaten(param));

                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessObject daoExportUserManager = getDataAccessObject("ExportUserManager", true);
            try
            {
                // A failed write rolls the transaction back and rethrows the exception.
                BeginnTran();
                daoExportUserManager.Update(DsDaten.Tables["ExportUserManager"]);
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
