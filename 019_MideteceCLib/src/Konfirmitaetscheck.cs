/*
 * Loads and saves check records (KonCheck) and the articles linked to them (KonCheckArtikel) in
 * the shared DsDaten set. GetDaten or GetDatenSuche replace its rows, while GetKonChecksZuArtikel
 * and GetKonCheckAbnehmer reload one table for a single key and leave the others alone. Update
 * saves both tables in one transaction, and DeleteCheck removes one check through the same data
 * access object.
 */
using System;
using ValnoVio.eCInterfaces;
using System.Data;
using IDataAccessLayerBase;
using System.Windows.Forms;

namespace Midetec.eCLib
{
    public class Konfirmitaetscheck : eCDataLib ,IDataLib
    {
        /// <summary>
        /// Static, so one metadata set is shared by all instances of this class and replaced by
        /// each GetMetaDaten call.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            {
                return Konfirmitaetscheck._dsMeta;
            }
            set
            {
                Konfirmitaetscheck._dsMeta = value;

            }
        }

        public Konfirmitaetscheck()
        {
        }

        /// <summary>
        /// Laden der Metadaten.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(GetHilfsDatenLeer("KonCheckArt", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("KonCheckArtikel", StDeletedRow.Show));

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// daten holen
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject KonCheckDAO = this.getDataAccessObject("KonCheck");
                IDataAccessObject KonCheckArtikelDAO = this.getDataAccessObject("KonCheckArtikel");

                ds.Tables.Add(KonCheckDAO.GetDaten(param));
                // The one-element array holds null, so the article table is loaded for a null key.
                ds.Tables.Add(KonCheckArtikelDAO.GetDaten(new string[1]));

                DsDaten.Clear();
                DsDaten.Merge(ds);

            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Loads only KonCheck through the search query. DsDaten.Clear keeps existing tables but
        /// empties them, so a KonCheckArtikel table left from GetDaten stays in place with no rows.
        /// </summary>
        public void GetDatenSuche(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject KonCheckDAO = this.getDataAccessObject("KonCheck");

                ds.Tables.Add(KonCheckDAO.GetDatenSuche(param));

                DsDaten.Clear();
                DsDaten.Merge(ds);

            }
            catch (Exception e)
            {
                throw e;
            }
        }


        /// <summary>
        /// Datensätze speichern
        /// </summary>
        public void Update()
        {
            IDataAccessObject KonCheckDAO = this.getDataAccessObject("KonCheck",true);
            IDataAccessObject KonCheckArtikelDAO = this.getDataAccessObject("KonCheckArtikel", true);

            // evtl. Transaktion
            try
            {
                BeginnTran();
                // Checks are saved before their article links, and both writes share one
                // transaction, so a failure in either rolls both back.
                KonCheckDAO.Update(DsDaten.Tables["KonCheck"]);
                KonCheckArtikelDAO.Update(DsDaten.Tables["KonCheckArtikel"]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }

        /// <summary>
        /// KonCheck löschen
        /// </summary>
        public void DeleteCheck(string PK_KonCheck)
        {
            IDataAccessObject KonCheckDAO = this.getDataAccessObject("KonCheck");

            // evtl. Transaktion
            BeginnTran();
            try
            {
                // Find needs a primary key on the KonCheck table. An unknown key returns null,
                // Delete then throws, and the catch rolls back and rethrows.
                DsDaten.Tables["KonCheck"].Rows.Find(PK_KonCheck).Delete();
                KonCheckDAO.Update(DsDaten.Tables["KonCheck"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// KonChecks zu einem Artikel laden
        /// </summary>
        public void GetKonChecksZuArtikel(string PK_Artikel)
        {
            IDataAccessObject KonCheckArtikelDAO = this.getDataAccessObject("KonCheckArtikel");

            // Data is fetched before clearing, so if the load fails the table keeps its current
            // rows.
            DataTable ds = KonCheckArtikelDAO.GetDaten(new string[] { PK_Artikel });
            // Only this table is emptied, and Merge then adds the new rows, or creates the table
            // if DsDaten lacked it.
            if (DsDaten.Tables.Contains("KonCheckArtikel")) DsDaten.Tables["KonCheckArtikel"].Clear();

            DsDaten.Merge(ds);
        }

        /// <summary>
        /// Abnehmer zu einem KonCheck laden
        /// </summary>
        public void GetKonCheckAbnehmer(string PK_KonCheck)
        {
            IDataAccessObject KonCheckAbnehmerDAO = this.getDataAccessObject("KonCheckAbnehmer");

            // Same reload-one-table pattern as GetKonChecksZuArtikel, keyed by the check's primary
            // key.
            DataTable ds = KonCheckAbnehmerDAO.GetDaten(new string[] { PK_KonCheck });
            if (DsDaten.Tables.Contains("KonCheckAbnehmer")) DsDaten.Tables["KonCheckAbnehmer"].Clear();

            DsDaten.Merge(ds);
        }
    }
}
