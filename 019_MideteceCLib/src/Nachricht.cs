/*
 * Loads and saves messages with their recipients and tasks through table-named data-access
 * objects, and builds forward, reply and read-receipt drafts from a source message. GetMetaDaten
 * fills a lookup DataSet, and GetDaten merges lookup data plus message, recipient and task rows
 * into DsDaten. UpdateAlleNachrichten makes one copy of the loaded message per recipient row and
 * saves each copy through _Update, which writes messages, tasks and optional sent-control rows in
 * one transaction. The Create methods read _dsNachricht, set by the DataSet constructor or the
 * dsNachricht property, and return null without it; they fill a schema-only clone through
 * FillStammdaten and then FillReferenzdaten. The two undo-checkout methods each send a one-row
 * table to its own data-access object.
 */
using System;
using System.Data;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System.Linq;
using IBusinessLayerBase.Authentication;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class Nachricht : eCDataLib, IDataLib
    {
        string dummy;
        /// <summary>
        /// Static, so the lookup DataSet exposed through the _DsMeta override is shared by every
        /// Nachricht instance rather than held per object.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Source message for CreateWeiterleitung, CreateAntwort and CreateBestaetigung; only row 0
        /// of its Nachrichten table is read as the message.
        /// </summary>
        private DataSet _dsNachricht;
        /// <summary>
        /// Subject prefix for replies (Referenz_Aktionsart 3), while textWG below prefixes forwards
        /// (2); both come from the "Postbuch" entry of LocObjectStore.
        /// </summary>
        private string textAW;
        private string textWG;

        protected override DataSet _DsMeta {
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

        public DataSet dsNachricht
        {
            get { return _dsNachricht; }
            set { _dsNachricht = value; }
        }

        public Nachricht(string s)
        {
            dummy = s;
            // Every constructor loads both subject prefixes, so the localized texts must be
            // reachable whenever a Nachricht is created.
            SetReplyFwdText();
        }
        public Nachricht()
        {
            SetReplyFwdText();
        }

        public Nachricht(DataSet ds)
        {
            // The same DataSet becomes both the source for the Create methods and the working
            // DsDaten used by GetDaten and _Update.
            _dsNachricht = ds;
            DsDaten = ds;
            SetReplyFwdText();
        }

        private void SetReplyFwdText() {
			textAW = LocObjectStore["Postbuch"].Get("TextAntwort").Text;
			textWG = LocObjectStore["Postbuch"].Get("TextWeiterleiten").Text;
		}

        public override void GetMetaDaten()
        {
            // A fresh DataSet is built on each call. DataSet.Tables.Add rejects a second table
            // with the same name, so every data-access object below must return a differently
            // named table.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            //== Lade Stammdaten ============================
            IDataAccessObject daoArten = getDataAccessObject("STA_Arten");
            daoArten.Sprache = Sprache; daoArten.User = User;
            ds.Tables.Add( daoArten.GetDaten(new string[] { null }));

            ds.Tables.Add(GetHilfsDaten("SystemFileKategorien", eCDataLib.StDeletedRow.Show));

            var aktionKategorienZuAktionenDao = this.getDataAccessObject("STAktionsKategorienZuAktionen");
            var aktionKategorienZuAktionenDt = aktionKategorienZuAktionenDao.GetDaten(new string[] { "-1" });
            ds.Tables.Add(aktionKategorienZuAktionenDt);

            var aktionKategorienDao = this.getDataAccessObject("STAktionskategorien");
            var aktionKategorienDt = aktionKategorienDao.GetDaten(new string[] { "-1" });
            ds.Tables.Add(aktionKategorienDt);

            var aktionenDao = this.getDataAccessObject("STAktionen");
            var aktionenDt = aktionenDao.GetDaten(new string[] { "-1" });
            ds.Tables.Add(aktionenDt);

            string[] param = { null };
            IDataAccessObject daoMedien = getDataAccessObject("STA_Medien");
            IDataAccessObject daoPrioritaeten = getDataAccessObject("STA_Prioritaeten");
            IDataAccessObject daoReferenzAktionsart = getDataAccessObject("STA_Referenz_Aktionsart");
            daoMedien.Sprache = Sprache; daoMedien.User = User;
            daoPrioritaeten.Sprache = Sprache; daoPrioritaeten.User = User;
            daoReferenzAktionsart.Sprache = Sprache; daoReferenzAktionsart.User = User;
            ds.Tables.Add(daoMedien.GetDaten(param));
            ds.Tables.Add(daoPrioritaeten.GetDaten(param));
            ds.Tables.Add(daoReferenzAktionsart.GetDaten(param));
        }

        public void GetDaten(string[] param)
        {

            IDataAccessObject daoNachricht = getDataAccessObject("Nachrichten");
            IDataAccessObject daoAufgaben = getDataAccessObject("Aufgaben");
            IDataAccessObject myDaoEmpf = getDataAccessObject("NachrichtenEmpfaenger");
            myDaoEmpf.Sprache = Sprache; myDaoEmpf.User = User;

            // On the first call the lookup tables are merged in. On later calls the three message
            // tables are cleared first, so rows loaded for an earlier param don't stay alongside
            // the new ones; this assumes that whenever Nachrichten exists, Aufgaben and
            // NachrichtenEmpfaenger exist too.
            DataSet ds = DsDaten;
            if (ds.Tables.Contains("Nachrichten"))
            {
                ds.Tables["Nachrichten"].Clear();
                ds.Tables["Aufgaben"].Clear();
                ds.Tables["NachrichtenEmpfaenger"].Clear();
            }
            else
                ds.Merge(DsMetaDaten);

            // The same param array goes to all three data-access objects, and Merge adds each
            // result's schema if that table is not yet present.
            ds.Merge(daoNachricht.GetDaten(param));
            ds.Merge(myDaoEmpf.GetDaten(param));
            ds.Merge(daoAufgaben.GetDaten(param));
        }

        public void GetDatenIcon16()
        {
            DataSet ds = DsDaten;
            // The icon table is loaded only once; later calls find it already in DsDaten and do
            // nothing.
            if (!ds.Tables.Contains("Icon16"))
            {
                IDataAccessObject myDaoIcon = getDataAccessObject("Icon16");
                string[] param2 = { null };
                try
                {
                    ds.Tables.Add(myDaoIcon.GetDaten(param2));
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        public void UpdateAlleNachrichten()
        {
            // One copy per recipient row, e.g. three recipient rows give three saved messages.
            // Nachrichten must hold at least one row, because Rows[0] is read unconditionally, and
            // its key must parse as a Guid.
            DataSet[] dsNachrichten = new DataSet[DsDaten.Tables["NachrichtenEmpfaenger"].Rows.Count];
            Guid pk_original = new Guid(DsDaten.Tables["Nachrichten"].Rows[0]["PK_Nachrichten"].ToString());
            DataSet dsDaten = this.DsDaten;

            int i = 0;
            if (dsNachrichten.Length > 0)
                foreach (DataRow rowEmpf in DsDaten.Tables["NachrichtenEmpfaenger"].Rows)
                {
                    string empfPK = rowEmpf["FK_PersonEmpfaenger"].ToString();
                    // A recipient key equal to Guid.Empty, compared by string form, is written
                    // back as DBNull, and the copied message row then receives DBNull at the
                    // recipient assignment further down.
                    if (empfPK == Guid.Empty.ToString())
                        rowEmpf["FK_PersonEmpfaenger"] = DBNull.Value;

                    Guid pk_neuePagina = Guid.NewGuid();
                    // Clone copies schema only, so rows are rebuilt column by column below, which
                    // lets key columns be replaced. From the second pass on, DsDaten is the
                    // previous copy, so later copies are built from that copy rather than from the
                    // loaded message.
                    dsNachrichten[i] = DsDaten.Clone();

                    foreach (DataTable tab in DsDaten.Tables)
                    {
                        foreach (DataRow oldRow in tab.Rows)
                        {
                            // Every row of every table is copied, so each copy still contains all
                            // recipient rows and all lookup rows; only the message row's recipient
                            // differs between copies.
                            DataRow row = dsNachrichten[i].Tables[tab.TableName].NewRow();
                            foreach (DataColumn col in tab.Columns)
                            {
                                // Key and message foreign-key columns, including the appointment
                                // keys, all receive the same new value, so each copy's message,
                                // recipients and tasks point at one fresh key instead of the
                                // stored message. Each task row gets its own new key.
                                if (col.ColumnName == "PK_Aufgabe")
                                {
                                    row[col.ColumnName] = Guid.NewGuid();
                                }
                                else if (col.ColumnName == "PK_Nachrichten" || col.ColumnName == "FK_Nachrichten"
                                    || col.ColumnName == "FK_Nachricht" || col.ColumnName == "PK_Termin" || col.ColumnName == "PK_Termine")
                                {
                                    row[col.ColumnName] = pk_neuePagina;
                                }
                                else
                                {
                                    row[col.ColumnName] = oldRow[col.ColumnName];
                                }
                            }
                            dsNachrichten[i].Tables[tab.TableName].Rows.Add(row);
                        }
                    }

                    try
                    {
                        // Only the first message row of the copy receives this pass's recipient.
                        // FK_Original holds the loaded message's key, read before the loop, so
                        // every copy points back to the same message.
                        dsNachrichten[i].Tables["Nachrichten"].Rows[0]["FK_PersonEmpfaenger"] = rowEmpf["FK_PersonEmpfaenger"];
                        dsNachrichten[i].Tables["Nachrichten"].Rows[0]["FK_Original"] = pk_original;
                        // The first task row gets another new key; all task rows already
                        // have their own keys from the copy loop.
                        if (dsNachrichten[i].Tables["Aufgaben"].Rows.Count > 0)
                            dsNachrichten[i].Tables["Aufgaben"].Rows[0]["PK_Aufgabe"] = Guid.NewGuid();
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                    // _Update reads DsDaten, so the copy must be swapped in before the call. Each
                    // copy is committed in its own transaction, so an exception on a later copy
                    // leaves the earlier copies saved, and afterwards DsDaten holds the last copy.
                    this.DsDaten = dsNachrichten[i];
                    _Update();
                    i = i + 1;
                }
        }

        public void Update()
        {
            _Update();
        }

        /// <summary>
        /// Writes Nachrichten and then Aufgaben, whose FK_Nachrichten values hold message keys,
        /// plus the optional control table, all between BeginnTran and CommitTran. Rows in
        /// NachrichtenEmpfaenger are not passed to any data-access object here.
        /// </summary>
        private void _Update()
        {
            try
            {
                var myDao = getDataAccessObject("Nachrichten",true); 
                IDataAccessObject myDaoAufgaben = getDataAccessObject("Aufgaben",true);
                
                BeginnTran();
                myDao.Update(DsDaten.Tables["Nachrichten"]);
                myDaoAufgaben.Update(DsDaten.Tables["Aufgaben"]);

                // This table exists only after setKontrollAktVersendet has added it to DsDaten.
                if (DsDaten.Tables.Contains("InfoportalKontrolleKontrollaktVersendet"))
                {
                    var dao = getDataAccessObject("InfoportalKontrolleKontrollaktVersendet", true);
                    dao.Update(DsDaten.Tables["InfoportalKontrolleKontrollaktVersendet"]);
                }
                
                CommitTran();
            }
            catch (Exception e)
            {
                // Any failure rolls back all writes made since BeginnTran, then the exception is
                // rethrown to the caller.
                RollBackTran();
                throw e;
            }
        }

        public void setKontrollAktVersendet(string pk_nachrichten, object datum)
        {
            // The table is created on first use with PK_Nachricht as its primary key, which
            // Rows.Find below needs. Later calls update an existing row, so each message key has
            // at most one row.
            var dt = DsDaten.Tables["InfoportalKontrolleKontrollaktVersendet"];
            if (dt == null)
            {
                dt = DsDaten.Tables.Add("InfoportalKontrolleKontrollaktVersendet");
                dt.PrimaryKey = new DataColumn[] { dt.Columns.Add("PK_Nachricht", typeof(Guid)) };
                dt.Columns.Add("DatumKontrollaktVersendetAm", typeof(DateTime));
            }

            var row = dt.Rows.Find(pk_nachrichten);
            if (row == null)
            {
                row = dt.NewRow();
                row["PK_Nachricht"] = pk_nachrichten;
                row["DatumKontrollaktVersendetAm"] = datum;
                dt.Rows.Add(row);
            }
            else
            {
                row["DatumKontrollaktVersendetAm"] = datum;
            }

            // DB nur Updaten, wenn in der WEB-App angemeldet!!!

            if (ApplicationSettings.IsWebApp)
            {
                var dao = getDataAccessObject("InfoportalKontrolleKontrollaktVersendet");
                dao.Update(dt);
            }
        }

        /// <summary>
        /// Copies lookup rows from the source message into the cloned DataSet, whole ItemArray at
        /// once. STA_Stati and STA_Referenz_Aktionsart are optional; the other five tables must
        /// exist in both DataSets, or the lookup by name returns null and the loop throws.
        /// </summary>
        private void FillStammdaten(DataSet ds)
        {
            if (_dsNachricht == null)
                return;
        
            if (_dsNachricht.Tables.Contains("STA_Stati"))
            {
                foreach (DataRow rowExist in _dsNachricht.Tables["STA_Stati"].Rows)
                {
                    DataRow row = ds.Tables["STA_Stati"].NewRow();
                    row.ItemArray = rowExist.ItemArray;
                    ds.Tables["STA_Stati"].Rows.Add(row);
                }
            }

            if (_dsNachricht.Tables.Contains("STA_Referenz_Aktionsart"))
            {
                foreach (DataRow rowExist in _dsNachricht.Tables["STA_Referenz_Aktionsart"].Rows)
                {
                    DataRow row = ds.Tables["STA_Referenz_Aktionsart"].NewRow();
                    row.ItemArray = rowExist.ItemArray;
                    ds.Tables["STA_Referenz_Aktionsart"].Rows.Add(row);
                }
            }

            foreach (DataRow rowExist in _dsNachricht.Tables["STAktionskategorien"].Rows)
            {
                DataRow row = ds.Tables["STAktionskategorien"].NewRow();
                row.ItemArray = rowExist.ItemArray;
                ds.Tables["STAktionskategorien"].Rows.Add(row);
            }

            foreach (DataRow rowExist in _dsNachricht.Tables["STAktionen"].Rows)
            {
                DataRow row = ds.Tables["STAktionen"].NewRow();
                row.ItemArray = rowExist.ItemArray;
                ds.Tables["STAktionen"].Rows.Add(row);
            }

            foreach (DataRow rowExist in _dsNachricht.Tables["STA_Arten"].Rows)
            {
                DataRow row = ds.Tables["STA_Arten"].NewRow();
                row.ItemArray = rowExist.ItemArray;
                ds.Tables["STA_Arten"].Rows.Add(row);
            }

            foreach (DataRow rowExist in _dsNachricht.Tables["STA_Medien"].Rows)
            {
                DataRow row = ds.Tables["STA_Medien"].NewRow();
                row.ItemArray = rowExist.ItemArray;
                ds.Tables["STA_Medien"].Rows.Add(row);
            }

            foreach (DataRow rowExist in _dsNachricht.Tables["STA_Prioritaeten"].Rows)
            {
                DataRow row = ds.Tables["STA_Prioritaeten"].NewRow();
                row.ItemArray = rowExist.ItemArray;
                ds.Tables["STA_Prioritaeten"].Rows.Add(row);
            }
        }

        /// <summary>
        /// Accepts only 2 (forward), 3 (reply) and 4 (read receipt), as the subject choice further
        /// down shows; any other value throws before ds is touched.
        /// </summary>
        private void FillReferenzdaten(DataSet ds, int Referenz_Aktionsart) {

            if (Referenz_Aktionsart < 2 || Referenz_Aktionsart > 4)
                throw new Exception("Referenz_Aktionsart not valid");

            // Turning off constraint checks lets the new message and task rows be added without
            // enforcing keys and relations; the setting stays off on the DataSet the Create method
            // returns.
            ds.EnforceConstraints = false;
            //Nachricht kopieren und neue PK erzeugen
            DataRow rowNew = ds.Tables["Nachrichten"].NewRow();
            // ds is a fresh clone, so the copied row is row 0. Its key and FK_Original are then
            // replaced with new Guids unrelated to the source message; the new tasks copy both
            // values further down.
            rowNew.ItemArray = _dsNachricht.Tables["Nachrichten"].Rows[0].ItemArray;
            ds.Tables["Nachrichten"].Rows.Add(rowNew);
            ds.Tables["Nachrichten"].Rows[0]["PK_Nachrichten"] = Guid.NewGuid();
            ds.Tables["Nachrichten"].Rows[0]["FK_Original"] = Guid.NewGuid();

            if (ds.Tables["Nachrichten"].Columns.Contains("FK_Status"))
                ds.Tables["Nachrichten"].Rows[0]["FK_Status"] = 1;  //1= "Entwurf"
            ds.Tables["Nachrichten"].Rows[0]["TimeStamp"] = DateTime.Now;
            ds.Tables["Nachrichten"].Rows[0]["Erstelldatum"] = DateTime.Now;
            ds.Tables["Nachrichten"].Rows[0]["Sichtbarkeitsdatum"] = DateTime.Now;

            if (ds.Tables["Nachrichten"].Columns.Contains("Lesebestaetigung"))
                ds.Tables["Nachrichten"].Rows[0]["Lesebestaetigung"] = false;

            // The read-receipt person is taken from the source message's recipient, while
            // FK_PersonAbsender is left as copied, still the source sender, for the Create methods
            // to use.
            if (ds.Tables["Nachrichten"].Columns.Contains("FK_PersonLesebestaetigung_Empfaenger"))
                ds.Tables["Nachrichten"].Rows[0]["FK_PersonLesebestaetigung_Empfaenger"] = _dsNachricht.Tables["Nachrichten"].Rows[0]["FK_PersonEmpfaenger"];
            ds.Tables["Nachrichten"].Rows[0]["Del"] = false;
            if (ds.Tables["Nachrichten"].Columns.Contains("FK_Referenz_Aktionsart"))
                ds.Tables["Nachrichten"].Rows[0]["FK_Referenz_Aktionsart"] = Referenz_Aktionsart;
            if (ds.Tables["Nachrichten"].Columns.Contains("Referenz_Anmerkung"))
                ds.Tables["Nachrichten"].Rows[0]["Referenz_Anmerkung"] = "";
            if (ds.Tables["Nachrichten"].Columns.Contains("Empfangsdatum"))
                ds.Tables["Nachrichten"].Rows[0]["Empfangsdatum"] = DBNull.Value;

            if (ds.Tables["Nachrichten"].Columns.Contains("Lesebestaetigungsdatum"))
                ds.Tables["Nachrichten"].Rows[0]["Lesebestaetigungsdatum"] = DBNull.Value;

            if (ds.Tables["Nachrichten"].Columns.Contains("CC"))
                ds.Tables["Nachrichten"].Rows[0]["CC"] = false;
            ds.Tables["Nachrichten"].Rows[0]["FK_Prioritaet"] = _dsNachricht.Tables["Nachrichten"].Rows[0]["FK_Prioritaet"];
            ds.Tables["Nachrichten"].Rows[0]["FK_Art"] = _dsNachricht.Tables["Nachrichten"].Rows[0]["FK_Art"];
            // With source subject "Rechnung", 2 gives textWG + " Rechnung" and 3 gives textAW + "
            // Rechnung"; 4 replaces the subject entirely. A DBNull subject concatenates as an
            // empty string, leaving only the prefix and a space.
            if (Referenz_Aktionsart == 2)
                ds.Tables["Nachrichten"].Rows[0]["Betreff"] = textWG + " " + _dsNachricht.Tables["Nachrichten"].Rows[0]["Betreff"];
            else if (Referenz_Aktionsart == 3)
                ds.Tables["Nachrichten"].Rows[0]["Betreff"] = textAW + " " + _dsNachricht.Tables["Nachrichten"].Rows[0]["Betreff"];
            else
                ds.Tables["Nachrichten"].Rows[0]["Betreff"] = "Lesebestätigung";

            ds.Tables["Nachrichten"].Rows[0]["Kommentar"] = _dsNachricht.Tables["Nachrichten"].Rows[0]["Kommentar"];
            // Links the new message to the source message's key.
            ds.Tables["Nachrichten"].Rows[0]["FK_Referenz_Nachrichten"] = _dsNachricht.Tables["Nachrichten"].Rows[0]["PK_Nachrichten"];
            ds.Tables["Nachrichten"].Rows[0]["FK_Aktionskategorie"] = _dsNachricht.Tables["Nachrichten"].Rows[0]["FK_Aktionskategorie"];
            ds.Tables["Nachrichten"].Rows[0]["FK_PersonSubjekt"] = _dsNachricht.Tables["Nachrichten"].Rows[0]["FK_PersonSubjekt"];
            ds.Tables["Nachrichten"].Rows[0]["FK_Medium"] = _dsNachricht.Tables["Nachrichten"].Rows[0]["FK_Medium"];
            ds.Tables["Nachrichten"].Rows[0]["FK_Objekt"] = _dsNachricht.Tables["Nachrichten"].Rows[0]["FK_Objekt"];

            if (Referenz_Aktionsart == 4)
                return; //Bei Lesebestaetigungen gibt es keine Aufgaben                
            
            // Each source task yields one new task with its own key, tied to the new message. Only
            // the due date and, where the columns exist, the control organ and control date are
            // copied; other columns keep their defaults.
            foreach (DataRow rowA in _dsNachricht.Tables["Aufgaben"].Rows) {
                DataRow rowNewA = ds.Tables["Aufgaben"].NewRow();
                rowNewA["PK_Aufgabe"] = Guid.NewGuid();
                rowNewA["FK_Nachrichten"] = ds.Tables["Nachrichten"].Rows[0]["PK_Nachrichten"];
                rowNewA["FK_Original"] = ds.Tables["Nachrichten"].Rows[0]["FK_Original"];
                rowNewA["Erledigungsdatum"] = rowA["Erledigungsdatum"];                
                if (ds.Tables["Aufgaben"].Columns.Contains("FK_Aufgabenkontrollorgan"))
                    rowNewA["FK_Aufgabenkontrollorgan"] = rowA["FK_Aufgabenkontrollorgan"];
                if (ds.Tables["Aufgaben"].Columns.Contains("Kontrolldatum"))
                    rowNewA["Kontrolldatum"] = rowA["Kontrolldatum"];
                ds.Tables["Aufgaben"].Rows.Add(rowNewA);
            }
        }

        //der PK für alle Aufgaben der weitergeleiteten Nachrichtenberreich wird neu gesetzt
        public DataSet CreateWeiterleitung()
        {
            // Both checks are needed: FillStammdaten returns quietly on a null source, but
            // FillReferenzdaten would fail on it.
            if (_dsNachricht == null)
                return null;
            DataSet ds = _dsNachricht.Clone();

            FillStammdaten(ds);
            FillReferenzdaten(ds, 2);

            // The sender becomes the logged-in user. No recipient rows are added, so the forward
            // starts with an empty NachrichtenEmpfaenger table.
            ds.Tables["Nachrichten"].Rows[0]["FK_PersonAbsender"] = new Guid(BusinessBaseObject.Ticket.User.PK_User);

            Person absender = new Person();
            absender.GetDaten(new string[] { BusinessBaseObject.Ticket.User.PK_User.ToString() });
            // The Absender column is made writable before it is filled with surname, a space and
            // first name from the user's person row; that person row must exist, because row 0 is
            // read directly.
            ds.Tables["Nachrichten"].Columns["Absender"].ReadOnly = false;
            ds.Tables["Nachrichten"].Rows[0]["Absender"] = absender.DsDaten.Tables["Person"].Rows[0]["Nachname"].ToString() + " " + absender.DsDaten.Tables["Person"].Rows[0]["Vorname"].ToString();

            return ds;
        }

        private void Set_NeuePK(DataSet dsNachrichten)
        { }

        //der PK für alle Aufgaben der beantworteten Nachricht wird neu gesetzt
        public DataSet CreateAntwort()
        {
            if (_dsNachricht == null)
                return null;
            DataSet ds = _dsNachricht.Clone();

            FillStammdaten(ds);
            FillReferenzdaten(ds, 3);     

            // FK_PersonAbsender still holds the source sender here, so the reply goes to that
            // person; the sender is overwritten with the current user only afterwards, and
            // swapping these steps would address the reply to its own author.
            DataRow rowNewEmpf = ds.Tables["NachrichtenEmpfaenger"].NewRow();
            rowNewEmpf["PK_NachrichtenEmpfaenger"] = Guid.NewGuid();
            rowNewEmpf["FK_Nachrichten"] = ds.Tables["Nachrichten"].Rows[0]["PK_Nachrichten"];
            rowNewEmpf["FK_PersonEmpfaenger"] = ds.Tables["Nachrichten"].Rows[0]["FK_PersonAbsender"];
            ds.Tables["NachrichtenEmpfaenger"].Rows.Add(rowNewEmpf);

            ds.Tables["Nachrichten"].Rows[0]["FK_PersonAbsender"] = new Guid(BusinessBaseObject.Ticket.User.PK_User);

            Person absender = new Person();
            absender.GetDaten(new string[] { BusinessBaseObject.Ticket.User.PK_User.ToString() });
            ds.Tables["Nachrichten"].Columns["Absender"].ReadOnly = false;
            ds.Tables["Nachrichten"].Rows[0]["Absender"] = absender.DsDaten.Tables["Person"].Rows[0]["Nachname"].ToString() + " " + absender.DsDaten.Tables["Person"].Rows[0]["Vorname"].ToString();
            
            Set_NeuePK(ds);
            return ds;
        }

        public DataSet CreateBestaetigung()
        {
            if (_dsNachricht == null)
                return null;
            DataSet ds = _dsNachricht.Clone();
            
            FillStammdaten(ds);
            FillReferenzdaten(ds, 4);

            // Same order as in CreateAntwort: the receipt is addressed to the source sender before
            // the sender becomes the current user. No tasks exist in this DataSet, because
            // FillReferenzdaten returns before copying them for 4.
            DataRow rowNewEmpf = ds.Tables["NachrichtenEmpfaenger"].NewRow();
            rowNewEmpf["PK_NachrichtenEmpfaenger"] = Guid.NewGuid();
            rowNewEmpf["FK_Nachrichten"] = ds.Tables["Nachrichten"].Rows[0]["PK_Nachrichten"];
            rowNewEmpf["FK_PersonEmpfaenger"] = ds.Tables["Nachrichten"].Rows[0]["FK_PersonAbsender"];
            ds.Tables["NachrichtenEmpfaenger"].Rows.Add(rowNewEmpf);

            ds.Tables["Nachrichten"].Rows[0]["FK_PersonAbsender"] = new Guid(BusinessBaseObject.Ticket.User.PK_User);

            Person absender = new Person();
            absender.GetDaten(new string[] { BusinessBaseObject.Ticket.User.PK_User.ToString() });
            ds.Tables["Nachrichten"].Columns["Absender"].ReadOnly = false;
            ds.Tables["Nachrichten"].Rows[0]["Absender"] = absender.DsDaten.Tables["Person"].Rows[0]["Nachname"].ToString() + " " + absender.DsDaten.Tables["Person"].Rows[0]["Vorname"].ToString();
            return ds;
        }

        public DataTable GetOrganisation()
        {
            DataTable org = new DataTable();
            IDataAccessObject myDaoOrg = getDataAccessObject("OrganisationVersion");
            // The loaded OrganisationVersion table is renamed to "Organisation" before it is
            // returned.
            org = myDaoOrg.GetDaten();
            org.TableName = "Organisation";
            return org;
        }

		/// <summary>
		/// Macht eine evtl. bestehende Auschecken rückgängig.
		/// </summary>
		/// <param name="pk_Nachricht">Die ID der auszuchekendern Nachricht.</param>
		public void AusCheckenRueckgaengig(Guid pk_Nachricht)
		{
			var dao = this.getDataAccessObject("OfflineUndoCheckOut", true);

			using (var dt = new DataTable())
			{
				dt.Columns.Add("PK_Nachricht", typeof(Guid));
				var row = dt.NewRow();
				row[0] = pk_Nachricht;
				dt.Rows.Add(row);
				// AcceptChanges makes the new row Unchanged, and the empty BeginEdit/EndEdit pair
				// then marks it Modified, so the data-access Update treats it as an edited row
				// rather than an inserted one.
				dt.AcceptChanges();
				row.BeginEdit();
				row.EndEdit();
				dao.Update(dt);
			}
		}

		/// <summary>
		/// Macht eine evtl. bestehende Auschecken für einen Person.
		/// </summary>
		/// <param name="pk_Nachricht">Die ID der auszuchekendern Nachricht.</param>
		/// <param name="fkPerson">Die ID des Users der Nachricht ausgecheckt hat.</param>
		public void AusCheckenRueckgaengigForUser(Guid pk_Nachricht, Guid fkPerson)
		{
			var dao = this.getDataAccessObject("OfflineUndoCheckOutForUser", true);

			using (var dt = new DataTable())
			{
				dt.Columns.Add("PK_Nachricht", typeof(Guid));
				dt.Columns.Add("FK_UserCheckOut", typeof(Guid));
				var row = dt.NewRow();
				// Values are set by position, matching the order in which PK_Nachricht and
				// FK_UserCheckOut were added; the same AcceptChanges and edit sequence as in
				// AusCheckenRueckgaengig follows.
				row[0] = pk_Nachricht;
				row[1] = fkPerson;
				dt.Rows.Add(row);
				dt.AcceptChanges();
				row.BeginEdit();
				row.EndEdit();
				dao.Update(dt);
			}
		}
    }
}
