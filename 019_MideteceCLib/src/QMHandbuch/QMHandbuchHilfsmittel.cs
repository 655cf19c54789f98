/*
 * Loads, edits and saves a single QM handbook aid record (table "QMHandbuchHilfsmittel") with its
 * revisions, distribution lists and workflow protocol. It does this through a wrapped QMHandbuch
 * instance that shares the same DataSet. getDatenHilfsmittel or newHilfsmittel must run first,
 * because the update, revision, archive, delete and unlock methods all read or write Rows[0] of
 * the aid table. Saves run inside BeginnTran/CommitTran and roll back and rethrow on error.
 * Afterwards the status filter, the handbook tree and the distribution data are refreshed, and the
 * document series is brought up to date. The workflow protocol lives on the QMHandbuch instance,
 * and the IWebSerienDokMaster members supply the document-series code with this aid's key, table
 * and file kinds.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Midetec.eCLib.WebSerienDoc;

namespace Midetec.eCLib.QMHandbuch
{
    public class QMHandbuchHilfsMittel : eCDataLib, ValnoVio.eCInterfaces.IDataLib, IWebSerienDokMaster
    {
        /// <summary>
        /// Handbook helper that holds the shared DataSet, status table, workflow protocol and
        /// distribution logic this class delegates to.
        /// </summary>
        protected QMHandbuch qm;

        /// <summary>
        /// Static, so metadata loaded once through GetMetaDaten is shared by every instance of this
        /// class.
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// Selects which workflow definition getFK_WorkFlowHilfsMittel returns; setUpNewHilfsmittel
        /// only marks the record as a job description when this equals Stellenbeschreibung.
        /// </summary>
        protected QMHandbuch.HilfsmittelArt hilfsmittelArt = QMHandbuch.HilfsmittelArt.Standardhilfsmittel;

        public QMHandbuchHilfsMittel()
            : base()
        {
            // Both objects start on the handbook's DataSet, so tables loaded by either one are
            // visible to the other.
            qm = new QMHandbuch();
            this.Daten = qm.Daten;

        }
        public QMHandbuchHilfsMittel(DataSet daten)
            : this()
        {
            // The chained assignment points this object and qm at the same DataSet; a null DataSet
            // skips protocol creation.
            this.qm.Daten = this.Daten = daten;
            if (this.Daten != null)
            {
                // The protocol is keyed by the first column of the first aid row, so a non-null
                // DataSet must already contain at least one aid row.
                Protokoll = new WorkflowProtokoll(this.Daten, (Guid)this.DtQMHandbuchHilfsmittel.Rows[0][0], this.qm.getFK_WorkFlowHilfsMittel(hilfsmittelArt));
            }
        }
        public DataTable DtQMHandbuchHilfsmittel
        {
            get { return this.DsDaten.Tables["QMHandbuchHilfsmittel"]; }
        }
        public DataTable HilQMHandbuchStatus
        {
            get { return qm.HilQMHandbuchStatus; }
        }

        public bool verteilt
        {
            get { return qm.verteilt; }
        }

        /// <summary>
        /// Protokolltabelle aus workflow
        /// </summary>
        public WorkflowProtokoll Protokoll
        {
            get
            {
                return qm.Protokoll;
            }
            // Stored on qm, so assigning here replaces the protocol that qm and every delegating
            // property see.
            protected set { qm.protokoll = value; }
        }

        /// <summary>
        /// Primary Key Workflow-Definition
        /// </summary>
        public Guid FKWorkflow
        {
            get { return qm.FKWorkflow; }
        }

        /// <summary>
        /// QMHandbuch-Instanz
        /// </summary>
        public QMHandbuch ObjQMHandbuch
        {
            get { return qm; }
        }
        //Metadatensektion
        #region Metadaten

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Metadaten abrufen
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet dsMeta = this.DsMeta = new QMHandbuch().DsMetaDaten;
        }
        #endregion

        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {
            // do nothing at the moment
        }

        void ValnoVio.eCInterfaces.IDataLib.Update() // Methoden für Interface IdataLib
        {
            // do nothing at the moment
            return;
        }

        /// <summary>
        /// Hilfsmittelbezogene Daten abrufen
        /// </summary>
        /// <param name="pk_QMHandbuchHilfsmittel"></param>
        /// <param name="pk_QMHandbuch"></param>
        public void getDatenHilfsmittel(Guid pk_QMHandbuchHilfsmittel, Guid pk_QMHandbuch)
        {
            // Loads the handbook first, because the tree lookup, the revision number and the owner
            // used below all read qm's tables.
            qm.GetDaten(pk_QMHandbuch);

            Guid fk_tree = Guid.Empty;
            DataTable dt_tree = qm.DtQMHandbuchTree;
            // If the aid has no tree entry, fk_tree stays Guid.Empty and its string form is passed
            // as the second load parameter.
            DataRow dr_tree = dt_tree.Rows.Find(pk_QMHandbuchHilfsmittel);
            if (dr_tree != null)
                fk_tree = (Guid)dr_tree["FK_Eintrag"];
            // Loads the aid row by its own key and its parent tree entry; for a brand-new key this
            // yields an empty table into which setUpNewHilfsmittel adds the row.
            DataTable dtHilfsmittel = addDsTable("QMHandbuchHilfsmittel", new String[] { pk_QMHandbuchHilfsmittel.ToString(), fk_tree.ToString() });
            //Protokoll
            Protokoll = new WorkflowProtokoll(this.Daten, pk_QMHandbuchHilfsmittel, qm.getFK_WorkFlowHilfsMittel(hilfsmittelArt));
            //Handbuch Revision
            addDsTable("QMHandbuchHilfsmittelRevisionen", new String[] { StringFromColumn(DsDaten.Tables["QMHandbuchHilfsmittel"], "ID_QMHandbuchHilfsmittel") });
            //VerteilerListe
            qm.getDatenVerteiler(this.DsDaten, pk_QMHandbuchHilfsmittel, qm.GetPersonOwner());
            //Filter je nach Status setzen (fuer Aktions-Combobox)
            QMHandbuch.Status activeStatus = QMHandbuch.Status.Neu;
            // An empty result, as for a new aid, keeps the status at Neu.
            if (dtHilfsmittel.Rows.Count > 0)
                activeStatus = (QMHandbuch.Status)(int)dtHilfsmittel.Rows[0]["FK_Status"];
            QMHandbuch.SetFilterStatus(HilQMHandbuchStatus, activeStatus);
            //Metadaten mergen
            this.DsDaten.Merge(DsMetaDaten);

        }

        /// <summary>
        /// Hilfsmittel updaten
        /// </summary>
        /// <param name="verteiler">Zu aktualisierender Verteiler</param>
        public void updateHilfsmittel(QMHandbuch.Verteiler verteiler, IWebSerienDoc _webSerienDoc, ValnoVio.eCInterfaces.IWordIntegrationService service)
        {
            // Set only when the workflow moves a changed record to the one status code checked
            // below; the record is then unlocked and taken out of the workflow.
            bool showArchiv = false;    // ist eine Archivierung erforderlich?

            DataTable mytable = DtQMHandbuchHilfsmittel;
            DataRow dr = mytable.Rows[0];

            bool isInWorkflow = (bool)dr["inWorkFlow"];
            if (isInWorkflow && this.Protokoll != null && !String.IsNullOrEmpty(this.Protokoll.FKStatusValid))
            {
                // Compares the stored status with the status the workflow protocol currently
                // treats as valid, both as strings.
                bool statusModified = dr["FK_Status"].ToString() != this.Protokoll.FKStatusValid;
                showArchiv = this.Protokoll.FKStatusValid == 3036354.ToString() && statusModified;
                if (showArchiv)
                {   // Status geändert: freigegeben --> archiviert
                    dr["Unlocked"] = false;
                    dr["inWorkFlow"] = false;
                }

                // The workflow's valid status overrides the stored one only when they differ.
                if (statusModified)
                    dr["FK_Status"] = this.Protokoll.FKStatusValid;
            }
            IDataAccessLayerBase.IDataAccessObject daObj = getDataAccessObject("QMHandbuchHilfsmittel", true);
            IDataAccessLayerBase.IDataAccessObject daVerteiler = getDataAccessObject("QMHandbuchVerteiler", true);
            try
            {
                // The aid row, both distribution tables and the protocol are saved in one
                // transaction, so a failure in any of them rolls back all four.
                this.BeginnTran();
                daObj.Update(mytable);
                daVerteiler.Update(DsDaten.Tables["QMHandbuchVerteiler"]);
                daVerteiler.Update(DsDaten.Tables["QMHandbuchVerteilerVerband"]);
                if (this.Protokoll != null)
                    this.Protokoll.Update(false);
                CommitTran();
                // Aktion OG-Weiterleitung zusätzlich überschreiben:
                if (this.Protokoll != null)
                {
                    // Only for the forwarding action key "WeiterleitungOG" is the aid table
                    // written a second time, through its own data access object and in a separate
                    // transaction.
                    if (this.Protokoll.TRAction != null && this.Protokoll.TRAction["ActionKey"].ToString() == "WeiterleitungOG")  // OG-Weiterleitung
                    {
                        IDataAccessLayerBase.IDataAccessObject daVerteilerOG = getDataAccessObject("QMHandbuchHilfsmittelWeiterleitenOwner", true);
                        try
                        {
                            BeginnTran();
                            mytable.Rows[0].BeginEdit();
                            mytable.Rows[0].EndEdit();

                            daVerteilerOG.Update(mytable);
                            CommitTran();
                        }
                        catch (Exception)
                        {
                            RollBackTran();
                            throw;
                        }
                    }
                }
            }
            catch
            {
                RollBackTran();
                throw;
            }
            // Recomputes the status filter from the saved row, so the action list matches the
            // status that was just persisted.
            QMHandbuch.Status activeStatus = QMHandbuch.Status.Neu;
            if (mytable.Rows.Count > 0)
                activeStatus = (QMHandbuch.Status)(int)mytable.Rows[0]["FK_Status"];
            QMHandbuch.SetFilterStatus(HilQMHandbuchStatus, activeStatus);
            /*
             * Aktualisierung der Baumansicht
             */
            qm.GetDatenTree((Guid)qm.DtQMHandbuch.Rows[0]["PK_QMHandbuch"]);

            DataRow rowHilfsmittel = mytable.Rows[0];

            // A released record that is not explicitly unlocked gets enabled = false, which locks
            // the edit buttons.
            if (activeStatus == QMHandbuch.Status.Freigegeben && !(bool)rowHilfsmittel["Unlocked"])
                // wenn in Status Freigegeben, Buttons sperren
                mytable.Rows[0]["enabled"] = false;
            // Distribution data is reloaded only for a non-zero Verteiler value; the archive and
            // unlock paths pass Verteiler.Null.
            if ((int)verteiler != 0)
            {
                /*
                 * Verteilerdaten aktualisieren
                 */                
                qm.GetVerteiler((Guid)rowHilfsmittel["PK_QMHandbuchHilfsmittel"], verteiler, qm.GetPersonOwner(), 0);
            }
            this.Protokoll.GetDaten(true);
            // Passes the row's key and TimeStamp so the series documents are regenerated against
            // the saved state.
            _webSerienDoc.refreshDokumente((Guid)dr["PK_QMHandbuchHilfsmittel"], (DateTime)dr["TimeStamp"], service, this);
        }

        /// <summary>
        /// Hilfsmittel archivieren
        /// </summary>
        public void archiviereHilfsmittel(IWebSerienDoc _webSerienDoc, ValnoVio.eCInterfaces.IWordIntegrationService service)
        {
            // Setting the status before the save means updateHilfsmittel persists Archiviert,
            // unless a workflow protocol with a valid status overrides it there.
            this.DtQMHandbuchHilfsmittel.Rows[0]["FK_Status"] = (int)QMHandbuch.Status.Archiviert;    // Status archiviert setzen
            this.updateHilfsmittel(QMHandbuch.Verteiler.Null, _webSerienDoc, service);

        }

        /// <summary>
        /// Hilfsmittel löschen
        /// </summary>
        public void deleteHilfsmittel()
        {
            IDataAccessLayerBase.IDataAccessObject daObj = getDataAccessObject("QMHandbuchHilfsmittel", true);
            try
            {
                BeginnTran();

                // Delete only marks the row; the following Update sends the delete to the database
                // inside the transaction.
                DtQMHandbuchHilfsmittel.Rows[0].Delete();
                daObj.Update(DtQMHandbuchHilfsmittel);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Neues Hilfsmittel anlegen
        /// </summary>
        /// <param name="pk_Handbuch"></param>
        /// <param name="pk_QDoc"></param>
        public Guid newHilfsmittel(Guid pk_Handbuch, Guid pk_QDoc)
        {
            // The key is created locally, so newHilfsmittel can return it before anything is
            // saved.
            Guid pkNew = Guid.NewGuid();
            // Loading with a key that does not exist yet gives empty aid tables together with the
            // handbook data that the new row needs.
            getDatenHilfsmittel(pkNew, pk_Handbuch);
            setUpNewHilfsmittel(pkNew, pk_QDoc, this.hilfsmittelArt);
            return pkNew;
        }
        /// <summary>
        /// Adds unsaved rows for the aid, its first revision and its tree entry, all sharing one
        /// key; a later updateHilfsmittel persists them.
        /// </summary>
        protected void setUpNewHilfsmittel(Guid pkNew, Guid pk_QDoc, QMHandbuch.HilfsmittelArt art)
        {
            DataRow drNew = newRow(DsDaten.Tables["QMHandbuchHilfsmittel"]);
            DataRow drRev = newRow(DsDaten.Tables["QMHandbuchHilfsmittelRevisionen"]);
            DataRow drTree = newRow(DsDaten.Tables["QMHandbuchTree"]);

            // One primary key links the aid row, its revision row and its tree entry.
            drRev["PK_QMHandbuchHilfsmittel"] = drNew["PK_QMHandbuchHilfsmittel"] = drTree["PK_Eintrag"] = pkNew;
            // A fresh ID starts a new revision chain; revisionErstellenHilfsmittel copies it
            // forward to later revisions.
            drNew["ID_QMHandbuchHilfsmittel"] = Guid.NewGuid();
            drNew["FK_QMHandbuchQDoc"] = drTree["FK_Eintrag"] = pk_QDoc;
            drNew["FK_PersonErsteller"] = Ticket.User.PK_Person;
            drNew["ErstellerName"] = Ticket.User.Nachname + " " + Ticket.User.Vorname;
            // The aid takes its revision from the handbook, so with handbook revision 3 the
            // version below becomes "3.0.0".
            drRev["Revision"] = drNew["Revision"] = (int)qm.DtQMHandbuch.Rows[0]["Revision"];
            drRev["Aenderung"] = drNew["Aenderung"] = 0;
            drRev["AenderungHilfsMittel"] = drNew["AenderungHilfsMittel"] = 0;
            drRev["Version"] = drNew["Version"] = String.Format("{0}.0.0", drNew["Revision"]);
            drNew["RevisionErstellt"] = false;
            drNew["FK_Status"] = (int)QMHandbuch.Status.Neu;
            drNew["enabled"] = true;
            drRev["ID_QMHandbuchHilfsmittel"] = drTree["ID"] = drNew["ID_QMHandbuchHilfsmittel"];
            drTree["FK_Status"] = (int)QMHandbuch.Status.Neu;
            drTree["Index_Eintrag"] = 2;
            drTree["Bezeichnung"] = "-- New --";
            // Job descriptions are flagged with isSB and receive the fixed number 999.
            if (QMHandbuch.HilfsmittelArt.Stellenbeschreibung.Equals(art)) // Sonderfälle
            {
                drNew["isSB"] = true;
                drNew["Nummer"] = 999;
            }

            QMHandbuch.SetFilterStatus(HilQMHandbuchStatus, QMHandbuch.Status.Neu); //Filter auf 'Neu' setzen
        }

        /// <summary>
        /// Hilfsmittel revisionieren
        /// </summary>
        /// <returns>neue Guid</returns>
        public Guid revisionErstellenHilfsmittel(IWebSerienDoc _webSerienDoc)
        {
            DataTable dtHilfsmittel = this.DsDaten.Tables["QMHandbuchHilfsmittel"];
            Guid pk_old = (Guid)DsDaten.Tables["QMHandbuchHilfsmittel"].Rows[0][0];
            Guid fk_WorkflowDef = qm.getFK_WorkFlowHilfsMittel(hilfsmittelArt);
            // An empty workflow-definition key means the aid is not in a workflow, so no protocol
            // is set up below.
            bool isInWorkflow = fk_WorkflowDef != Guid.Empty;
            DataRow newRow = this.newRow(dtHilfsmittel);
            DataRow newRevRow = this.newRow(DsDaten.Tables["QMHandbuchHilfsmittelRevisionen"]);
            // The key is kept here because CopyDataRow overwrites the new row's values, including
            // its first column, with the old row.
            Guid pk_new = (Guid)newRow[0];
            newRow = this.CopyDataRow(dtHilfsmittel.Rows[0], newRow);
            newRevRow["PK_QMHandbuchHilfsmittel"] =
             newRow[0] = pk_new;
            newRevRow["Revision"] = newRow["Revision"];
            newRevRow["ID_QMHandbuchHilfsmittel"] = newRow["ID_QMHandbuchHilfsmittel"];
            // Änderungszähler erhöhen
            int aenderung = Convert.ToInt32(dtHilfsmittel.Rows[0]["Aenderung"]);
            int aenderungHilfsMittel = Convert.ToInt32(dtHilfsmittel.Rows[0]["AenderungHilfsMittel"]);
            DataTable dtHandbuch = DsDaten.Tables["QMHandbuch"];
            // A handbook without a master row increments Aenderung and resets the aid counter;
            // otherwise only the aid counter rises. Example: Revision 3, Aenderung 1,
            // AenderungHilfsMittel 2 gives "3.2.0" in the first case and "3.1.3" in the second.
            if (dtHandbuch != null && dtHandbuch.Rows.Count > 0 && dtHandbuch.Rows[0]["FK_QMHandbuchMaster"] == DBNull.Value)
            {
                aenderung++;
                aenderungHilfsMittel = 0;
            }
            else
                aenderungHilfsMittel++;
            newRevRow["Aenderung"] = newRow["Aenderung"] = aenderung;
            newRevRow["AenderungHilfsMittel"] = newRow["AenderungHilfsMittel"] = aenderungHilfsMittel;
            newRevRow["Version"] =
                newRow["Version"] = String.Format("{0}.{1}.{2}", newRow["Revision"], aenderung, aenderungHilfsMittel);
            newRow["FK_PersonErsteller"] = Ticket.User.PK_Person;
            newRow["Ersetzungsgrund"] = "";
            newRow["GueltigAb"] = DateTime.Now.Date;
            newRow["FK_Status"] = (int)QMHandbuch.Status.Neu;//Neu                        
            newRow["FK_User"] = Ticket.User.PK_User;
            newRow["enabled"] = true;
            newRow["RevisionErstellt"] = false;
            newRow["inWorkFlow"] = isInWorkflow;
            // Copies both distribution lists onto the new key, so the new revision starts with the
            // same recipients.
            qm.RevisionVerteiler(pk_new, "QMHandbuchVerteiler");
            qm.RevisionVerteiler(pk_new, "QMHandbuchVerteilerVerband");
            // Protokol initialisieren falls im Workflow
            if (isInWorkflow)
            {   // Workflow-Protokoll initialisieren:
                Protokoll = new WorkflowProtokoll(this.DsDaten, pk_new, qm.getFK_WorkFlowHilfsMittel(hilfsmittelArt));
                // Clears protocol rows already in the DataSet so the new revision starts with an
                // empty history.
                if (Protokoll.DsDaten.Tables.Contains("WorkflowProtokoll"))
                    Protokoll.DsDaten.Tables["WorkflowProtokoll"].Clear();
                // setze den aktuellen Status
                Protokoll.FKStatusAktuell = "3041676";  //WORKFLOW_Status_Certificateholder_InBearbeitungNeu;
                Protokoll.setAction("3041676");  //WORKFLOW_Status_Certificateholder_InBearbeitungNeu;
                // Limits the action choices to visible actions for the protocol's current status
                // by building the filter string from that status code.
                this.Daten.Tables["CertificateHolderStatusZuAction"].DefaultView.RowFilter = "show = 1 and FK_Status = " + this.Protokoll.FKStatusAktuell;
                DsDaten.Tables["hilQMHandbuchStatus"].DefaultView.RowFilter = string.Empty;
            }
            else
                DsDaten.Tables["hilQMHandbuchStatus"].DefaultView.RowFilter =
                    string.Format("PK_ST in ({0}, {1})", (int)QMHandbuch.Status.Freigegeben, (int)QMHandbuch.Status.Neu);//freigegeben Neu;

            // Remove takes the old row out of the table without marking it deleted, so the stored
            // old revision stays in the database and the new row becomes Rows[0].
            dtHilfsmittel.Rows.Remove(dtHilfsmittel.Rows[0]);
            QMHandbuch.SetFilterStatus(HilQMHandbuchStatus, QMHandbuch.Status.Neu);
            // Copies the old revision's documents to the new key so that the new revision starts
            // with the same files.
            _webSerienDoc.CopyDocuments(pk_old, pk_new, this);

            return pk_new;
        }
        public DataTable getMailVerteilerActionsHilfsMittel(Guid pk_HilfsMittel)
        {
            // Read-only query by aid key, so it uses no transaction.
            IDataAccessLayerBase.IDataAccessObject daObj = getDataAccessObject("QMHandbuchHilfsmittelPersonenActions");
            return daObj.GetDaten(new String[] { pk_HilfsMittel.ToString() });
        }
        /// <summary>
        /// Rollback
        /// </summary>
        /// <param name="dr">DataRow zum Rollback</param>
        /// <returns>True/False</returns>
        public bool rollbackQmHandbuchHilfsmittel(DataRow dr)
        {
            IDataAccessLayerBase.IDataAccessObject daObj = getDataAccessObject("RollbackQmHandbuchHilfsmittel", true);
            // AcceptChanges followed by SetModified makes the adapter treat every column of the
            // row as changed and send it through the rollback data access object.
            dr.AcceptChanges();
            dr.SetModified();
            try
            {
                BeginnTran();
                daObj.Update(new DataRow[] { dr });

                CommitTran();
                return true;
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        /// <summary>
        /// Unsperren
        /// </summary>
        /// <returns>True(unlocked)/False(locked)</returns>
        public bool HandleUnlock(IWebSerienDoc _webSerienDoc, ValnoVio.eCInterfaces.IWordIntegrationService service)
        {
            DataTable dtHil = DtQMHandbuchHilfsmittel;

            // Toggles the stored flag; enabled is set to match, so an unlocked record becomes
            // editable and a locked one read-only.
            bool unlocked = !(bool)dtHil.Rows[0]["unlocked"];
            dtHil.Rows[0]["unlocked"] = unlocked;
            dtHil.Rows[0]["enabled"] = unlocked;

            // Taken before the save so the key is available for the document rebuild below.
            Guid pk_objekt = (Guid)dtHil.Rows[0][0];

            updateHilfsmittel(QMHandbuch.Verteiler.Null,_webSerienDoc, service);

            // Relocking rebuilds the documents from the saved state; unlocking only saves.
            if (!unlocked)
            {
                _webSerienDoc.recreateDocuments(pk_objekt, service, this);
            }
            return unlocked;
        }



        #region IWebSerienDokMaster

        WebSerienDokumentArt IWebSerienDokMaster.DokumentArt
        {
            get { return WebSerienDokumentArt.QMHandbuchHilfsmittel; }
        }


        Guid IWebSerienDokMaster.FK_Person
        {
            get { return ((IWebSerienDokMaster)this.qm).FK_Person; }
        }

        Guid IWebSerienDokMaster.PK_Objekt
        {
            get {

                Guid pk_HM = Guid.Empty;

                DataTable dtHM = this.DtQMHandbuchHilfsmittel;
                // Returns Guid.Empty when no aid is loaded.
                if (dtHM.Rows.Count > 0)
                    pk_HM = (Guid)dtHM.Rows[0]["PK_QMHandbuchHilfsmittel"];

                return pk_HM;
            
            }
        }


        /// <summary>
        /// Ignores the views argument and always supplies the aid table together with the name of
        /// its key column.
        /// </summary>
        DataTable IWebSerienDokMaster.getTable4Doc(DataTable views, out string name_pk)
        {
            // Vorlage ermitteln zu HM
            name_pk = "PK_QMHandbuchHilfsmittel";
            return this.DtQMHandbuchHilfsmittel;
        }

        int IWebSerienDokMaster.FK_SystemFileArtDokument
        {
            get { return (int)SystemFileArtEnum.Qualitätsdokument;}
        }

        int IWebSerienDokMaster.FK_SystemFileArtVorlage  // ist die Vorlage im HM hinterlegt?
        {
            get { return (int)SystemFileArtEnum.QualitätsdokumentVorlage; }  // 3041563: web-Vorlage HM
        }


        DocumentManagerBase.FilemanagerFormKey IWebSerienDokMaster.FileManagerFormDocument
        {
            get { return DocumentManagerBase.FilemanagerFormKey.QM_HandbuchHMEtikett; }
        }

        DocumentManagerBase.FilemanagerFormKey IWebSerienDokMaster.FileManagerFormVorlage
        {
            get { return DocumentManagerBase.FilemanagerFormKey.QM_HandbuchEdit; }
        }
        public Guid PK_DocKatMod
        {
            get
            {
                // Fixed key of the document category module for QM handbook aids.
                return new Guid("022E86D6-90D7-4FC9-9AA4-9B42DACAC925");    // QMHandbuch-Hilfsmittel
            }
        }
        #endregion
    }
}
