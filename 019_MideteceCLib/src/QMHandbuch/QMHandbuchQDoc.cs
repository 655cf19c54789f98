/*
 * Loads, edits, versions and saves one quality document of a handbook, together with its
 * revisions, related regulations and distribution lists. Handbook-wide data and the tree are
 * handled by a shared QMHandbuch instance that works on the same DataSet. getDatenQDoc or newQDoc
 * must run first: they fill the tables, build the WorkflowProtokoll and set the action filter, and
 * the other methods then read row 0 of the QMHandbuchQDoc table. updateQDoc writes the edited
 * tables in one transaction, then applies the workflow step and regenerates Word documents through
 * the passed IWebSerienDoc. The IWebSerienDokMaster members tell that document service which
 * table, key and file kinds belong to this object.
 */
using System;
using System.Data;
using Midetec.eCLib.QMHandbuch;
using ValnoVio.eCInterfaces;
using Midetec.eCLib.WebSerienDoc;
using Midetec.Core;
using Midetec.Core.Data;
using BusinessLayerBase;

namespace Midetec.eCLib.QMHandbuch
{
    public class QMHandbuchQDoc : eCDataLib, IDataLib, IWebSerienDokMaster
    {
        /// <summary>
        /// Both constructors make this handbook object use the same DataSet as this class, so
        /// tables loaded through either one are visible to both.
        /// </summary>
        protected QMHandbuch qm;

        /// <summary>
        /// checkEnabledActions sets this to whether the filtered action view has any row; newQDoc
        /// sets it back to true.
        /// </summary>
        public bool qDocHasActions = true;
        /// <summary>
        /// Set to true only by updateQDoc after the forwarding action "WeiterleitungOG";
        /// getMailVerteilerActions passes it on as "1" or "0".
        /// </summary>
        private bool weitergeleitet = false;

        /// <summary>
        /// Static, so the meta data set is shared by every instance of this class.
        /// </summary>
        private static DataSet _dsMeta = null;

        public QMHandbuchQDoc() : base()
        {
            qm = new QMHandbuch();
            // This object takes over the handbook's data set instead of keeping one of its own.
            base.Daten = qm.Daten;

        }

        /// <summary>
        /// Wraps an already loaded DataSet. Its QMHandbuchQDoc table needs a row 0 whose first
        /// column holds the document key, because the protocol is built from it.
        /// </summary>
        public QMHandbuchQDoc(DataSet daten)
            : this()
        {
            // Both objects are pointed at the passed set, which replaces the one the default
            // constructor made.
            qm.Daten = base.Daten = daten;

            Protokoll = new WorkflowProtokoll(base.Daten, (Guid)DtQMHandbuchQDoc.Rows[0][0], FKWorkflow);

        }
        public WorkflowProtokoll Protokoll
        {
            get { return qm.protokoll; }
            set { qm.protokoll = value; }
        }

        public DataTable HilQMHandbuchStatus
        {
            get { return qm.HilQMHandbuchStatus; }
        }
               
        public DataTable DtQMHandbuchQDoc
        {
            get { return DsDaten.Tables["QMHandbuchQDoc"]; }
        }
        public Guid FKWorkflow
        {
            get { return qm.FKWorkflow; }
        }
        public bool verteilt
        {
            get { return qm.verteilt; }
        }

        public QMHandbuch ObjQMHandbuch
        {
            get { return qm; }
        }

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
        public override void GetMetaDaten()
        {
            // The meta data are taken from a newly created QMHandbuch and stored through DsMeta.
            DataSet dsMetaDaten = DsMeta = new QMHandbuch().DsMetaDaten;
        }

        /// <summary>
        /// These interface members are empty; data are loaded through getDatenQDoc and saved
        /// through updateQDoc.
        /// </summary>
        void IDataLib.GetDaten(string[] param) { }
        void IDataLib.Update() { }

