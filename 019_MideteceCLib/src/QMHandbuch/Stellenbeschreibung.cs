/*
 * Manages the versions of a person's job description, which are rows of one table, together with
 * the workflow, distribution list and documents of the selected version. The selected version is
 * held as the row index position, mirrored in the table's ExtendedProperties, and as its key
 * PK_StellenBeschreibung; every method that changes the selection also rebuilds the
 * WorkflowProtokoll for that key. GetDaten creates a first version when none exists and otherwise
 * selects the last one, revisionErstellen appends a copy of the last row as a new version, and
 * Update saves the rows, applies the workflow status and regenerates documents when needed. The
 * IWebSerienDokMaster members tell the document service which person, key and file kinds belong to
 * these rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;
using BusinessLayerBase;
using DocumentManagerBase;
using BusinessLayerBase.Authentication;
using Midetec.eCLib.WebSerienDoc;
using Midetec.DataServices;
using DataRow = System.Data.DataRow;
using Midetec.Core;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.QMHandbuch
{
    public class Stellenbeschreibung : eCDataLib, ValnoVio.eCInterfaces.IDataLib, IWebSerienDokMaster
    {
        #region "Fields"
        private static DataSet _dsMeta;

        public const String STELLENBESCHREIBUNG = "Stellenbeschreibung";

        public const String STELLENBESCHREIBUNGFILES = "StellenbeschreibungFiles";
        public const String STELLENBESCHREIBUNGFILES_QMHANDBUCH = "StellenbeschreibungFilesQM";

        /// <summary>
        /// Resolved lazily by FKWorkflow; once set, it keeps its value for the lifetime of the
        /// instance, even when position changes.
        /// </summary>
        Guid fkWorkflow = Guid.Empty;

        public Guid PK_StellenBeschreibung;
        /// <summary>
        /// Index into DtStellenbeschreibung.Rows; it is also stored as
        /// ExtendedProperties["Position"], so a new instance built on the same DataSet restores the
        /// selection.
        /// </summary>
        public int position = 0;

        #endregion

        #region "Konstruktoren"

        public Stellenbeschreibung() : base()
        {

        }

        /// <summary>
        /// Restores the selection from the stored position or else uses the last row; for example
        /// three rows and no stored position give position 2, and one row leaves position 0. The
        /// key is read through DefaultView. protokoll is built only when the key column exists;
        /// otherwise it stays null and Update skips all status handling.
        /// </summary>
        public Stellenbeschreibung(DataSet daten) : base()
        {            
            this.DsDaten = daten;

            if (CheckColumn(STELLENBESCHREIBUNG, "PK_Stellenbeschreibung"))
            {
                if (DtStellenbeschreibung.ExtendedProperties["Position"] != null)
                    position = (int)DtStellenbeschreibung.ExtendedProperties["Position"];
                else if (DtStellenbeschreibung.Rows.Count > 1)
                    position = DtStellenbeschreibung.Rows.Count - 1;
                PK_StellenBeschreibung = (Guid)DtStellenbeschreibung.DefaultView[position][0];
                protokoll = new WorkflowProtokoll(Daten, PK_StellenBeschreibung, FKWorkflow);                                
            }
        }

        #endregion

        #region "Properties"

        protected override DataSet _DsMeta { set { _dsMeta = value; } get { return _dsMeta; } }

        public DataTable DtStellenbeschreibung { get { return DsDaten.Tables[STELLENBESCHREIBUNG]; } }
        public WorkflowProtokoll protokoll { get; private set; }

        /// <summary>
        /// Resolution order: the FK_Workflow of the selected row, then one of two fixed workflow
        /// keys, chosen by IsInOG in the first PersonInGenossenschaft row.
        /// </summary>
        public Guid FKWorkflow
        {
            get
            {
                if (fkWorkflow == Guid.Empty)
                {
                    if (CheckColumn(STELLENBESCHREIBUNG, "FK_Workflow", position))
                        fkWorkflow = (Guid)DtStellenbeschreibung.Rows[position]["FK_Workflow"];
                    else if (CheckColumn("PersonInGenossenschaft", "IsInOG") && (bool)DsDaten.Tables["PersonInGenossenschaft"].Rows[0]["IsInOG"])
                        fkWorkflow = new Guid("0CC20FC3-2B9A-4000-937F-E4BFD40FC219"); // StellenbeschreibungworkflowOG 
                    else
                        fkWorkflow = new Guid("BEB91C5E-A6D6-4318-861C-C23E1569CB5B"); // StellenbeschreibungworkflowEAE2 
                }
                return fkWorkflow;
            }
        }


        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetHilfsDaten("QMHandbuchStatus", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("QMHandbuchAufbewahrungsfrist", StDeletedRow.Show));
        }

        #endregion
        #region "Methoden"
        /// <summary>
        /// param[0] is the person key and must parse as a Guid when a first version is created; the
        /// optional param[1] is the position key, and 0 is used when it is missing or not an
        /// integer.
        /// </summary>
        public void GetDaten(String[] param)
        {
            DataTable dtStellenBeschreibung = addDsTable(STELLENBESCHREIBUNG, param);
            addDsTable("AlleQMHandbuchQDoc", new string[] { param[0] });
            DataTable dtPersonInGenossenschaft = addDsTable("PersonInGenossenschaft", new string[] { param[0] });

            QMHandbuch qmh = new QMHandbuch();
            DataTable dtPosZuMitarbeiter = getPositionenZuMitarbeiter(param[0]);
            int fk_Position = 0;
            if (param.Length > 1)
                int.TryParse(param[1], out fk_Position);
            if (dtStellenBeschreibung.Rows.Count == 0) // es ist keine Stellenbeschreibung vorhanden; also anlegen
            {
                createNewRow(new Guid(param[0]), fk_Position);
            }
            else
            {
                // The last row becomes current; for example three versions give position 2, which
                // is stored in the table as well.
                dtStellenBeschreibung.ExtendedProperties["Position"] = position = dtStellenBeschreibung.Rows.Count - 1;
                PK_StellenBeschreibung = (Guid)dtStellenBeschreibung.Rows[position][0];
                refreshWorkflow();
            }
            qmh.getDatenVerteiler(DsDaten, PK_StellenBeschreibung, getPersonInOG(dtPersonInGenossenschaft)); // DsDaten bitte nicht ändern; getDatenVerteiler greift intern auf die Daten zu;
            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Returns FK_PersonGenossenschaft of the first row where IsInOG = 1, and Guid.Empty for a
        /// null table or when no row matches.
        /// </summary>
        public static Guid getPersonInOG(DataTable dtPersonInGenossenschaft)
        {
            if (dtPersonInGenossenschaft != null)
            {
                DataRow[] rows = dtPersonInGenossenschaft.Select("IsInOG = 1");
                if (rows.Length > 0)
                {
                    return (Guid)rows[0]["FK_PersonGenossenschaft"];
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// The file list is returned together with the metadata merged into DsDaten.
        /// </summary>
        public DataTable getStellenBeschreibungFiles(string fk_Person)
        {
            DataTable dt = addDsTable(STELLENBESCHREIBUNGFILES, new String[] { fk_Person });
            mergeMetadatenToDsDaten();
            return dt;
        }

        public DataTable getStellenbeschreibungQMHandbuch(string fk_person)
        {
            DataTable dt = addDsTable(STELLENBESCHREIBUNGFILES_QMHANDBUCH, STELLENBESCHREIBUNGFILES, false, new String[] { fk_person });
            mergeMetadatenToDsDaten();
            return dt;
        }

        /// <summary>
        /// Uses the cooperative variant of the query when the first PersonInGenossenschaft row has
        /// IsInOG set, drops rows with JaNein = 0, adds an entry with value 0 for no selection and
        /// accepts changes so the list has no pending edits. Outside the web app, an existing table
        /// in DsDaten is cleared and refilled, and that table object is returned instead of the
        /// disposed copy.
        /// </summary>
        public DataTable getPositionenZuMitarbeiter(string fk_Person)
        {
            string fk_SystemGruppe = Midetec.eCLib.SystemGruppe.GetGruppenPKFromPK_Person(fk_Person, SystemGruppenEnum.Mitarbeiter);            
            DataTable dtUserInGenossenschaft = addDsTable("PersonInGenossenschaft", fk_Person);
            String[] param = new String[] { fk_SystemGruppe };
            if (dtUserInGenossenschaft.Rows.Count>0 && (bool)dtUserInGenossenschaft.Rows[0]["IsInOG"])
                param = new String[] { fk_SystemGruppe,"PositionZuMitarbeiterGenossenschaft" };
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PositionZuMitarbeiter");
            dao.Sprache = this.Sprache;
            dao.User = this.User;
            DataTable dt = dao.GetDaten(param);
            DataRow[] rows = dt.Select("JaNein = 0");
            // The rows come from a Select array, so removing them does not disturb the loop.
            for (int i = 0; i < rows.Length; i++)
                dt.Rows.Remove(rows[i]);
            InsertRowForNothingSelected(dt, 0);
            dt.AcceptChanges();
            if (DsDaten.Tables.Contains(dt.TableName))
            {
                if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
                {
                    DsDaten.Tables.Remove(dt.TableName);
                    DsDaten.Tables.Add(dt);
                }
                else
                {
                    string tablename = dt.TableName;
                    DsDaten.Tables[dt.TableName].Clear();
                    DsDaten.Merge(dt);
                    dt.Dispose();
                    return DsDaten.Tables[tablename];
                }
            }
            else
                DsDaten.Tables.Add(dt);
            return dt;
        }

        /// <summary>
        /// Deletes the current row and saves at once; returns the position key read from the current
        /// row before deletion.
        /// </summary>
        public String DeleteRow()
        {
            // Read before Delete, because the values of a deleted row can no longer be read;
            // position still points at the deleted row afterwards.
            String fk_Position = base.StringFromColumn(STELLENBESCHREIBUNG, "FK_Position", position);
            DsDaten.Tables[STELLENBESCHREIBUNG].Rows[position].Delete();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(STELLENBESCHREIBUNG,true);
                BeginnTran();
                dao.Update(DtStellenbeschreibung);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
            return fk_Position;
        }

        #region IDataLib Member

        void IDataLib.Update()
        {
        }

        #endregion

        /// <summary>
        /// Status handling applies only when protokoll exists: the workflow's valid status is
        /// written to the row, and updatePdf becomes true when the row was not yet Freigegeben and
        /// the new valid status is "3036354". In that case the row is locked before saving. The
        /// distribution tables are saved first, then the row table in a transaction, and the
        /// workflow log only when updateProtokoll is true.
        /// </summary>
        public void Update(IWebSerienDoc webSerienDoc, Boolean updateProtokoll, IWordIntegrationService service)
        {
            Boolean updatePdf = false;
            if (protokoll != null)
            {
                updatePdf = (int)DtStellenbeschreibung.Rows[position]["FK_Status"] != (int)QMHandbuch.Status.Freigegeben
                                && protokoll.FKStatusValid == "3036354";                                
                DtStellenbeschreibung.Rows[position]["FK_Status"] = protokoll.FKStatusValid;
                if (updatePdf)
                    DtStellenbeschreibung.Rows[position]["Unlocked"] = false;
            }
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(STELLENBESCHREIBUNG,true);
                IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("QMHandbuchVerteiler", true);
                if (DsDaten.Tables.Contains("QMHandbuchVerteiler") ) dao2.Update(DsDaten.Tables["QMHandbuchVerteiler"]);
                if (DsDaten.Tables.Contains("QMHandbuchVerteilerVerband")   ) dao2.Update(DsDaten.Tables["QMHandbuchVerteilerVerband"]);
                BeginnTran();
                dao.Update(DtStellenbeschreibung);
                CommitTran();

                if (updateProtokoll && protokoll != null)
                    protokoll.Update();
            }            
            catch
            {
                RollBackTran();
                throw;
            }

            if (webSerienDoc != null & updatePdf)
            {
                // Documents are regenerated for the current key and then refreshed using the row's
                // ID_Stellenbeschreibung and TimeStamp.
                webSerienDoc.recreateDocuments(PK_StellenBeschreibung, service, this);
                webSerienDoc.refreshDokumente((Guid)DtStellenbeschreibung.Rows[position]["ID_Stellenbeschreibung"],
                    (DateTime)DtStellenbeschreibung.Rows[position]["TimeStamp"], service, this);
            }
            if (protokoll != null)
            {
                // When the status is "3036354", the data is reloaded for the same person and
                // position, which selects the last version again. Otherwise only the enabled flag
                // and the workflow data are refreshed, and the row stays editable for status
                // "3036353" or while unlocked.
                if (protokoll.FKStatusValid == "3036354")
                    GetDaten(new string[] { StringFromColumn(STELLENBESCHREIBUNG, "FK_PersonMitarbeiter", position), StringFromColumn(STELLENBESCHREIBUNG, "FK_Position", position) });
                else
                {
                    DtStellenbeschreibung.Rows[position]["enabled"] = protokoll.FKStatusValid == "3036353"
                                        || (bool)DtStellenbeschreibung.Rows[position]["Unlocked"];
                    DtStellenbeschreibung.Rows[position].EndEdit();
                    protokoll.GetDaten(true);
                }
            }
        }

        /// <summary>
        /// 1. hole aktuell ausgewählte Zeile,
        /// 2. hole letzte neue row und setze diese
        /// 3. kopiere inhalte aus der aktuellen Zeile in neue Zeile;
        /// 4. aktuelle Zeile mit RevisionsErstellt = True dokumentieren
        /// </summary>
        public void revisionErstellen(IWebSerienDoc _webSerienDoc)
        {
            // row für die spätere Version
            DataTable dt = DtStellenbeschreibung;
            // The source is always the last row, and Aenderung values are read from that same row.
            DataRow oldRow = dt.Rows[dt.Rows.Count - 1]; // letzte HB-Row
            // Copying overwrites column 0, so the new key from newRow is saved and put back after
            // CopyDataRow.
            oldRow = DtStellenbeschreibung.Rows[DtStellenbeschreibung.Rows.Count - 1];
            DataRow row = newRow(dt);
            PK_StellenBeschreibung = (Guid)row[0];
            row = CopyDataRow(oldRow, row);
            row[0] = PK_StellenBeschreibung;


            // aktuelle row auf Zustand Historie setzen
            oldRow["revisionErstellt"] = true;
            // Accepting changes makes the old row Unchanged, so its revisionErstellt flag stays in
            // memory and is not written by the next save.
            oldRow.AcceptChanges();

            int revision = getHBRevision();
            // hole Aenderung aus letzter Version
            row["Revision"] = revision;
            row["enabled"] = true;
            row["RevisionErstellt"] = true;
            int aenderung = (int)oldRow["Aenderung"];
            int aenderungSB = (int)oldRow["AenderungSB"];
            // Worked example with old version 2.1.3: if the handbook revision is now 3, the new
            // version is 3.0.3; at revision 2, a user outside a cooperative gets 2.2.0 and a
            // cooperative user gets 2.1.4.
            if ((int)oldRow["Revision"] < revision)
                aenderung = 0;
            else if ((bool)oldRow["UserInGenossenschaft"] == false)
            {
                aenderung += 1;
                aenderungSB = 0;
            }
            else // SB
                aenderungSB += 1;
            row["Aenderung"] = aenderung;
            row["AenderungSB"] = aenderungSB;
            row["Version"] = String.Format("{0}.{1}.{2}", revision, aenderung, aenderungSB);
            row["FK_Status"] = (int)QMHandbuch.Status.Neu;
            row["FK_PersonErsteller"] = BusinessBaseObject.Ticket.User.PK_Person;
            row["ErstellerName"] = BusinessBaseObject.Ticket.User.FullName;
            row["ErstelltAm"] = DateTime.Now.Date;
            // The appended row becomes the selection, and the old version's documents are copied
            // to the new key before the workflow is rebuilt.
            dt.ExtendedProperties["Position"] = position = dt.Rows.Count - 1;
            _webSerienDoc.CopyDocuments((Guid)oldRow[0], PK_StellenBeschreibung, this);
            refreshWorkflow();
        }

        /// <summary>
        /// Called only when the table has no rows, so the new row is at index 0; for example
        /// handbook revision 4 gives version "4.0.0".
        /// </summary>
        private DataRow createNewRow(Guid fkPersonMitarbeiter, int fk_Position)
        {
            DataRow row = newRow(DtStellenbeschreibung);
            PK_StellenBeschreibung = (Guid)row[0];

            row["ID_Stellenbeschreibung"] = Guid.NewGuid();
            row["FK_PersonMitarbeiter"] = fkPersonMitarbeiter;
            row["enabled"] = true;
            row["RevisionErstellt"] = false;
            row["Revision"] = getHBRevision();
            row["Aenderung"] = 0;
            row["AenderungSB"] = 0;
            row["Version"] = String.Format("{0}.{1}.0", row["Revision"], row["Aenderung"]);
            row["FK_Status"] = (int)QMHandbuch.Status.Neu;
            row["FK_Position"] = fk_Position;
            row["FK_PersonErsteller"] = BusinessBaseObject.Ticket.User.PK_Person;
            row["ErstellerName"] = BusinessBaseObject.Ticket.User.FullName;
            row["ErstelltAm"] = DateTime.Now.Date;
            DtStellenbeschreibung.ExtendedProperties["Position"] = position = 0;
            refreshWorkflow();
            return row;
        }

        public DataRow setStellenbeschreibung(string version)
        {
            return setStellenbeschreibung(string.Format("Version = '{0}'", version), string.Empty);
        }

        public DataRow setStellenbeschreibung(QMHandbuch.Status status)
        {
            return setStellenbeschreibung(string.Format("FK_Status = {0}", (int)status), string.Empty);
        }

        /// <summary>
        /// The first matching row becomes current; with no match, null is returned and the
        /// selection and workflow stay unchanged. A version filter is a quoted literal, for example
        /// Version = '2.1.0'.
        /// </summary>
        private DataRow setStellenbeschreibung(string filter, string sort)
        {
            DataTable dt = DtStellenbeschreibung;
            DataRow[] rows = dt.Select(filter, sort);
            if (rows.Length > 0)
            {
                dt.ExtendedProperties["Position"] = position = dt.Rows.IndexOf(rows[0]);
                PK_StellenBeschreibung = (Guid)rows[0][0];
                refreshWorkflow();
                return rows[0];
            }
            else
                return null;
        }

        /// <summary>
        /// bei aufheben der Sperre oder des Freigeben muss der Workflow neu gesetzt werden, auf Entwurf bzw. RevisionErstellt
        /// </summary>
        public Boolean handleUnlock(IWebSerienDoc _webSerienDoc, IWordIntegrationService service)
        {
            // Toggles the lock, and enabled follows the new unlocked value. The row is saved
            // without updating the workflow log, and when the row is locked again its documents
            // are regenerated for the key read before the save.
            Boolean newUnlock = !(Boolean)base.Daten.Tables[STELLENBESCHREIBUNG].Rows[position]["unlocked"];
            base.Daten.Tables[STELLENBESCHREIBUNG].Rows[position]["unlocked"] = newUnlock;
            base.Daten.Tables[STELLENBESCHREIBUNG].Rows[position]["enabled"] = newUnlock;
            Guid id = (Guid)base.Daten.Tables[STELLENBESCHREIBUNG].Rows[position][0];
            Update(_webSerienDoc, false, service);
            if (!newUnlock)
                _webSerienDoc.recreateDocuments(id, service, this);
            return newUnlock;
        }

        /// <summary>
        /// The old workflow tables are removed first, so the new WorkflowProtokoll loads fresh ones
        /// for the current key; it then sets its action to the current status.
        /// </summary>
        private void refreshWorkflow()
        {
            if (Daten.Tables.Contains("WorkflowProtokoll"))
            {
                Daten.Tables.Remove("WorkflowProtokoll");
                Daten.Tables.Remove("CertificateHolderStatusZuAction");
            }
            protokoll = new WorkflowProtokoll(Daten, PK_StellenBeschreibung, FKWorkflow);
            protokoll.setAction(protokoll.FKStatusAktuell);
        }

        /// <summary>
        /// Returns the Revision of the first row of the QDoc name list for the person's
        /// cooperative, or 0 when that list is empty.
        /// </summary>
        private int getHBRevision()
        {
            QMHandbuchQDoc qdoc = new QMHandbuchQDoc();
            Boolean isGenossenschaft = false;
            String pk_Person = StringFromColumn("PersonInGenossenschaft", "FK_PersonGenossenschaft");
            qdoc.getQDocNamensliste(pk_Person, out isGenossenschaft);
            int revision = 0;
            if (qdoc.Daten.Tables["QMHandbuchQDocNamensliste"].Rows.Count > 0)
                revision = (int)qdoc.Daten.Tables["QMHandbuchQDocNamensliste"].Rows[0]["Revision"];
            return revision;
        }

        #endregion
        #region IWebSerienDokMaster Member

        WebSerienDokumentArt IWebSerienDokMaster.DokumentArt
        {
            get { return WebSerienDokumentArt.Stellenbeschreibung; }
        }

        /// <summary>
        /// Read from the first row rather than the selected one; Guid.Empty when the table is
        /// missing or has no rows.
        /// </summary>
        public Guid FK_Person
        {
            get 
            {
                DataTable dt = DsDaten.Tables[STELLENBESCHREIBUNG];
                Guid fk_person = Guid.Empty;
                if (dt != null && dt.Rows.Count > 0)
                    fk_person = ConvertEx.GuidFromValue(dt.Rows[0]["FK_PersonMitarbeiter"]); 
                return fk_person; 
            }
        }

        /// <summary>
        /// Like FK_Person, this reads the first row and returns Guid.Empty when there is none.
        /// </summary>
        public Guid PK_Objekt
        {
            get
            {
                DataTable dt = DsDaten.Tables[STELLENBESCHREIBUNG];
                Guid pk_objekt = Guid.Empty;
                if (dt != null && dt.Rows.Count > 0)
                    pk_objekt = (Guid)dt.Rows[0]["PK_Stellenbeschreibung"];
                return pk_objekt;
            }
        }

        /// <summary>
        /// Returns the whole table and names its key column for the document service; views does
        /// not affect the result.
        /// </summary>
        public DataTable getTable4Doc(DataTable views, out string pkName)
        {
            DataTable dt = DsDaten.Tables[STELLENBESCHREIBUNG];
            pkName = "PK_Stellenbeschreibung";
            return dt;
        }

        int IWebSerienDokMaster.FK_SystemFileArtDokument
        {
            get { return (int)SystemFileArtEnum.Stellenbeschreibungen; }
        }

        int IWebSerienDokMaster.FK_SystemFileArtVorlage
        {
            get { return (int)SystemFileArtEnum.QualitätsdokumentVorlage; }
        }

        FilemanagerFormKey IWebSerienDokMaster.FileManagerFormDocument
        {
            get { return FilemanagerFormKey.Stellenbeschreibung; }
        }


        FilemanagerFormKey IWebSerienDokMaster.FileManagerFormVorlage
        {
            get { return FilemanagerFormKey.StellenbeschreibungVorlage; }
        }

        public Guid PK_DocKatMod
        {
            get { return new Guid("022E86D6-90D7-4FC9-9AA4-9B42DACAC925"); }
        }
        #endregion
    }
}
