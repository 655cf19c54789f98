/*
 * Loads search and combo-box tables for customers, Kontrollore and Zertifizierer into DataSets
 * held by the instance. When a Kontrollor or Zertifizierer is picked for a KonZertSammelauftrag
 * row, it runs a set of database-backed checks and writes either the assignment or a per-check
 * OK/Error report into that row. Every check gets a named data-access object through
 * getDataAccessObject, calls GetDaten with string parameters and reads the first returned row, in
 * most cases as a count that must be above zero. The Aktualisieren methods choose their checks by
 * the Name of each checked, enabled CheckBox inside a passed UserControl. New KonZertAuftrag rows
 * are built in one table that is loaded in the constructor and shared with the Kontrollart-based
 * checks, so those checks see whatever that table last held. The meta data and the
 * KZAaufBetriebsleiter setting are static and shared by all instances.
 */
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace Midetec.eCLib
{
    /// <summary>
    /// Data library for the assignment screen. Its public DataSet properties are filled by the
    /// Suche methods and read back by Update, so a search must run before any edits to its rows are
    /// saved.
    /// </summary>
    public class KontrollAuftragsVergabe : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance reads and replaces the same meta DataSet; a GetMetaDaten call
        /// on any instance changes what all the others see through _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Static flag that only GetMetaDaten sets. It stays false until GetMetaDaten has run on
        /// some instance, and it also stays false when the stored setting does not parse as a bool.
        /// </summary>
        private static bool isKZAaufBetriebsleiter = false;
        /// <summary>
        /// Instance property over the static field, so every instance reports the value that the
        /// last GetMetaDaten call loaded.
        /// </summary>
        public bool IsKZAaufBetriebsleiter { get { return isKZAaufBetriebsleiter; } }
        /// <summary>
        /// Overrides the base hook so that the base class stores meta data in the static field
        /// above rather than per instance.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region Declaration
        /// <summary>
        /// Each filter DataSet is refilled by exactly one Suche method and starts empty. The public
        /// setters let a caller swap in another DataSet, and later Suche calls then clear and fill
        /// that replacement instead.
        /// </summary>
        private DataSet dsFilterKunden = new DataSet();
        public DataSet DSFilterKunden { get { return dsFilterKunden; } set { dsFilterKunden = value; } }

        private DataSet dsFilterKontrollore = new DataSet();
        public DataSet DSFilterKontrollore { get { return dsFilterKontrollore; } set { dsFilterKontrollore = value; } }

        private DataSet dsFilterZertifizierer = new DataSet();
        public DataSet DSFilterZertifizierer { get { return dsFilterZertifizierer; } set { dsFilterZertifizierer = value; } }

        private DataSet dsFilterKontrolloreCmb = new DataSet();
        public DataSet DSFilterKontrolloreCmb { get { return dsFilterKontrolloreCmb; } set { dsFilterKontrolloreCmb = value; } }

        private DataSet dsFilterZertifiziererCmb = new DataSet();
        public DataSet DSFilterZertifiziererCmb { get { return dsFilterZertifiziererCmb; } set { dsFilterZertifiziererCmb = value; } }

        private DataSet dsFilterKontrolloreSucheCmb = new DataSet();
        public DataSet DSFilterKontrolloreSucheCmb { get { return dsFilterKontrolloreSucheCmb; } set { dsFilterKontrolloreSucheCmb = value; } }

        private DataSet dsFilterZertifiziererSucheCmb = new DataSet();
        public DataSet DsFilterZertifiziererSucheCmb { get { return dsFilterZertifiziererSucheCmb; } set { dsFilterZertifiziererSucheCmb = value; } }

        private DataSet dsKontrollauftrage = new DataSet();
        public DataSet DSKontrollauftrage { get { return dsKontrollauftrage; } set { dsKontrollauftrage = value; } }

        /// <summary>
        /// Shared KonZertAuftrag table. The constructor loads it, ErstelleKontrollauftrag and
        /// ErstelleKontrollauftraege clear it and put one new row in it, and the MaxKontrollen and
        /// KOVorjahr checks read its FK_KonZertArt values. What those checks see therefore depends
        /// on the most recent create call.
        /// </summary>
        DataTable dtKonZertauftrag = null;
        /// <summary>
        /// Data-access object for KonZertAuftrag, created once in the constructor and reused for
        /// the detail lookup in GetKontrollDetailAuftrag and for saving new orders.
        /// </summary>
        IDataAccessObject objKonZertauftrag = null;

        /// <summary>
        /// One message object reused by every AuftragKontrollorZuteilen call; each call replaces
        /// its DsDaten before saving.
        /// </summary>
        private Nachricht objNachricht = new Nachricht();
        #endregion

        public KontrollAuftragsVergabe()
        {
            // The shared data-access object gets the language and user before its first query, so
            // every later GetDaten and Update on it runs with those values.
            objKonZertauftrag = getDataAccessObject("KonZertAuftrag");
            objKonZertauftrag.Sprache = Sprache;
            objKonZertauftrag.User = base.User;
            // Querying with LeerGuid fills dtKonZertauftrag with the table layout, which the
            // create methods need so that NewRow has the right columns.
            dtKonZertauftrag = objKonZertauftrag.GetDaten(LeerGuid);
        }

        public override void GetMetaDaten()
        {
            // Replaces the whole meta DataSet instead of adding to it, so repeated calls do not
            // stack duplicate tables.
            DsMeta = new DataSet();

            IDataAccessObject objAlleKontrollore = getDataAccessObject("AlleKontrollore");
            // A one-element string array with a null entry is passed as the search filter for both
            // the Kontrollore and the Zertifizierer lists.
            DsMeta.Tables.Add(objAlleKontrollore.GetDatenSuche(new string[1]));

            IDataAccessObject objAlleZertifizierer = getDataAccessObject("AlleZertifizierer");
            DsMeta.Tables.Add(objAlleZertifizierer.GetDatenSuche(new string[1]));

            // The setting is read with "false" as its default. If the stored value is not a valid
            // bool, TryParse sets the flag to false.
            bool.TryParse(LoadEinstellung("KZAaufBetriebsleiter", "false"), out isKZAaufBetriebsleiter);

            // 2014-09-05 Prioritätencode aus DB lesen
            DsMeta.Tables.Add(GetHilfsDaten("KontrollAuftragPrioritaet", StDeletedRow.Show));

            // Meta Daten für Workflow
            DsMeta.Tables.Add(FillDatenTable("WfSchrittKoZertZuteilen", null));
        }
        public void GetDaten(string[] param)
        {
            // Adds the KontrollAuftragsChecks table, loaded with the given parameters, through the
            // base helper.
            addDsTable("KontrollAuftragsChecks", param);
        }

        # region Kontrollauftrag
        
        /// <summary >
        /// del=0 des Kontrollsammelaufrags
        /// </summary>
        /// <param name="rows">Die Datenzeilen, die zu undelete sind</param>
        /// <remarks>
        /// DatenZeilen werden im client aus DB.Geladen: DB-->client(edit)-->DB
        /// </remarks>
        public void KonZertSammelauftragUnDelete(DataRow[] rows)
        {
            // Debug.Assert only acts in debug builds. In release builds the if below takes over
            // and a null or empty array returns without any effect.
            Debug.Assert(rows!=null && rows.Length>0);
            if (rows != null && rows.Length > 0)
            {
                // Only the first row's table is checked for the Del and PK_KonZertSammelauftrag
                // columns, so all rows are expected to come from that same table.
                DataTable tb=rows[0].Table;
                Debug.Assert(tb.Columns.Contains("Del") && tb.Columns.Contains("PK_KonZertSammelauftrag"));
                if (tb.Columns.Contains("Del") && tb.Columns.Contains("PK_KonZertSammelauftrag"))
                {
                    // Zeilen manipulatieren
                    for (int i = 0; i < rows.Length; i++)
                    {
                        DataRow row = rows[i];
                        // Rows that are not marked deleted are still set to false here; the
                        // assertion only reports them in debug builds.
                        Debug.Assert((bool)row["Del"], "der DatenSatz ist nicht gelöscht");
                        row["Del"] = false;
                    }
                    // In DB aktualisieren
                    IDataAccessObject data = getDataAccessObject("KonZertSammelauftragUnDelete", true);
                    try
                    {
                        // The rows were already changed in memory before the transaction starts.
                        // If the update fails and rolls back, they keep Del = false on the client.
                        BeginnTran();
                        data.Update(rows);
                        CommitTran();
                    }
                    catch
                    {
                        // Rolls the database back and rethrows with the original stack, so the
                        // caller sees the failure from the data layer.
                        RollBackTran();
                        throw;
                    }

                }
            }
        }

        public void Update()
        {
            try
            {
                // This local data object (KonZertSammelauftrag, opened with the second argument
                // true) is separate from the field of the same name, which handles KonZertAuftrag.
                IDataAccessObject objKonZertauftrag = getDataAccessObject("KonZertSammelauftrag", true);
                BeginnTran();
                // Saves Tables[0] of DSKontrollauftrage, which is the KonZertSammelauftrag table
                // that SucheKontrollauftraege loads. The Aktualisieren methods' changes to those
                // rows are written here.
                objKonZertauftrag.Update(DSKontrollauftrage.Tables[0]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

        }
        #endregion

        #region Suche

        /// <summary>
        /// ausgeben aller KundenMessages nach ID
        /// </summary>
        /// <param name="filter">asp, zp, date from  und date to, FkKunde, kunde und plz</param>
        public void SucheKunden(string[] filter)
        {
            // The data object gets the current language and user before GetDaten, like the other
            // search methods.
            IDataAccessObject data = getDataAccessObject("KundenSuche");
            data.Sprache = Sprache;
            data.User = User;

            // DataSet.Clear removes the rows of every table but keeps the tables, so the Contains
            // check below finds the table again on later calls.
            DSFilterKunden.Clear();

            // On the first call the query result is added as a new table. On later calls the
            // existing table is emptied, and the Merge below then refills it either way.
            if (!DSFilterKunden.Tables.Contains("KundenSuche"))
                DSFilterKunden.Tables.Add(data.GetDaten(filter));
            else
                DSFilterKunden.Tables["KundenSuche"].Clear();

            // GetDaten runs again here, so the first call queries twice (once for the Add and once
            // for the Merge) and later calls query once.
            DSFilterKunden.Merge(data.GetDaten(filter));
        }

        /// <summary>
        /// ausgeben aller KundenMessages nach ID
        /// </summary>
        /// <param name="filter">asp, zp, date from  und date to, FkKunde, kunde und plz</param>
        /// <returns>DataTable</returns>
        public DataTable CheckKontroll(string[] filter)
        {
            // Uses the base-class user, like the other checks that take no FK_Client.
            IDataAccessObject data = getDataAccessObject("KontAuftraegeCheck");
            data.Sprache = Sprache;
            data.User = base.User;
            DataTable dt=null;

            dt= data.GetDaten(filter);
            // Returns null instead of an empty table when nothing matches, so callers must test
            // for null before reading rows.
            if (dt.Rows.Count > 0)
                return dt;
            else
                return null;
        }

        /// <summary>
        /// ausgeben aller Kontrolloren gefiltert
        /// </summary>
        /// <param name="filter">asp, zp, Name</param>
        public void SucheKontrollore(string[] filter, Int32 FK_Client)
        {
            IDataAccessObject data = getDataAccessObject("KontrolloreSuche");
            data.Sprache = Sprache;
            data.User = base.User;
            // FK_Client is set on the data object so that only that client's Kontrollore are
            // returned.
            data.FK_Client = FK_Client;

            // Same clear, add-or-empty and merge pattern as SucheKunden, with the table name
            // KontrolloreSuche.
            dsFilterKontrollore.Clear();
            if (!dsFilterKontrollore.Tables.Contains("KontrolloreSuche"))
                dsFilterKontrollore.Tables.Add(data.GetDaten(filter));
            else
                dsFilterKontrollore.Tables["KontrolloreSuche"].Clear();
            dsFilterKontrollore.Merge(data.GetDaten(filter));

            // add 'Leer' to table
            DataTable dtKontrollore = DSFilterKontrollore.Tables[0];
            // After the merge, a "---" placeholder row is put at the top of the first table so
            // that a list bound to it can offer "no Kontrollor".
            DataRow row;

            row = dtKontrollore.NewRow();
            // Every column is made writable and nullable so that the placeholder, which only fills
            // the id, Code and Name, can be inserted even if the result table carries read-only or
            // not-null constraints.
            foreach (DataColumn col in dtKontrollore.Columns)
            {
                col.ReadOnly = false;
                col.AllowDBNull = true;
            }
            // The placeholder's first column holds LeerGuid. KontrollorAktualisieren compares the
            // chosen id with LeerGuid and skips all checks when they match.
            row[0] = new Guid(LeerGuid);
            row["Code"] = "";
            row["Name"] = "---";
            dtKontrollore.Rows.InsertAt(row, 0);
        }

        /// <summary>
        /// Suchen der Kontrollore einer KST
        /// </summary>
        /// <param name="fk_Kst"></param>
        /// <param name="FK_Client"></param>
        public void SucheKontrollorKst(string fk_Kst, Int32 FK_Client) // Dttable für ComboBoxCell
        {
            // Loads the Kontrollore of one KST for a combo-box cell. The result goes into two
            // DataSets: one for choosing a Kontrollor, with "---" at the top, and one for
            // filtering, which also has two filter entries.
            IDataAccessObject data = getDataAccessObject("KontrollorZuKSt");
            data.FK_Client = FK_Client;

            // Only the rows of the first table are removed. Its schema stays, so the Merge below
            // lands in the same table.
            if (DSFilterKontrolloreCmb.Tables.Count > 0)
            {
                DSFilterKontrolloreCmb.Tables[0].Rows.Clear();
            }

            DataTable dtKoZuKst = data.GetDaten(fk_Kst);
            // The loaded table is renamed to KontrolloreSuche so that the Merge matches the
            // existing table by name instead of adding a second one.
            dtKoZuKst.TableName = "KontrolloreSuche";

            DataRow row = dtKoZuKst.NewRow();

            // As in SucheKontrollore, the columns are made writable and nullable before the
            // partial placeholder row is built.
            foreach (DataColumn col in dtKoZuKst.Columns)
            {
                col.ReadOnly = false;
                col.AllowDBNull = true;
            }
            row[0] = new Guid(LeerGuid);
            row["Code"] = "";
            row["Name"] = "---";

            // 2014-12-12 '---' immer auf erste Stelle
            dtKoZuKst.Rows.InsertAt(row, 0);

            // The combo-box DataSet gets the list with only "---" added. The Copy below takes the
            // two filter rows, so they never appear among the choices.
            DSFilterKontrolloreCmb.Merge(dtKoZuKst);

            // Hinzufügen von 'Leer' und 'Zugeteilt' in DS
            DataTable FilterKontrolloreSucheCmb = dtKoZuKst.Copy();
            // The filter copy gets two more pseudo-entries with fixed Guid ids. The resulting
            // order is "---" at 0, "Leer" or "Not Assigned" at 1, "Zugeteilt" or "Assigned" at 2,
            // then the Kontrollore as loaded.
            row = FilterKontrolloreSucheCmb.NewRow();

            row[0] = new Guid("00000000-0000-0000-0000-000000000001");
            row["Code"] = "";

            // The label follows the UI language compared in lower case: a language such as "de-AT"
            // gives "Leer", and any language not starting with "de" gives "Not Assigned".
            if (Midetec.eCLib.User.SpracheUI.ToLower().StartsWith("de"))
                row["Name"] = "Leer";
            else
                row["Name"] = "Not Assigned";

            // Position 1 always exists here, because "---" was already inserted at 0 before the
            // copy.
            FilterKontrolloreSucheCmb.Rows.InsertAt(row, 1); // 'Leer'

            row = FilterKontrolloreSucheCmb.NewRow();
            row[0] = new Guid("00000000-0000-0000-0000-000000000002");
            row["Code"] = "";

            if (Midetec.eCLib.User.SpracheUI.ToLower().StartsWith("de"))
                row["Name"] = "Zugeteilt";
            else
                row["Name"] = "Assigned";

            FilterKontrolloreSucheCmb.Rows.InsertAt(row, 2); // 'Zugeteilt'

            // Only the first table of the filter DataSet is emptied before the merge, as with the
            // combo-box DataSet above.
            if (DSFilterKontrolloreSucheCmb.Tables.Count > 0)
            {
                DSFilterKontrolloreSucheCmb.Tables[0].Rows.Clear();
            }

            DSFilterKontrolloreSucheCmb.Merge(FilterKontrolloreSucheCmb);
        }

        /// <summary>
        /// ausgeben aller Zertifizierer gefiltert
        /// </summary>
        /// <param name="filter">asp, zp, Name</param>
        public void SucheZertifizierer(string[] filter, Int32 FK_Client)
        {
            // Loads the filtered Zertifizierer list with client, language and user set, and always
            // adds a "---" placeholder at the top.
            IDataAccessObject data = getDataAccessObject("ZertifiziererSuche");
            data.Sprache = Sprache;
            data.User = base.User;
            data.FK_Client = FK_Client;

            // After the rows are cleared, a missing table is added from one query; otherwise one
            // query result is merged in. Each call therefore queries once, unlike SucheKunden and
            // SucheKontrollore.
            dsFilterZertifizierer.Clear();
            if (!dsFilterZertifizierer.Tables.Contains("ZertifiziererSuche"))
            {
                dsFilterZertifizierer.Tables.Add(data.GetDaten(filter));
            }
            else
                dsFilterZertifizierer.Merge(data.GetDaten(filter));

            // add 'Leer' to table
            DataTable dtZertifizierer = dsFilterZertifizierer.Tables[0];
            DataRow row;

            // The placeholder works as in SucheKontrollore: columns are made writable and
            // nullable, LeerGuid goes in the first column, and "---" is placed at index 0.
            row = dtZertifizierer.NewRow();
            foreach (DataColumn col in dtZertifizierer.Columns)
            {
                col.ReadOnly = false;
                col.AllowDBNull = true;
            }
            row[0] = new Guid(LeerGuid);
            row["Code"] = "";
            row["Name"] = "---";
            dtZertifizierer.Rows.InsertAt(row, 0);
        }

        /// <summary>
        /// Suchen der Zertifizierer einer KST
        /// </summary>
        /// <param name="fk_Kst"></param>
        /// <param name="FK_Client"></param>
        public void SucheZertifiziererKst(string fk_Kst, Int32 FK_Client) // Dttable für ComboBoxCell
        {
            // Zertifizierer counterpart of SucheKontrollorKst. The difference is that the
            // combo-box DataSet is cleared completely, all tables included, instead of only the
            // rows of its first table.
            IDataAccessObject data = getDataAccessObject("ZertifiziererZuKSt");
            data.FK_Client = FK_Client;

            dsFilterZertifiziererCmb.Clear();

            DataTable dtCertZuKst = data.GetDaten(fk_Kst);
            // Renamed to ZertifiziererSuche so that Merge fills a table of that name in both
            // target DataSets.
            dtCertZuKst.TableName = "ZertifiziererSuche";

            DataRow row = dtCertZuKst.NewRow();

            foreach (DataColumn col in dtCertZuKst.Columns)
            {
                col.ReadOnly = false;
                col.AllowDBNull = true;
            }
            row[0] = new Guid(LeerGuid);
            row["Code"] = "";
            row["Name"] = "---";
            dtCertZuKst.Rows.InsertAt(row, 0);

            // The combo-box set receives the list with only "---". The filter entries are added to
            // a copy below.
            dsFilterZertifiziererCmb.Merge(dtCertZuKst);

            // Hinzufügen von 'Leer' und 'Zugeteilt' in DS
            DataTable FilterCertifiererSucheCmb = dtCertZuKst.Copy();
            // Builds the filter copy with "Leer" or "Not Assigned" at index 1 and "Zugeteilt" or
            // "Assigned" at index 2, chosen by the UI language as in the Kontrollor variant.
            row = FilterCertifiererSucheCmb.NewRow();

            row[0] = new Guid("00000000-0000-0000-0000-000000000001");
            row["Code"] = "";

            if (Midetec.eCLib.User.SpracheUI.ToLower().StartsWith("de"))
                row["Name"] = "Leer";
            else
                row["Name"] = "Not Assigned";

            FilterCertifiererSucheCmb.Rows.InsertAt(row, 1);

            row = FilterCertifiererSucheCmb.NewRow();
            row[0] = new Guid("00000000-0000-0000-0000-000000000002");
            row["Code"] = "";

            if (Midetec.eCLib.User.SpracheUI.ToLower().StartsWith("de"))
                row["Name"] = "Zugeteilt";
            else
                row["Name"] = "Assigned";

            FilterCertifiererSucheCmb.Rows.InsertAt(row, 2);

            // The whole filter DataSet is cleared before the merge, so rows from earlier calls do
            // not remain.
            DsFilterZertifiziererSucheCmb.Clear();
            DsFilterZertifiziererSucheCmb.Merge(FilterCertifiererSucheCmb);
        }

        /// <summary>
        /// ausgeben aller Kontrollaufträge nach
        /// </summary>
        /// <param name="filter">vonDatum, BisDatum, fk_Kunde, fk_Kontrollor, fk_Zertifizierer</param>
        public void SucheKontrollauftraege(string[] filter)
        {
            // The table name is needed twice: for the Contains check and for the column loop
            // below, which both expect the query to return a table named KonZertSammelauftrag.
            String Tablename = "KonZertSammelauftrag";
            IDataAccessObject data = getDataAccessObject("KonZertSammelauftragSuche");
            data.Sprache = Sprache;
            data.User = base.User;

            dsKontrollauftrage.Clear();
            // Rows are cleared first, then the table is either added or merged, so each call runs
            // one query.
            if (!dsKontrollauftrage.Tables.Contains(Tablename))
                dsKontrollauftrage.Tables.Add(data.GetDaten(filter));
            else
                dsKontrollauftrage.Merge(data.GetDaten(filter));

            // All columns are made writable because the Aktualisieren and Erstelle methods write
            // fields such as FK_Kontrollor, ErrorKontrollor and AktError into these rows, and
            // Update saves them. A differently named result table would make this indexer throw.
            foreach (DataColumn col in dsKontrollauftrage.Tables["KonZertSammelauftrag"].Columns)
                col.ReadOnly = false;
        }

        /// <summary>
        /// Ausgeben der Konzert-DL zu einem Sammelauftrag
        /// </summary>
        /// <param name="fk_sammelauftrag"></param>
        public DataTable GetKontrollDetailAuftrag(string fk_sammelauftrag)
        {
            // Returns the KonZertAuftrag detail rows of one Sammelauftrag through the shared data
            // object. The Dienstleitung check reads FK_KonZertDienstLeistung and Bezeichnung from
            // them.
            return objKonZertauftrag.GetDaten(fk_sammelauftrag);
        }
        #endregion

        #region Aktualisieren Kontrollor und Zertifizierer

        /// <summary>
        /// Prüfen, ob die Organisation keine der Personen mit Negativliste "Kontrollor/Zertifizierer in diesem Organ" hat
        /// </summary>
        /// <param name="pk">Organisation's ID</param>
        /// <param name="fk_person">Kontrollor/Zertifizierer's ID</param>
        /// <returns>true wenn gut, false wenn der Kontrollor/Zertifizierer in der NR hat</returns>
        public bool CheckNegOrganZuPerson(string pk, string fk_person, string art)
        {
            Boolean returnValue = false;
            DataSet dsCheckNegativ = new DataSet();
            try
            {
                // The result is inverted compared with most checks: a first-column count above
                // zero means the person is on the negative list, so false is returned. No row, or
                // a count of 0, gives true.
                IDataAccessObject data = getDataAccessObject("CheckNegListe");
                DataTable dtCheckNegativ = data.GetDaten(pk, fk_person, art);
                // The first cell must be a boxed Int32. A DBNull or another numeric type makes the
                // cast throw, and the catch passes the exception on.
                if (dtCheckNegativ.Rows.Count > 0 && (int)dtCheckNegativ.Rows[0][0] > 0)
                    returnValue = false;
                else
                    returnValue = true;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }

        /// <summary>
        /// Prüfen, ob die Kontrollor/Zertifizierer die Dienstleistungen des Auftrags hat
        /// </summary>
        /// <param name="pk">Kontrollor/Zertifizierer's ID</param>
        /// <param name="fk_konzertdienstleistung">KonzertDienstleistung's ID (string.Empty--> alle im Auftrag)</param>
        /// <returns>true wenn gut, false wenn nicht die Dienstleistungen hat</returns>
        public bool CheckDienstleistung(string pk, string fk_konzertdienstleistung, string art, string KonzertSaison)
        {
            Boolean returnValue = false;
            DataSet dsCheckDL = new DataSet();
            try
            {
                // Parameters go to CheckKonZertDienstleistungZuAuftrag in order: person id,
                // Dienstleistung id, art ("K" or "Z") and season.
                IDataAccessObject data = getDataAccessObject("CheckKonZertDienstleistungZuAuftrag");
                DataTable dtCheckDL = data.GetDaten(pk, fk_konzertdienstleistung, art, KonzertSaison);

                // True only when at least one row exists and its first column is above zero; an
                // empty result means the Dienstleistung is missing.
                if (dtCheckDL.Rows.Count > 0 && (int)dtCheckDL.Rows[0][0] > 0)
                    returnValue = true;
                else
                    returnValue = false;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }

        /// <summary>
        /// Prüfen, ob die Kontrollor/Zertifizierer Spezialgebiet als Kunde hat hat
        /// </summary>
        /// <param name="pk">Kontrollor/Zertifizierer's ID</param>
        /// <param name="fk_kunde">Kunde's ID</param>
        /// <returns>true wenn gut, false wenn nicht der Kunde als Spezialgebiet hat</returns>
        public bool CheckSpezialgebiet(string pk, string fk_kunde, string art)
        {
            // Uses the client of the current User type, so callers that work on another client
            // must call the four-argument overload.
            return CheckSpezialgebiet(pk, fk_kunde, art, Midetec.eCLib.User.FK_Client);
        }

        /// <summary>
        /// Prüfen, ob die Kontrollor/Zertifizierer Spezialgebiet als Kunde hat hat
        /// </summary>
        /// <param name="pk">Kontrollor/Zertifizierer's ID</param>
        /// <param name="fk_kunde">Kunde's ID</param>
        /// <returns>true wenn gut, false wenn nicht der Kunde als Spezialgebiet hat</returns>
        public bool CheckSpezialgebiet(string pk, string fk_kunde, string art, Int32 FK_selClient)
        {
            Boolean returnValue = false;
            DataSet dsCheckDL = new DataSet();
            try
            {
                IDataAccessObject data = getDataAccessObject("CheckSpezialgebiet");
                // The client id is passed as a string, the fourth GetDaten parameter after person,
                // customer and art.
                DataTable dtCheckDL = data.GetDaten(pk, fk_kunde, art, (FK_selClient).ToString());

                // A first-column count above 0 means the customer lies in one of the person's
                // special fields; no row or 0 gives false.
                if (dtCheckDL.Rows.Count > 0 && (int)dtCheckDL.Rows[0][0] > 0)
                    returnValue = true;
                else
                    returnValue = false;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }

        /// <summary>
        /// Prüfen, ob die Kontrollor/Zertifizierer die Kontrollarten des Auftrags hat
        /// </summary>
        /// <param name="pk_kza">Kontrollauftrag's ID</param>
        /// <param name="pk">Kontrollor/Zertifizierer's ID</param>
        /// <returns>true wenn gut, false wenn nicht</returns>
        public bool CheckKontrollarten(string pk_kza,string pk, string art)
        {
            Boolean returnValue = false;
            DataSet dsCheckDL = new DataSet();
            try
            {
                IDataAccessObject data = getDataAccessObject("CheckKontrollarten");
                // The Sammelauftrag id comes first, then the person and the art, in the order
                // CheckKontrollarten expects.
                DataTable dtCheckDL = data.GetDaten(pk_kza,pk, art);

                // True when the first column counts more than zero matching Kontrollarten.
                if (dtCheckDL.Rows.Count > 0 && (int)dtCheckDL.Rows[0][0] > 0)
                    returnValue = true;
                else
                    returnValue = false;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }

        /// <summary>
        /// Prüfen, ob die Kontrollor/Zertifizierer Sprache als Kunde hat hat
        /// </summary>
        /// <param name="pk">Kontrollor/Zertifizierer's ID</param>
        /// <param name="fk_kunde">Kunde's ID</param>
        /// <returns>true wenn gut, false wenn nicht der Kunde als Sprache hat</returns>
        public bool CheckSprache(string pk, string fk_kunde, string art)
        {
            Boolean returnValue = false;
            DataSet dsCheckDL = new DataSet();
            try
            {
                IDataAccessObject data = getDataAccessObject("CheckSprache");
                // Checks a language match between the person and the customer for the given art; a
                // count above zero passes.
                DataTable dtCheckDL = data.GetDaten(pk, fk_kunde, art);

                if (dtCheckDL.Rows.Count > 0 && (int)dtCheckDL.Rows[0][0] > 0)
                    returnValue = true;
                else
                    returnValue = false;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }

        /// <summary>
        /// Prüfen, ob die Kontrolle, Zertifierung zeitlich geht
        /// </summary>
        /// <param name="pk">Kontrollor/Zertifizierer's ID</param>
        /// <param name="VonZeit">Beginn Kontrolle/Zertifierung</param>
        /// <param name="BisZeit">Ende Kontrolle/Zertifierung</param>
        /// <returns>true wenn gut, false wenn zeitlich nicht passt</returns>
        public bool CheckVergabeZeit(string pk, string VonZeit, string BisZeit, string art)
        {
            Boolean returnValue = false;
            try
            {
                // Without both a start and an end time, the check passes at once and nothing is
                // queried.
                if (String.IsNullOrEmpty(VonZeit) || String.IsNullOrEmpty(BisZeit))
                    return true;
                // Convert.ToDateTime parses with the current culture, and a string it cannot read
                // throws FormatException, which is passed on.
                DateTime dt_VonZeit = Convert.ToDateTime(VonZeit);
                DateTime dt_BisZeit = Convert.ToDateTime(BisZeit);
                IDataAccessObject data = getDataAccessObject("CheckVergabeZeit");
                // Both times are sent in the fixed "yyyy-MM-dd HH:mm:ss" form so that the query
                // does not depend on the client culture; a time of 8:30 is sent as 08:30:00 on its
                // date.
                DataTable dtCheckDL = data.GetDaten(pk, dt_VonZeit.ToString("yyyy-MM-dd HH:mm:ss"), dt_BisZeit.ToString("yyyy-MM-dd HH:mm:ss"), art);

                // returnValue starts as false, so an empty result or a count of 0 fails the check.
                if (dtCheckDL.Rows.Count > 0 && (int)dtCheckDL.Rows[0][0] > 0)
                    returnValue = true;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }



        public bool CheckVergabeZeitKunde(string pk, string VonZeit, string BisZeit, string art)
        {
            Boolean returnValue = false;
            try
            {
                // Same logic as CheckVergabeZeit with the same data-access name. The caller passes
                // the customer id as pk here, so the time window is checked against the customer.
                if (String.IsNullOrEmpty(VonZeit) || String.IsNullOrEmpty(BisZeit))
                    return true;
                DateTime dt_VonZeit = Convert.ToDateTime(VonZeit);
                DateTime dt_BisZeit = Convert.ToDateTime(BisZeit);
                IDataAccessObject data = getDataAccessObject("CheckVergabeZeit");
                // The four parameters have the same layout as in CheckVergabeZeit, with the
                // customer id in first place.
                DataTable dtCheckDL = data.GetDaten(pk, dt_VonZeit.ToString("yyyy-MM-dd HH:mm:ss"), dt_BisZeit.ToString("yyyy-MM-dd HH:mm:ss"), art);

                if (dtCheckDL.Rows.Count > 0 && (int)dtCheckDL.Rows[0][0] > 0)
                    returnValue = true;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }


        public bool CheckVergabeZeitKundeZuOrgan(string pk, string pk_kunde, string VonZeit, string BisZeit, string art)
        {
            Boolean returnValue = false;
            try
            {
                if (String.IsNullOrEmpty(VonZeit) || String.IsNullOrEmpty(BisZeit))
                    return true;
                DateTime dt_VonZeit = Convert.ToDateTime(VonZeit);
                DateTime dt_BisZeit = Convert.ToDateTime(BisZeit);
                IDataAccessObject data = getDataAccessObject("CheckVergabeZeit");
                // The same data-access name is given five parameters here, the person and the
                // customer ids before the two formatted times and the art.
                DataTable dtCheckDL = data.GetDaten(pk, pk_kunde, dt_VonZeit.ToString("yyyy-MM-dd HH:mm:ss"), dt_BisZeit.ToString("yyyy-MM-dd HH:mm:ss"), art);

                if (dtCheckDL.Rows.Count > 0 && (int)dtCheckDL.Rows[0][0] > 0)
                    returnValue = true;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }


        /// <summary>
        /// Prüfen, ob die Kontrollor/Zertifizierer Kulturkategorie als Kunde hat hat
        /// </summary>
        /// <param name="pk">Kontrollor/Zertifizierer's ID</param>
        /// <param name="fk_person">Kunde's ID</param>
        /// <returns>true wenn gut, false wenn nicht der Kunde als Kulturkategorie hat</returns>
        public bool CheckKulturkategorien(string pk, string fk_person, string art, string KonzertSaison)
        {
            Boolean returnValue = false;
            DataSet dsCheckDL = new DataSet();
            try
            {
                IDataAccessObject data = getDataAccessObject("CheckKulturkategorien");
                // Parameters are person id, the second id, art and season; a first-column count
                // above zero passes.
                DataTable dtCheckDL = data.GetDaten(pk, fk_person, art, KonzertSaison);

                if (dtCheckDL.Rows.Count > 0 && (int)dtCheckDL.Rows[0][0] > 0)
                    returnValue = true;
                else
                    returnValue = false;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }

        /// <summary>
        /// Prüfen, ob die Kontrollor/Zertifizierer Tierkategorie als Kunde hat hat
        /// </summary>
        /// <param name="pk">Kontrollor/Zertifizierer's ID</param>
        /// <param name="fk_person">Kunde's ID</param>
        /// <returns>true wenn gut, false wenn nicht der Kunde als Tierkategorie hat</returns>
        public bool CheckTierkategorien(string pk, string fk_person, string art, string KonzertSaison)
        {
            Boolean returnValue = false;
            DataSet dsCheckDL = new DataSet();
            try
            {
                IDataAccessObject data = getDataAccessObject("CheckTierkategorien");
                // Built like CheckKulturkategorien, but queries CheckTierkategorien.
                DataTable dtCheckDL = data.GetDaten(pk, fk_person, art, KonzertSaison);

                if (dtCheckDL.Rows.Count > 0 && (int)dtCheckDL.Rows[0][0] > 0)
                    returnValue = true;
                else
                    returnValue = false;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }
        /// <param name="pk">Kontrollor/Zertifizierer's ID</param>
        /// <param name="art">type of record (K,Z)</param>/// 
        /// /// <param name="rowCount">Anzahl aktuell zu bearbeitender Kontrollaufträge</param>/// 
        /// /// <param name="fk_KontrollArtArr">Kontrollarten der Aufträge</param>
        /// <param name="KonzertSaison">Saison</param>
        /// <returns>true wenn gut, false wenn nicht der Kunden ins Schema hat oder die Anzahl überschritten wird</returns>
        public bool CheckMaxKontrollen(string pk, string art,string KonzertSaison, int rowCount, Guid[] fk_KontrollArtArr)
        {
            Boolean returnValue = false;
            DataSet dsCheckDL = new DataSet();
            IDataAccessObject data = getDataAccessObject("CheckMaxKontrollen");
            // The Kontrollart ids are joined with "|", so two ids become "a|b". An empty or null
            // array is sent as null, not as an empty string.
            DataTable dtCheckDL = data.GetDaten(pk, art, KonzertSaison, (fk_KontrollArtArr != null && fk_KontrollArtArr.Length > 0) ? string.Join("|", fk_KontrollArtArr) : null);

            if (dtCheckDL.Rows.Count > 0)
            {
                // The three counters are read by column name with -1 given as the default
                // argument.
                int MaxKontrollen = dtCheckDL.Rows[0].FieldI("MaxKontrollen", -1);
                int Kontrollen = dtCheckDL.Rows[0].FieldI("Kontrollen", -1);
                int Result = dtCheckDL.Rows[0].FieldI("Result", -1);

                // A MaxKontrollen of 0 or less means no limit. Otherwise, with rowCount not
                // negative, the orders being processed are added: Max 10, Kontrollen 8, rowCount 2
                // gives 10 <= 10, which passes, while rowCount 3 gives 11, which fails. A negative
                // rowCount uses the Result column instead.
                if (MaxKontrollen <= 0)
                    returnValue = true;
                else if (rowCount >= 0)
                    returnValue = (Kontrollen + rowCount <= MaxKontrollen);
                else
                    returnValue = Result > 0;
            }
            else
            {
                // With no row at all, the limit cannot be checked and the check fails.
                returnValue = false;
                return returnValue;
            }

            return returnValue;
        }

        /// <summary>
        /// Prüfen, ob das Gebiet der Kontrollor/Zertifizierer ein bevorzugtes hat
        /// </summary>
        /// <param name="pk">Kontrollor/Zertifizierer's ID</param>
        /// <param name="plzKunde">Postleitzahl des Kunden</param>
        /// <returns>true wenn ein bevorzugtes Gebiet vorhanden ist, ansonsten false</returns>
        public bool CheckGebietBevorzugt(string pk, string plzKunde)
        {
            Boolean returnValue = false;
            DataSet dsCheckBevor = new DataSet();
            try
            {
                IDataAccessObject data = getDataAccessObject("Checkgebiet");
                // The same Checkgebiet query also serves CheckGebietEingeschraenkt; this method
                // reads its Bevorzugt column.
                DataTable dtCheckBevor = data.GetDaten(pk, plzKunde);

                // Passes only when a Bevorzugt value above zero is returned; no row fails.
                if (dtCheckBevor.Rows.Count > 0 && (int)dtCheckBevor.Rows[0]["Bevorzugt"] > 0)
                    returnValue = true;
                else
                    returnValue = false;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }

        /// <summary>
        /// Prüfen, ob die Kontrollor/Zertifizierer in einer Gruppe beim Gruppierungsmodel übereinstimmen
        /// </summary>
        /// <param name="fk_kontrollor">Kontrollor's ID</param>
        /// <param name="fk_Zertifizierer">Zertifizierer's ID</param>
        /// <param name="fk_person">Kunde's ID</param>
        /// <returns>leer wenn alles ok, ansonsten text mit der fehler meldung</returns>
        public string CheckGruppenUeberEinstimmung(string fk_kontrollor, string fk_Zertifizierer, string fk_person, Int32 FK_Client)
        {
            string result = "";
            DataSet dsCheckBevor = new DataSet();
            try
            {
                IDataAccessObject data = getDataAccessObject("CheckGruppenUeberEinstimmung");
                data.FK_Client = FK_Client;
                // The Kontrollor or the Zertifizierer id may be null, as the Aktualisieren methods
                // pass only the one being checked. FK_Client is set on the data object beforehand.
                DataTable dtCheckBevor = data.GetDaten(fk_kontrollor, fk_Zertifizierer, fk_person);

                // Convert.ToString turns a DBNull cell into "", so both an empty result and a null
                // message count as agreement.
                if (dtCheckBevor.Rows.Count > 0)
                    result = Convert.ToString(dtCheckBevor.Rows[0][0]);
                else
                    result = "";
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return result;
        }

        /// <summary>
        /// Prüfen des Kontrollergebnisses eines Kontrollauftrags für den Zertifizierer
        /// </summary>
        /// <param name="fk_KZA">Kontrollauftrag's ID</param>
        /// <param name="fk_Zertifizierer">Zertifizierer's ID</param>
        /// <returns>Ergebnis der Prüfung, false wenn nichts gefunden</returns>
        public bool CheckZEKontrollErgebnis(string fk_KZA, string fk_Zertifizierer)
        {
            Boolean result = false;
            DataSet dsCheckBevor = new DataSet();
            try
            {
                IDataAccessObject data = getDataAccessObject("CheckZEKontrollErgebnis");
                // Parameters are the Sammelauftrag id and the Zertifizierer id.
                DataTable dtCheckBevor = data.GetDaten(fk_KZA, fk_Zertifizierer);

                // The first cell is cast to bool, so it must be a boxed Boolean. With no rows the
                // result stays false.
                if (dtCheckBevor.Rows.Count > 0)
                    result = (bool)dtCheckBevor.Rows[0][0];
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return result;
        }

        /// <summary>
        /// Prüfen, ob das Gebiet der Kontrollor/Zertifizierer ein Eingeschraenkt hat
        /// </summary>
        /// <param name="pk">Kontrollor/Zertifizierer's ID</param>
        /// <param name="plzKunde">Postleitzahl des Kunden</param>
        /// <returns>true wenn kein Eingeschraenktes Gebiet vorhanden ist, ansonsten false</returns>
        public bool CheckGebietEingeschraenkt(string pk, string plzKunde)
        {
            Boolean returnValue = false;
            DataSet dsCheckBevor = new DataSet();
            try
            {
                IDataAccessObject data = getDataAccessObject("Checkgebiet");
                DataTable dtCheckBevor = data.GetDaten(pk, plzKunde);

                // Inverted: an Eingeschraenkt value above zero means the customer's postcode is in
                // a restricted area for this person, which gives false.
                if (dtCheckBevor.Rows.Count > 0 && (int)dtCheckBevor.Rows[0]["Eingeschraenkt"] > 0)
                    returnValue = false;
                else
                    returnValue = true;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }

        /// <summary>
        /// Prüft ob der Kontrollor in den Vorjahren dieselben Kulturkategorien,Tierkategorien,Kontrollarten bereits kontrolliert hat der Kunde bereits kontrolliert und ob das mit dem Gruppe OK ist
        /// </summary>
        /// <param name="fk_kontrollor">Kontrollor</param>
        /// <param name="fk_Konzertsaison">aktuelle Saison</param>
        /// <param name="fk_Konzertsammelauftrag">aktueller Konzertsamelauftrag</param>
        /// <param name="fk_Kunde">Zu besuchender Kunde</param>
        /// <param name="FK_KDLs">nur Konzertdienstleisitungen (ISO codes) in Array möglich</param>
        /// <param name="fk_KontrollArtArr">falls nicht Null, gibt es false</param>
        /// <returns>true bereits kontrolliert, false nicht kontrolliert in den Vorjahren</returns>
        public bool CheckKoVorjahre(string fk_kontrollor, string fk_Konzertsaison, string fk_Konzertsammelauftrag, string fk_Kunde, string[] FK_KDLs, Guid[] fk_KontrollArtArr)
        {
            Boolean returnValue = false;
            DataSet dsCheckBevor = new DataSet();

            IDataAccessObject data = getDataAccessObject("CheckKoVorjahr");
            // Without try/catch, any exception goes straight to the caller. FK_KDLs is joined with
            // "|" when it is not null, and an empty array becomes an empty joined string. The
            // Kontrollart array is sent as null when it is empty.
            DataTable dtCheckBevor = data.GetDaten(fk_kontrollor, fk_Konzertsaison, fk_Konzertsammelauftrag, fk_Kunde, FK_KDLs != null ? string.Join("|", FK_KDLs) : null, (fk_KontrollArtArr != null && fk_KontrollArtArr.Length > 0) ? string.Join("|", fk_KontrollArtArr) : null);

            // Reads the Eingeschraenkt column of the result; a value above zero means true.
            if (dtCheckBevor.Rows.Count > 0 && (int)dtCheckBevor.Rows[0]["Eingeschraenkt"] > 0)
                returnValue = true;
            else
                returnValue = false;

            return returnValue;
        }

        /// <summary>
        /// Prüft wie viele Kontrollen der Kontrollor schon besucht hat
        /// </summary>
        /// <param name="fk_kontrollor">Kontrollor</param>
        /// <param name="fk_kunde">Zu besuchender Konde</param>
        /// <param name="art">TK Betrieb, LT Partner</param>
        /// <returns>Anzahl</returns>
        public int CheckVorjahrskontrollen(string fk_kontrollor, string fk_kunde, string art)
        {
            int returnValue = 0;
            DataSet dsCheckBevor = new DataSet();
            try
            {
                IDataAccessObject data = getDataAccessObject("CheckVorjahrskontrollen");
                DataTable dtCheckBevor = data.GetDaten(fk_kontrollor, fk_kunde, art);

                // Returns the count from the first cell when it is positive. No row, zero and
                // negative values all return 0.
                if (dtCheckBevor.Rows.Count > 0 && (int)dtCheckBevor.Rows[0][0] > 0)
                    returnValue = (int)dtCheckBevor.Rows[0][0];
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }

        /// <summary>
        /// Prüft ob das Kunde mit diesen Kulturkategorien,Tierkategorien,Kontrollarten bereits kontrolliert worden ist
        /// </summary>
        /// <param name="fk_kontrollor">Kontrollor</param>
        /// <param name="fk_kunde">Zu besuchender Konde</param>
        /// <param name="art">TK Betrieb, LT Partner</param>
        /// <param name="fk_KontrollArtArr">falls nicht Null, gibt es false</param>
        /// <returns>true bereits kontrolliert, false nicht kontrolliert in den Vorjahren</returns>
        public bool CheckMaxVorjahrskontrollen(string fk_kontrollor, string fk_kunde, string art, Guid[] fk_KontrollArtArr)
        {
            Boolean returnValue = false;
            DataSet dsCheckBevor = new DataSet();

            IDataAccessObject data = getDataAccessObject("CheckMaxVorjahrskontrollen");
            DataTable dtCheckBevor = data.GetDaten(fk_kontrollor, fk_kunde, art, (fk_KontrollArtArr != null && fk_KontrollArtArr.Length > 0) ? string.Join("|", fk_KontrollArtArr) : null);

            // Only a Wert of exactly 1 counts as true; any other value or no row gives false.
            if (dtCheckBevor.Rows.Count > 0 && (int)dtCheckBevor.Rows[0]["Wert"] == 1)
                returnValue = true;
            else
                returnValue = false;

            return returnValue;
        }

        /// <summary>
        /// Prüft ob das Kunde Partnerbetriebe hat
        /// </summary>
        /// <param name="fk_kontrollor">Kontrollor</param>
        /// <param name="fk_person">Kunde</param>
        /// <param name="art">TK Betrieb, LT Partner</param>
        /// <param name="KonzertSaison">AKtuell Konzertsaison</param>
        /// <returns>Anzahl</returns>
        public int CheckPartnerbetriebe(string fk_kontrollor, string fk_person, string art, string KonzertSaison)
        {
            int returnValue = 0;
            DataSet dsCheckBevor = new DataSet();
            try
            {
                IDataAccessObject data = getDataAccessObject("Checkpartnerbetriebe");
                DataTable dtCheckBevor = data.GetDaten(fk_kontrollor, fk_person, art, KonzertSaison);

                // Returns the positive first-cell count, and 0 otherwise, like
                // CheckVorjahrskontrollen.
                if (dtCheckBevor.Rows.Count > 0 && (int)dtCheckBevor.Rows[0][0] > 0)
                    returnValue = (int)dtCheckBevor.Rows[0][0];
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }

        /// <summary>
        /// Prüfen, ob die Zertifizierer/Kontrollor von der selben Person ist
        /// </summary>
        /// <param name="fk_kontrollor"></param>
        /// <param name="fk_Zertifizierer"></param>
        /// <returns>true wenn OK, false wenn nicht</returns>
        public bool CheckKoNotZe(string fk_kontrollor, string fk_Zertifizierer)
        {
            Boolean returnValue = false;
            try
            {
                // Each id is mapped to its person for the given system group. The check passes
                // when the two persons differ and fails when Kontrollor and Zertifizierer are the
                // same person.
                if (GetFK_Person(TB.toGuid(fk_kontrollor), SystemGruppenEnum.Kontrollor) != GetFK_Person(TB.toGuid(fk_Zertifizierer), SystemGruppenEnum.Zertifizierer))
                    returnValue = true;
                else
                    returnValue = false;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }

        /// <summary>
        /// Prüft ob dem Kontrollor bevorzugte Länder zugewiesen wurden, und ob der Kunde einem der bevorzugten Länder zugewiesen ist
        /// </summary>
        /// <param name="fk_kontrollor"></param>
        /// <param name="fk_person"></param>
        /// <returns>true wenn ok, false bevorzugtes Land ohne Kunde, oder kein matching</returns>
        public bool CheckPreferredAreaCountry(string fk_kontrollor, string fk_person)
        {
            Boolean returnValue = false;
            DataSet dsCheckBevor = new DataSet();
            try
            {
                IDataAccessObject data = getDataAccessObject("CheckPreferredAreaCountry");
                DataTable dtCheckBevor = data.GetDaten(fk_kontrollor, fk_person);

                // Passes only when the query returns Wert = 1.
                if (dtCheckBevor.Rows.Count > 0 && (int)dtCheckBevor.Rows[0]["Wert"] == 1)
                    returnValue = true;
                else
                    returnValue = false;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }

        /// <summary>
        /// Prüft ob dem Kontrollor eingeschränkte Länder zugewiesen wurden, und ob der Kunde einem der eingeschränkten Länder zugewiesen ist
        /// </summary>
        /// <param name="fk_kontrollor"></param>
        /// <param name="fk_person"></param>
        /// <returns>true wenn ok, false eingeschränktes Land mit Kunde, oder kein einschränkendes matching</returns>
        public bool CheckRestrictedAreaCountry(string fk_kontrollor, string fk_person)
        {
            Boolean returnValue = false;
            DataSet dsCheckBevor = new DataSet();
            try
            {
                IDataAccessObject data = getDataAccessObject("CheckRestrictedAreaCountry");
                DataTable dtCheckBevor = data.GetDaten(fk_kontrollor, fk_person);

                // Same rule as CheckPreferredAreaCountry: Wert = 1 passes, anything else fails.
                if (dtCheckBevor.Rows.Count > 0 && (int)dtCheckBevor.Rows[0]["Wert"] == 1)
                    returnValue = true;
                else
                    returnValue = false;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }

        /// <summary>
        /// Prüft ob der Kontrollor/Zertifizierer nicht die selbe Gruppe wie der Kunde haben darf
        /// </summary>
        /// <param name="fk_kontrollor"></param>
        /// <param name="fk_person"></param>
        /// <param name="art">TK Betrieb, LT Partner</param>
        /// <param name="KonzertSaison">AKtuell Konzertsaison</param>
        /// <returns>true wenn kein match, false wenn matchung gefunden wird</returns>
        public bool CheckKundenGruppen(string fk_kontrollor, string fk_person, string art, string KonzertSaison)
        {
            Boolean returnValue = false;
            try
            {
                IDataAccessObject data = getDataAccessObject("CheckKundenGruppen");
                DataTable dtCheckBevor = data.GetDaten(fk_kontrollor, fk_person, art, KonzertSaison);

                // Wert = 1 passes; any other value or an empty result fails.
                if (dtCheckBevor.Rows.Count > 0 && (int)dtCheckBevor.Rows[0]["Wert"] == 1)
                    returnValue = true;
                else
                    returnValue = false;
            }
            catch (Exception objException)
            {
                throw objException;
            }

            return returnValue;
        }

        /// <summary>
        /// Aktualieren der Kontrollor
        /// </summary>
        /// <param name="dr">Datenzeile</param>
        /// <param name="fK_Kontrollor">FK_Kontrollor</param>
        /// <param name="zeitKontrollorVon">Von zeit</param>
        /// <param name="zeitKontrollorBis">Bis zeit</param>
        /// <param name="kontrollor">Kontrollor-Name</param>
        /// <param name="check">Checkbox vorhanden</param>
        /// <param name="chk">Checkbox-Objekt</param>
        public bool KontrollorAktualisieren(DataRow dr, int rowCount, string fK_Kontrollor, string zeitKontrollorVon, string zeitKontrollorBis, string kontrollor, bool check, UserControl chk, string KonzertSaison, Int32 FK_Client)
        {
            // Runs the checks chosen in the UserControl for one Sammelauftrag row and a candidate
            // Kontrollor. On success the Kontrollor and the times are written into the row and
            // true is returned. On any failed check the row keeps its current Kontrollor, Check is
            // 1, and false is returned.
            string pk = dr["PK_KonZertSammelAuftrag"].ToString();
            bool error = false;
            // Check and ErrorKontrollor are reset so that each call builds the report from nothing
            // and does not add to an earlier one.
            dr["Check"] = 0;

            dr["ErrorKontrollor"] = "";

            // The detail rows are loaded before the checks, even when no check runs, because the
            // Dienstleitung check walks them.
            DataTable dtKonZertdl = GetKontrollDetailAuftrag(pk);
            // Checks are skipped when no checking is wanted or when the "---" entry (LeerGuid) was
            // chosen. error then stays false, and the row is assigned LeerGuid as its Kontrollor.
            if (check && fK_Kontrollor != LeerGuid)
            {
                // Only the direct children of the first child control are inspected. CheckBoxes
                // nested deeper are not found.
                foreach (Control ctrl in chk.Controls[0].Controls)
                {
                    // The exact type is compared, so controls derived from CheckBox are ignored.
                    if (ctrl.GetType() == typeof(CheckBox))
                    {
                        // A check runs only when its box is both checked and enabled.
                        if (((CheckBox)ctrl).Checked && ctrl.Enabled)
                        {
                            string text = "";
                            // The header is written once, on the first active box: the row's Name,
                            // then the localized "Kontrollor: " label and the candidate's name.
                            // Each check then adds a line such as "<box text> OK" or "<box text>
                            // Error".
                            if (dr["ErrorKontrollor"] == null || dr["ErrorKontrollor"].ToString() == "")
                            {
                                text = LocObjectStore["KontrollAuftragsVergabe"].GetText("Kontrollor", "Kontrollor") + ": ";
                                dr["ErrorKontrollor"] = dr["Name"] + "\n";
                                dr["ErrorKontrollor"] += text + kontrollor + "\n";
                            }
                            text = ((CheckBox)ctrl).Text;
                            // The case labels are the checkbox control names. A box whose name
                            // matches no case still causes the header to be written, but adds no
                            // line.
                            switch (((CheckBox)ctrl).Name)
                            {
                                case "chkKontrollAuftragsVergabeCheck_KOVorjahr":
                                    List<Guid> lstFK_KonZertArt = new List<Guid>();
                                    // The distinct FK_KonZertArt values come from the shared
                                    // dtKonZertauftrag, not from this row, so they reflect the
                                    // last created KonZertAuftrag or the table loaded in the
                                    // constructor.
                                    foreach (DataRow dr_in in dtKonZertauftrag.Rows)
                                    {
                                        lstFK_KonZertArt.Add(dr_in["FK_KonZertArt"].GuidFromValue());
                                    }

                                    // CheckKoVorjahre returns true when the Kontrollor already
                                    // inspected this customer in earlier seasons, so false marks
                                    // the row as failed.
                                    if (!CheckKoVorjahre(fK_Kontrollor, KonzertSaison, dr["PK_KonZertSammelAuftrag"].ToString(), dr["FK_Kunde"].ToString(), null, lstFK_KonZertArt.Distinct().ToArray()))//erstmals kontrolliert
                                    {
                                        dr["Check"] = 1;//Da OK nicht mehr AktError=1 sondern Check=1 verwenden
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Gebietbevorzugt":
                                    if (!CheckGebietBevorzugt(fK_Kontrollor, dr["PLZ"].ToString()))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Gebietseinschränkung":
                                    if (!CheckGebietEingeschraenkt(fK_Kontrollor, dr["PLZ"].ToString()))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Dienstleitung":
                                    // Each detail row is checked and reported on its own line,
                                    // with its Bezeichnung. One failing Dienstleistung is enough
                                    // to make the whole assignment fail.
                                    foreach (DataRow dr_in in dtKonZertdl.Rows)
                                    {
                                        bool DLError = CheckDienstleistung(fK_Kontrollor, dr_in["FK_KonZertDienstLeistung"].ToString(), "K", KonzertSaison);
                                        if (!DLError)
                                        {
                                            dr["Check"] = 1;
                                            dr["ErrorKontrollor"] += text + " " + dr_in["Bezeichnung"].ToString() + " Error\n";
                                            error = true;
                                        }
                                        else
                                        {
                                            dr["ErrorKontrollor"] += text + " " + dr_in["Bezeichnung"].ToString() + " OK\n";
                                        }
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Kontrollarten":
                                    // The column name is written with a different case than at the
                                    // top of the method; DataRow lookup by name finds columns
                                    // regardless of case when there is no exact match.
                                    if (!CheckKontrollarten(dr["PK_Konzertsammelauftrag"].ToString(), fK_Kontrollor, "K"))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Negativlisten":
                                    if (!CheckNegOrganZuPerson(fK_Kontrollor, dr["FK_Person"].ToString(), "K"))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Spezialgebiete":
                                    if (!CheckSpezialgebiet(fK_Kontrollor, dr["FK_Kunde"].ToString(), "K", FK_Client))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Sprache":
                                    if (!CheckSprache(fK_Kontrollor, dr["FK_Kunde"].ToString(), "K"))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Zeit":
                                    if (!CheckVergabeZeit(fK_Kontrollor, zeitKontrollorVon, zeitKontrollorBis, "K"))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_ZeitKunde":
                                    // The customer id is passed as the first argument, so the time
                                    // window is checked against the customer's schedule rather
                                    // than the Kontrollor's.
                                    if (!CheckVergabeZeitKunde(dr["FK_Kunde"].ToString(), zeitKontrollorVon, zeitKontrollorBis, "K"))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_ZeitKundeZuZeitOrgan":
                                    if (!CheckVergabeZeitKundeZuOrgan(fK_Kontrollor, dr["FK_Kunde"].ToString(), zeitKontrollorVon, zeitKontrollorBis, "K"))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Kulturkategorien":
                                    if (!CheckKulturkategorien(fK_Kontrollor, dr["FK_Person"].ToString(), "K", KonzertSaison))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Tierkategorien":
                                    if (!CheckTierkategorien(fK_Kontrollor, dr["FK_Person"].ToString(), "K", KonzertSaison))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_MaxKontrollen":
                                    List<Guid> lstFK_KonZertArtMax = new List<Guid>();
                                    foreach (DataRow dr_in in dtKonZertauftrag.Rows)
                                    {
                                        lstFK_KonZertArtMax.Add(dr_in["FK_KonZertArt"].GuidFromValue());
                                    }

                                    // rowCount is passed through, so the limit counts the orders
                                    // handled in this batch on top of those already assigned.
                                    if (!CheckMaxKontrollen(fK_Kontrollor, "K",KonzertSaison, rowCount, lstFK_KonZertArtMax.Distinct().ToArray()))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_PreferredAreaCountry":
                                    if (!CheckPreferredAreaCountry(fK_Kontrollor, dr["FK_Person"].ToString()))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_RestrictedAreaCountry":
                                    if (!CheckRestrictedAreaCountry(fK_Kontrollor, dr["FK_Person"].ToString()))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Gruppierung":
                                    if (!CheckKundenGruppen(fK_Kontrollor, dr["FK_Person"].ToString(), "K", KonzertSaison))
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_GruppenUeberEinstimmung":
                                    // Only the Kontrollor side is given, with null for the
                                    // Zertifizierer. A non-empty result is both the failure and
                                    // the text appended after a tab.
                                    string resulterro = CheckGruppenUeberEinstimmung(fK_Kontrollor, null, dr["FK_Person"].ToString(), FK_Client);
                                    if (Convert.ToString(resulterro) != "")
                                    {
                                        dr["Check"] = 1;
                                        dr["ErrorKontrollor"] += text + " Error\n\t" + resulterro + "\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorKontrollor"] += text + " OK\n";
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            // On failure AktError is set only when the row already holds this same Kontrollor. The
            // ids are compared as lower-case strings, so Guid text in different case still
            // matches.
            if (error)
            {
                if (dr["FK_Kontrollor"].ToString().ToLower() == fK_Kontrollor.ToLower())
                {
                    dr["AktError"] = 1;
                }
                return false;
            }
            else
            {
                // On success the row is marked as changed, ErrorKO is cleared and the new
                // Kontrollor id and name are stored.
                dr["AktError"] = 1;
                dr["ErrorKO"] = 0;
                dr["FK_Kontrollor"] = new Guid(fK_Kontrollor);
                dr["Kontrollor"] = kontrollor;

                // An empty time keeps the row's existing value. A null string is not empty:
                // Convert.ToDateTime(null) gives DateTime.MinValue.
                if (zeitKontrollorVon == "")
                    dr["KontrolleVon"] = dr["KontrolleVon"];
                else
                    dr["KontrolleVon"] = Convert.ToDateTime(zeitKontrollorVon);

                if (zeitKontrollorBis == "")
                    dr["KontrolleBis"] = dr["KontrolleBis"];
                else
                    dr["KontrolleBis"] = Convert.ToDateTime(zeitKontrollorBis);

                return true;
            }
        }

        /// <summary>
        /// Aktualisieren der Kontrollstelle
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="fk_kontrollstelle"></param>
        public void KontrollstelleAktualisieren(DataRow dr, string fk_kontrollstelle)
        {
            // The id string must be a valid Guid; new Guid throws on null or on bad format.
            dr["fk_kontrollstelle"] = new Guid(fk_kontrollstelle);
        }

        /// <summary>
        /// Aktualieren des Zertifizierers
        /// </summary>
        /// <param name="dr">Datenzeile</param>
        /// <param name="fK_zertifizierer">FK_Kontrollor</param>
        /// <param name="zeitZerifiziererVon">Von zeit</param>
        /// <param name="zeitZerifiziererBis">Bis zeit</param>
        /// <param name="zertifizierer">Kontrollor-Name</param>
        /// <param name="check">Checkbox vorhanden</param>
        /// <param name="chk">Checkbox-Objekt</param>
        public bool ZertifiziererAktualisieren(DataRow dr, int rowCount, string fK_zertifizierer, string zeitZerifiziererVon, string zeitZerifiziererBis, string zertifizierer, bool check, UserControl chk, string KonzertSaison, Int32 FK_SelClient)
        {
            // Zertifizierer counterpart of KontrollorAktualisieren. It writes ErrorZertifizierer
            // and CheckZe, and on success FK_Zertifizierer, Zertifizierer and the certification
            // times.
            string pk = dr["PK_KonZertSammelAuftrag"].ToString();
            bool error = false;
            // Both CheckZertifizierer and CheckZe are reset; the checks below only set CheckZe.
            dr["CheckZertifizierer"] = 0;
            dr["CheckZe"] = 0;

            dr["ErrorZertifizierer"] = "";

            DataTable dtKonZertdl = GetKontrollDetailAuftrag(pk);
            // As on the Kontrollor side, checks are skipped when none are wanted or when the "---"
            // entry was chosen.
            if (check && fK_zertifizierer != LeerGuid)
            {
                foreach (Control ctrl in chk.Controls[0].Controls)
                {
                    if (ctrl.GetType() == typeof(CheckBox))
                    {
                        if (((CheckBox)ctrl).Checked && ctrl.Enabled)
                        {
                            string text = "";
                            // The header is written only while the report is still empty, so it
                            // appears once however many boxes are active.
                            if (dr["ErrorZertifizierer"] == null || dr["ErrorZertifizierer"].ToString() == "") //Kann sonst mehrere Male aktualisiert werden
                            {
                                text = LocObjectStore["KontrollAuftragsVergabe"].GetText("Zertifizierer", " Zertifizierer") + ": ";
                                // The header starts with a space and holds the row's Name, then
                                // the localized Zertifizierer label and the candidate's name.
                                dr["ErrorZertifizierer"] = " " + dr["Name"] + "\n";
                                dr["ErrorZertifizierer"] += text + zertifizierer + "\n";
                            }
                            text = ((CheckBox)ctrl).Text;
                            switch (((CheckBox)ctrl).Name)
                            {
                                case "chkKontrollAuftragsVergabeCheck_Dienstleitung":
                                    foreach (DataRow dr_in in dtKonZertdl.Rows)
                                    {
                                        bool DLError = CheckDienstleistung(fK_zertifizierer, dr_in["FK_KonZertDienstLeistung"].ToString(), "Z", KonzertSaison);
                                        if (!DLError)
                                        {
                                            // "checkZe" is written in lower case; DataRow lookup
                                            // by name also finds a column named CheckZe, the one
                                            // reset at the start.
                                            dr["checkZe"] = 1;
                                            dr["ErrorZertifizierer"] += text + " " + dr_in["Bezeichnung"].ToString() + " Error\n";
                                            error = true;
                                        }
                                        else
                                        {
                                            dr["ErrorZertifizierer"] += text + " " + dr_in["Bezeichnung"].ToString() + " OK\n";
                                        }
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Negativlisten":
                                    if (!CheckNegOrganZuPerson(fK_zertifizierer, dr["FK_Person"].ToString(), "Z"))
                                    {
                                        dr["checkZe"] = 1;
                                        dr["ErrorZertifizierer"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorZertifizierer"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Kontrollarten":
                                    if (!CheckKontrollarten(dr["PK_Konzertsammelauftrag"].ToString(), fK_zertifizierer, "Z"))
                                    {
                                        dr["checkZe"] = 1;
                                        dr["ErrorZertifizierer"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorZertifizierer"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Sprache":
                                    if (!CheckSprache(fK_zertifizierer, dr["FK_Kunde"].ToString(), "Z"))
                                    {
                                        dr["checkZe"] = 1;
                                        dr["ErrorZertifizierer"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorZertifizierer"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Zeit":
                                    if (!CheckVergabeZeit(fK_zertifizierer, zeitZerifiziererVon, zeitZerifiziererBis, "Z"))
                                    {
                                        dr["checkZe"] = 1;
                                        dr["ErrorZertifizierer"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorZertifizierer"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Kulturkategorien":
                                    if (!CheckKulturkategorien(fK_zertifizierer, dr["FK_Kunde"].ToString(), "Z", KonzertSaison))
                                    {
                                        dr["checkZe"] = 1;
                                        dr["ErrorZertifizierer"] += text + " Error\n";
                                    }
                                    else
                                    {
                                        dr["ErrorZertifizierer"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Tierkategorien":
                                    if (!CheckTierkategorien(fK_zertifizierer, dr["FK_Kunde"].ToString(), "Z", KonzertSaison))
                                    {
                                        dr["checkZe"] = 1;
                                        dr["ErrorZertifizierer"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorZertifizierer"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_MaxKontrollen":
                                    List<Guid> lstFK_KonZertArt = new List<Guid>();
                                    foreach (DataRow dr_in in dtKonZertauftrag.Rows)
                                    {
                                        lstFK_KonZertArt.Add(dr_in["FK_KonZertArt"].GuidFromValue());
                                    }

                                    if (!CheckMaxKontrollen(fK_zertifizierer, "Z", KonzertSaison, rowCount, lstFK_KonZertArt.Distinct().ToArray()))
                                    {
                                        dr["checkZe"] = 1;
                                        dr["ErrorZertifizierer"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorZertifizierer"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_KOZertifizierer":
                                    // Compares the row's current FK_Kontrollor with the candidate
                                    // Zertifizierer by person, so a Kontrollor must already be set
                                    // for this check to be meaningful.
                                    if (!CheckKoNotZe(dr["FK_Kontrollor"].ToString(), fK_zertifizierer))
                                    {
                                        dr["checkZe"] = 1;
                                        dr["ErrorZertifizierer"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorZertifizierer"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_Gruppierung":
                                    if (!CheckKundenGruppen(fK_zertifizierer, dr["FK_Person"].ToString(), "Z", KonzertSaison))
                                    {
                                        dr["checkZe"] = 1;
                                        dr["ErrorZertifizierer"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorZertifizierer"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_GruppenUeberEinstimmung":
                                    // Only the Zertifizierer side is given here, together with the
                                    // client passed in by the caller.
                                    string resulterro = CheckGruppenUeberEinstimmung(null, fK_zertifizierer, dr["FK_Person"].ToString(), FK_SelClient);
                                    if (Convert.ToString(resulterro) != "")
                                    {
                                        dr["checkZe"] = 1;
                                        dr["ErrorZertifizierer"] += text + " Error\n\t" + resulterro + "\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorZertifizierer"] += text + " OK\n";
                                    }
                                    break;
                                case "chkKontrollAuftragsVergabeCheck_CheckZEKontrollErgebnis":
                                    // Fails when the stored control result for this Sammelauftrag
                                    // does not allow this Zertifizierer, or when no result is
                                    // found.
                                    if (!CheckZEKontrollErgebnis(dr["PK_Konzertsammelauftrag"].ToString(), fK_zertifizierer))
                                    {
                                        dr["checkZe"] = 1;
                                        dr["ErrorZertifizierer"] += text + " Error\n";
                                        error = true;
                                    }
                                    else
                                    {
                                        dr["ErrorZertifizierer"] += text + " OK\n";
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            // Same failure rule as the Kontrollor side: AktErrorZe is set only when the row
            // already holds this Zertifizierer.
            if (error)
            {
                if (dr["FK_Zertifizierer"].ToString().ToLower() == fK_zertifizierer.ToLower())
                {
                    dr["AktErrorZe"] = 1;
                }
                return false;
            }
            else
            {
                // On success AktErrorZe is set before the assignment is written.
                dr["AktErrorZe"] = 1;

                // When the chosen id equals the text of Guid.Empty, the assignment is cleared:
                // FK_Zertifizierer becomes DBNull and the name becomes "".
                if (fK_zertifizierer == Guid.Empty.ToString())
                {
                    dr["FK_Zertifizierer"] = DBNull.Value;
                    dr["Zertifizierer"] = "";
                }
                else
                {
                    dr["FK_Zertifizierer"] = new Guid(fK_zertifizierer);
                    dr["Zertifizierer"] = zertifizierer;
                }

                // Unlike the Kontrollor side, an empty time here clears the certification time to
                // DBNull instead of keeping the old value.
                if (zeitZerifiziererVon == "")
                    dr["ZertifizierungVon"] = DBNull.Value;
                else
                    dr["ZertifizierungVon"] = Convert.ToDateTime(zeitZerifiziererVon);

                if (zeitZerifiziererBis == "")
                    dr["ZertifizierungBis"] = DBNull.Value;
                else
                    dr["ZertifizierungBis"] = Convert.ToDateTime(zeitZerifiziererBis);

                return true;
            }
        }
        #endregion

        #region Workflow
        public void AuftragKontrollorZuteilen(DataRow dr)
        {
            // Creates a task message for the person behind the row's Kontrollor. The row must
            // contain PK_KonZertSammelAuftrag, FK_Kontrollor, Name and FK_Person.
            string pk = dr["PK_KonZertSammelAuftrag"].ToString();

            // Maps the Kontrollor id to its person id. An empty result skips the message.
            string fk_usr = GetFK_Person(TB.toGuid(dr["FK_Kontrollor"]), SystemGruppenEnum.Kontrollor);

            string text = "Kontrollauftrag: " + dr["Name"].ToString() ?? "";

            DataSet neueNachrichtDs = new DataSet();
            if (fk_usr != "")
            {
                //Aufgabe erstellen
                Nachrichten objNachrichten = new Nachrichten();
                // The task goes to the Kontrollor's person, is dated today, refers to the row's
                // FK_Person and carries the Sammelauftrag id as its reference. The numeric
                // arguments are passed as written.
                neueNachrichtDs = objNachrichten.CreateNeueNachricht(new Guid(fk_usr), text, "Aufgabe", 0, DateTime.Today, 1, new Guid(dr["FK_Person"].ToString()), pk, 1, "Kontrollauftrag Eingang");
                objNachricht.DsDaten = neueNachrichtDs;
                // The new message DataSet replaces the shared message object's data before all of
                // it is saved.
                objNachricht.UpdateAlleNachrichten();
            }
        }

        /// <summary>
        /// Setze eine WorkflowSchrittNummer für BPM Daten
        /// </summary>
        /// <param name="fk_Objekt">Auftrag</param>
        /// <param name="fk_WfSchritt">zu setzende Schrittnummer</param>
        public void SetWfSchrittZuSammelAuftrag(string fk_Objekt, string fk_WfSchritt)
        {
            // Loads the Sammelauftrag through KonZertSamAuftrag and saves it through
            // KonZertSammelauftrag inside a transaction. When no row is found, nothing happens.
            IDataAccessObject data = getDataAccessObject("KonZertSamAuftrag");
            DataTable dtTemp = data.GetDaten(fk_Objekt);
            if (dtTemp.Rows.Count > 0)
            {
                // Only the first row gets the new step; the string must be a valid Guid or new
                // Guid throws before the transaction starts.
                dtTemp.Rows[0]["FK_WfSchritt"] = new Guid(fk_WfSchritt);

                try
                {
                    // As in Update, a local data object for KonZertSammelauftrag is used, not the
                    // KonZertAuftrag field.
                    IDataAccessObject objKonZertauftrag = getDataAccessObject("KonZertSammelauftrag", true);
                    BeginnTran();
                    objKonZertauftrag.Update(dtTemp);
                    CommitTran();
                }
                catch (Exception ex)
                {
                    RollBackTran();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// gibt die Guid vom neu generierten KonZertAuftrag zur,ück
        /// </summary>
        /// <param name="fk_konzertsammelauftrag">aktueller KonZertSammelauftrag</param>
        /// <param name="workflowName">WF Name oder null, falls Workflow nicht erstellt werden sollte</param>
        /// <param name="fk_KonZertDienstleistung">zu erstellender KonzertAuftrag (Konzert-DL)</param>
        /// <param name="fk_KonZertArt">Konzertart (TK/LT)</param>
        /// <param name="fk_KonZertSaison">Konzertsaison optinal für verschoben, gefunden in Sammelauftrag</param>
        /// <param name="fk_Kunde">falls Null wird es von der Person gefunden</param>
        /// <param name="fk_Person">Personid</param>
        /// <param name="fk_Kontrollor">KOntrollorid ggf empty Guid</param>
        /// <param name="fk_KontrollStelle"></param>
        /// <param name="fk_Zertifizierer"></param>
        /// <param name="checkStatus">ist nichtErstauftrag</param>
        /// <param name="InWorkflowAdded">ist im Workflow direkt (kleiner Sammelauftrag)</param>
        /// <param name="autoAdded">automatisch hinzugefügter Kontrollauftrag</param>
        /// <returns></returns>
        public string ErstelleKontrollauftrag(string fk_konzertsammelauftrag, string workflowName, string fk_KonZertDienstleistung, string fk_KonZertArt, string fk_KonZertSaison, string fk_Kunde, string fk_Person, string fk_Kontrollor, string fk_KontrollStelle, string fk_Zertifizierer, Boolean checkStatus, Boolean InWorkflowAdded, Boolean autoAdded = false, Guid? fk_Auditproj = null)
        {
            string workflowinstanceid = null;
            // Clears the shared table so that exactly one new row is saved and row 0 is the new
            // order when the workflow id is read back.
            dtKonZertauftrag.Clear();
            // These columns are added when the loaded layout lacks them, so later calls find them
            // already present. KOUnannounced is added but not filled here.
            if (!dtKonZertauftrag.Columns.Contains("CheckStatus"))
                dtKonZertauftrag.Columns.Add("CheckStatus", typeof(bool));
            if (!dtKonZertauftrag.Columns.Contains("FK_AuditProjekt"))
                dtKonZertauftrag.Columns.Add("FK_AuditProjekt", typeof(Guid));
            if (!dtKonZertauftrag.Columns.Contains("KOUnannounced"))
                dtKonZertauftrag.Columns.Add("KOUnannounced", typeof(Boolean));

            DataRow drKonZertAuftrag = dtKonZertauftrag.NewRow();
            // CheckStatus is always set. FK_AuditProjekt is set only when an audit project id is
            // given and otherwise stays DBNull.
            drKonZertAuftrag["CheckStatus"] = checkStatus;
            if (fk_Auditproj != null)
                drKonZertAuftrag["FK_AuditProjekt"] = fk_Auditproj;
            drKonZertAuftrag["PK_KonZertAuftrag"] = Guid.NewGuid();
            // A null Sammelauftrag id is stored as DBNull, which allows an order without a
            // Sammelauftrag.
            if (fk_konzertsammelauftrag == null)
                drKonZertAuftrag["FK_KonZertSammelauftrag"] = DBNull.Value;
            else
                drKonZertAuftrag["FK_KonZertSammelauftrag"] = new Guid(fk_konzertsammelauftrag);
            drKonZertAuftrag["InWorkflowAdded"] = InWorkflowAdded;
            // Without a season, the current season is looked up. If that is null as well,
            // FK_KonZertSaison is stored as DBNull.
            if (fk_KonZertSaison == null)
            {
                KonZertSaison saison = new KonZertSaison();
                fk_KonZertSaison = saison.Get_FK_AktuelleSaison();
            }
            if (fk_KonZertSaison == null)
                drKonZertAuftrag["FK_KonZertSaison"] = DBNull.Value;
            else
                drKonZertAuftrag["FK_KonZertSaison"] = new Guid(fk_KonZertSaison);
            if (fk_KonZertArt == null)
                drKonZertAuftrag["FK_KonZertArt"] = DBNull.Value;
            else
                drKonZertAuftrag["FK_KonZertArt"] = new Guid(fk_KonZertArt);
            // The Dienstleistung id is required; a null value makes new Guid throw.
            drKonZertAuftrag["FK_KonZertDienstleistung"] = new Guid(fk_KonZertDienstleistung);
            // Without a customer id, Get_FK_Kunde finds the person's customer, or creates and
            // saves a new customer record, which commits before this order is saved.
            if (fk_Kunde == null)
                fk_Kunde = Get_FK_Kunde(fk_Person);
            if (fk_Kontrollor == null)
                drKonZertAuftrag["FK_Kontrollor"] = DBNull.Value;
            else
                drKonZertAuftrag["FK_Kontrollor"] = new Guid(fk_Kontrollor);
            drKonZertAuftrag["FK_Kunde"] = new Guid(fk_Kunde);

            drKonZertAuftrag["AutoAdded"] = autoAdded;

            if (workflowName != null)
                drKonZertAuftrag["WfName"] = workflowName;
            dtKonZertauftrag.Rows.Add(drKonZertAuftrag);

            // Saved through the shared data object without a transaction of its own.
            objKonZertauftrag.Update(dtKonZertauftrag);
            // The workflow instance id is read from the saved row. If the column is DBNull,
            // ToString gives an empty string.
            workflowinstanceid = dtKonZertauftrag.Rows[0]["FK_WfInstanz"].ToString();

            return workflowinstanceid;
        }

        public Guid[] GetKDLAudoAdd(Guid pk_KonZertSammelauftrag, Guid[] fk_KDLARR)
        {
            // A null array is treated as an empty one, so no Dienstleistung ids are sent in the
            // joined parameter.
            if (fk_KDLARR == null) fk_KDLARR = new Guid[0];

            // PK_KonZertDienstleistung
            using (DataTable dt = getDataAccessObject("GetKDLAudoAdd").GetDaten(pk_KonZertSammelauftrag.ToString(),string.Join("|", fk_KDLARR)))
            {
                // Select() with no filter returns all rows in table order, and the using block
                // disposes the table after the ids are copied out.
                var drs = dt.Select();
                var arr = new List<Guid>(drs.Length);
                for (int i = 0; i < drs.Length; i++)
                {
                    // Field<Guid> throws when PK_KonZertDienstleistung is DBNull, so every
                    // returned row must carry an id.
                    arr.Add(drs[i].Field<Guid>("PK_KonZertDienstleistung"));
                }
                return arr.ToArray();
            }
        }

        /// <summary>
        /// Sucht die fk_Kunde zu einer fk_Person
        /// </summary>
        /// <param name="fk_Person">Personen ID</param>
        /// <returns></returns>
        public string Get_FK_Kunde(string fk_Person)
        {
            // Finds the customer of a person, or creates and saves one when none exists, and
            // returns its id as a string.
            string fk_Kunde = null;
            IDataAccessObject data = getDataAccessObject("Kunde");
            // A default Guid goes in the first parameter and the person id in the second.
            DataTable dtKunde = data.GetDaten(new Guid().ToString(), fk_Person);
            // When several customers match, the first row wins.
            if (dtKunde.Rows.Count > 0)
                fk_Kunde = dtKunde.Rows[0]["PK_Kunde"].ToString();
            else
            {
                try
                {
                    // The new customer row gets a fresh PK, the person id and Del = 0. The person
                    // id must be a valid Guid.
                    DataRow drKunde = dtKunde.NewRow();

                    fk_Kunde = Guid.NewGuid().ToString();
                    drKunde["PK_Kunde"] = new Guid(fk_Kunde);
                    drKunde["FK_Person"] = new Guid(fk_Person);
                    drKunde["Del"] = 0;
                    dtKunde.Rows.Add(drKunde);

                    // The insert runs in its own transaction. A failure rolls back and is passed
                    // on, so no id is returned.
                    BeginnTran();
                    data.Update(dtKunde);
                    CommitTran();
                }
                catch (Exception ex)
                {
                    RollBackTran();
                    fk_Kunde = null;
                    throw ex;
                }
            }

            return fk_Kunde;
        }
        /// <summary>
        /// Erstellen der Kontrollaufträge
        /// </summary>
        /// <param name="param">Kunde-Kontrollart, DL, KonzertSaison</param>
        /// <param name="koVorjahr">KO nach Vorjahr setzen</param>
        /// <param name="zeitKontrollorVon">von zeit</param>
        /// <param name="zeitKontrollorBis">bis zeit</param>
        /// <param name="check">checkbox gesetzt</param>
        /// <param name="chk">checkbox object</param>
        /// <param name="Buchungsdatum">Buchungsdatum</param>
        public void ErstelleKontrollauftraege(string[] param, bool koVorjahr, string zeitKontrollorVon, string zeitKontrollorBis, bool check, UserControl chk, object Buchungsdatum, int rowCount, Int32 FK_Client)
        {
            // Creates one KonZertAuftrag from param: [0] season, [1] Konzertart, [2]
            // Dienstleistung, [3] customer. If koVorjahr is set and the saved order has no
            // Kontrollor, the previous season's Kontrollor is then applied to the Sammelauftrag.
            dtKonZertauftrag.Clear();

            DataRow drKonZertAuftrag = dtKonZertauftrag.NewRow();
            drKonZertAuftrag["PK_KonZertAuftrag"] = Guid.NewGuid();
            drKonZertAuftrag["FK_KonZertSammelauftrag"] = DBNull.Value;
            // The season, Dienstleistung and customer entries must be valid Guid strings, or new
            // Guid throws before anything is saved.
            drKonZertAuftrag["FK_KonZertSaison"] = new Guid(param[0]);
            // When the Konzertart text yields Guid.Empty, FK_KonZertArt is stored as DBNull.
            Guid guidkonzertart = param[1].GuidFromString();
            if (guidkonzertart == Guid.Empty)
                drKonZertAuftrag["FK_KonZertArt"] = System.DBNull.Value;
            else
                drKonZertAuftrag["FK_KonZertArt"] = guidkonzertart;
            drKonZertAuftrag["FK_KonZertDienstleistung"] = new Guid(param[2]);
            drKonZertAuftrag["FK_Kunde"] = new Guid(param[3]);
            // The booking date accepts null or DBNull as "none". Any other value is converted with
            // Convert.ToDateTime.
            if (Buchungsdatum != null && Buchungsdatum != DBNull.Value)
                drKonZertAuftrag["BuchungsDatum"] = Convert.ToDateTime(Buchungsdatum);
            else
                drKonZertAuftrag["BuchungsDatum"] = DBNull.Value;
            dtKonZertauftrag.Rows.Add(drKonZertAuftrag);

            // Saved without a transaction. The values checked below, FK_Kontrollor and
            // FK_Konzertsammelauftrag, are read from the row after this update.
            objKonZertauftrag.Update(dtKonZertauftrag);

            // The previous-season Kontrollor is looked for only when asked and when the saved
            // order did not already get a Kontrollor.
            if (koVorjahr && dtKonZertauftrag.Rows[0]["FK_Kontrollor"] == DBNull.Value)
            {
                IDataAccessObject objKonZertsammelauftrag = getDataAccessObject("KonZertSamAuftrag");
                // The Sammelauftrag id is taken from the saved row. A DBNull value is passed as an
                // empty string.
                DataTable dtKonZertsammelauftrag = objKonZertsammelauftrag.GetDaten(dtKonZertauftrag.Rows[0]["FK_Konzertsammelauftrag"].ToString());
                // The columns must be writable because KontrollorAktualisieren and the lines below
                // write into this row.
                foreach (DataColumn col in dtKonZertsammelauftrag.Columns)//alle auf ReadOnly=false setzen
                    col.ReadOnly = false;

                string fk_Kontrollor = null;
                string kontrollor = "";
                bool activ = true;
                // The first row of KontrollorVorjahr is read by position: column 0 the id, column
                // 1 the name, column 2 the active flag, which must be a boxed bool.
                DataRow drChild = KontrollorVorjahr(param[3], param[0]);
                if (drChild != null)
                {
                    fk_Kontrollor = drChild[0].ToString();
                    kontrollor = drChild[1].ToString();
                    activ = (bool)drChild[2];
                }
                // With no previous Kontrollor or no Sammelauftrag row, the method ends after the
                // order is saved and leaves the Sammelauftrag untouched.
                if (fk_Kontrollor == null)//falls null KontrollorKontrollauftrag.cs Z. 1200 wird nicht aufgerufen!!
                    return;

                if (dtKonZertsammelauftrag.Rows.Count == 0)//falls null KontrollorKontrollauftrag.cs Z. 1200 wird nicht aufgerufen!!
                    return;

                bool check2 = false;
                DataRow drKonZertSammelAuftrag = dtKonZertsammelauftrag.Rows[0];
                // Only an active Kontrollor goes through the checks. An inactive one fails at
                // once, and the localized "nicht Aktiv" error is appended to the report.
                if (activ)
                {
                    check2 = KontrollorAktualisieren(dtKonZertsammelauftrag.Rows[0], rowCount, fk_Kontrollor, zeitKontrollorVon, zeitKontrollorBis, kontrollor, check, chk, param[0], FK_Client);
                }
                else
                {
                    check2 = false;
                    drKonZertSammelAuftrag["ErrorKontrollor"] += "Kontrollor: " + kontrollor + "\n";
                    drKonZertSammelAuftrag["ErrorKontrollor"] += LocObjectStore["KontrollAuftragsVergabe"].GetText("KoAktiv", "Kontrollor nicht Aktiv") + " Error\n";
                }
                // The result is inverted into ErrorKO: a successful check becomes false and a
                // failure becomes true. For example, an active Kontrollor with one failed check
                // gets ErrorKO = true.
                if (check2)//falls OK, alle Prüfungen
                {
                    check2 = false;
                }
                else
                {
                    check2 = true;
                }
                // An active Kontrollor is written even when checks failed, so a failed assignment
                // is stored with ErrorKO set rather than dropped. An inactive one is never
                // written.
                if (activ)
                    drKonZertSammelAuftrag["FK_Kontrollor"] = new Guid(fk_Kontrollor);

                // An empty time keeps the existing value; anything else is parsed and stored, as
                // in KontrollorAktualisieren.
                if (zeitKontrollorVon == "")
                    drKonZertSammelAuftrag["KontrolleVon"] = drKonZertSammelAuftrag["KontrolleVon"];
                else
                    drKonZertSammelAuftrag["KontrolleVon"] = Convert.ToDateTime(zeitKontrollorVon);

                if (zeitKontrollorBis == "")
                    drKonZertSammelAuftrag["KontrolleBis"] = drKonZertSammelAuftrag["KontrolleBis"];
                else
                    drKonZertSammelAuftrag["KontrolleBis"] = Convert.ToDateTime(zeitKontrollorBis);

                drKonZertSammelAuftrag["ErrorKO"] = check2;
                try
                {
                    IDataAccessObject objKonZertauftrag = getDataAccessObject("KonZertSammelauftrag", true);
                    // The Sammelauftrag row is saved in its own transaction; a failure rolls back
                    // and is rethrown.
                    BeginnTran();
                    objKonZertauftrag.Update(dtKonZertsammelauftrag);
                    CommitTran();
                }
                catch (Exception ex)
                {
                    RollBackTran();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Erstellen der Kontrollaufträge
        /// </summary>
        /// <param name="param">Kunde-Kontrollart, DL, KonzertSaison</param>
        /// <param name="koVorjahr">KO nach Vorjahr setzen</param>
        /// <param name="zeitKontrollorVon">von zeit</param>
        /// <param name="zeitKontrollorBis">bis zeit</param>
        /// <param name="check">checkbox gesetzt</param>
        /// <param name="chk">checkbox object</param>
        /// <param name="Buchungsdatum">Buchungsdatum</param>
        /// <param name="FK_Kontrollstelle">Kontrollstelle ist noch zuzuteilen</param>
        public void ErstelleKontrollauftraege(string[] param, bool koVorjahr, string zeitKontrollorVon, string zeitKontrollorBis, bool check, UserControl chk, object Buchungsdatum, Guid FK_Kontrollstelle, int rowCount, Int32 FK_Client)
        {
            // Same flow as the overload without FK_Kontrollstelle. The differences are that the
            // Kontrollstelle is stored on the new order, the Sammelauftrag row is checked before
            // the previous Kontrollor is looked up, and AktError is always set.
            dtKonZertauftrag.Clear();

            DataRow drKonZertAuftrag = dtKonZertauftrag.NewRow();
            drKonZertAuftrag["PK_KonZertAuftrag"] = Guid.NewGuid();
            drKonZertAuftrag["FK_KonZertSammelauftrag"] = DBNull.Value;
            drKonZertAuftrag["FK_KonZertSaison"] = new Guid(param[0]);
            // The Kontrollstelle is stored as given; a Guid.Empty value is written as is, not as
            // DBNull.
            drKonZertAuftrag["FK_Kontrollstelle"] = FK_Kontrollstelle;

            Guid guidkonzertart = param[1].GuidFromString();
            if (guidkonzertart == Guid.Empty)
                drKonZertAuftrag["FK_KonZertArt"] = System.DBNull.Value;
            else
                drKonZertAuftrag["FK_KonZertArt"] = guidkonzertart;

            drKonZertAuftrag["FK_KonZertDienstleistung"] = new Guid(param[2]);
            drKonZertAuftrag["FK_Kunde"] = new Guid(param[3]);
            if (Buchungsdatum != null && Buchungsdatum != DBNull.Value)
                drKonZertAuftrag["BuchungsDatum"] = Convert.ToDateTime(Buchungsdatum);
            else
                drKonZertAuftrag["BuchungsDatum"] = DBNull.Value;
            dtKonZertauftrag.Rows.Add(drKonZertAuftrag);

            objKonZertauftrag.Update(dtKonZertauftrag);

            // The previous-season lookup runs only when koVorjahr is set and the saved order has
            // no Kontrollor.
            if (koVorjahr && dtKonZertauftrag.Rows[0]["FK_Kontrollor"] == DBNull.Value)
            {
                IDataAccessObject objKonZertsammelauftrag = getDataAccessObject("KonZertSamAuftrag");
                DataTable dtKonZertsammelauftrag = objKonZertsammelauftrag.GetDaten(dtKonZertauftrag.Rows[0]["FK_Konzertsammelauftrag"].ToString());

                // Without a Sammelauftrag row, the method ends here, before the previous-season
                // lookup.
                if (dtKonZertsammelauftrag.Rows.Count == 0)
                    return;

                DataRow drKonZertSammelAuftrag = dtKonZertsammelauftrag.Rows[0];
                foreach (DataColumn col in dtKonZertsammelauftrag.Columns)//alle auf ReadOnly=false setzen
                    col.ReadOnly = false;

                string fk_Kontrollor = null;
                string kontrollor = "";
                bool activ = true;
                // Reads the previous Kontrollor as in the first overload: id, name and active flag
                // by position, and no row ends the method.
                DataRow drChild = KontrollorVorjahr(param[3], param[0]);
                if (drChild != null)
                {
                    fk_Kontrollor = drChild[0].ToString();
                    kontrollor = drChild[1].ToString();
                    activ = (bool)drChild[2];
                }
                else
                    return;

                bool check2 = false;
                if (activ)
                {
                    check2 = KontrollorAktualisieren(dtKonZertsammelauftrag.Rows[0], rowCount, fk_Kontrollor, zeitKontrollorVon, zeitKontrollorBis, kontrollor, check, chk, param[0], FK_Client);
                }
                else
                {
                    check2 = false;
                    drKonZertSammelAuftrag["ErrorKontrollor"] += "Kontrollor: " + kontrollor + "\n";
                    drKonZertSammelAuftrag["ErrorKontrollor"] += LocObjectStore["KontrollAuftragsVergabe"].GetText("KoAktiv", "Kontrollor nicht Aktiv") + " Error\n";
                }
                // Inverted into ErrorKO: true when the checks failed or the Kontrollor is
                // inactive.
                if (check2)//falls OK, alle Prüfungen
                    check2 = false;
                else
                    check2 = true;
                if (activ)
                    drKonZertSammelAuftrag["FK_Kontrollor"] = new Guid(fk_Kontrollor);

                if (zeitKontrollorVon == "")
                    drKonZertSammelAuftrag["KontrolleVon"] = drKonZertSammelAuftrag["KontrolleVon"];
                else
                    drKonZertSammelAuftrag["KontrolleVon"] = Convert.ToDateTime(zeitKontrollorVon);

                if (zeitKontrollorBis == "")
                    drKonZertSammelAuftrag["KontrolleBis"] = drKonZertSammelAuftrag["KontrolleBis"];
                else
                    drKonZertSammelAuftrag["KontrolleBis"] = Convert.ToDateTime(zeitKontrollorBis);

                drKonZertSammelAuftrag["ErrorKO"] = check2;
                // AktError is set on every path that reaches the save, so the Sammelauftrag row is
                // always marked as changed.
                drKonZertSammelAuftrag["AktError"] = 1;

                try
                {
                    IDataAccessObject objKonZertauftrag = getDataAccessObject("KonZertSammelauftrag", true);
                    BeginnTran();
                    objKonZertauftrag.Update(dtKonZertsammelauftrag);
                    CommitTran();
                }
                catch
                {
                    // Rethrows with throw; so the original stack trace is kept after the rollback.
                    RollBackTran();
                    throw;
                }
            }
        }

        /// <summary>
        /// Suchen der Kontrollor/Zertifizierer aus dem letzten Jahr
        /// </summary>
        /// <param name="fk_Kunde">Kunde's ID</param>
        /// <returns></returns>
        public DataRow KontrollorVorjahr(string fk_Kunde, string fk_KonzertSaisonAktuell)
        {
            // Looks up the previous-season Kontrollor for a customer relative to the given current
            // season.
            IDataAccessObject data = getDataAccessObject("KontrollorVorjahr");
            DataTable dtKontrollor = data.GetDaten(fk_Kunde, fk_KonzertSaisonAktuell);

            // Only the first row is returned; when more than one comes back, the order of the
            // query decides which one is used.
            if (dtKontrollor.Rows.Count > 0)
                return dtKontrollor.Rows[0];
            else
                return null;
        }
        #endregion

        /// <summary>
        /// Autozuordnung von Kontrollaufträgen
        /// </summary>
        /// <param name="Kontrollore"></param>
        /// <param name="KontrollAuftraege"></param>
        public void AutoZuordnungKontrollor(DataTable Kontrollore, DataTable KontrollAuftraege)
        {
            
        }
    }
}
