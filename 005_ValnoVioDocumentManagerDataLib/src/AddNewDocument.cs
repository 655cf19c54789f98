/*
 * Stores a new document's metadata and its links to business objects, removes them again, and
 * clears the corrupt flag. Each public operation first calls GetDaten with the document's PK.
 * GetDaten refills the shared DsDaten with the DocumentManager and DocumentManagerGruppe rows for
 * that key, plus DsMetaDaten. The operation then edits those in-memory rows and calls Update,
 * which writes both tables in one transaction. AddOfflineDocument and AddDocument insert only when
 * no DocumentManager row exists yet for the PK, and otherwise return PK_Error; both create the row
 * marked Corrupt, which UnsetCorrupt later clears.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using IDataAccessLayerBase;
using BusinessLayerBase;
using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager.DataLib
{
    /// <summary>
    /// Klasse für die Manipulierung der MetaDaten 
    /// </summary>
    public class AddNewDocument : DocumentManagerBaseDataLib, IDocumentManagerDataLib
    {
        #region Override Properties

        /// <summary>
        /// Static, so every AddNewDocument instance reads and writes the same meta DataSet through
        /// _DsMeta; each of the other data-lib classes here declares its own.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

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

        #endregion

        #region Add, Remove Object

        /// <summary>
        /// Fügt Objekte in die DataTable
        /// </summary>
        /// <param name="document"></param>
        /// <param name="dataRow"></param>
        /// <param name="link"></param>
        private void AddObjects(Document document, DataRow dataRow, bool link)
        {
            // Becomes true after the first key, so only the first entry of FK_Objects is written
            // into the document row's FK_Objekt, while every entry, the first included, gets its
            // own DocumentManagerGruppe row. Example: FK_Objects = [A, B] sets FK_Objekt to A and
            // adds two group rows, one for A and one for B, both with the same link flag. With an
            // empty list neither happens and FK_Objekt is not assigned here.
            bool first = false; //erstes Objekt soll nur BusinessObjekt hinzufügen

            foreach (Guid fk in document.FK_Objects)
            {

                if (!first)
                {
                    AddSingleObject(dataRow, fk);
                    first = true;
                }
                AddObject(document, fk, link);
            }
        }

        //Das erste Objekt wird auch als Einzel-Objekt in DocumentManager abgelegt
        private void AddSingleObject(System.Data.DataRow dataRow, System.Guid object_)
        {
            dataRow["FK_Objekt"] = object_;
        }

        //Alle Document-Objekte werden in eine andere Tabelle abgelegt
        private void AddObject(Document document, Guid object_, bool link)
        {
            // Adds a pending row to the group table that GetDaten loaded; nothing reaches the
            // database until Update runs. PK_DocumentGruppe is a fresh Guid, and FK_Document ties
            // the row to the document's PK.
            DataTable dt = DsDaten.Tables["DocumentManagerGruppe"];
            DataRow dr = dt.NewRow();
            dr["PK_DocumentGruppe"] = Guid.NewGuid();
            dr["FK_Document"] = document.PK;
            dr["FK_Objekt"] = object_;
            dr["Link"] = link;
            dt.Rows.Add(dr);
        }

        #endregion

        #region AddDoc

        /// <summary>
        /// Offline-Ablage, häufig für Baustein, da kein PK vorhanden!!
        /// </summary>
        /// <param name="document"></param>
        /// <param name="link"></param>
        /// <returns></returns>
        public ValnoVio.DocumentManagerBase.Result AddOfflineDocument(Document document, bool link)
        {
          

            //Daten holen
            GetDaten(new string[] { document.PK.ToString() });

            // After GetDaten this table holds only rows matching document.PK, so an empty table
            // means the PK is still free.
            DataTable dt = DsDaten.Tables["DocumentManager"];

            if (dt.Rows.Count == 0)
            {
                DataRow dr = dt.NewRow();

                dr["PK_Document"] = document.PK;
                dr["Filename"] = document.Filename;
                dr["ContentType"] = document.ContentType;
                dr["Filesize"] = document.Filesize;
                dr["HashCode"] = document.HashCode;
                dr["EncryptedPK"] = document.EncryptedPK;
                // The group rows are added here, before the document row itself goes into its
                // table; both stay in memory and are written together by Update.
                AddObjects(document, dr, link);

                // Nullable keys without a value are stored as DBNull explicitly, so the new row
                // carries a database null for them.
                if (document.FK_Person.HasValue == false)
                    dr["FK_Person"] = DBNull.Value;
                else
                    dr["FK_Person"] = document.FK_Person;

                if (document.FK_Person2.HasValue == false)
                    dr["FK_Person2"] = DBNull.Value;
                else
                    dr["FK_Person2"] = document.FK_Person2;

                if (document.FK_DocumentVorlage.HasValue == false)
                    dr["FK_DocumentVorlage"] = DBNull.Value;
                else
                    dr["FK_DocumentVorlage"] = document.FK_DocumentVorlage;

                dr["SystemfileArt"] = document.SystemFileArt;
                dr["IsDocumentLink"] = document.Link_.IsLink;

                // DocumentLink, Betreff and BetreffDatum are set only when present, and otherwise
                // stay as the new row left them.
                if (document.Link_.IsLink == true)
                    dr["DocumentLink"] = document.Link_.DocumentLink;

                // An offline filing always enters with status OfflineCheckIn, whatever
                // document.Status holds; CheckinDocument.Checkin accepts this status for a later
                // check-in.
                dr["CheckedOut"] = DocumentStatus.OfflineCheckIn;

                if (!string.IsNullOrEmpty(document.Subject_.Subject_))
                    dr["Betreff"] = document.Subject_.Subject_;

                if (document.Subject_.SubjectDate_.HasValue)
                    dr["BetreffDatum"] = document.Subject_.SubjectDate_;

                if (document.CheckedOutInformation_.FK_CheckedOutUser.HasValue == false)
                    dr["FK_PersonCheckedOutUser"] = DBNull.Value;
                else
                    dr["FK_PersonCheckedOutUser"] = document.CheckedOutInformation_.FK_CheckedOutUser;

                dr["CheckedOutUserComputername"] = document.CheckedOutInformation_.CheckedOutComputerName;
                dr["Aenderungsdatum"] = document.Changedate;
                dr["FK_FilemanagerForm"] = (int)document.FilemanagerFormKey_;
                dr["UploadWeb"] = document.UploadWeb_;
                // New rows start with Corrupt = true; UnsetCorrupt sets it back to false for the
                // same PK.
                dr["Corrupt"] = true;

                // Stores true only when the setting Signatur.ElectronicSignatur, as returned by
                // LoadEinstellung, and the document's AddElectronicSignature are both true. For
                // example, the setting true and the document false stores false.
                if (this.LoadEinstellung("Signatur.ElectronicSignatur", false) && document.AddElectronicSignature)
                    dr["ElectronicSignature"] = document.AddElectronicSignature;
                else
                    dr["ElectronicSignature"] = false;

                dt.Rows.Add(dr);

                // Writes both tables in one transaction; if it throws, the exception propagates
                // and no Result is returned.
                Update();

                return new ValnoVio.DocumentManagerBase.Result();

            }
            else
            {
                // A row for this PK already exists, so nothing is added or written.
                return new ValnoVio.DocumentManagerBase.Result(TransferArtErrors.PK_Error);
            }
        }

        /// <summary>
        /// Korruption-Flag entfernen, wenn Dokument-Upload im Web fehlschlägt
        /// </summary>
        /// <returns></returns>
        public ValnoVio.DocumentManagerBase.Result UnsetCorrupt(Document document)
        {
            //Daten holen
            GetDaten(new string[] { document.PK.ToString() });

            DataTable dt = DsDaten.Tables["DocumentManager"];

            // Changes the flag only when exactly one row is found; otherwise nothing is written,
            // and success is returned in both cases.
            if(dt.Rows.Count == 1)
            {
                dt.Rows[0]["Corrupt"] = false;
                Update();
            }

            return new ValnoVio.DocumentManagerBase.Result();
            
        }

        /// <summary>
        /// Dokument-Ablage
        /// </summary>
        /// <param name="document"></param>
        /// <param name="link"></param>
        /// <returns></returns>
        public ValnoVio.DocumentManagerBase.Result AddDocument(Document document, bool link)
        {
           
            //Daten holen
            GetDaten(new string[] { document.PK.ToString() });

            DataTable dt = DsDaten.Tables["DocumentManager"];

            if (dt.Rows.Count == 0)
            {
                DataRow dr = dt.NewRow();
                dr["PK_Document"] = document.PK;
                dr["Filename"] = document.Filename;
                dr["ContentType"] = document.ContentType;
                dr["Filesize"] = document.Filesize;
                dr["HashCode"] = document.HashCode;
                dr["EncryptedPK"] = document.EncryptedPK;
                AddObjects(document, dr, link);

                if (document.FK_Person.HasValue == false)
                    dr["FK_Person"] = DBNull.Value;
                else
                    dr["FK_Person"] = document.FK_Person;

                if (document.FK_Person2.HasValue == false)
                    dr["FK_Person2"] = DBNull.Value;
                else
                    dr["FK_Person2"] = document.FK_Person2;

                if (document.FK_DocumentVorlage.HasValue == false)
                    dr["FK_DocumentVorlage"] = DBNull.Value;
                else
                    dr["FK_DocumentVorlage"] = document.FK_DocumentVorlage;

                dr["SystemfileArt"] = document.SystemFileArt;
                dr["IsDocumentLink"] = document.Link_.IsLink;

                if (document.Link_.IsLink == true)
                    dr["DocumentLink"] = document.Link_.DocumentLink;

                // Unlike the offline path, the status comes from the document, and the web status,
                // the DocuSign fields and LastModifiedExternally are stored as well.
                dr["CheckedOut"] = document.Status;

                if (!string.IsNullOrEmpty(document.Subject_.Subject_))
                    dr["Betreff"] = document.Subject_.Subject_;

                if (document.Subject_.SubjectDate_.HasValue)
                    dr["BetreffDatum"] = document.Subject_.SubjectDate_;

                if (document.DocumentWebStatus.HasValue)
                    dr["DocumentWebStatus"] = document.DocumentWebStatus;
                else
                    dr["DocumentWebStatus"] = DBNull.Value;

                if (document.CheckedOutInformation_.FK_CheckedOutUser.HasValue == false)
                    dr["FK_PersonCheckedOutUser"] = DBNull.Value;
                else
                    dr["FK_PersonCheckedOutUser"] = document.CheckedOutInformation_.FK_CheckedOutUser;

                dr["CheckedOutUserComputername"] = document.CheckedOutInformation_.CheckedOutComputerName;
                dr["Aenderungsdatum"] = document.Changedate;
                dr["FK_FilemanagerForm"] = (int)document.FilemanagerFormKey_;
                dr["UploadWeb"] = document.UploadWeb_;
                dr["Corrupt"] = true;

                // Docusign Felder
                dr["SignatureWithDocuSign"] = document.SignatureWithDocuSign;
                dr["SignedBy"] = document.SignedBy;

                if (document.LastModifiedExternally.HasValue == true)
                    dr["LastModifiedExternally"] = document.LastModifiedExternally;



                if (this.LoadEinstellung("Signatur.ElectronicSignatur", false) && document.AddElectronicSignature)
                    dr["ElectronicSignature"] = document.AddElectronicSignature;
                else
                    dr["ElectronicSignature"] = false;

                dt.Rows.Add(dr);

                Update();

                return new ValnoVio.DocumentManagerBase.Result();

            }
            else
            {
                return new ValnoVio.DocumentManagerBase.Result(TransferArtErrors.PK_Error);
            }
        }

        /// <summary>
        /// Deletes the document row when exactly one is loaded, and marks every loaded group row
        /// for this PK as deleted. Update runs even if no document row was found, and the result is
        /// success unless Update throws.
        /// </summary>
        public ValnoVio.DocumentManagerBase.Result RemoveDocument(Document document)
        {
        
            //Daten holen
            GetDaten(new string[] { document.PK.ToString() });

            DataTable dt = DsDaten.Tables["DocumentManager"];

            if (dt.Rows.Count == 1)
                dt.Rows[0].Delete();

            DataTable dtObjektGruppe = DsDaten.Tables["DocumentManagerGruppe"];

            foreach (DataRow row in dtObjektGruppe.Rows)
            {
                row.Delete();
            }

            Update();

            return new ValnoVio.DocumentManagerBase.Result();
        }

        #endregion
        
        public override void GetMetaDaten()
        {
            // Replaces the meta DataSet with a new empty one; no tables are loaded into it.
            DsMeta = new DataSet();
            DataSet _DsMeta = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Holt die Daten aus der DB
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            IDataAccessObject daoDocumentManager = getDataAccessObject("DocumentManager");
            IDataAccessObject daoDocumentManagerGruppe = getDataAccessObject("DocumentManagerGruppe");

            // Both access objects receive the same parameter array, which the callers here fill
            // with the document's PK as a string.
            ds.Tables.Add(daoDocumentManager.GetDaten(param));
            ds.Tables.Add(daoDocumentManagerGruppe.GetDaten(param));

            // Clearing first drops the rows of any earlier call, so DsDaten holds only this key's
            // rows once the new tables and DsMetaDaten are merged in.
            DsDaten.Clear();

            DsDaten.Merge(ds);

            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Hier werden die Tabellen ausgelesen und je nach Transferart werden über die Einzelnen DAOs die Änderungen persistiert
        /// </summary>
        public void Update()
        {
            IDataAccessObject daoDocument = getDataAccessObject("DocumentManager");
            IDataAccessObject daoDocumentObject = getDataAccessObject("DocumentManagerGruppe");

            try
            {
                this.BeginnTran();

                // The document table is written before the group table, whose rows carry
                // FK_Document pointing at it. On any failure the transaction is rolled back and
                // the exception rethrown.
                daoDocument.Update(DsDaten.Tables["DocumentManager"]);
                daoDocumentObject.Update(DsDaten.Tables["DocumentManagerGruppe"]);

                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