        /// <summary>
        /// Loads the document with its handbook, revisions, related regulations, distribution
        /// lists, tree and every document of the handbook. If pkQmHandbuch is empty, the handbook
        /// key comes from the loaded row's FK_QMHandbuch (Guid.Empty when there is no row) and is
        /// handed back to the caller through the ref parameter.
        /// </summary>
        public void getDatenQDoc(Guid pkQDoc, ref Guid pkQmHandbuch)
        {
            DataTable dt = addDsTable("QMHandbuchQDoc", new string[] {pkQDoc.ToString()});
            if (pkQmHandbuch == Guid.Empty)
                pkQmHandbuch = dt.FieldWithCheck<Guid>("FK_QMHandbuch", 0, Guid.Empty);

            // Revisions are looked up by ID_QMHandbuchQDoc, which revisionErstellenQDoc copies
            // into each new version. For an unknown key, such as the one newQDoc passes, this
            // stays Guid.Empty, so only the table schema is loaded.
            Guid qDocRevision = Guid.Empty;
            addDsTable("QMHandbuch", new string[] { pkQmHandbuch.ToString() });
            if (dt.Rows.Count > 0)
                qDocRevision = (Guid)dt.Rows[0]["ID_QMHandbuchQDoc"];
                      
            addDsTable("QMHandbuchQDocRevisionen", new string[] {qDocRevision.ToString() });

            var dtAenderungenZeilen = addDsTable("QMHandbuchMitgeltendeRegelungen", new string[] { pkQDoc.ToString() });
            // Rows added to this table later get this document's key automatically.
            dtAenderungenZeilen.Columns["FK_QMHandbuchQDoc"].DefaultValue = pkQDoc;

            qm.getDatenVerteiler(DsDaten, pkQDoc, qm.GetPersonOwner());
            qm.GetDatenTree(pkQmHandbuch);

            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("QMHandbuchQDoc");

            // The second parameter "0" is passed along with the handbook key; the result fills the
            // table of all documents of the handbook.
            FillDaten(dao, "QMHandbuchQDocAlle", new string[]{pkQmHandbuch.ToString(), "0"},
                SearchMethod.Manual, "QMHandbuchQDocAlle");

            

            // The workflow and action filters are set up only when the document exists; for the
            // fresh key from newQDoc the table is empty, and newQDoc builds the protocol itself.
            if (DsDaten.Tables["QMHandbuchQDoc"].Rows.Count > 0)
            {
                Protokoll = new WorkflowProtokoll(base.Daten, pkQDoc, FKWorkflow);
                checkSpezialfaelleWorkflow();
                checkEnabledActions();
                // Hides every row that shares this document's ID, so the list shows only other
                // documents.
                base.Daten.Tables["QMHandbuchQDocAlle"].DefaultView.RowFilter = string.Format("ID_QMHandbuchQDoc <> '{0}'", getIDQDoc());

            }
            DsDaten.Merge(DsMetaDaten);

        }

