/*
 * Edits a workflow's reminder deadlines: its steps, the deadlines per step, the mails per deadline
 * and each mail's recipients, plus lookup tables for units, points in time, recipients and link
 * kinds. GetDaten loads only the workflow combo. The GUI then drills down with setToWorkFlow,
 * setToWFSchritt, setToFrist and setToFristenMail, each of which narrows one view and presets the
 * parent key that new rows in it receive. The stored PK_WorkFlowSchritt decides which deadlines
 * UpdateWebVorlagen changes. Update writes steps, deadlines, mails and recipients in that order
 * inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class WorkFlowFristen : eCDataLib, IDataLib
    {
        #region ---- Struktur DatasetWorkFlow ----
        /// <summary>
        /// Static, so one metadata set serves every instance.
        /// </summary>
        private static DataSet _dsMeta;
        public const string _Workflow = "WorkFlowZuModuleCmb";
        public const string _WorkFlowSchritte = "WorkFlowSchritteZuModule";
        public const string _CHWorkFlowSchritte = "CHWorkFlowSchritte";
        public const string _WorkFlowFristen = "WorkFlowFristen";
        public const string _WorkFlowMails = "WorkFlowMails";
        public const string _WorkflowMailEmpfaenger = "WorkflowMailEmpfaenger";
    


        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        #region ---- Attribute und Methoden ----
        public WorkFlowFristen()
        {
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();

            ds.Tables.Add(GetHilfsDaten("EinheitGueltigkeitZertifikat", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("Zeitpunkt", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("WorkFlowMailEmpfaenger", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("Reminderempfänger", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("ReminderVerknuepfungsergebnis", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("PositionZuMitarbeiter", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("VerknuepfungsRichtung", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(getDataAccessObject("VerknuepfungsartZuPerson").GetDaten("hilVerknuepfungsArtZuPerson"));
            IDataAccessObject da;
            DataTable dt;
            // Unlike the tables above, this one is added under the name the data access object
            // gives it without renaming, and hilKategorieZuVerknuepfungsartLoc reads it by that
            // unprefixed name.
            da = getDataAccessObject("KategorieZuVerknuepfungsartLoc");
            ds.Tables.Add(da.GetDaten());

            da = getDataAccessObject("Get_AlleVerantwortlichkeiten");
            // Sprache and User are set on this access object before GetDaten runs, so the fetch
            // uses this instance's values.
            da.Sprache = Sprache;
            da.User = User;
            dt = da.GetDaten("");
            dt.TableName = "hilVerantwortlichkeitenArt";
            DsMeta.Tables.Add(dt);
        }


        /// <summary>
        /// These Dt properties return null while their table is not loaded, because the
        /// DataTableCollection name indexer returns null for unknown names. The setTo methods check
        /// for this before touching a view.
        /// </summary>
        public DataTable DtWorkFlows
        {
            get
            {
                return DsDaten.Tables[_Workflow];
            }
        }
        public DataTable DtWorkFlowFristen
        {
            get
            {
                return DsDaten.Tables[_WorkFlowFristen];
            }
        }
        public DataTable DtWorkFlowSchritte
        {
            get
            {
                return DsDaten.Tables[_WorkFlowSchritte];
            }
        }
        public DataTable DtCHWorkFlowSchritte
        {
            get
            {
                return DsDaten.Tables[_CHWorkFlowSchritte];
            }
        }
        
        public DataTable DtWorkFlowMails
        {
            get
            {
                return DsDaten.Tables[_WorkFlowMails];
            }
        }
        public DataTable DtWorkflowMailEmpfaenger
        {
            get
            {
                return DsDaten.Tables[_WorkflowMailEmpfaenger];
            }
        }

        public DataTable DtKontrollArten
        {
            get
            {
                return DsDaten.Tables["KontrollArten"];
            }
        }

      
        public DataTable HilZeitEinheit
        {
            get
            {
                return DsMeta.Tables["hilEinheitGueltigkeitZertifikat"];
            }
        }

        public DataTable HilZeitPunkt
        {
            get
            {
                return DsMeta.Tables["hilZeitpunkt"];
            }
        }
        /// <summary>
        ///Metadaten für die Combo in den Notifikations empfängern
        /// </summary>
        public DataTable HilWorkFlowMailEmpfaenger
        {
            get
            {
                return DsMeta.Tables["hilWorkFlowMailEmpfaenger"];
            }
        }
        /// <summary>
        ///Metadaten für Checkboxen in den Empfängern (markiert in Mantis 9630) 
        /// </summary>
        public DataTable HilReminderVerknuepfungsergebnis
        {
            get
            {
                return DsMeta.Tables["hilReminderVerknuepfungsergebnis"];
            }
        }        
        /// <summary>
        ///Metadaten für Rollentabelle 
        /// </summary>
        public DataTable hilVerknuepfungsArtZuPerson
        {
            get
            {
                return DsMeta.Tables["hilVerknuepfungsArtZuPerson"];
            }
        }
        /// <summary>
        ///Metadaten für Kategorien
        /// </summary>
        public DataTable hilKategorieZuVerknuepfungsartLoc
        {
            get
            {
                return DsMeta.Tables["KategorieZuVerknuepfungsartLoc"];
            }
        }
        /// <summary>
        ///Metadaten für Verknüpfung
        /// </summary>
        public DataTable hilVerknuepfungsRichtung
        {
            get
            {
                return DsDaten.Tables["hilVerknuepfungsRichtung"];
            }
        }

       
        /// <summary>
        /// Gibt die Pk von WorkFlow zurück, die gerade DatasourceMmässig ausgewählt ist
        /// </summary>
        public Guid PK_WorkFlow { get; private set; }
        /// <summary>
        /// Gibt die PK von WorkFlowSchritt zurück, die gerade DatasourceMmässig ausgewählt ist
        /// </summary>
        public Guid PK_WorkFlowSchritt { get; private set; }
        /// <summary>
        /// Gibt die PK von WorkFlowFrist zurück, die gerade DatasourceMmässig ausgewählt ist
        /// </summary>
        public Guid PK_WorkFlowFrist { get; private set; }

        public void GetDaten(string[] param)
        {
            string[] strParam = { };
            DataTable dtWorkFlow = addDsTable(_Workflow, strParam);
            // Only the view is filtered, to workflows with MahnfristenEinstellen = 1, and param is
            // not used.
            dtWorkFlow.DefaultView.RowFilter = "MahnfristenEinstellen = 1";
        }


        public void Update()
        {
            // All four access objects are fetched before the transaction begins. The step table is
            // written through the NotificationEventSettings object.
            IDataAccessObject daWorkFlow = this.getDataAccessObject("NotificationEventSettings", true);
            IDataAccessObject daFrist = this.getDataAccessObject(_WorkFlowFristen, true);
            IDataAccessObject daMail = this.getDataAccessObject(_WorkFlowMails, true);
            IDataAccessObject daMailEmpfaenger = this.getDataAccessObject(_WorkflowMailEmpfaenger, true);
            try
            {
                BeginnTran();
                // If any of the four writes throws, all of them are rolled back and the exception
                // is rethrown.
                daWorkFlow.Update(this.DtWorkFlowSchritte);
                daFrist.Update(this.DtWorkFlowFristen);
                daMail.Update(this.DtWorkFlowMails);
                daMailEmpfaenger.Update(this.DtWorkflowMailEmpfaenger);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }


        /// <summary>
        /// Setzt im DataGrid an die Spalte FK_Vorlage_Web das Ergebnis aus der Vorlagensuche
        /// </summary>
        /// <param name="FK_VorlageWeb">das gefundene FK von Vorlage</param>
        /// <param name="VorlageWeb">der gefundene Webtext</param>
        public void UpdateWebVorlagen(Guid FK_VorlageWeb, string VorlageWeb)
        {
            // An alle FristenUhrzeitSachverhalten mit x.Web = true anhängen

            foreach (DataRow dr in DsDaten.Tables[_WorkFlowFristen].Select("FK_WorkFlowSchritt = '" + this.PK_WorkFlowSchritt.ToString() + "'", "", DataViewRowState.CurrentRows))
            {
                // The loop covers only the current rows of the step last passed to setToWFSchritt,
                // since CurrentRows leaves deleted rows out. The cast throws when Web is DBNull.
                if ((bool)dr["Web"] == false)
                {//skip for 'web - no'
                    continue;
                }

                //bis jetzt einzige Datensätze die Web true haben 
                foreach (DataRow row in DsDaten.Tables[_WorkFlowMails].Select("FK_WorkFlowFristZuWFSchritt = '" + dr["PK_WorkFlowFristZuWFSchritt"].ToString() + "'", "", DataViewRowState.CurrentRows))
                {
                    // An empty Guid clears both template columns to DBNull. Any other key sets the
                    // key and its text together, so the two columns always change as a pair.
                    if (FK_VorlageWeb == Guid.Empty)
                    {
                        row["FK_MailVorlage"] = DBNull.Value;
                        row["MailVorlage"] = DBNull.Value;
                    }
                    else
                    {
                        row["FK_MailVorlage"] = FK_VorlageWeb;
                        row["MailVorlage"] = VorlageWeb;
                    }
                }
            }
        }


        #region ---- Gui-Zugriffe auf DataSet ----

        /// <summary>
        /// Filter für Kontrollart und Bezugszeitpunkt
        /// </summary>
        public void setToWorkFlow(Guid fk_WorkFlow)
        {
            //Schritt
            DataTable dtData = DtWorkFlowSchritte;
            if (dtData != null)
            {
                dtData.DefaultView.RowFilter = String.Format("FK_WorkFlow = '{0}'", fk_WorkFlow);
            }

            

            // Removing the table before loading means the rows seen afterwards come only from this
            // workflow's load, with the workflow key passed as text.
            if (DsDaten.Tables.Contains("ReminderEmpfaengerTypZuWorkflow")) DsDaten.Tables.Remove("ReminderEmpfaengerTypZuWorkflow");
            addDsTable("ReminderEmpfaengerTypZuWorkflow", fk_WorkFlow.ToString());//bei jeder Anzeige nachlader, sonst wird DatasourceMässig verpasst, dass er Ändert (auch Cache ins Webservice)
            dtData = DsDaten.Tables["ReminderEmpfaengerTypZuWorkflow"];
            dtData.DefaultView.RowFilter = String.Format("Selected = true", fk_WorkFlow);



            // PK_WorkFlow is set last, so if the reload throws, the previous key remains.
            this.PK_WorkFlow = fk_WorkFlow;
        }



        /// <summary>
        /// Filter für Faelligkeit
        /// </summary>
        public void setToWFSchritt(Guid fk_WorkFlowSchritt)
        {
            DataTable dtData = DtWorkFlowFristen;
            if (dtData != null)
            {
                dtData.DefaultView.RowFilter = String.Format("FK_WorkFlowSchritt = '{0}'", fk_WorkFlowSchritt);
                // New deadline rows created with NewRow start with this step's key through the
                // column default.
                dtData.Columns["FK_WorkFlowSchritt"].DefaultValue = fk_WorkFlowSchritt;
            }
            this.PK_WorkFlowSchritt = fk_WorkFlowSchritt;
        }
        /// <summary>
        /// Filter für Mail
        /// </summary>
        public void setToFrist(Guid fk_WorkFlowFrist)
        {
            DataTable dtData = DtWorkFlowMails;
            if (dtData != null)
            {
                dtData.DefaultView.RowFilter = String.Format("FK_WorkFlowFristZuWFSchritt = '{0}'", fk_WorkFlowFrist);
                // When no mail row is held for this deadline, the mails for it are loaded, and the
                // default is then set on the table that addDsTable returns.
                if (dtData.DefaultView.Count == 0)
                    dtData = addDsTable(_WorkFlowMails, _WorkFlowMails, true, true, fk_WorkFlowFrist.ToString());
                dtData.Columns["FK_WorkFlowFristZuWFSchritt"].DefaultValue = fk_WorkFlowFrist;
            }
            this.PK_WorkFlowFrist = fk_WorkFlowFrist;
        }

        /// <summary>
        /// Filter Empfänger auf Empfänger für die Maileinstellungen 
        /// </summary>
        /// <param name="pk_WorkFlowMailZuWFFrist">Popupteil zu </param>
        public void setToFristenMail(Guid pk_WorkFlowMailZuWFFrist, bool isCC)
        {
            DataTable dtData = DtWorkflowMailEmpfaenger;
            if (dtData == null) dtData = GetDatenFristenMail(pk_WorkFlowMailZuWFFrist);
            // The filter combines the mail key with the CC flag written as 1 or 0. For example,
            // isCC false gives 'CC = 0', which shows only rows whose CC is false.
            dtData.DefaultView.RowFilter = String.Format("FK_WorkFlowMailZuWFFrist = '{0}' and CC = {1}", pk_WorkFlowMailZuWFFrist, isCC ? 1 : 0);
            // A second load happens when the filtered view is empty, so recipients of a mail not
            // yet held are fetched the first time it is selected.
            if (dtData.DefaultView.Count == 0) dtData = GetDatenFristenMail(pk_WorkFlowMailZuWFFrist);
            dtData.Columns["FK_WorkFlowMailZuWFFrist"].DefaultValue = pk_WorkFlowMailZuWFFrist;
            dtData.Columns["CC"].DefaultValue = isCC;
            // When the non-CC view is still empty, one row is seeded. NewRow applies the FK and CC
            // defaults set above, and the row's key is taken from the mail row's
            // FK_WorkflowMailZuWfFristEmpfaenger. If the mail row is not found, nothing is added.
            if (!isCC && dtData.DefaultView.Count == 0)
            {
                DataRow dr = dtData.NewRow();
                DataRow drMail = DtWorkFlowMails.Rows.Find(pk_WorkFlowMailZuWFFrist);
                if (drMail != null)
                {
                    dr["PK_WorkflowMailZuWfFristEmpfaenger"] = drMail["FK_WorkflowMailZuWfFristEmpfaenger"];
                    dr["CC"] = false;
                    dtData.Rows.Add(dr);
                }
                
            }   
        }
       
        
        /// <summary>
        /// Lädt die Mailempfänger
        /// </summary>
        public DataTable GetDatenFristenMail(Guid pk_WorkFlowMailZuWFFrist)
        {
            // setToFristenMail calls this loader when the recipient table is missing or shows
            // nothing for the given mail key.
            return addDsTable(_WorkflowMailEmpfaenger, _WorkflowMailEmpfaenger, true, true, pk_WorkFlowMailZuWFFrist.ToString());
        }

        /// <summary>
        /// Gibt die gewünschte Zeile für die Angegebene PK zurück.
        /// </summary>
        /// <param name="pk_WorkFlow">px_Workflow</param>
        /// <returns>Businesszeile oder Null</returns>
        public DataRow getWorkflowRow(Guid pk_WorkFlow) {
            DataTable dt = DtWorkFlows;
            if (dt != null) {
                // Rows.Find uses the workflow table's primary key. The method returns null when
                // the table is not loaded or no row matches.
                return dt.Rows.Find(pk_WorkFlow);
            }


            return null;
        }

        public T getWorkFlowRowValue<T>(Guid pk_WorkFlow, string ColName) {
            return getWorkFlowRowValue<T>(pk_WorkFlow, ColName, default(T));
        }


        /// <summary>
        /// Gibt den value der Spalte der gesuchten Zelle zurück
        /// oder default(T) wenn nichts gefunden wird oder der Inhalt Null ist
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="pk_WorkFlow"></param>
        /// <param name="ColName"></param>
        /// <returns></returns>
        public T getWorkFlowRowValue<T>(Guid pk_WorkFlow, string ColName, T defaultVal) {
            DataRow dr = this.getWorkflowRow( pk_WorkFlow);
            if (dr != null) {
                if (dr != null) {
                    // An unknown column name makes the indexer throw ArgumentException instead of
                    // returning the default.
                    object val = dr[ColName];
                    if (val == DBNull.Value) return defaultVal;
                    // This is an unboxing cast, so T must match the stored type exactly. An int
                    // column read with T = int works, but with T = long it throws
                    // InvalidCastException.
                    return (T)val;
                }
                else
                    return defaultVal;
            }
            else return defaultVal;
        }

       /// <summary>
        /// Gibt die Hilfsdaten für die Comboliste der Mailempfängerart des gewählten Workflow zurück
        /// </summary>
        /// <returns>Ergebniss</returns>
        public DataTable getHilWorkflowMailEmpfaengerfromWorkflow(Guid pk_WorkFlow) {
            DataTable dt = this.HilWorkFlowMailEmpfaenger;

            DataRow dr = getWorkflowRow(pk_WorkFlow);
            if (dr !=null) {
                // For example, a workflow whose Code is 3 leaves rows with Code '0' or '3'. The
                // filter stays on the shared lookup table's view, so when the workflow is not
                // found, the previous call's filter still applies.
                dt.DefaultView.RowFilter = String.Format("Code = '0' or Code = '{0}'", dr["Code"]);
            }

            // ToTable copies the visible rows into a new table, so changes to the returned table
            // do not reach the lookup table.
            return dt.DefaultView.ToTable();
        }

        public bool checkAddFristen()
        {
            DataTable dt = this.DtWorkFlowFristen;
            // Returns true while the visible deadlines do not outnumber the KontrollArten rows: 3
            // of 4 or 4 of 4 gives true, and 5 of 4 gives false. A missing deadline table gives
            // false, and KontrollArten must be loaded whenever deadlines are.
            return (dt != null) && !(dt.DefaultView.Count > DtKontrollArten.Rows.Count);
        }

        #endregion

        #endregion

    }

}
