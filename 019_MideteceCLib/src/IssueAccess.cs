/*
 * Loads and saves the IssueAccess table through the data access object of the same name.
 * GetMetaDaten fills the shared lookup DataSet with LabelingStatus and LabelingReason. GetDaten
 * and GetDatenSuche each replace the rows in DsDaten and merge the lookups in beside them. Update
 * writes only the IssueAccess table in a transaction, and checkUniqueUser returns the DAO's XML
 * answer for a login.
 */
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// IssueAccess Control
    /// </summary>
    public class IssueAccess : eCDataLib, IDataLib
    {
        #region Fields
        /// <summary>
        /// Metadaten Dataset
        /// </summary>
        private static System.Data.DataSet _dsMeta = null;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Metadaten (Datenquelle für Combos etc)
        /// </summary>
        protected override System.Data.DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public IssueAccess()
        {
        }

        /// <summary>
        /// Standardtabellen holen
        /// </summary>
        public override void GetMetaDaten()
        {
            // DsMeta is replaced on each call, so repeated calls reload both lookup tables.
            DataSet tmpDs = DsMeta = new DataSet();
            try
            {
                tmpDs.Tables.Add(GetHilfsDaten("LabelingStatus", StDeletedRow.Show));
                tmpDs.Tables.Add(GetHilfsDatenLeer("LabelingReason", StDeletedRow.Show));
            }
            catch (System.Exception error)
            {
                throw error;
            }
        }

        /// <summary>
        /// Daten für Betriebe holen
        /// </summary>
        /// <param name="param">benötigte Parameter</param>
        public void GetDaten(string[] param)
        {
            // DsDaten.Clear removes rows but keeps the tables, so the merge below replaces the
            // earlier load.
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject statement = getDataAccessObject("IssueAccess");

                ds.Tables.Add(statement.GetDaten(param));

                // Input Daten in das Dataset holen

                DsDaten.Clear();
                DsDaten.Merge(ds);
                // The lookups are merged after the data so they sit beside it. Update ignores
                // them.
                DsDaten.Merge(DsMetaDaten);//Metadaten dazumergen 
            }
            catch (System.Exception error)
            {
                throw error;
            }
        }

        /// <summary>
        /// Daten für Betriebe holen
        /// </summary>
        /// <param name="param">benötigte Parameter</param>
        public void GetDatenSuche(string[] param)
        {
            // Same flow as GetDaten but through the DAO's search query.
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject statement = getDataAccessObject("IssueAccess");

                ds.Tables.Add(statement.GetDatenSuche(param));

                // Input Daten in das Dataset holen

                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);//Metadaten dazumergen 
            }
            catch (System.Exception error)
            {
                throw error;
            }
        }

        /// <summary>
        /// Input Daten in Datenbank speichern
        /// </summary>
        public void Update()
        {
            try
            {
                // Rows are saved inside the try, so a failure while getting the DAO also reaches
                // RollBackTran.
                IDataAccessObject statement = getDataAccessObject("IssueAccess", true);
                BeginnTran();

                statement.Update(DsDaten.Tables["IssueAccess"]);
                CommitTran();
            }
            catch (System.Exception error)
            {
                RollBackTran();
                throw error;
            }
        }

        /// <summary>
        /// Login and fk_labelingAccess are passed in that order, and the XML string comes back
        /// unchanged.
        /// </summary>
        public string checkUniqueUser(string login, string fk_labelingAccess)
        {
            IDataAccessObject statement = getDataAccessObject("IssueAccess");

            return statement.GetDatenXml(new string[] { login, fk_labelingAccess });
        }
        #endregion Methods
    }
}