        /// <summary>
        /// Saves the document, its related regulations and both distribution lists, then carries
        /// out the selected workflow action. Afterwards it rebuilds the Word documents and reloads
        /// the tree, the protocol and the action filters.
        /// </summary>
        public void updateQDoc(IWebSerienDoc _webSerienDoc, IWordIntegrationService service)
        {
            //Word Serienbrief ist nur anzuzeigen, wenn ein Document aktuell und nicht ersetzt ist. 
            //Immer überprüfen, ob man ein aktuelles Dokument hat. 
            //Wenn ein Dokument unfreigegeben wird, dann Word Serienbrief damit ersetzen. 
            var statusFreigegeben = false;

            // bei SM-Änderungen keine Protokoll-Einträge
            if (Protokoll != null && !string.IsNullOrEmpty(Protokoll.FKStatusValid))
            {
                // True only for a change into status 3036354: the workflow's valid status must be
                // 3036354 while the stored row still has a different status.
                statusFreigegeben = Protokoll.FKStatusValid == "3036354" && (int)DsDaten.Tables["QMHandbuchQDoc"].Rows[0]["FK_Status"] != 3036354;
                if (statusFreigegeben)
                {
                    // An existing release date is kept; only an empty one is filled with the
                    // current time.
                    if (base.Daten.Tables["QMHandbuchQDoc"].Rows[0]["FreigabeAm"] == System.DBNull.Value)
                        DsDaten.Tables["QMHandbuchQDoc"].Rows[0]["FreigabeAm"] = System.DateTime.Now;
                    DsDaten.Tables["QMHandbuchQDoc"].Rows[0]["Unlocked"] = false;
                }
                DsDaten.Tables["QMHandbuchQDoc"].Rows[0]["FK_Status"] = Protokoll.FKStatusValid;
            }

            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("QMHandbuchQDoc", true);
            IDataAccessLayerBase.IDataAccessObject daoMitgeltendeRegelungen = getDataAccessObject("QMHandbuchMitgeltendeRegelungen", true);
            IDataAccessLayerBase.IDataAccessObject daoVerteiler = getDataAccessObject("QMHandbuchVerteiler", true);
            // All four table writes share one transaction; any failure rolls it back and rethrows
            // the exception.
            BeginnTran();
            try
            {
                dao.Update(DtQMHandbuchQDoc);
                daoMitgeltendeRegelungen.Update(DsDaten.Tables["QMHandbuchMitgeltendeRegelungen"]);
                daoVerteiler.Update(DsDaten.Tables["QMHandbuchVerteiler"]);
                // The same data access object also writes the Verband distribution list.
                daoVerteiler.Update(DsDaten.Tables["QMHandbuchVerteilerVerband"]);
                CommitTran();
                // The protocol is written only after the data have been committed.
                if (Protokoll != null)
                {
                    Protokoll.Update(false);
                    if (Protokoll.TRAction != null)
                    {
                        // Forwarding disables the document and saves it through its own data
                        // access object and transaction. It then refreshes the documents and marks
                        // this instance as forwarded.
                        if (Protokoll.TRAction["ActionKey"].ToString() == "WeiterleitungOG")
                        {
                            IDataAccessLayerBase.IDataAccessObject daoQDocOwner = getDataAccessObject("QMHandbuchQDocWeiterleitenOwner", true);
                            BeginnTran();
                            DtQMHandbuchQDoc.Rows[0]["Enabled"] = false;
                            daoQDocOwner.Update(DtQMHandbuchQDoc);
                            CommitTran();
                            _webSerienDoc.refreshDokumente((Guid)DtQMHandbuchQDoc.Rows[0][0],
                                (DateTime)DtQMHandbuchQDoc.Rows[0]["TimeStamp"], service, this);
                            weitergeleitet = true;
                        }
                    }
                }
                
            }
            catch
            {
                RollBackTran();
                throw;
            }

            // On a change into the released status the Word documents are recreated and then
            // refreshed with the row's time stamp; any other workflow action only recreates them.
            if (statusFreigegeben)
            {
                var _id_QmHandbuchQDocGuid = (Guid)DsDaten.Tables["QMHandbuchQDoc"].Rows[0][0];

                _webSerienDoc.recreateDocuments(_id_QmHandbuchQDocGuid, service, this);
                _webSerienDoc.refreshDokumente(_id_QmHandbuchQDocGuid, 
                    (DateTime)this.DsDaten.Tables["QMHandbuchQDoc"].Rows[0]["TimeStamp"], service, this);
            }
            else if (this.Protokoll != null && Protokoll.TRAction != null)
            {
                var _id_QmHandbuchQDocGuid = (Guid)DsDaten.Tables["QMHandbuchQDoc"].Rows[0][0];
                _webSerienDoc.recreateDocuments(_id_QmHandbuchQDocGuid, service, this);
            }

            // The distribution actions load the Genossenschaft list for the handbook owner or the
            // Verband list with an empty person key.
            if (Protokoll.TRAction != null)
            {
                if (Protokoll.TRAction["ActionKey"].ToString() == "VerteilungOG")
                {
                    qm.GetVerteiler(Protokoll.FK_Objekt, QMHandbuch.Verteiler.Genossenschaft, ConvertEx.GuidFromString((base.StringFromColumn(base.Daten.Tables["QMHandbuch"], "FK_PersonOwner"))), 0);
                }
                else if (Protokoll.TRAction["ActionKey"].ToString() == "VerteilungVerb")
                {
                    qm.GetVerteiler(Protokoll.FK_Objekt, QMHandbuch.Verteiler.Verband, Guid.Empty, 0);
                }
            }

            // Tree, protocol and filters are reloaded so the caller sees the state after the save.
            qm.GetDatenTree((Guid)qm.DtQMHandbuch.Rows[0]["PK_QMHandbuch"]);
            Protokoll.GetDaten(true);
            checkSpezialfaelleWorkflow();
            checkEnabledActions();
        }

