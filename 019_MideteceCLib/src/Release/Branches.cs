/*
 * Data class for a single Branches table. It loads that table with caller-given parameters and
 * merges in metadata. It saves changes inside a transaction that is rolled back if the update
 * fails.
 */
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.Release
{
    public class Branches : eCDataLib, IDataLib
    {
        #region .ctor

        public Branches()
        {
        }

        #endregion

        #region MetaDaten

        public const string _Branches = "Branches";

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// The field is static, so every Branches instance reads and replaces the same metadata
        /// DataSet.
        /// </summary>
        private static DataSet _dsMeta;



        public override void GetMetaDaten()
        {
        	// Replaces the shared metadata with a new empty DataSet.
        	DataSet ds = DsMeta = new DataSet();

        }
        #endregion

        public DataTable DtBranches
        { get { return DsDaten.Tables[_Branches]; } }

        #region Datenzugriff

        public void GetDaten(string[] param)
        {
            // The table is loaded before the metadata is merged into DsDaten.
            DataTable table = addDsTable( _Branches, param);
            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Speichern der Daten
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject objBranches =
                getDataAccessObject(_Branches, true);

            // If Update fails, the transaction is rolled back and the original exception is
            // rethrown unchanged.
            try
            {
                BeginnTran();
                objBranches.Update(DsDaten.Tables[_Branches]);
                this.CommitTran();
            }
            catch
            {
                RollBackTran();
                throw; //Nest was eventl. falsch gelaufen ist
            }
        }


        #endregion

    }
}
