/*
 * Loads and saves one table of grading data for a single key, using a metadata set shared across
 * instances. GetDaten fills the table named by DATATABLENAME with a like-search on the key, and
 * Update writes the first table of DsDaten back inside a transaction.
 */
using System;
using System.Data;
using Midetec.ActiveDirectoryAccess;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class ErfGradGlobalGab : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        /// <summary>
        /// Ermöglicht jeder Klasse die Einrichtung eines zu verwendenden Metadatenobjektes (statisch).
        /// </summary>
        protected override System.Data.DataSet _DsMeta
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
        /// Konstruktor der Klasse
        /// </summary>
        public ErfGradGlobalGab()
            : base()
        {
        }

        /// <summary>
        /// Holt die Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsTemp = DsMeta;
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

        }

        public void GetDaten(Guid FK_KonzertSammelAufgrag)
        {
            try
            {
                // The Guid is passed as text and matched with SearchMethod.SearchLike rather than
                // an exact search.
                FillDaten(DATATABLENAME, new string[] { FK_KonzertSammelAufgrag.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.SearchLike);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject daoer = getDataAccessObject("ErfGradGlobalGap",true);

            try
            {
                BeginnTran();
                // Writes Tables[0], meaning whichever table was added to DsDaten first, not a
                // table looked up by name.
                daoer.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Public, static and not readonly, so any assignment changes the table name for every
        /// instance.
        /// </summary>
        public static string DATATABLENAME = "ErfGradGlobalGap";
    }
}