        /// <summary>
        /// Applies action fkAktion to every aid found in the tree under this document (FK_Eintrag
        /// equals the document key and Index_Eintrag is 3) whose status is Neu. A missing status
        /// counts as 999 and is therefore skipped. Each aid is loaded and saved on its own; an
        /// exception is only reported through Debug.Fail, and the loop goes on. The tree is
        /// reloaded only if at least one aid was handled.
        /// </summary>
        public void UpdateHilfsmittel(string fkAktion, IWebSerienDoc webSerienDoc, IWordIntegrationService service)
        {
            Guid _pkQmHandbuch = qm.DtQMHandbuch.FieldWithCheck<Guid>("PK_QMHandbuch", 0, Guid.Empty);
            Guid _pkQmQDoc = (Guid)DsDaten.Tables["QMHandbuchQDoc"].Rows[0][0];

            DataRow[] row = qm.DtQMHandbuchTree.Select(string.Format("FK_Eintrag='{0}' AND Index_Eintrag=3", _pkQmQDoc));

            bool actualize = false;
            foreach (var item in row)
            {
                if (item.FieldI<int>("FK_Status", 999) != (int)QMHandbuch.Status.Neu)
                    continue;
                Guid _pkQmHilfsmittel = item.FieldI<Guid>("PK_Eintrag");

                QMHandbuchHilfsMittel hilfsmittel = new QMHandbuchHilfsMittel();
                hilfsmittel.getDatenHilfsmittel(_pkQmHilfsmittel, _pkQmHandbuch);
                hilfsmittel.Protokoll.setAction(fkAktion);
                try
                {
                    hilfsmittel.updateHilfsmittel(QMHandbuch.Verteiler.Null, webSerienDoc, service);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.Fail(ex.Message);
                }

                actualize = true;
            }

            // den Baum aktualisieren
            if (actualize)
                qm.GetDatenTree(_pkQmHandbuch);
        }

        /// <summary>
        /// Marks row 0 as deleted and writes that change inside a transaction, with a rollback and
        /// rethrow on failure.
        /// </summary>
        public void deleteQDoc()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("QMHandbuchQDoc", true);

