/*
 * Builds the list of documents that can be linked to a new version. Source rows other than the
 * current one are copied into ZertUnterlagenCopy. Documents from SourceSafer for those rows'
 * objects fill ZertUnterlagenFiles, skipping documents already attached to the current object.
 * LinkToNewVersion then attaches every row marked JaNein to the given objects. PrepareDaten must
 * run first because it creates both tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Midetec.eCLib.ZertAuftrag
{
    /// <summary>
    /// Fachklasse für die Zertifizierungsauftragsdaten
    /// </summary>
    public class ZertUnterlagenCopy : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Remembers which object keys have been loaded into ZertUnterlagenFiles, so LoadFiles
        /// fetches each object only once.
        /// </summary>
        private SourceSafer ss;
        private List<Guid> loadedObjects;
        /// <summary>
        /// Document keys already attached to the current object; files with these keys are never
        /// offered.
        /// </summary>
        private List<Guid> existingDocs;

        /// <summary>
        /// Metadaten
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// Konstantennamen der Tabellen für Daten
        /// </summary>
        public const string _ZertUnterlagenCopy = "ZertUnterlagenCopy";
        public const string _ZertUnterlagenFiles = "ZertUnterlagenFiles";

        #region Constructor
        /// <summary>
        /// Konstruktor.
        /// </summary>
        public ZertUnterlagenCopy()
        {
            ss = new SourceSafer();
            loadedObjects = new List<Guid>();
            existingDocs = new List<Guid>();
        }
        #endregion Constructor

        /// <summary>
        /// Metadaten
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// MetaDaten liefern.
        /// </summary>
        public override void GetMetaDaten()
        {
            // auch benötigt für: GetMetadatenQueryTemplate(
            // wird benoetigt, wenn Columns im Query, die gemappt werden müssen sollen
            DsMeta = new DataSet();
            // Merges the locally stored WebDocuments table into the local store's
            // ZertUnterlagenFiles entry.
            LocObjectStore[_ZertUnterlagenFiles].Merge(LocObjectStore["WebDocuments"]);
        }

        #region DataTables

        /// <summary>
        /// Table ZertUnterlagenCopy back.
        /// </summary>
        public DataTable DtZertUnterlagenCopy
        {
            get { return DsDaten.Tables[_ZertUnterlagenCopy]; }
        }
        
        /// <summary>
        /// Alle Zertifizierungsunterlagen.
        /// </summary>
        public DataTable DtZertUnterlagenFiles
        {
            get { return DsDaten.Tables[_ZertUnterlagenFiles]; }
        }
        #endregion DataTables

        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Tabelle ZertUnterlagenCopy befüllen.
        /// </summary>
        public void PrepareDaten(DataRow[] srcRows, DataRow current, Tuple<int, DocumentManagerBase.FilemanagerFormKey> formkey, string sysFileArtColumn, string fk_ObjectColumn, string formKeyColumn, bool loadAllFiles)
        {
            // Clone copies only the schema, and srcRows must contain at least one row. The current
            // row is excluded by reference.
            DataTable src = srcRows[0].Table.Clone();
            for (int i = 0; i < srcRows.Length; i++)
            {
                if (srcRows[i] != current)
                    src.ImportRow(srcRows[i]);
            }
            src.TableName = _ZertUnterlagenCopy;
            // Accepting changes keeps the imported rows from appearing as Added.
            src.AcceptChanges();
            addDsTable(src);

            DataTable resFiles = new DataTable(_ZertUnterlagenFiles);
            resFiles.Columns.Add("PK_ZertUnterlagenFiles", typeof(Guid));
            resFiles.Columns.Add("FK_Objekt", typeof(Guid));
            // JaNein marks a file as selected; LinkToNewVersion reads only rows where it is true.
            resFiles.Columns.Add("JaNein", typeof(bool)).DefaultValue = false;
            resFiles.Columns.Add("Bezeichnung", typeof(string)); // TG-Kürzel
            resFiles.Columns.Add("Version", typeof(string));

            resFiles.Columns.Add("Filename", typeof(string));
            resFiles.Columns.Add("Betreffdatum", typeof(DateTime));
            resFiles.Columns.Add("Filesize", typeof(int));
            resFiles.Columns.Add("PK_Document", typeof(Guid));

            resFiles.Columns.Add("Link", typeof(int));

            resFiles.PrimaryKey = new DataColumn[] { resFiles.Columns["PK_ZertUnterlagenFiles"] };
            addDsTable(resFiles);

            Guid fk = Guid.Empty;
            if (current != null)
            {
                // When the caller gives no usable form key (Unknown kind or file type 0), the key
                // is taken from the current row's columns.
                if (formkey.Item2 == DocumentManagerBase.FilemanagerFormKey.Unknown || formkey.Item1 == 0)
                {
                    formkey = new Tuple<int, DocumentManagerBase.FilemanagerFormKey>(
                        current.Field<int>(sysFileArtColumn),
                        (DocumentManagerBase.FilemanagerFormKey)current.Field<int>(formKeyColumn));
                }
                fk = current.Field<Guid>(fk_ObjectColumn);
            }

            // HIER die bereits hochgeladenen Docs laden
            using (DataTable existDocs = ss.GetDatenSourceSaferOnley(Guid.Empty, formkey.Item1, null, null, null, null, null, null, fk, Guid.Empty, null, Guid.Empty, -1, -1, -1, -1, formkey.Item2))
            {
                foreach (var doc in existDocs.Rows)
                {
                    existingDocs.Add((Guid)((DataRow)doc)["PK_Document"]);
                }
            }

            // Dokumente für den eingestellte Zert.Aprft. vorbereiten
            if (loadAllFiles)
                CheckAllFilesLoaded(formkey, sysFileArtColumn, fk_ObjectColumn, formKeyColumn, loadAllFiles);
            else
                LoadFiles(DtZertUnterlagenCopy.Rows.Count > 0 ? DtZertUnterlagenCopy.Rows[0] : null, formkey, sysFileArtColumn, fk_ObjectColumn, formKeyColumn, loadAllFiles);

            // Metadaten mergen
            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Löschen ZertCheck Daten
        /// </summary>
        public void ClearData()
        {
            // Resetting loadedObjects allows the next LoadFiles call to fetch the same objects
            // again.
            loadedObjects.Clear();
            DtZertUnterlagenFiles.Clear();
        }

        /// <summary>
        /// Does nothing unless loadAllFiles is true.
        /// </summary>
        public void CheckAllFilesLoaded(Tuple<int, DocumentManagerBase.FilemanagerFormKey> formKey, string sysFileArtColumn, string fk_ObjectColumn, string formKeyColumn, bool loadAllFiles)
        {
            if (loadAllFiles)
            {
                for (int i = 0; i < DtZertUnterlagenCopy.Rows.Count; i++)
                {
                    LoadFiles(DtZertUnterlagenCopy.Rows[i], formKey, sysFileArtColumn, fk_ObjectColumn, formKeyColumn, loadAllFiles);
                }
            }
        }
        /// <summary>
        /// Derives the row's form key and object key the same way PrepareDaten does. The replaced
        /// form key exists only inside this call.
        /// </summary>
        public void LoadFiles(DataRow dr, Tuple<int, DocumentManagerBase.FilemanagerFormKey> formKey, string sysFileArtColumn, string fk_ObjectColumn, string formKeyColumn, bool loadAllFiles)
        {
            Guid fk = Guid.Empty;
            if (dr != null)
            {
                if (formKey.Item2 == DocumentManagerBase.FilemanagerFormKey.Unknown || formKey.Item1 == 0)
                {
                    formKey = new Tuple<int, DocumentManagerBase.FilemanagerFormKey>(
                        dr.Field<int>(sysFileArtColumn),
                        (DocumentManagerBase.FilemanagerFormKey)dr.Field<int>(formKeyColumn));
                }
                fk = dr.Field<Guid>(fk_ObjectColumn);
            }

            DataTable res = DtZertUnterlagenFiles;
            // New rows never set FK_Objekt explicitly; they get it from this default when NewRow
            // is called.
            res.Columns["FK_Objekt"].DefaultValue = fk;
            // Objects already loaded and rows without an object key add no files, so repeated
            // calls do not duplicate rows.
            if (!loadedObjects.Contains(fk) && fk != Guid.Empty)
            {
                loadedObjects.Add(fk);

                using (DataTable src = ss.GetDatenSourceSaferOnley(Guid.Empty, formKey.Item1, null, null, null, null, null, null, fk, Guid.Empty, null, Guid.Empty, -1, -1, -1, -1, formKey.Item2))
                {
                    foreach (DataRow dro in src.Rows)
                    {
                        Guid filekey = (Guid)dro["PK_Document"];
                        if (!existingDocs.Contains(filekey))
                        {
                            DataRow newDr = res.NewRow();
                            // Every file row gets a fresh primary key, so one document can appear
                            // once per object.
                            newDr["PK_ZertUnterlagenFiles"] = Guid.NewGuid();
                            // Bezeichnung and Version come from the source row, not from the
                            // document.
                            newDr["Bezeichnung"] = dr["Bezeichnung"];
                            newDr["Version"] = dr["Version"];
                            newDr["Filename"] = dro["Filename"];
                            newDr["Betreffdatum"] = dro["Betreffdatum"];
                            newDr["Filesize"] = dro["Filesize"];
                            newDr["PK_Document"] = filekey;

                            newDr["Link"] = dro["Link"];
                            
                            res.Rows.Add(newDr);

                        }
                    }
                    res.AcceptChanges();
                }
            }

            // The filter limits the default view to this row's object; loadAllFiles shows every
            // object.
            if (!loadAllFiles)
                res.DefaultView.RowFilter = string.Format("FK_Objekt = '{0}'", fk.ToString());
            else
                res.DefaultView.RowFilter = string.Empty;
        }
        /// <summary>
        /// Calls CheckDokumentHasFK_Objekt for every pairing of a selected document with a target
        /// object. Nothing happens when no row is selected or the array is empty.
        /// </summary>
        public void LinkToNewVersion(Guid[] fk_Objekts)
        {
            DataTable res = DtZertUnterlagenFiles;
            DataRow[] drFiles = res.Select("JaNein = 1");
            for (int i = 0; i < drFiles.Length; i++)
            {
                Guid doc = (Guid)drFiles[i]["PK_Document"];
                for (int fkI = 0; fkI < fk_Objekts.Length; fkI++)
                {
                    ss.CheckDokumentHasFK_Objekt(doc, fk_Objekts[fkI], false, true);
                }
            }
        }

        /// <summary>
        /// Die DataTables in eine Datenbanktransaktion zurückschreiben. 
        /// Sollte wider erwarten ein Fehler auftreten, wird die Transaktion gerollbackt.
        /// </summary>
        public void Update()
        {
            // Opens and commits a transaction with no writes between the two calls. Any exception
            // rolls the transaction back and is rethrown.
            try
            {
                BeginnTran();
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
