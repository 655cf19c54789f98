/*
 * Loads and saves report rows. GetDaten hands the instance's language and user to the STReport
 * DAO, then replaces the rows of DsDaten with the returned table. Update writes the first table of
 * DsDaten back inside a transaction. The meta DataSet is created empty and kept in a static field
 * shared by all instances.
 */
using System;
using System.Data;

using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class STReport : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region private variables

        static private DataSet _dsMeta = null;

        #endregion

        #region protected methods

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Konstruktor
        /// </summary>
        public STReport()
            : base()
        {

        }

        /// <summary>
        /// Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMetaDaten = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}

        /// <summary>
        /// Holt die Daten zum übergebenen Parameter
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            DataSet dsSuche = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoReport = getDataAccessObject("STReport");
                daoReport.Sprache = this.Sprache;
                daoReport.User = this.User;
                dsSuche.Tables.Add(daoReport.GetDaten(param));

                // Daten mergen
                DsDaten.Clear();
                // Clear keeps existing tables and their schema and only drops rows, so a second
                // call refills the same table.
                DsDaten.Merge(dsSuche);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Update
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject daoReport = getDataAccessObject("STReport", true);
            try
            {
                BeginnTran();

                // Tables[0] is the table merged by GetDaten; on any failure the transaction is
                // rolled back and the exception rethrown.
                daoReport.Update(DsDaten.Tables[0]);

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