            BeginnTran();
            try
            {
                this.DtQMHandbuchQDoc.Rows[0].Delete();
                dao.Update(DtQMHandbuchQDoc);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Creates a new document under the main process pkQmHandbuchHauptprozess and returns its
        /// key. getDatenQDoc is called with this fresh key, so the document tables come back empty
        /// but with their schema, while handbook data and the tree are loaded. Nothing is written
        /// to the database here.
        /// </summary>
        public Guid newQDoc(Guid pkQmHandbuch, Guid pkQmHandbuchHauptprozess, string geltungsbereich)
        {
            Guid pkQmHandbuchQDoc = Guid.NewGuid();

            // leer datatables laden

            getDatenQDoc(pkQmHandbuchQDoc, ref pkQmHandbuch);

            DataRow dr = newRow(this.DtQMHandbuchQDoc);
            DataRow rev = newRow(DsDaten.Tables["QMHandbuchQDocRevisionen"]);
            DataRow tree = newRow(DsDaten.Tables["QMHandbuchTree"]);

            // The document, revision and tree rows share one key. A separate new ID, set just
            // below, is also copied into the revision and tree rows.
            rev["PK_QMHandbuchQDoc"] = dr["PK_QMHandbuchQDoc"] = tree["PK_Eintrag"] = pkQmHandbuchQDoc;
            dr["ID_QMHandbuchQDoc"] = Guid.NewGuid();
            tree["FK_Eintrag"] = dr["FK_QMHandbuchHauptprozess"] = pkQmHandbuchHauptprozess;

            // The number is taken from the main process node's Reihung2 column in the tree.
            dr["Nummer"] = StringFromColumn(this.Daten.Tables["QmHandbuchTree"].Rows.Find(pkQmHandbuchHauptprozess), "Reihung2");

            dr["FK_PersonErsteller"] = BusinessBaseObject.Ticket.User.PK_Person;
            dr["ErstellerName"] = ((IBusinessLayerBase.Authentication.IUserLight)BusinessBaseObject.Ticket.User).FullName;
            rev["Revision"] = dr["Revision"] = (int)qm.DtQMHandbuch.Rows[0]["Revision"];
            rev["Aenderung"] = dr["Aenderung"] = 0;
            rev["AenderungOG"] = dr["AenderungOG"] = 0;
            // The version reads "Revision.Aenderung.AenderungOG"; for example, handbook revision 4
            // gives "4.0.0".
            rev["Version"] = dr["Version"] = string.Format("{0}.{1}.{2}", dr["Revision"], dr["Aenderung"], dr["AenderungOG"]);
            dr["enabled"] = true;
            dr["RevisionErstellt"] = false;
            dr["FK_Status"] = (int)QMHandbuch.Status.Neu;
            dr["ImmerUebernehmen"] = true;

            int fkGeltungsbereich;
            // A non-numeric or empty value falls back to the fixed code 3036101.
            if (!int.TryParse(geltungsbereich, out fkGeltungsbereich))
                fkGeltungsbereich = 3036101;

            dr["FK_Geltungsbereich"] = fkGeltungsbereich;

            rev["ID_QMHandbuchQDoc"] = dr["ID_QMHandbuchQDoc"];

            tree["Index_Eintrag"] = 2;
            tree["ID"] = dr["ID_QMHandbuchQDoc"];
            tree["FK_Status"] = (int)QMHandbuch.Status.Neu;
            // The tree row shows a placeholder name until the document gets a real one.
            tree["Bezeichnung"] = "-- New --";

            qDocHasActions = true;

            Protokoll = new WorkflowProtokoll(Daten, pkQmHandbuchQDoc, FKWorkflow);
            // The protocol is created for the new key and started with the action for its current
            // status.
            Protokoll.setAction(Protokoll.FKStatusAktuell);

            return pkQmHandbuchQDoc;
        }

        /// <summary>
        /// Builds a new version of the loaded document in the DataSet and returns its key; nothing
        /// is saved to the database here. The old row is taken out of the table, and the related
        /// regulations and distribution lists are moved to the new key.
        /// </summary>
        public Guid revisionErstellenQDoc(IWebSerienDoc _webSerienDoc)
        {
            DataTable dtQmHandbuchQDoc = DtQMHandbuchQDoc;

            // The column is added on demand, so it marks the copied row as an amendment.
            if (!dtQmHandbuchQDoc.Columns.Contains("IsAenderung"))
                dtQmHandbuchQDoc.Columns.Add("IsAenderung", typeof(bool));


            DataRow dr = newRow(dtQmHandbuchQDoc);
            DataRow rev = newRow(DsDaten.Tables["QMHandbuchQDocRevisionen"]);

            Guid guidQmHandbuchQDocalt = (Guid)dtQmHandbuchQDoc.Rows[0][0];
            // CopyDataRow overwrites every column, including the key, so the key that the new row
            // received is saved first and written back just below.
            Guid guidNew = (Guid)dr[0];

            dr = this.CopyDataRow(dtQmHandbuchQDoc.Rows[0], dr);

            rev["PK_QMHandbuchQDoc"] = dr[0] = guidNew;
            dr["FK_PersonErsteller"] = BusinessBaseObject.Ticket.User.PK_Person;
            dr["IsAenderung"] = true;

            var aenderungStv = (int)dtQmHandbuchQDoc.Rows[0]["Aenderung"];
            var aenderungOG = (int)dtQmHandbuchQDoc.Rows[0]["AenderungOG"];

            
            //Änderungsindex aus Guelti_QMHandbuch
            if((((int)dr["FK_Geltungsbereich"] == (int)QMHandbuch.Geltungsbereich.Genossenschaft || 
                (int)dr["FK_Geltungsbereich"] == (int)QMHandbuch.Geltungsbereich.VOGBueroGenossenschaft || 
                (int)dr["FK_Geltungsbereich"] == (int)QMHandbuch.Geltungsbereich.VOGBuero) && 
                !qm.IsMasterHandbuch))
            {
                // For the three Genossenschaft or VOG scopes in a handbook that is not the master
                // handbook, the OG counter is raised and the copy starts as taken over and
                // disabled; any other case raises Aenderung and starts as Neu and enabled.
                aenderungOG++;
                dr["FK_Status"] = (int)QMHandbuch.Status.UebernommenOG;
                dr["enabled"] = false;
            }
            else
            {
                aenderungStv++;
                dr["FK_Status"] = (int)QMHandbuch.Status.Neu;
                dr["enabled"] = true;
            }
            rev["Aenderung"] = dr["Aenderung"] = aenderungStv;
            rev["AenderungOG"] = dr["AenderungOG"] = aenderungOG;
            // For example, version 2.1.0 becomes 2.1.1 in the OG case and 2.2.0 otherwise.
            rev["Version"] = dr["Version"] = string.Format("{0}.{1}.{2}", dr["Revision"], aenderungStv, aenderungOG);
            // Replacement and release data are cleared so the new version starts unreleased.
            dr["Ersetzungsgrund"] = "";
            dr["ErsetztAm"] = System.DBNull.Value;
            dr["FreigabeAm"] = System.DBNull.Value;
            dr["FK_PersonErsetztDurch"] = System.DBNull.Value;
            dr["FK_User"] = ((IBusinessLayerBase.Authentication.IUserLight)BusinessBaseObject.Ticket.User).PK_User;
            dr["RevisionErstellt"] = false;
            

            // The ID is kept, so the new revision row belongs to the same document as the earlier
            // ones.
            rev["ID_QMHandbuchQDoc"] = dr["ID_QMHandbuchQDoc"];
            rev["Revision"] = dr["Revision"];

            DataTable dtAenderungenZeilen = DsDaten.Tables["QMHandbuchMitgeltendeRegelungen"];
            // The related regulations are copied with new keys that point to the new version.
            // Clear then drops the old rows without marking them deleted, so saving inserts only
            // the copies and leaves the old version's rows in the database.
            DataTable dtAenderungenzeilenNeu = dtAenderungenZeilen.Clone();

            foreach (DataRow row in dtAenderungenZeilen.Rows)
            {
                DataRow rowNew = newRow(dtAenderungenzeilenNeu);
                rowNew = CopyDataRow(row, rowNew);

                rowNew[0] = Guid.NewGuid();
                rowNew["FK_QMHandbuchQDoc"] = guidNew;
                rowNew["FK_User"] = ((IBusinessLayerBase.Authentication.IUserLight)BusinessBaseObject.Ticket.User).PK_User;
            }

            dtAenderungenZeilen.Clear();
            dtAenderungenZeilen.Merge(dtAenderungenzeilenNeu);
            dtAenderungenZeilen.Columns["FK_QMHandbuchQDoc"].DefaultValue = guidNew;

            // Both distribution lists are handed to qm together with the new key.
            qm.RevisionVerteiler(guidNew, "QMHandbuchVerteiler");
            qm.RevisionVerteiler(guidNew, "QMHandbuchVerteilerVerband");

            // Remove rather than Delete, so saving does not delete the old version's database row.
            dtQmHandbuchQDoc.Rows.Remove( dtQmHandbuchQDoc.Rows[0] );
            // The old protocol table is dropped so the new WorkflowProtokoll loads fresh for the
            // new key.
            if (this.Daten.Tables.Contains("WorkflowProtokoll"))
                this.Daten.Tables.Remove("WorkflowProtokoll");
            Protokoll = new WorkflowProtokoll(base.Daten, guidNew, FKWorkflow);
            
            //eCert_DALVersionKompatitbilitaet direkt auf AenderungStigE (3041676) setzen, d. h.
            //AenderungStigE und Aenderung soll sein,wenn das Dokument im Hauptordner "Guelti_QMHandbuch" existert.
            //Da muss die Zusatzstufe "Entwurf" nicht besehen, sondern direkt die Zustandsart "AenderungStigE" sein.
            if ((((int)dr["FK_Geltungsbereich"] == (int)QMHandbuch.Geltungsbereich.Genossenschaft || 
                (int)dr["FK_Geltungsbereich"] == (int)QMHandbuch.Geltungsbereich.VOGBueroGenossenschaft || 
                (int)dr["FK_Geltungsbereich"] == (int)QMHandbuch.Geltungsbereich.VOGBuero) && 
                !qm.IsMasterHandbuch))
            {
                Protokoll.FKStatusAktuell = "3041676";
                Protokoll.setAction(Protokoll.FKStatusAktuell);
                // This replaces the whole action filter, leaving only actions with show = 1 for
                // that status.
                this.Daten.Tables["CertificateHolderStatusZuAction"].DefaultView.RowFilter = 
                    "show = 1 and FK_Status = " + Protokoll.FKStatusAktuell;
            }
            else
                Protokoll.setAction(Protokoll.FKStatusAktuell);

            // The Word documents of the old version are copied to the new key.
            _webSerienDoc.CopyDocuments(guidQmHandbuchQDocalt, guidNew, this);

            return guidNew;
        }

        public string getIDQDoc()
        {
            return StringFromColumn(Daten.Tables["QMHandbuchQDoc"], "ID_QMHandbuchQDoc");
        }

        /// <summary>
        /// Toggles the unlocked flag, sets enabled to the same new value, and saves through
        /// updateQDoc. For example, a locked document becomes unlocked and enabled, and the method
        /// returns true. When the document is locked again, its Word documents are recreated once
        /// more after the save.
        /// </summary>
        public bool handleUnlock(IWebSerienDoc _webSerienDoc, IWordIntegrationService service)
        {
            DataTable dt = DtQMHandbuchQDoc;
            DataRow dr = dt.Rows[0];

            var freigegeben = !(bool)dr["unlocked"];
            dr["unlocked"] = freigegeben;
            dr["enabled"] = freigegeben;

            Guid id_QmHandbuchQDocGuid = (Guid)dr[0];
            
            updateQDoc(_webSerienDoc, service);

            if (!freigegeben)
            {
                _webSerienDoc.recreateDocuments(id_QmHandbuchQDocGuid, service, this);
            }

            return freigegeben;
        }

        public DataTable getMailVerteilerActions(Guid pkQDoc)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("QMHandbuchQDocPersonenActions");
            // The flag is "1" only after this instance forwarded the document in updateQDoc.
            DataTable dt = dao.GetDaten(new string[] { pkQDoc.ToString(), weitergeleitet ? "1" : "0" });
            return dt;
        }

