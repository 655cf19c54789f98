/*
 * Builds the data for a KDL evaluation screen: lookup metadata, the stored evaluation rows and an
 * in-memory search-criteria table. GetDaten replaces DsDaten with freshly loaded tables, each for
 * an empty or null key. GetVertragsStatus, GetKontrollStellen, GetGrundInaktiv and GetLevel then
 * fill those tables for one key on demand and point each table's DefaultView at that key. They use
 * DsDaten as a cache, so GetDaten must run before any of them. Update writes only the
 * KDLAuswertung table back, inside a transaction.
 */
using System;
using ValnoVio.eCInterfaces;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class KDLAuswertung : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so one metadata set is shared by every KDLAuswertung instance and each
        /// GetMetaDaten call replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Redirects the base class's metadata storage to this class's own static field, which
        /// keeps it apart from the other eCDataLib subclasses.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get
            {
                return KDLAuswertung._dsMeta;
            }
            set
            {
                KDLAuswertung._dsMeta = value;

            }
        }

        public KDLAuswertung()
        {
        }

        /// <summary>
        /// Laden der Metadaten.
        /// </summary>
        public override void GetMetaDaten()
        {
            // A new set is assigned first, and the tables below are added to it through the local
            // reference.
            DsMeta = new DataSet();

            DataSet ds = DsMeta;

            DataTable kn = GetKonZertSaison("KonZertSaison");
            // Adds an extra row standing for "nothing selected" before the table is published, so
            // a picker bound to it can show an empty choice.
            InsertRowForNothingSelected(kn);
            ds.Tables.Add(kn);

            ds.Tables.Add(GetHilfsDaten("KDLAuswertungVerknuepfungsArt", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("ErloeseAuswertung", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("KDLAuswertungDatumsOperatoren", StDeletedRow.Show));

            // Die DatumsOperatoren nochmal per GetDaten holen damit Row.State = unchanged ist. Sonst wird aufgrund der leeren Tabelle beim Layout "Search" unterdrückt
            ds.Tables.Add(base.FillDatenTable("KDLAuswertungDatumsOperatoren", null));
        }

        /// <summary>
        /// Daten holen
        /// </summary>
        public void GetDaten(string[] param)
        {
            // Everything is collected in a local set first, so DsDaten is touched only after every
            // load below has succeeded.
            DataSet ds = new DataSet();

            IDataAccessObject KDLAuswertungDAO = this.getDataAccessObject("KDLAuswertung");
            IDataAccessObject KDLAuswertungVertragsStatiDAO = this.getDataAccessObject("KDLAuswertungVertragsStati");
            IDataAccessObject KDLAuswertungKontrollstellenDAO = this.getDataAccessObject("KDLAuswertungKontrollstellen");
            IDataAccessObject KDLAuswertungKDLDAO = this.getDataAccessObject("KDLAuswertungKDL");
            IDataAccessObject KDLAuswertungGrundInaktivDAO = this.getDataAccessObject("KDLAuswertungGrundInaktiv");
            IDataAccessObject KDLAuswertungLevelDAO = this.getDataAccessObject("KDLAuswertungLevel");
            IDataAccessObject KonzertDienstleistungVertragsStatusFilterDAO = this.getDataAccessObject("KonzertDienstleistungVertragsStatusFilter");

            // Only the main table is filtered by the caller's parameters; the per-key tables below
            // start out with the rows for an empty GUID key or a null key.
            ds.Tables.Add(KDLAuswertungDAO.GetDaten(param));
            ds.Tables.Add(KDLAuswertungVertragsStatiDAO.GetDaten(new string[1] { Guid.Empty.ToString() }));
            ds.Tables.Add(KDLAuswertungKontrollstellenDAO.GetDaten(new string[1] { Guid.Empty.ToString() }));
            // new string[1] passes one null element, not an empty array.
            DataTable stKDLAuswertungKDL = KDLAuswertungKDLDAO.GetDaten(new string[1]);
            // Gets the same "nothing selected" row as the concert-season lookup in GetMetaDaten.
            InsertRowForNothingSelected(stKDLAuswertungKDL);
            ds.Tables.Add(stKDLAuswertungKDL);
            ds.Tables.Add(KDLAuswertungGrundInaktivDAO.GetDaten());
            ds.Tables.Add(KonzertDienstleistungVertragsStatusFilterDAO.GetDaten());
            ds.Tables.Add(KDLAuswertungLevelDAO.GetDaten());


            // LinkedStatus exists only in memory; GetVertragsStatus computes it per row, and the
            // RowFilter there can test it.
            ds.Tables["KDLAuswertungVertragsStati"].Columns.Add("LinkedStatus", typeof(bool)).DefaultValue = false;
            ds.Tables["KDLAuswertung"].Columns.Add("OnlyLinkedStatus", typeof(bool)).DefaultValue = false;
            // Every loaded evaluation row gets true, while the column default of false applies
            // only to rows added later.
            foreach (DataRow r in ds.Tables["KDLAuswertung"].Rows)
            {
                r["OnlyLinkedStatus"] = true;
            }

            // KDL holds no rows and no database data; it only defines the columns that search
            // criteria entered on the screen are stored in.
            DataTable KDL = new DataTable("KDL");
            KDL.Columns.Add("PK_ID", typeof(Guid));
            // Most criteria come as an int operator column paired with a value column, with the
            // operator defaulting to 0.
            KDL.Columns.Add("PK_KDL", typeof(Guid)).DefaultValue = Guid.Empty;
            KDL.Columns.Add("KVVonOperator", typeof(int)).DefaultValue = 0;
            // The default is today's date as a short date string, so the DateTime column gets
            // today with no time of day, fixed at the moment GetDaten runs.
            KDL.Columns.Add("KVVon", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("KVBisOperator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("KVBis", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("KundeVonOperator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("KundeVon", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("KVRetourOperator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("KVRetour", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("InaktivVonOperator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("InaktivVon", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("InaktivBisOperator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("InaktivBis", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("KDLVonOperator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("KDLVon", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("KDLBisOperator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("KDLBis", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Datum1Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Datum1", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Datum2Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Datum2", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Datum3Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Datum3", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Datum4Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Datum4", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Datum5Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Datum5", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Datum6Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Datum6", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Datum7Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Datum7", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Datum8Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Datum8", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Datum9Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Datum9", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Datum10Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Datum10", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Datum11Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Datum11", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Datum12Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Datum12", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Datum13Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Datum13", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Datum14Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Datum14", typeof(DateTime)).DefaultValue = DateTime.Now.ToShortDateString();
            KDL.Columns.Add("Text1", typeof(string)).DefaultValue = "";
            // With DBNull as its default, no framework contract is preselected.
            KDL.Columns.Add("FK_Rahmenvertrag", typeof(Guid)).DefaultValue = DBNull.Value;
            KDL.Columns.Add("RahmenvertragName", typeof(string)).DefaultValue = String.Empty;
            KDL.Columns.Add("JaNein1Include", typeof(Boolean)).DefaultValue = false;
            KDL.Columns.Add("JaNein1", typeof(Boolean)).DefaultValue = false;
            KDL.Columns.Add("JaNein2Include", typeof(Boolean)).DefaultValue = false;
            KDL.Columns.Add("JaNein2", typeof(Boolean)).DefaultValue = false;
            KDL.Columns.Add("JaNein3Include", typeof(Boolean)).DefaultValue = false;
            KDL.Columns.Add("JaNein3", typeof(Boolean)).DefaultValue = false;
            KDL.Columns.Add("JaNein4Include", typeof(Boolean)).DefaultValue = false;
            KDL.Columns.Add("JaNein4", typeof(Boolean)).DefaultValue = false;
            KDL.Columns.Add("Betrag1Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Betrag1", typeof(decimal)).DefaultValue = 0.0;
            KDL.Columns.Add("Betrag2Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Betrag2", typeof(decimal)).DefaultValue = 0.0;
            KDL.Columns.Add("Betrag3Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Betrag3", typeof(decimal)).DefaultValue = 0.0;
            KDL.Columns.Add("Betrag4Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Betrag4", typeof(decimal)).DefaultValue = 0.0;
            KDL.Columns.Add("Betrag5Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Betrag5", typeof(decimal)).DefaultValue = 0.0;
            KDL.Columns.Add("Betrag6Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Betrag6", typeof(decimal)).DefaultValue = 0.0;
            KDL.Columns.Add("Betrag7Operator", typeof(int)).DefaultValue = 0;
            KDL.Columns.Add("Betrag7", typeof(decimal)).DefaultValue = 0.0;

            // The default comes from a stored setting, falling back to false when none exists, and
            // is read again on every GetDaten call.
            KDL.Columns.Add("OnlyLinkedStatus", typeof(bool)).DefaultValue = Convert.ToBoolean(this.LoadEinstellung<bool>("ExSearchKontrolldatenCheckEingeschränkteStatus", false));
            // The "All…" flags default to true, so none of the four lists restricts the search
            // until the user clears a flag.
            KDL.Columns.Add("AllVertragsStati", typeof(bool)).DefaultValue = true;
            KDL.Columns.Add("AllKontrollStellen", typeof(bool)).DefaultValue = true;
            KDL.Columns.Add("AllGrundInaktiv", typeof(bool)).DefaultValue = true;
            KDL.Columns.Add("AllLevel", typeof(bool)).DefaultValue = true;
            KDL.Columns.Add("Not", typeof(bool)).DefaultValue = false;
            KDL.Columns.Add("Text2", typeof(string)).DefaultValue = "";

            // A key on PK_ID lets Merge and Rows.Find match criteria rows by that column.
            KDL.PrimaryKey = new DataColumn[1] { KDL.Columns["PK_ID"] };

            ds.Tables.Add(KDL);

            // Clear empties the rows of every existing table but keeps the tables, so rows cached
            // by earlier Get… calls are dropped and will be loaded again.
            DsDaten.Clear();
            DsDaten.Merge(ds);
        }

        /// <summary>
        /// Datensatz(e) speichern
        /// </summary>
        public void Update()
        {
            // Unlike the read-only objects in GetDaten, this data access object is requested with
            // the flag set to true.
            IDataAccessObject dao = this.getDataAccessObject("KDLAuswertung", true);

            try
            {
                // Only the KDLAuswertung table is saved; the criteria table and the per-key lookup
                // tables are never written back.
                BeginnTran();
                dao.Update(DsDaten.Tables["KDLAuswertung"]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }

        /// <summary>
        /// Laden der Vertragsstati vom KonzertDienstleistung.
        /// </summary>
        public void GetVertragsStatus(string PK_KDL, string PK_KDLRowFilter, bool linked)
        {
            DataTable Vertragsstati = DsDaten.Tables["KDLAuswertungVertragsStati"];
            // Checks the cache: rows already in DsDaten for this key mean it was loaded before, so
            // no database call is made.
            DataRow[] Vertragsstatus = Vertragsstati.Select("PK_KDL = '" + PK_KDL + "'");

            // The key "…0001" is never loaded from the database. A key whose load returns no rows
            // is queried again on every call, since the cache test finds nothing.
            if (Vertragsstatus.Length == 0 && PK_KDL != "00000000-0000-0000-0000-000000000001")
            {
                IDataAccessObject KDLAuswertungVertragsStatiDAO = getDataAccessObject("KDLAuswertungVertragsStati");

                DataTable KDLVertragsStati = KDLAuswertungVertragsStatiDAO.GetDaten(new string[1] { PK_KDL });
                // Merge adds the loaded rows to the existing table, so rows for keys loaded
                // earlier stay in DsDaten.
                DsDaten.Merge(KDLVertragsStati);
            }

            // The view is filtered by PK_KDLRowFilter, which can differ from PK_KDL, so the grid
            // may show another key's rows than the ones just loaded.
            DsDaten.Tables["KDLAuswertungVertragsStati"].DefaultView.RowFilter = "PK_KDL = '" + PK_KDLRowFilter + "'";
            
            // Appends a second condition, so with linked set only rows whose LinkedStatus is true
            // stay visible, using the values computed below.
            if (linked)
                DsDaten.Tables["KDLAuswertungVertragsStati"].DefaultView.RowFilter += " and LinkedStatus = 1";

            #region BUG #13645: Eingeschränkte Status wird gesetzt

            // Stays false for the empty GUID and the "…0001" key, and every status row of those
            // keys then counts as linked.
            bool statusConsiderKontrolle = false;

            if (PK_KDL != Guid.Empty.ToString() && PK_KDL != "00000000-0000-0000-0000-000000000001")
                statusConsiderKontrolle = (bool)DsDaten.Tables["KonzertDienstleistungVertragsStatusFilter"].Select("FK_KonzertDienstleistung = '" + PK_KDL + "'")[0]["ConsiderKontrolle"];

            // A separate view over current rows is used, so the DefaultView filter set above,
            // including the LinkedStatus condition, cannot hide rows while they are recomputed.
            foreach (DataRowView r in new DataView(DsDaten.Tables["KDLAuswertungVertragsStati"], "PK_KDL = '" + PK_KDL + "'", "", DataViewRowState.CurrentRows))
            {
                if (!statusConsiderKontrolle)
                {
                    r["LinkedStatus"] = true;
                }
                else
                {
                    // A status is linked only when a filter row has the same key,
                    // StatusConsiderVertragsStatus = 1 and FK_ST equal to this row's PK_ST. For
                    // example, PK_ST 5 with such a row gives true, and PK_ST 7 without one gives
                    // false.
                    r["LinkedStatus"] = DsDaten.Tables["KonzertDienstleistungVertragsStatusFilter"].Select("FK_KonzertDienstleistung = '" + PK_KDL + "' and StatusConsiderVertragsStatus = 1 and FK_ST = " + r["PK_ST"].ToString()).Length != 0;
                }
            }

            #endregion Bug #13645: Eingeschränkte Status wird gesetzt
        }

        /// <summary>
        /// Laden der Kontrollstellen vom KonzertDienstleistung
        /// </summary>
        public void GetKontrollStellen(string PK_KDL)
        {
            DataTable Vertragsstati = DsDaten.Tables["KDLAuswertungKontrollstellen"];
            // Uses the same cache test as GetVertragsStatus, keyed on the PK_KDL column.
            DataRow[] Vertragsstatus = Vertragsstati.Select("PK_KDL = '" + PK_KDL + "'");

            if (Vertragsstatus.Length == 0 && PK_KDL != "00000000-0000-0000-0000-000000000001")
            {
                IDataAccessObject KDLAuswertungKontrollstellenDAO = getDataAccessObject("KDLAuswertungKontrollstellen");

                DataTable KDLVertragsStati = KDLAuswertungKontrollstellenDAO.GetDaten(new string[1] { PK_KDL });
                DsDaten.Merge(KDLVertragsStati);
            }

            // Here the loaded key and the shown key are the same, and there is no LinkedStatus
            // step.
            DsDaten.Tables["KDLAuswertungKontrollstellen"].DefaultView.RowFilter = "PK_KDL = '" + PK_KDL + "'";
        }

        /// <summary>
        /// Laden der Gründe nach denen ein Geschäftspartner inaktiv geschaltet ist.
        /// </summary>
        public void GetGrundInaktiv(string PK_KDL)
        {
            DataTable GrundInaktiv = DsDaten.Tables["KDLAuswertungGrundInaktiv"];
            // This table is keyed on FK_KDL, not PK_KDL, both in the cache test and in the view
            // filter.
            DataRow[] GrundenInaktiv = GrundInaktiv.Select("FK_KDL = '" + PK_KDL + "'");

            if (GrundenInaktiv.Length == 0 && PK_KDL != "00000000-0000-0000-0000-000000000001")
            {
                IDataAccessObject KDLAuswertungGrundInaktivDAO = getDataAccessObject("KDLAuswertungGrundInaktiv");

                DataTable KDLGrundInaktiv = KDLAuswertungGrundInaktivDAO.GetDaten(new string[1] { PK_KDL });
                DsDaten.Merge(KDLGrundInaktiv);
            }

            DsDaten.Tables["KDLAuswertungGrundInaktiv"].DefaultView.RowFilter = "FK_KDL = '" + PK_KDL + "'";
        }

        /// <summary>
        /// Laden der Level vom KonzertDienstleistung.
        /// </summary>
        public void GetLevel(string PK_KDL)
        {
            DataTable KDLAuswertungLevel = DsDaten.Tables["KDLAuswertungLevel"];
            // Same pattern as GetGrundInaktiv: cache test on FK_KDL, and a database load only when
            // nothing is cached and the key is not "…0001".
            DataRow[] KDLAuswertungLevels= KDLAuswertungLevel.Select("FK_KDL = '" + PK_KDL + "'");

            if (KDLAuswertungLevels.Length == 0 && PK_KDL != "00000000-0000-0000-0000-000000000001")
            {
                IDataAccessObject KDLAuswertungLevelDAO = getDataAccessObject("KDLAuswertungLevel");

                DataTable KDLKDLAuswertungLevel = KDLAuswertungLevelDAO.GetDaten(new string[1] { PK_KDL });
                DsDaten.Merge(KDLKDLAuswertungLevel);
            }

            DsDaten.Tables["KDLAuswertungLevel"].DefaultView.RowFilter = "FK_KDL = '" + PK_KDL + "'";
        }

    }
}
