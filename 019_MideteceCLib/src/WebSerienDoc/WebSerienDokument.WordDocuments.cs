/*
 * Manages the Word documents attached to the serial-document rows of an object, working through an
 * IWordIntegrationService and a SourceSafer file store. Uploads send a template stream to the
 * service. When the returned ids are found in the file store, the row gets its master and template
 * keys and the table is saved. Document creation clears any existing document, then starts
 * generation either synchronously, writing back the new document key and file name, or
 * asynchronously, marking the row as in progress. Most methods expect getDaten to have filled
 * DtWebSerienDocument first, and they save changes through Update.
 */
using System;
using static Midetec.Core.CompareEx;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Midetec.eCLib.WebSerienDoc
{
    public partial class WebSerienDokument 
    {

        public Uri getServiceAdress(bool server)
        {string hostServer = (server ? "localhost" : this.LoadEinstellung<string>("hostserviceserver", "localhost"));
            if (!server) hostServer = ("localhost"); // da server auch auf lokaler ip ist
            string hostPort = this.LoadEinstellung<string>("hostserviceport", "8025");
            string serviceName = this.LoadEinstellung<string>("wordservicename", "eCertWordIntegrationService");
            string hostName = this.LoadEinstellung<string>("hostservicename", "eCertHostService");
            return new Uri(
                string.Format("http://{0}:{1}/{2}_{3}", hostServer, hostPort, hostName, serviceName));
        }

        public bool handleFileUpload(out Guid[] uploaded, ValnoVio.eCInterfaces.IWordIntegrationService wiService, IWebSerienDokMaster _Master)
        {
            bool result = false;
            string fileName;
            System.IO.Stream st1;
            string objektPk = _Master.PK_Objekt.ToString();
            Guid fk_Person = new Guid(BusinessLayerBase.BusinessBaseObject.Ticket.User.PK_Person);
            List<Guid> lst = new List<Guid>();
            DataTable dt = DtWebSerienDocument;
            // Select() returns a snapshot array, so the loop reads a fixed set of rows.
            DataRow[] rows = dt.Select();
            for (int i = 0; i < rows.Length; i++)
            {
                DataRow dr = rows[i];
                // Rows without an upload stream, or whose stream is null or empty, are skipped.
                if (!SourceSafer.getUploadColStream(dr, out fileName, out st1, true) || st1 == null || st1.Length == 0) continue;
                Guid fk_SerienDokument = (Guid)dr["PK_Seriendokument"];
                object tmp2 = dr["FK_Master"];
                Guid? fk_Master = null;
                // FK_Master stays null when the column holds DBNull.
                if (tmp2 != null && !tmp2.Equals(DBNull.Value))
                {
                    fk_Master = (Guid)dr["FK_Master"];
                }


                string[] ids = wiService.addIfPropertyIsSet(fk_SerienDokument, st1, fk_Master, PK_Document, fileName, objektPk, fileName, (int)_Master.FileManagerFormVorlage,
    _Master.FK_SystemFileArtVorlage, _Master.FK_Person);

                // At least two ids are needed: ids[0] becomes FK_Master and ids[1] becomes
                // FK_Vorlage.
                if (ids != null && ids.Length > 1)
                {
                    // The ObjSourceSafer getter creates objSourceSafer if needed, so the field
                    // used on the next line is set.
                    ObjSourceSafer.GetDaten(new Guid(ids[1]));
                    if (objSourceSafer.DsDaten.Tables["SourceSaferFiles"].Rows.Count > 0)
                    {
                        dr["FK_Master"] = ids[0];
                        dr["FK_Vorlage"] = ids[1];
                        lst.Add((Guid)dr["PK_SerienDokument"]);
                        result = true;
                    }
                    else
                    {
                        // eintrag in eCert fehlt
                    }
                }
            }
            // Update runs once after the loop, even when no row was uploaded. result is true only
            // if at least one row was confirmed in the file store.
            Update();
            uploaded = lst.ToArray();
            return result;
        }
        public DataRow handleAdvancedFileUpload(Guid pk, ValnoVio.eCInterfaces.IWordIntegrationService wiService, IWebSerienDokMaster _Master, string tempFileName, string fileName, StringBuilder sbData)
        {
            Guid anzahl = Guid.Empty;
            DataTable dt = DtWebSerienDocument;
            // Looks the row up by primary key. The later reads and writes use this row directly.
            DataRow dr = dt.Rows.Find(pk);

            string objektPk = _Master.PK_Objekt.ToString();
            Guid fk_Person = _Master.FK_Person;
            // getTempFilePath throws for names that resolve outside the temp folder. The stream
            // stays open until Update has finished.
            using (System.IO.Stream st1 = System.IO.File.Open(getTempFilePath(tempFileName), System.IO.FileMode.Open))
            {
                Guid fk_SerienDokument = (Guid)dr["PK_Seriendokument"];
                object tmp2 = dr["FK_Master"];
                Guid? fk_Master = null;
                if (tmp2 != null && !tmp2.Equals(DBNull.Value))
                {
                    fk_Master = (Guid)dr["FK_Master"];
                }


                string[] ids = wiService.addIfPropertyIsSet(fk_SerienDokument, st1, fk_Master, PK_Document, fileName, objektPk, fileName, ((int)_Master.FileManagerFormVorlage),
    _Master.FK_SystemFileArtVorlage, _Master.FK_Person);
                if (ids != null && ids.Length > 1)
                {
                    ObjSourceSafer.GetDaten(new Guid(ids[1]));
                    if (objSourceSafer.DsDaten.Tables["SourceSaferFiles"].Rows.Count > 0)
                    {
                        dr["FK_Master"] = ids[0];
                        dr["FK_Vorlage"] = ids[1];
                        anzahl = new Guid(ids[1]);
                        // The first file row supplies the three values that are sent back in
                        // sbData.
                        DataRow nRow = objSourceSafer.DsDaten.Tables["SourceSaferFiles"].Rows[0];
                        string[] copyKeys = new string[] { "Systemfileart", "BetreffDatum", "Betreff" };
                        for (int i = 0; i < copyKeys.Length; i++)
                        {
                            if (i > 0) sbData.Append(",");
                            sbData.Append("{col:'");
                            sbData.Append(copyKeys[i]);
                            sbData.Append("', val:'");
                            // Dates are written in short date form. Other values have their single
                            // quotes escaped with a backslash so the quoted val stays intact. For
                            // example, O'Neil becomes O\'Neil.
                            sbData.Append(nRow[copyKeys[i]] is DateTime ? ((DateTime)nRow[copyKeys[i]]).ToShortDateString() : nRow[copyKeys[i]].ToString().Replace("'", "\\'"));
                            sbData.Append("'}");
                        }
                    }
                    else
                    {
                        // When the file is not found, placeholders are written instead: the
                        // template file type, today's date and a message text, in the same
                        // three-entry format.
                        sbData.AppendFormat("{{col:'Systemfileart', val:'{0}'}},{{col:'BetreffDatum', val:'{1}'}},{{col:'Betreff', val:'{2}'}}", _Master.FK_SystemFileArtVorlage.ToString(), 
                            DateTime.Now.ToShortDateString().Replace("'", "\\'"), "Uploaded File could not be found - check data rights");

                        // eintrag in eCert fehlt
                    }
                }
                // Runs whether or not ids held two entries, so any row edits made above are saved.
                Update();
            }
            return dr;
        }
        private static string getTempFilePath(string tempFileName)
        {
            // The temp root always ends with a separator, so the prefix check cannot match a
            // sibling folder. For example, a Temp root does not accept a path in Temp2.
            string tempRoot = System.IO.Path.GetFullPath(System.IO.Path.GetTempPath());
            if (!tempRoot.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                tempRoot += System.IO.Path.DirectorySeparatorChar;
            // A null name becomes empty. It then resolves to the temp root itself, which the
            // length check rejects.
            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(tempRoot, tempFileName ?? string.Empty));
            if (!fullPath.StartsWith(tempRoot, StringComparison.OrdinalIgnoreCase) || fullPath.Length == tempRoot.Length)
                throw new ArgumentException("Invalid temporary file name.", "tempFileName");
            return fullPath;
        }

        [Obsolete("lösche mich")]
        public bool createTempFileFromStream(out System.IO.FileInfo fi, System.IO.Stream ms)
        {
            // The file name comes from the current time, down to the second, and is placed in the
            // temp folder.
            string rootName = DateTime.Now.ToString("dddd_MMMM_yyyy_hh_mm_ss");
            string tmpPath = System.IO.Path.GetTempPath();
            fi = new System.IO.FileInfo(tmpPath + '\\' + rootName);
            try
            {

                System.IO.BinaryWriter st1 = new System.IO.BinaryWriter(fi.Create());
                ms.Position = 0;
                int len = 1024;
                byte[] buffer = new byte[len];
                while (ms.Position < ms.Length - len)
                {
                    ms.Read(buffer, 0, len);
                    st1.Write(buffer);
                }
                len = (int)(ms.Length - ms.Position);
                ms.Read(buffer, 0, len);
                st1.Write(buffer, 0, len);
                st1.Close();
                st1 = null;
                System.IO.File.SetAttributes(fi.FullName, System.IO.FileAttributes.Normal);
                return true;
            }
            catch
            {
                // Returns false on any exception. fi is still set to the intended path.
                return false;
            }

        }
        public void removeFiles(Guid pk_SerienDokument)
        {

            DataRow dr = DtWebSerienDocument.Rows.Find(pk_SerienDokument);
            // An unknown key changes nothing and saves nothing.
            if (dr != null)
            {
                dr.Delete();
                Update();
            }
        }
        public Guid createDocuments(DataRow row, ValnoVio.eCInterfaces.IWordIntegrationService wiService, IWebSerienDokMaster _Master, bool async, string newFileName)
        {
            DataTable dtTmp;
            string pkName;
            object tmp = row["FK_Vorlage"];
            // Only rows with a template (FK_Vorlage) produce a document. All others return
            // Guid.Empty.
            if (!tmp.Equals(DBNull.Value))
            {
                Guid pk_Serien = (Guid)row["PK_Seriendokument"];
                dtTmp = getDataAccessObject("SerienbriefViews").GetDaten(tmp.ToString(), "Template");
                // The master builds the data source from the template's views. A null source ends
                // the method with Guid.Empty.
                DataTable dtWordSource = _Master.getTable4Doc(dtTmp, out pkName);
                if (dtWordSource != null)
                {
                    deleteDocumentifExists(row);
                    row.BeginEdit();
                    // The edit cycle followed by Update saves the row, including any Document
                    // value cleared by deleteDocumentifExists, before generation starts.
                    row.EndEdit();
                    Update();
                    // CreateDoc is 2 for asynchronous and 1 for synchronous generation.
                    // AcceptChanges keeps this flag out of the next save.
                    row["CreateDoc"] = async ? 2 : 1;
                    row.AcceptChanges();
                    // calling async function causes the file merging to run in its own thread
                    // the thread is finished when the file gets saved to eCert
            
                    if (async)
                    {
                        // The asynchronous branch does not use the service's return value, so this
                        // path ends with Guid.Empty.
                        wiService.createDocument(
                            pk_Serien,
                            extractPKs(dtWordSource, pkName),
                            (Guid)tmp,
                            _Master.PK_Objekt,
                            (int)_Master.FileManagerFormDocument,
                            _Master.FK_SystemFileArtDokument,
                            _Master.FK_Person);
                    }
                    else
                    {
                        Guid? result = wiService.createDocument(
                            pk_Serien,
                            extractPKs(dtWordSource, pkName), (Guid)tmp, _Master.PK_Objekt,
                            (int)_Master.FileManagerFormDocument,
                            _Master.FK_SystemFileArtDokument,
                            _Master.FK_Person);
                        // Only a non-empty key is written back. Document receives the file name
                        // from UpdateDokumentCreate, and the new key is returned.
                        if (result.HasValue && result.Value != Guid.Empty)
                        {
                            row["Document"] = UpdateDokumentCreate(pk_Serien, result.Value, (Guid)tmp);
                            row["PK_Document"] = result.Value;
                            return result.Value;
                        }

                    }

                }
            }
            return Guid.Empty;
        }

        public void refreshDokumente(Guid fkAusloeser, DateTime timeStamp, ValnoVio.eCInterfaces.IWordIntegrationService service, IWebSerienDokMaster _Master)
        {
            service.refreshDokumente(fkAusloeser, timeStamp);
        }

        public DataTable GetTableRefreshTmp(Guid fkAusloeser, DateTime timeStamp)
        {
            // Both keys are passed as strings. The timestamp uses DateTime.ToString, which formats
            // with the current culture.
            return getDataAccessObject("QMHandbuchRefreshTmp").GetDaten(fkAusloeser.ToString(), timeStamp.ToString());
        }
        public bool recreateDocuments(Guid[] pks, Guid fk_Objekt, IWebSerienDokMaster _Master, ValnoVio.eCInterfaces.IWordIntegrationService wiService)
        {
            // Reloads the object's rows before recreating. Every row with a template is
            // regenerated asynchronously with the same pks array.
            getDaten(fk_Objekt, _Master);
            DataRow[] drs = DtWebSerienDocument.Select(" FK_Vorlage is not null ");
            for (int i = 0; i < drs.Length; i++)
            {

                Guid pk_Doc = (Guid)drs[i]["PK_Seriendokument"];
                deleteDocumentifExists(drs[i]);

                wiService.createDocumentAsynchronous(
                    pk_Doc,
                    pks,
                    (Guid)drs[i]["FK_Vorlage"],
                    fk_Objekt,
                    (int)_Master.FileManagerFormDocument,
                    _Master.FK_SystemFileArtDokument,
                    _Master.FK_Person);
            }
            // Returns true in every case.
            return true;
        }

        public static Guid[] extractPKs(DataTable dtWordSource, string pkName)
        {
            List<Guid> pks = new List<Guid>();
            // When the table carries an int Position property, only that row's key is taken. For
            // example, Position 2 gives just the third row's key. Otherwise every row's key is
            // collected in row order.
            if (dtWordSource.ExtendedProperties["Position"] != null && dtWordSource.ExtendedProperties["Position"] is int)
                pks.Add((Guid)dtWordSource.Rows[(int)dtWordSource.ExtendedProperties["Position"]][pkName]);
            else
            {
                foreach (DataRow dr in dtWordSource.Rows)
                    pks.Add((Guid)dr[pkName]);
            }
            return pks.ToArray();
        }

        public bool getPrintViews(DataRow row, out DataTable views)
        {
            object tmp = row["FK_Vorlage"];
            // Without a template, views is null and the result is false.
            if (tmp != null && !tmp.Equals(DBNull.Value))
            {
                views = getDataAccessObject("SerienbriefViews").GetDaten(tmp.ToString(), "Template");
                return true;
            }
            else
            {
                views = null;
                return false;
            }
        }

        public bool getPrintViews(Guid pk_Vorlage, out DataTable views)
        {
            views = getDataAccessObject("SerienbriefViews").GetDaten(pk_Vorlage.ToString(), "Template");
            // True only when the template has at least one view row.
            if (views.Rows.Count > 0)
                return true;
            else
                return false;
        }

        public void CopyDocuments(Guid fk_ObjectAlt, Guid fk_ObjectNeu, IWebSerienDokMaster _Master)
        {
            // The copy runs through a query call, and its result table is not used.
            getDataAccessObject("WebSerienDokumentCopy").GetDaten(fk_ObjectAlt.ToString(), fk_ObjectNeu.ToString(), _Master.FK_Person.ToString());
        }

        public bool checkDokuments(Guid pk_SerienDokument)
        {
            DataTable dt = DtWebSerienDocument;
            DataRow dr = dt.Rows.Find(pk_SerienDokument);
            if (dr != null)
                return IsNotNull(dr["PK_Document"]) || IsNull(dr["FK_Vorlage"]);
            else
                return false;
        }

        /// <summary>
        /// löscht das Dokument für die übergebene Zeile aus der DataTable, wenn es ein entsprechendes Dokument in der Datenbank gibt.
        /// </summary>
        /// <param name="dr">Datarow vom Typ WebSerienDokument</param>
        /// <returns>true wenn das Dokument aus der Datenbank gelöscht wurde</returns>
        public bool deleteDocumentifExists(DataRow dr)
        {
            if (IsNotNull(dr["PK_Document"]))
            {
                Guid pk_Doc = (Guid)dr["PK_Document"];
                ObjSourceSafer.GetDaten(pk_Doc);
                // The document is removed only when the file store still has it. PK_Document is
                // left in the row.
                DataTable dtDoc = ObjSourceSafer.Daten.Tables["SourceSaferFiles"];
                if (dtDoc.Rows.Count > 0)
                {
                    objSourceSafer.RemoveDocument(pk_Doc);
                    dr["Document"] = string.Empty;
                    return true;
                }
            }
            return false;
        }

        public void copyRefreshDocuments(Guid fk_ObjectAlt, Guid fk_ObjectNeu, ValnoVio.eCInterfaces.IWordIntegrationService service, IWebSerienDokMaster _Master)
        {
            // The copy has to finish before the new object's documents are recreated from it.
            CopyDocuments(fk_ObjectAlt, fk_ObjectNeu, _Master);
            recreateDocuments(fk_ObjectNeu, service, _Master);
        }

        /// <summary>
        /// startet die Neuerstellung aller Dokumente eines Objekts.
        /// </summary>
        /// <param name="fk_Objekt">Objekt welchem die Dokumente angehängt sind.</param>
        public void recreateDocuments(Guid fk_Objekt, ValnoVio.eCInterfaces.IWordIntegrationService service, IWebSerienDokMaster _Master)
        {
            // Compares against the object last loaded by getDaten.
            bool isTarget = fk_Objekt == FK_DocObjekt;

            if (isTarget)
            {
                getDaten(fk_Objekt, _Master);
                // Reloads the rows, then starts asynchronous creation for every row key.
                createDocument(service, _Master, extractPKs(DtWebSerienDocument, "PK_SerienDokument"));
            }
            else
                (new WebSerienDokument()).recreateDocuments(new Guid[] { fk_Objekt }, fk_Objekt, _Master, service);

        }
        private void createDocument(ValnoVio.eCInterfaces.IWordIntegrationService service, IWebSerienDokMaster _Master, params Guid[] added)
        {
            DataTable dt = DtWebSerienDocument;
            for (int i = 0; i < added.Length; i++)
            {
                DataRow dr = dt.Rows.Find(added[i]);
                // For each key found, asynchronous creation is started and the row is marked:
                // PK_Document is cleared, Document says "in Progress" and CreateDoc is 2.
                if (dr != null && createDocuments(dr, service, _Master, true, null) != null)
                {
                    dr["PK_Document"] = DBNull.Value;
                    dr["Document"] = "in Progress";
                    dr["CreateDoc"] = 2;
                    // AcceptChanges keeps these progress markers out of the next Update.
                    dr.AcceptChanges();
                }
            }

        }

        /// <summary>
        /// remvoes all Master references for a pk_SerienDokument
        /// </summary>
        /// <param name="dr">needs to contain column FK_Documente</param>
        /// <param name="pk_SerienDokument">primary key pair for the current object</param>
        /// <returns>previous FK_Documente in dr["FK_Documente"]</returns>
        public Guid SetVorlageMaster(DataRow dr, Guid pk_SerienDokument)
        {
            Guid tmp = Guid.Empty;
            // With a null row or an empty key, nothing is changed or saved and Guid.Empty is
            // returned.
            if (dr != null && pk_SerienDokument != Guid.Empty)
            {
                tmp = (Guid)dr["FK_Documente"];
                DataRow ndr = DtWebSerienDocument.Rows.Find(pk_SerienDokument);
                // When no target row exists for the key, a new one is added with only its primary
                // key set before the fields below are filled.
                if (ndr == null)
                {
                    ndr = DtWebSerienDocument.NewRow();
                    ndr["PK_SerienDokument"] = pk_SerienDokument;
                    DtWebSerienDocument.Rows.Add(ndr);
                }
                // The target row is linked to the master document and loses its own document and
                // template, so it depends only on the master.
                ndr["PK_Document"] = DBNull.Value;
                ndr["Document"] = string.Empty;
                ndr["FK_MasterDoc"] = dr["PK_Document"];
                ndr["FK_Master"] = tmp;
                ndr["Master"] = dr["DocumentName"];
                ndr["FK_VorlageDoc"] = DBNull.Value;
                ndr["FK_Vorlage"] = DBNull.Value;
                ndr["Vorlage"] = string.Empty;
                Update();
            }
            return tmp;
        }
    }
}