        #region private

        /// <summary>
        /// When no action is visible, qDocHasActions becomes false and the row is disabled unless
        /// it is unlocked. This method never sets enabled back to true.
        /// </summary>
        private void checkEnabledActions()
        {
            if (Daten.Tables["CertificateHolderStatusZuAction"].DefaultView.Count == 0)
            {
                qDocHasActions = false;
                if (!(bool)DtQMHandbuchQDoc.Rows[0]["unlocked"])
                    DtQMHandbuchQDoc.Rows[0]["enabled"] = false;
            }
            else
                qDocHasActions = true;
        }

        /// <summary>
        /// Runs only for one fixed workflow key and adds action exclusions to the existing filter,
        /// depending on the handbook kind. For example, filter "show = 1" with kind 3036098 becomes
        /// "show = 1 and FK_Action not in (3039399, 3040352)". For any other kind, the " and " is
        /// added only to the local string, so the view filter stays unchanged.
        /// </summary>
        private void checkSpezialfaelleWorkflow()
        {
            if (FKWorkflow != new Guid("B230AE24-26AB-46CB-8DBF-A2C8B6BBCD59"))
                return;

            string fkHandbuchArt = StringFromColumn("QMHandbuch", "FK_Handbuchart");
            string rowFilter = Daten.Tables["CertificateHolderStatusZuAction"].DefaultView.RowFilter;

            if (rowFilter != "")
                rowFilter += " and ";
            // für Hanndbuchart QM-Handbuch und Hauptprozess verteilen bzw. Hauptprozess löschen ausblenden
            if (fkHandbuchArt == "3036098")
            {
                Daten.Tables["CertificateHolderStatusZuAction"].DefaultView.RowFilter = 
                    rowFilter + "FK_Action not in (3039399, 3040352)";
            }
            // für Hanndbuchart Arbeitsanweisung und Dokumentart wie Muster, Laufzettel, Checkliste oder Vorlage Hauptprozess nicht anzeigen 
            else if (fkHandbuchArt == "3036099")
            {
                string fkDokumentArt = StringFromColumn("QMHandbuchQDoc", "FK_QMDokumentart");
                // Document kinds 3036104 and 3036105 also exclude action 3039308 ahead of the
                // 3039309 exclusion.
                if (fkDokumentArt == "3036104" || fkDokumentArt == "3036105")
                    rowFilter += "FK_Action <> 3039308 and ";
                rowFilter += "FK_Action not in (3039309)";
                Daten.Tables["CertificateHolderStatusZuAction"].DefaultView.RowFilter = rowFilter;
            } 
        }
        #endregion

