/*
 * Reads and saves records through the data-access object named "CalledDocumentLinkLogging". Meta
 * data is one language table kept in a static DataSet, so all instances share it. GetDaten loads
 * the search result into DsDaten and adds the meta tables. GetDatenSuche only returns the table.
 * Update writes the table back inside a transaction and rolls it back on failure.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class CalledDocumentLinkLogging : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so the meta DataSet built by GetMetaDaten is shared by every instance of this
        /// class rather than rebuilt per object.
        /// </summary>
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                ds.Tables.Add(GetSprache("Sprache"));
            }
            catch (Exception e)
            { throw e; }
        }
        public void GetDaten(string[] param)
        {
            DataSet daten = new DataSet();
            IDataAccessLayerBase.IDataAccessObject daoDaten = getDataAccessObject("CalledDocumentLinkLogging");
            daten.Tables.Add(daoDaten.GetDatenSuche(param));
            // Clearing first drops rows from an earlier load, so the merge below does not mix old
            // and new results.
            DsDaten.Clear();
            DsDaten.Merge(daten);
            DsDaten.Merge(DsMetaDaten);
        }
        /// <summary>
        /// Unlike GetDaten, this leaves DsDaten untouched and hands the fetched table straight back
        /// to the caller.
        /// </summary>
        public DataTable GetDatenSuche(string[] param)
        {
            DataTable dtDoktart = new DataTable();
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoDoktart = getDataAccessObject("CalledDocumentLinkLogging");
                dtDoktart = daoDoktart.GetDatenSuche(param);
            }
            catch (Exception e)
            { throw e; }
            return dtDoktart;
        }
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject daoDaten = getDataAccessObject("CalledDocumentLinkLogging", true);
            try
            {
                BeginnTran();
                // The table must be named "CalledDocumentLinkLogging" in DsDaten; the indexer
                // returns null for any other name.
                daoDaten.Update(DsDaten.Tables["CalledDocumentLinkLogging"]);
                CommitTran();
            }
            catch (Exception e)
            { RollBackTran(); throw e; }
        }
    }
}
