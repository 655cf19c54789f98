/*
 * Loads and saves a single table named QMHandbuchQualitaetsdokumente. GetDaten passes the caller's
 * parameters to addDsTable, and Update writes the table's changes in one transaction, rolling back
 * and rethrowing on failure. The meta data are an empty DataSet held in a static field shared by
 * all instances.
 */
using System.Data;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.QMHandbuch
{
    public class QMHandbuchQualitaetsdokumente : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta = null;
        /// <summary>
        /// Used both as the table name in DsDaten and as the key for the data access object.
        /// </summary>
        public const string _QMHandbuchQualitaetsdokumente = "QMHandbuchQualitaetsdokumente";
        #region ctors
        public QMHandbuchQualitaetsdokumente()
            : base()
        { }
        #endregion
        #region Properties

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

        public override void GetMetaDaten()
        {
            DataSet dsMetaDaten = DsMeta = new DataSet();
        }

        public DataTable DtQMHandbuchQualitaetsdokumente
        {
            get { return DsDaten.Tables[_QMHandbuchQualitaetsdokumente]; }
        }
        #endregion

        #region IDataLib Members

        public void GetDaten(string[] param)
        {
             DataTable dtMaster = addDsTable(_QMHandbuchQualitaetsdokumente, param);
        }
        
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_QMHandbuchQualitaetsdokumente, true);
            try
            {
                
                BeginnTran();

                dao.Update(DsDaten.Tables[_QMHandbuchQualitaetsdokumente]);
                
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion
    }
}