        /// <summary>
        /// Looks up the owner's documents. If a row exists and has an FK_Status column, it returns
        /// that row's key, with aenderungErforderlich true when the status is 3036354. Otherwise it
        /// returns a newly made key that no loaded row has, and false.
        /// </summary>
        public Guid getQDocNamensliste(string fkPersonOwner, out bool aenderungErforderlich)
        {
            FillDaten(DALName.eCDal, "QMHandbuchQDocNamensliste", new string[] { fkPersonOwner }, SearchMethod.Standard);
            aenderungErforderlich = false;
            if (Daten.Tables["QMHandbuchQDocNamensliste"].Rows.Count > 0)
            {
                if (CheckColumn("QMHandbuchQDocNamensliste", "FK_Status"))
                {
                    int fkStatus = (int)Daten.Tables["QMHandbuchQDocNamensliste"].Rows[0]["FK_Status"];
                    aenderungErforderlich = fkStatus == 3036354;
                    return (Guid)Daten.Tables["QMHandbuchQDocNamensliste"].Rows[0][0];
                }
            }
            aenderungErforderlich = false;
            return Guid.NewGuid();
        }

        #region IWebSerienDokMaster Members

        Midetec.eCLib.WebSerienDoc.WebSerienDokumentArt IWebSerienDokMaster.DokumentArt
        {
            get { return WebSerienDokumentArt.QMHandbuchQDoc; }
        }
        #endregion
        Guid IWebSerienDokMaster.FK_Person
        {
            get { return ((IWebSerienDokMaster)qm).FK_Person; }
        }

