/*
 * Loads offline license rows and their history into DsDaten, shows active and deleted licenses
 * through two filtered copies of the same rows, and deletes and saves licenses within a
 * transaction. GetDaten has to run before DeleteLicense or Update, since both read the
 * OfflineLicense table that it fills.
 */
using System;
using System.Data;
using System.Linq;

namespace Midetec.eCLib
{
    public class OfflineLicenses : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta = null;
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

        public OfflineLicenses() { }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }

        /// <summary>
        /// Alle Daten lesen
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            // Clears every table first so a reload does not merge onto rows from an earlier call.
            DsDaten.Clear();
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("OfflineLicense");
            DsDaten.Merge(dao.GetDaten(param));
            // The copy is renamed and merged back so the same rows also appear as
            // OfflineLicenseHis; the Del filters then split them, with Del = 0 shown from
            // OfflineLicense and Del = 1 from OfflineLicenseHis.
            DataTable dt = DsDaten.Tables["OfflineLicense"].Copy();
            dt.TableName = "OfflineLicenseHis";
            if( DsDaten.Tables.Contains("OfflineLicenseHis")) DsDaten.Tables["OfflineLicenseHis"].Clear();
            DsDaten.Merge(dt);
            DsDaten.Tables["OfflineLicense"].DefaultView.RowFilter = "Del = 0";
            DsDaten.Tables["OfflineLicenseHis"].DefaultView.RowFilter = "Del = 1";
            // Called with a newly generated Guid, so history is queried and the view filtered for
            // that key.
            GetHistory(Guid.NewGuid());
        }

        /// <summary>
        /// Die Historendaten lesen
        /// </summary>
        /// <param name="FK_Person"></param>
        public void GetHistory(Guid FK_Person)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("OfflineLicenseHistory");
            // Queries only when the history table is missing or holds no rows for this person, so
            // repeated calls reuse loaded rows; the view is filtered in either case.
            if(!DsDaten.Tables.Contains("OfflineLicenseHistory")|| DsDaten.Tables["OfflineLicenseHistory"].Select("FK_Person = '"+FK_Person.ToString()+"'").Length == 0)
            {
                DsDaten.Merge(dao.GetDaten(new string[] { FK_Person.ToString() }));
            }
            DsDaten.Tables["OfflineLicenseHistory"].DefaultView.RowFilter = "FK_Person = '"+FK_Person.ToString()+"'";
        }

        /// <summary>
        /// Eine Offline License löschen
        /// </summary>
        /// <param name="PK_OfflineLicense"></param>
        public void DeleteLicense(Guid PK_OfflineLicense)
        {
            if (DsDaten.Tables.Contains("OfflineLicense"))
            {
                // The row is found through the table's primary key and the delete is written at
                // once through Update.
                DataRow dr = DsDaten.Tables["OfflineLicense"].Rows.Find(PK_OfflineLicense);
                dr.Delete();
                Update();
            }
        }

        /// <summary>
        /// Die Daten speichern
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("OfflineLicense", true);
            try
            {
                // Rolls back and rethrows on any failure.
                BeginnTran();
                dao.Update(DsDaten.Tables["OfflineLicense"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }

        }
    }
}
