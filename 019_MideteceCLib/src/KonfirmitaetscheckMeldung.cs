/*
 * Loads and saves KonCheckMeldung rows in DsDaten, with one lookup table as metadata. GetDaten
 * replaces the rows of DsDaten with the result for the caller's parameters, and Update writes that
 * table back in a transaction, rolling back and rethrowing on failure.
 */
using System;
using ValnoVio.eCInterfaces;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class KonfirmitaetscheckMeldung : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class shares one metadata set, and each GetMetaDaten
        /// call replaces it.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            {
                return KonfirmitaetscheckMeldung._dsMeta;
            }
            set
            {
                KonfirmitaetscheckMeldung._dsMeta = value;

            }
        }

        public KonfirmitaetscheckMeldung()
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
                // Uses GetHilfsDaten, not GetHilfsDatenLeer as the status lookups of the other
                // check classes do.
                ds.Tables.Add(GetHilfsDaten("KonCheckMeldungsKonstanten", StDeletedRow.Show));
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
                IDataAccessObject KonCheckMeldungDAO = this.getDataAccessObject("KonCheckMeldung");

                // The caller's parameters go to the data access object unchanged.
                DataTable KonCheckMeldung = KonCheckMeldungDAO.GetDaten(param);
                ds.Tables.Add(KonCheckMeldung);

                // Rows of every table in DsDaten are removed, but the tables stay, before the new
                // rows are merged in.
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
            IDataAccessObject KonCheckMeldungDAO = this.getDataAccessObject("KonCheckMeldung", true);

            // evtl. Transaktion
            try
            {
                BeginnTran();
                // Only this one table is saved, so the transaction covers a single write.
                KonCheckMeldungDAO.Update(DsDaten.Tables["KonCheckMeldung"]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
    }
}