        /// <summary>
        /// Returns Guid.Empty while no document row is loaded.
        /// </summary>
        Guid IWebSerienDokMaster.PK_Objekt
        {
            get
            {
                DataTable dt = DtQMHandbuchQDoc;
                Guid pk = Guid.Empty;
                if (dt != null && dt.Rows.Count > 0)
                    pk = (Guid)dt.Rows[0]["PK_QMHandbuchQDoc"];
                return pk;
            }
        }

        /// <summary>
        /// The views argument is not used; the document table and its key column name are returned.
        /// </summary>
        DataTable IWebSerienDokMaster.getTable4Doc(DataTable views, out string name_pk)
        {
            name_pk = "PK_QMHandbuchQDoc";
            return DtQMHandbuchQDoc;
        }

        int IWebSerienDokMaster.FK_SystemFileArtDokument
        {
            get { return (int)SystemFileArtEnum.Qualitätsdokument; }
        }

        int IWebSerienDokMaster.FK_SystemFileArtVorlage
        {
            get { return (int)SystemFileArtEnum.QualitätsdokumentVorlage; }
        }

        DocumentManagerBase.FilemanagerFormKey IWebSerienDokMaster.FileManagerFormDocument
        {
            get
            {
                return DocumentManagerBase.FilemanagerFormKey.QMHandbuchQDoc;
            }
        }
        DocumentManagerBase.FilemanagerFormKey IWebSerienDokMaster.FileManagerFormVorlage
        {
            get
            {
                return DocumentManagerBase.FilemanagerFormKey.QMHandbuchQDocVorlage;
            }
        }

        /// <summary>
        /// A fixed key; QMHandbuchStellenbeschreibung returns the same value.
        /// </summary>
        public Guid PK_DocKatMod
        {
            get { return new Guid("022E86D6-90D7-4FC9-9AA4-9B42DACAC925"); }
        }
    }
}
