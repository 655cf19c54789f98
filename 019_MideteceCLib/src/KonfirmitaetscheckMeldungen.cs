/*
 * Manages the links between checks and notices (KonCheckZuMeldung) together with the notice
 * records they point to. Its metadata holds the status lookup twice, once complete and once with
 * one row removed, so two controls can offer different choices. GetDaten reloads both data tables
 * into DsDaten. Update saves only the link table, and DeleteMeldung removes a single link by key
 * within a transaction.
 */
using System;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Data;

namespace Midetec.eCLib
{
    public class KonfirmitaetscheckMeldungen : eCDataLib, IDataLib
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
                return KonfirmitaetscheckMeldungen._dsMeta;
            }
            set
            {
                KonfirmitaetscheckMeldungen._dsMeta = value;

            }
        }

        public KonfirmitaetscheckMeldungen()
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
                ds.Tables.Add(GetHilfsDatenLeer("KonCheckMeldungsStatus", StDeletedRow.Show));
                
                // nochmal benötigt, dennoch unterscheidlicher Filter für gleiche Daten
                DataTable KonCheckMeldungsStatus = GetHilfsDatenLeer("KonCheckMeldungsStatus", StDeletedRow.Show);
                // The second copy needs its own name, because a DataSet cannot hold two tables
                // with the same name.
                KonCheckMeldungsStatus.TableName = "KonCheckMeldungsStatus1";
                // Find needs a primary key on the lookup table and returns null for a missing key,
                // in which case Delete throws and GetMetaDaten fails. The deleted row is left out
                // of the table's views.
                KonCheckMeldungsStatus.Rows.Find(3020015).Delete();
                ds.Tables.Add(KonCheckMeldungsStatus);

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
                IDataAccessObject KonCheckZuMeldungDAO = this.getDataAccessObject("KonCheckZuMeldung");
                IDataAccessObject KonCheckMeldungDAO = this.getDataAccessObject("KonCheckMeldung");

                // Only the link table is filtered by the caller's parameters.
                DataTable KonCheckZuMeldung = KonCheckZuMeldungDAO.GetDaten(param);
                ds.Tables.Add(KonCheckZuMeldung);

                // The notice table is loaded with a single null key, regardless of param.
                DataTable KonCheckMeldungd = KonCheckMeldungDAO.GetDaten(new string[1]);
                ds.Tables.Add(KonCheckMeldungd);

                // Existing rows are dropped only after both loads have succeeded.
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
            IDataAccessObject KonCheckZuMeldungDAO = this.getDataAccessObject("KonCheckZuMeldung", true);

            // evtl. Transaktion
            try
            {
                BeginnTran();
                // The table name differs in case from "KonCheckZuMeldung". Only the link table is
                // saved; the notice rows loaded in GetDaten are never written.
                KonCheckZuMeldungDAO.Update(DsDaten.Tables["KonCheckZumeldung"]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }

        /// <summary>
        /// Meldung löschen
        /// </summary>
        public void DeleteMeldung(string PK_KoncheckZuMeldung)
        {
            // Unlike Update, this data access object is requested without the second argument.
            IDataAccessObject KonCheckZuMeldung = this.getDataAccessObject("KonCheckZuMeldung");           

            // evtl. Transaktion
            BeginnTran();
            try
            {
                // Find depends on a primary key on the link table. An unknown key yields null,
                // Delete throws, and the catch rolls back and rethrows.
                DsDaten.Tables["KonCheckZuMeldung"].Rows.Find(PK_KoncheckZuMeldung).Delete();
                KonCheckZuMeldung.Update(DsDaten.Tables["KonCheckZuMeldung"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
