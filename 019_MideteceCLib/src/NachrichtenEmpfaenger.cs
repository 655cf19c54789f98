using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Diese Klasse ist für die Businesslogik der NachrichtenEmpfaenger zuständig.
    /// </summary>
    public class NachrichtenEmpfaenger : eCLib.eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all instances share the meta data set.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

        #region Felder
        private System.Data.DataSet _dsNachricht = null;
        #endregion
        #region Eigenschaften

        protected override System.Data.DataSet _DsMeta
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

        /// <summary>
        /// Gibt das DateSet mit den NachrichtenEmpfaenger Daten zurück bzw. setzt dieses aufs Datenset.
        /// </summary>
        public System.Data.DataSet dsNachricht
        {
            get
            {
                return _dsNachricht;
            }
            set
            {
                _dsNachricht = value;
            }
        }
        #endregion

        public NachrichtenEmpfaenger()
        {
        }

        public NachrichtenEmpfaenger(System.Data.DataSet ds)
        {
            // The source message and the working data refer to the same DataSet, so loading data
            // also replaces the message used for forwards and replies.
            _dsNachricht = ds;
            this.DsDaten = ds;
        }

        /// <summary>
        /// GetMetaDaten, No MetaDaten in Nachrichten
        /// </summary>
        public override void GetMetaDaten()
        {
            this.DsMeta = new System.Data.DataSet();

            DataSet _ds = this.DsMeta;

            try
            {
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// GetDaten
        /// </summary>
        public void GetDaten(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject _DataAccess = this.getDataAccessObject("NachrichtenEmpfaenger");
            DataSet _ds = new System.Data.DataSet();
            try
            {
                _DataAccess.Sprache = this.Sprache;
                _DataAccess.User = this.User;
                _ds.Tables.Add(_DataAccess.GetDaten(param));

                // Clear empties all tables before the merge, so data from an earlier load does not
                // remain.
                this.DsDaten.Clear();
                this.DsDaten.Merge(_ds);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Mit dieser Methode wird die Nachricht in der Datenbank aktualisiert sowie alle Änderungen übernehmen.
        /// Es wird ein Transaktionsmanager verwendet mit welchem die Änderungen am BusinessLayer Object eingetragen werden.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject _DataAccess = this.getDataAccessObject("Nachrichten", true);
                IDataAccessLayerBase.IDataAccessObject _DataAccessAufgaben = this.getDataAccessObject("Aufgaben", true);

                // Messages are written before tasks in one transaction, so tasks that reference
                // new messages find them; a failure in either rolls back both.
                this.BeginnTran();
                _DataAccess.Update(DsDaten.Tables["Nachrichten"]);
                _DataAccessAufgaben.Update(DsDaten.Tables["Aufgaben"]);
                this.CommitTran();
            }
            catch (System.Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }


        /// <summary>
        /// Ergänzung der Stammdateninformationen in die übergebene Typisierte Dataset
        /// </summary>
        /// <param name="ds"></param>
        private void FillStammdaten(DataSet ds)
        {
            // Without a source message nothing is copied, and the lookup tables in the target stay
            // empty.
            if (this._dsNachricht == null)
                return;
            foreach (System.Data.DataRow _row in this._dsNachricht.Tables["STA_Stati"].Rows)
            {
                System.Data.DataRow _dr = ds.Tables["STA_Stati"].NewRow();
                // Copying the whole ItemArray needs the same column order in source and target,
                // which the Clone in the Create methods gives.
                _dr.ItemArray = _row.ItemArray;
                ds.Tables["STA_Stati"].Rows.Add(_dr);
            }
            foreach (System.Data.DataRow _row in this._dsNachricht.Tables["STA_Referenz_Aktionsart"].Rows)
            {
                System.Data.DataRow _dr = ds.Tables["STA_Referenz_Aktionsart"].NewRow();
                _dr.ItemArray = _row.ItemArray;
                ds.Tables["STA_Referenz_Aktionsart"].Rows.Add(_dr);
            }
            foreach (System.Data.DataRow _row in this._dsNachricht.Tables["STAktionskategorien"].Rows)
            {
                System.Data.DataRow _dr = ds.Tables["STAktionskategorien"].NewRow();
                _dr.ItemArray = _row.ItemArray;
                ds.Tables["STAktionskategorien"].Rows.Add(_dr);
            }
            foreach (System.Data.DataRow _row in this._dsNachricht.Tables["STAktionen"].Rows)
            {
                System.Data.DataRow _dr = ds.Tables["STAktionen"].NewRow();
                _dr.ItemArray = _row.ItemArray;
                ds.Tables["STAktionen"].Rows.Add(_dr);
            }
            foreach (System.Data.DataRow _row in this._dsNachricht.Tables["STA_Arten"].Rows)
            {
                System.Data.DataRow _dr = ds.Tables["STA_Arten"].NewRow();
                _dr.ItemArray = _row.ItemArray;
                ds.Tables["STA_Arten"].Rows.Add(_dr);
            }

            foreach (System.Data.DataRow _row in this._dsNachricht.Tables["STA_Medien"].Rows)
            {
                System.Data.DataRow _dr = ds.Tables["STA_Medien"].NewRow();
                _dr.ItemArray = _row.ItemArray;
                ds.Tables["STA_Medien"].Rows.Add(_dr);
            }

            foreach (System.Data.DataRow _row in this._dsNachricht.Tables["STA_Prioritaeten"].Rows)
            {
                System.Data.DataRow _dr = ds.Tables["STA_Prioritaeten"].NewRow();
                _dr.ItemArray = _row.ItemArray;
                ds.Tables["STA_Prioritaeten"].Rows.Add(_dr);
            }
        }

        /// <summary>
        /// Ergänzungen der Stammdaten Informationen
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="Referenz_Aktionsart"></param>
        private void FillReferenzdaten(DataSet ds, int Referenz_Aktionsart)
        {
            // Only 2 forward, 3 reply and 4 read receipt are allowed; 1 means an original and
            // cannot be made from an existing message.
            if (Referenz_Aktionsart < 2 || Referenz_Aktionsart > 4)
                throw new System.Exception("Referenz_Aktionsart not valid");
            //Achtung: Arten:
            // 1 = Info, 2 = Aufgabe
            //Refenz_Aktionsart: 1 = Original, 2 = Weiterleitung, 3 = Antwort, 4 = Bestaetigung

            // haben wir einen Constraint Fehler ist der Code für die Suche schuld!
            ds.EnforceConstraints = false;

            System.Data.DataRow _dr = ds.Tables["Nachrichten"].NewRow();
            // Always copies the first message row as the start; all key and state fields are then
            // overwritten.
            _dr.ItemArray = this._dsNachricht.Tables["Nachrichten"].Rows[0].ItemArray;
            ds.Tables["Nachrichten"].Rows.Add(_dr);
            string textAntwort = base.LocObjectStore["Postbuch"].Get("TextAntwort").Text;
            string textWeiterleiten = base.LocObjectStore["Postbuch"].Get("TextWeiterleiten").Text;


            // New keys for message and original, so the copy is stored as a new record and not as
            // an update of the source.
            ds.Tables["Nachrichten"].Rows[0]["PK_Nachrichten"] = System.Guid.NewGuid();
            ds.Tables["Nachrichten"].Rows[0]["FK_Original"] = System.Guid.NewGuid();
            ds.Tables["Nachrichten"].Rows[0]["FK_Status"] = 1;
            ds.Tables["Nachrichten"].Rows[0]["TimeStamp"] = System.DateTime.Now;
            ds.Tables["Nachrichten"].Rows[0]["Erstelldatum"] = System.DateTime.Now;
            ds.Tables["Nachrichten"].Rows[0]["Sichtbarkeitsdatum"] = System.DateTime.Now;
            ds.Tables["Nachrichten"].Rows[0]["Lesebestaetigung"] = false;
            // The read receipt goes to the person who received the source message.
            ds.Tables["Nachrichten"].Rows[0]["FK_PersonLesebestaetigung_Empfaenger"] = this._dsNachricht.Tables["Nachrichten"].Rows[0]["FK_PersonEmpfaenger"];
            ds.Tables["Nachrichten"].Rows[0]["Del"] = false;
            ds.Tables["Nachrichten"].Rows[0]["FK_Referenz_Aktionsart"] = Referenz_Aktionsart;
            ds.Tables["Nachrichten"].Rows[0]["Referenz_Anmerkung"] = "";
            ds.Tables["Nachrichten"].Rows[0]["Empfangsdatum"] = System.DBNull.Value;
            ds.Tables["Nachrichten"].Rows[0]["Lesebestaetigungsdatum"] = System.DBNull.Value;
            ds.Tables["Nachrichten"].Rows[0]["CC"] = false;
            // bei Antwort Absender ändern, in alle anderen Fällen ist der alte Absender Empfänger bei der Weiterleitung bleibt der wo anders angeklickt wurde
            if (Referenz_Aktionsart == 2)
                ds.Tables["Nachrichten"].Rows[0]["FK_PersonEmpfaenger"] = ds.Tables["Nachrichten"].Rows[0]["FK_PersonAbsender"];
            else
                ds.Tables["Nachrichten"].Rows[0]["FK_PersonEmpfaenger"] = ds.Tables["Nachrichten"].Rows[0]["FK_PersonAbsender"];
            // The recipient of the source becomes the sender of the new message.
            ds.Tables["Nachrichten"].Rows[0]["FK_PersonAbsender"] = this._dsNachricht.Tables["Nachrichten"].Rows[0]["FK_PersonEmpfaenger"];
            ds.Tables["Nachrichten"].Rows[0]["FK_Prioritaet"] = this._dsNachricht.Tables["Nachrichten"].Rows[0]["FK_Prioritaet"];
            ds.Tables["Nachrichten"].Rows[0]["FK_Art"] = this._dsNachricht.Tables["Nachrichten"].Rows[0]["FK_Art"];

            if (Referenz_Aktionsart == 2)
                ds.Tables["Nachrichten"].Rows[0]["Betreff"] = textWeiterleiten + " " + this._dsNachricht.Tables["Nachrichten"].Rows[0]["Betreff"];
            else if (Referenz_Aktionsart == 3)
                ds.Tables["Nachrichten"].Rows[0]["Betreff"] = textAntwort + " " + this._dsNachricht.Tables["Nachrichten"].Rows[0]["Betreff"];
            else
                ds.Tables["Nachrichten"].Rows[0]["Betreff"] = "Lesebestätigung";

            ds.Tables["Nachrichten"].Rows[0]["Kommentar"] = this._dsNachricht.Tables["Nachrichten"].Rows[0]["Kommentar"];
            ds.Tables["Nachrichten"].Rows[0]["FK_Referenz_Nachrichten"] = this._dsNachricht.Tables["Nachrichten"].Rows[0]["PK_Nachrichten"];
            ds.Tables["Nachrichten"].Rows[0]["FK_Aktionskategorie"] = this._dsNachricht.Tables["Nachrichten"].Rows[0]["FK_Aktionskategorie"];
            ds.Tables["Nachrichten"].Rows[0]["FK_PersonSubjekt"] = this._dsNachricht.Tables["Nachrichten"].Rows[0]["FK_PersonSubjekt"];
            ds.Tables["Nachrichten"].Rows[0]["FK_Medium"] = this._dsNachricht.Tables["Nachrichten"].Rows[0]["FK_Medium"];
            ds.Tables["Nachrichten"].Rows[0]["FK_Objekt"] = this._dsNachricht.Tables["Nachrichten"].Rows[0]["FK_Objekt"];

            // A read receipt carries no tasks.
            if (Referenz_Aktionsart == 4)
                return;
                       
            foreach (System.Data.DataRow _row in this._dsNachricht.Tables["Aufgaben"].Rows)
            {
                // "leere Aufgabe einfügen
                System.Data.DataRow _dr9 = ds.Tables["Aufgaben"].NewRow();
                // The task gets a new key and points at the new message.
                _dr9["PK_Aufgabe"] = System.Guid.NewGuid();
                _dr9["FK_Nachrichten"] = ds.Tables["Nachrichten"].Rows[0]["PK_Nachrichten"];
                _dr9["FK_Original"] = ds.Tables["Nachrichten"].Rows[0]["FK_Original"];
                _dr9["Erledigungsdatum"] = _row["Erledigungsdatum"];
                _dr9["FK_Aufgabenkontrollorgan"] = _row["FK_Aufgabenkontrollorgan"];
                _dr9["Kontrolldatum"] = _row["Kontrolldatum"];
                ds.Tables["Aufgaben"].Rows.Add(_dr9);
            }
        }

        /// <summary>
        /// Mit dieser Methode wird ein neues DataSet erstellt in welchem die Stammdaten bereits enthalten sind sowie die passend zur aktuellen Auswahl ausgefüllt werden.
        /// </summary>
        /// <param name="pk_empfaenger">Der Benutzer der die Weiterleitung als Empfaenger erhalten soll.</param>
        /// <returns>Ein DataSet mit allen StammDaten sowie Initialisierung dieser daten, wichtig um z.B. FremdschlüsselInformationen anzugeben.</returns>
        public System.Data.DataSet CreateWeiterleitung(System.Guid pk_empfaenger)
        {
            if (this._dsNachricht == null) return null;
            // Clone copies only the schema, so the target starts empty and gets lookup data and
            // one derived message.
            DataSet _ds = this._dsNachricht.Clone();

           this.FillStammdaten(_ds);
            this.FillReferenzdaten(_ds,2);
            // Set after FillReferenzdaten, which points the recipient at the old sender; the
            // chosen person replaces it.
            _ds.Tables["Nachrichten"].Rows[0]["FK_PersonEmpfaenger"] = pk_empfaenger;
            return _ds;
        }

        /// <summary>
        /// Mit dieser Methode wird ein neues DataSet erstellt in welchem die Stammdaten bereits enthalten sind sowie die passend zur aktuellen Auswahl ausgefüllt werden.
        /// </summary>
        /// <returns>Ein DataSet mit allen StammDaten sowie Initialisierung dieser daten, wichtig um z.B. FremdschlüsselInformationen anzugeben.</returns>
        public System.Data.DataSet CreateAntwort()
        {
            if (this._dsNachricht == null) return null;
            DataSet _ds = this._dsNachricht.Clone();
            this.FillStammdaten(_ds);

            this.FillReferenzdaten(_ds,3);

            return _ds;
        }

        /// <summary>
        /// Mit dieser Methode wird ein neues DataSet erstellt in welchem die Stammdaten bereits enthalten sind sowie die passend zur aktuellen Auswahl ausgefüllt werden.
        /// </summary>
        /// <returns>Ein DataSet mit allen StammDaten sowie Initialisierung dieser daten, wichtig um z.B. FremdschlüsselInformationen anzugeben.</returns>
        public System.Data.DataSet CreateBestaetigung()
        {
            if (this._dsNachricht == null) return null;
            DataSet _ds = this._dsNachricht.Clone();

            this.FillStammdaten(_ds);
            this.FillReferenzdaten(_ds, 4);
            return _ds;
        }

    }
}
