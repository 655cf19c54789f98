/*
 * Loads one guideline record into DsDaten together with its criterion types, language assignments,
 * document links, point scoring, data roles and sanction levels, and saves selected tables back in
 * one transaction. GetMetaDaten fills lookup tables. GetDaten refreshes those lookups for the
 * requested key and merges them into DsDaten after the record tables. NeueVersionErstellen needs a
 * guideline already loaded by GetDaten, and it copies the document tables first because
 * InsertLeitfaden reloads DsDaten twice. It then copies localisation and documents from the old
 * primary key to the new one, and InsertDocument passes each document to the document manager as a
 * copy transfer.
 */
using System;
using System.Data;
using System.Windows.Forms;

using ValnoVio.DocumentManager;
using ValnoVio.DocumentManagerBase;

using System.Collections.Generic;
using Midetec.Core.Data;
using System.Linq;

using DocUtil;

namespace Midetec.eCLib
{
    // CLib-Leitfaden

    public class LeitFaden : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so every LeitFaden instance reads and writes the same meta DataSet through the
        /// _DsMeta override below.
        /// </summary>
        private static DataSet _dsMeta;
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

        /// <summary>
        /// Lookups are loaded on construction, so each new instance queries the data access layer
        /// before any record is loaded.
        /// </summary>
        public LeitFaden()
        {
            GetMetaDaten();
        }

        /// <summary>
        /// InsertLeitfaden writes the chosen member into the Version1 column of the new guideline
        /// row.
        /// </summary>
        public enum NeueVersion
        {
            Neu
            , Copy
            , NeuVersion
            , NeuRevision
        }

        /// <summary>
        /// Both key-based lookups are queried with LeerGuid and renamed with the hil prefix, which
        /// is the name GetDaten later uses to find, clear and refill them for a real key.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            IDataAccessLayerBase.IDataAccessObject dal = getDataAccessObject("SanktionsStufeZuLeitfaden");
            dal.Sprache = Sprache;
            dal.User = User;

            DataTable dt = dal.GetDaten(new string[] { LeerGuid });
            dt.TableName = "hilSanktionsStufeZuLeitfaden";

            dal = getDataAccessObject("LeitfadenVersion");
            dal.Sprache = Sprache;
            dal.User = User;

            DataTable dtVersion = dal.GetDaten(new string[] { LeerGuid });
            dtVersion.TableName = "hilLeitfadenVersion";
            DsMeta.Tables.Add(dtVersion);
            DsMeta.Tables.Add(dt);


            DataTable dtDocAbweichungKategorie = GetHilfsDatenLeer("AbweichungKategorie", StDeletedRow.Show);
            // AcceptChanges marks the category rows as unchanged, so they carry no pending changes
            // once merged into DsDaten.
            dtDocAbweichungKategorie.AcceptChanges();
            DsMeta.Tables.Add(dtDocAbweichungKategorie);

            DsMeta.Tables.Add(GetHilfsDatenLeer("FMInfo1", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("FMInfo2", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("FMInfo3", StDeletedRow.Show));

            // Publishes the finished set as DsMetaDaten, which GetDaten refreshes per record and
            // merges into DsDaten.
            DsMetaDaten = DsMeta;

        }

        /// <summary>
        /// Takes the Sprache column of the first row found for the key. A null table or zero rows
        /// give an empty string, and a DBNull value gives null through Field&lt;string&gt;.
        /// </summary>
        public string GetLeitfadenDefaultLanguage(string pk_Leitfaden)
        {
            var dal = getDataAccessObject("LeitFaden");
            var dt = dal.GetDaten(new[] { pk_Leitfaden });

            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0].Field<string>("Sprache");
            }
            else
                return "";
        }


        /// <summary>
        /// param goes unchanged to the eight record queries, while the version, data-role and
        /// sanction queries use only param[0], so param needs at least one element. The tables are
        /// built in a local DataSet and copied into DsDaten only at the end, so an exception before
        /// that leaves DsDaten as it was.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            IDataAccessLayerBase.IDataAccessObject dal = getDataAccessObject("LeitFaden");
            IDataAccessLayerBase.IDataAccessObject dal2 = getDataAccessObject("Kriterienart");
            IDataAccessLayerBase.IDataAccessObject dal3 = getDataAccessObject("KriterienArtZuLeitfaden");
            IDataAccessLayerBase.IDataAccessObject dal4 = getDataAccessObject("LeitfadenSpracheZugeordnet");
            IDataAccessLayerBase.IDataAccessObject dalDocLeitfaden = getDataAccessObject("DocumentZuLeitfaden");
            IDataAccessLayerBase.IDataAccessObject dalDocCheckliste = getDataAccessObject("DocumentZuCheckListe");
            IDataAccessLayerBase.IDataAccessObject dalDocChecklisteMassnahme = getDataAccessObject("DocumentZuCheckListeZuAbweichungZuMassnahme");
            IDataAccessLayerBase.IDataAccessObject leitfadenZuPunktevergabe = getDataAccessObject("LeitfadenZuPunktevergabe");
            // Only the criterion-assignment and language-assignment queries get the current
            // language and user set here.
            dal3.Sprache = Sprache;
            dal4.Sprache = Sprache;

            dal3.User = User;
            dal4.User = User;


            ds.Tables.Add(dal.GetDaten(param));
            ds.Tables.Add(dal2.GetDaten(param));
            ds.Tables.Add(dal3.GetDaten(param));
            ds.Tables.Add(dal4.GetDaten(param));
            ds.Tables.Add(dalDocLeitfaden.GetDaten(param));
            ds.Tables.Add(dalDocCheckliste.GetDaten(param));
            ds.Tables.Add(dalDocChecklisteMassnahme.GetDaten(param));
            ds.Tables.Add(leitfadenZuPunktevergabe.GetDaten(param));

            //Leitfaden Versionsnummer updaten
            IDataAccessLayerBase.IDataAccessObject dal5 = getDataAccessObject("LeitfadenVersion");
            dal5.Sprache = Sprache;
            dal5.User = User;
            DataTable tempTabVersion = dal5.GetDaten(new string[] { param[0] });
            tempTabVersion.TableName = "hilLeitfadenVersion";

            // Clearing first keeps rows of a previously loaded guideline from staying next to the
            // new ones, because Merge adds rows whose keys are not already present.
            if (DsMetaDaten.Tables.Contains("hilLeitfadenVersion"))
                DsMetaDaten.Tables["hilLeitfadenVersion"].Clear();

            DsMetaDaten.Merge(tempTabVersion);

            ds.Tables.Add(getDataAccessObject("DatenRolleZuLeitfaden").GetDaten(new string[] { param[0] }));

            IDataAccessLayerBase.IDataAccessObject dal6 = getDataAccessObject("SanktionsStufeZuLeitfaden");
            dal6.Sprache = Sprache;
            dal6.User = User;
            DataTable dtSanklist = dal6.GetDaten(new string[] { param[0] });
            // AcceptChanges before merging makes the loaded sanction rows unchanged, so Update
            // writes back only edits made after loading.
            dtSanklist.AcceptChanges();
            dtSanklist.TableName = "hilSanktionsStufeZuLeitfaden";

            if (DsMetaDaten.Tables.Contains("hilSanktionsStufeZuLeitfaden"))
                DsMetaDaten.Tables["hilSanktionsStufeZuLeitfaden"].Clear();

            DsMetaDaten.Merge(dtSanklist, true, MissingSchemaAction.Add);

            IDataAccessLayerBase.IDataAccessObject dal7 = getDataAccessObject("SanktionsStufeZuLeitfadenZugeordnet");
            ds.Tables.Add(dal7.GetDaten(new string[] { param[0] }));

            // Adding the relation with constraints creates a unique constraint on PK_LeitFaden and
            // a foreign key on FK_LeitFaden. The call therefore throws if a loaded criterion row
            // points at a guideline key that is missing from the LeitFaden table.
            ds.Relations.Add("LeitFadenKriterienart", ds.Tables["LeitFaden"].Columns["PK_LeitFaden"], ds.Tables["Kriterienart"].Columns["FK_LeitFaden"]);

            // The second relation is added only when there are no criterion rows but more than one
            // assignment row. It is added without constraints, so assignment rows without parents do not throw.
            if (ds.Tables["Kriterienart"].Rows.Count == 0 && ds.Tables["KriterienArtZuLeitfaden"].Rows.Count > 1)
            {
                try
                {
                    ds.Relations.Add("KriterienArtZuLeitfaden", ds.Tables["Kriterienart"].Columns["PK_Kriterienart"], ds.Tables["KriterienArtZuLeitfaden"].Columns["FK_KriterienArt"], false);
                }
                catch
                {
                    throw;
                }
            }

            // Clear drops the rows but keeps the schema. The two merges then refill DsDaten with
            // the record tables and the lookup tables, so callers reach both by table name.
            DsDaten.Clear();
            DsDaten.Merge(ds);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Saves the guideline row before its criterion types, then the sanction levels, data roles
        /// and point scoring, all in one transaction; any exception rolls back and is rethrown.
        /// "Leitfaden" finds the table loaded as "LeitFaden" because DataSet table lookup ignores
        /// case when only one name matches.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dalLeitfaden = getDataAccessObject("LeitFaden",true);
                IDataAccessLayerBase.IDataAccessObject dalKriterienArt = getDataAccessObject("Kriterienart", true);
                IDataAccessLayerBase.IDataAccessObject dalSanklist = getDataAccessObject("SanktionsStufeZuLeitfaden", true);
                IDataAccessLayerBase.IDataAccessObject dalDatenrolle = getDataAccessObject("DatenRolleZuLeitfaden", true);
                IDataAccessLayerBase.IDataAccessObject dalPunktevergabe = getDataAccessObject("LeitfadenZuPunktevergabe", true);

                BeginnTran();
                dalLeitfaden.DelCommandTimeout = 600;
                dalLeitfaden.UpCommandTimeout = 600;
                dalLeitfaden.InsCommandTimeout = 600;
                dalLeitfaden.Update(DsDaten.Tables["Leitfaden"]);
                dalKriterienArt.Update(DsDaten.Tables["Kriterienart"]);
                // The sanction rows come from the hil table that GetDaten merged in from
                // DsMetaDaten.
                dalSanklist.Update(DsDaten.Tables["hilSanktionsStufeZuLeitfaden"]);
                dalDatenrolle.Update(DsDaten.Tables["DatenRolleZuLeitfaden"]);
                dalPunktevergabe.Update(DsDaten.Tables["LeitfadenZuPunktevergabe"]);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// The three document tables are copied before InsertLeitfaden runs, because its GetDaten
        /// calls clear DsDaten. Key and ID come from row 0 of the loaded guideline. The new version
        /// gets a new primary key but keeps the same ID_LeitFaden.
        /// </summary>
        public string NeueVersionErstellen(LeitFaden.NeueVersion art)
        {
            var a = DsDaten.Tables["DocumentZuLeitfaden"].Copy();
            var b = DsDaten.Tables["DocumentZuCheckListe"].Copy();
            var c = DsDaten.Tables["DocumentZuCheckListeZuAbweichungZuMassnahme"].Copy();

            var fk_Leitfaden = DsDaten.Tables["LeitFaden"].FieldWithCheck<Guid>("PK_LeitFaden", 0, Guid.Empty);
            var id_Leitfaden = DsDaten.Tables["LeitFaden"].FieldWithCheck<Guid>("ID_LeitFaden", 0, Guid.Empty);

            // The localisation and document copies below run after this call has committed the new
            // row.
            var newId = new Guid(InsertLeitfaden(id_Leitfaden.ToString(), art));

            //Metadaten
            Mehrsprachigkeit.CopyForNewFk(fk_Leitfaden, newId, Mehrsprachigkeit.LocalisierungsartEnum.Leitfaden);

            //Dokumente
            InsertDocument(newId.ToString(),fk_Leitfaden.ToString(), id_Leitfaden.ToString(), a, b, c);

            return newId.ToString();
        }

        /// <summary>
        /// Loads DsDaten with LeerGuid so the LeitFaden table has its columns before a row is
        /// added. It saves the row through Update, adds a language row for the current Sprache, and
        /// reloads by the new key. AcceptChanges then leaves the reloaded data without pending
        /// changes.
        /// </summary>
        public string InsertLeitfaden(string id_Leitfaden, LeitFaden.NeueVersion neueVersion)
        {
            GetDaten(new string[] { LeerGuid });

            DataRow dr = DsDaten.Tables["LeitFaden"].NewRow();
            string pkLeitfaden = Convert.ToString(System.Guid.NewGuid());
            dr["PK_LeitFaden"] = new Guid(pkLeitfaden);
            dr["ID_LeitFaden"] = new Guid(id_Leitfaden);
            dr["Version1"] = neueVersion;
            dr["Sprache"] = Sprache;
            dr["AllowGlobalCorrectiveActions"] = LoadEinstellung("Leitfaden.AllowGlobalCorrectiveActions", false);
            DsDaten.Tables["LeitFaden"].Rows.Add(dr);
            Update();

            LeitFadenNewLanguage lang = new LeitFadenNewLanguage();
            // A separate instance saves the language row in its own transaction after the
            // guideline row is committed. An exception here, such as "Language not found!",
            // therefore leaves the new guideline row saved.
            lang.AddNewLanguage(new Guid(pkLeitfaden), Sprache);

            GetDaten(new string[] { pkLeitfaden });
            DsDaten.AcceptChanges();
            return pkLeitfaden;
        }

        public void VersionFreigeben()
        {
            MessageBox.Show("Version wird freigegeben", Application.ProductName);
        }

        //Leitfaden.Navigationsebene.2017.01.24 >>> Evo #99 Navigationsebenen für alle Leitfäden übernehmen
        public DataTable UpdateAlleLeitfadenNavigationsebenen(int wert)
        {
            // Uses ID_Leitfaden of the first loaded guideline row, which matches the ID_LeitFaden
            // column because column lookup ignores case when unambiguous. With no loaded row, the
            // current table is returned unchanged.
            var dt = DsDaten.Tables["LeitFaden"];
            if (dt != null && dt.Rows.Count > 0)
            {
                dt = getDataAccessObject("UpdateAlleLeitfadenNavigationsebenen").GetDaten(new[] { Convert.ToString(dt.Rows[0]["ID_Leitfaden"]), wert.ToString() });
            }
            return dt;
        }
        //Leitfaden.Navigationsebene.2017.01.24 <<<

        #region Documente

        public DataTable MergeDocumentDataTable(DataTable dtSource, DataTable dtDestination)
        {
            // Copies only columns that both tables have with the same name and the same data type;
            // the other columns of the new rows keep their defaults. For example, with destination
            // A (int), B (string) and source A (int), B (int), only A is copied. AcceptChanges
            // marks the appended rows unchanged, and the destination instance itself is returned.
            var datatables = new List<string>();
            foreach (DataColumn col in dtDestination.Columns)
            {
                if (dtSource.Columns.Contains(col.ColumnName) && dtSource.Columns[col.ColumnName].DataType == col.DataType)
                    datatables.Add(col.ColumnName);
            }

            foreach (DataRow row in dtSource.Rows)
            {
                var newRow = dtDestination.NewRow();
                foreach (var item in datatables)
                {
                    newRow[item] = row[item];
                }
                dtDestination.Rows.Add(newRow);
            }
            dtDestination.AcceptChanges();
            return dtDestination;
        }

        /// <summary>
        /// Copies documents in three groups. Guideline documents go straight onto PK_LeitfadenNew.
        /// Checklist and corrective-action documents are first mapped to new checklist keys by
        /// checkListeDocument. The passed checklist tables only decide whether each mapping query
        /// runs, and the copied rows come from the mapping results. Each copy transfers the source
        /// PK_Document with a fresh CopyItem key and the form key for its level.
        /// </summary>
        public void InsertDocument(string PK_LeitfadenNew, string PK_Leitfaden, string ID_Leitfaden, DataTable dtDocumentLeitfaden, DataTable dtDocumentCheckliste, DataTable dtDocumentCheckListeZuAbweichungZuMassnahme)
        {
            ValnoVio.DocumentManager.DocumentManager dmAcom = new ValnoVio.DocumentManager.DocumentManager();


            foreach (DataRow row in dtDocumentLeitfaden.Rows)
            {
                CopyItem newCopy = new CopyItem(Guid.NewGuid());
                newCopy.CopyObjects.Add(new Guid(PK_LeitfadenNew));
                // A DBNull in FK_FilemanagerForm makes Convert.ToInt32 throw, and one in
                // Systemfileart makes int.Parse fail on an empty string. Either one stops the loop
                // after the earlier copies were already made.
                newCopy.CopyFilemanagerFormKey = Convert.ToInt32(row["FK_FilemanagerForm"]);
                newCopy.CopySystemfileart = int.Parse(row["Systemfileart"].ToString());

                dmAcom.Transfer(ValnoVio.DocumentManagerBase.TransferArt.Copy_PK, new Guid?(new Guid(row["PK_Document"].ToString())), newCopy, null, null, DocumentManagerBase.FilemanagerFormKey.Leitfaden);
            }


            if (dtDocumentCheckliste.Rows.Count > 0)
            {
                DataTable dtL = checkListeDocument.Create(PK_Leitfaden, PK_LeitfadenNew);

                foreach (DataRow row in dtL.Rows)
                {
                    CopyItem newCopy = new CopyItem(Guid.NewGuid());
                    newCopy.CopyObjects.Add(new Guid(row["PK_CheckListeNew"].ToString()));
                    newCopy.CopyFilemanagerFormKey = Convert.ToInt32(row["FK_FilemanagerForm"]);
                    newCopy.CopySystemfileart = int.Parse(row["Systemfileart"].ToString());

                    dmAcom.Transfer(ValnoVio.DocumentManagerBase.TransferArt.Copy_PK, new Guid?(new Guid(row["PK_Document"].ToString())), newCopy, null, null, DocumentManagerBase.FilemanagerFormKey.Checklist);
                }
            }

            if (dtDocumentCheckListeZuAbweichungZuMassnahme.Rows.Count > 0)
            {
                DataTable dtMitMaßnahme = checkListeDocument.CreateMassnahme(PK_Leitfaden, PK_LeitfadenNew);

                foreach (DataRow row in dtMitMaßnahme.Rows)
                {
                    CopyItem newCopy = new CopyItem(Guid.NewGuid());
                    newCopy.CopyObjects.Add(new Guid(row["PK_CheckListeZuAbweichungMassnahmeNew"].ToString()));
                    newCopy.CopyFilemanagerFormKey = Convert.ToInt32(row["FK_FilemanagerForm"]);
                    newCopy.CopySystemfileart = int.Parse(row["Systemfileart"].ToString());

                    dmAcom.Transfer(ValnoVio.DocumentManagerBase.TransferArt.Copy_PK, new Guid?(new Guid(row["PK_Document"].ToString())), newCopy, null, null, DocumentManagerBase.FilemanagerFormKey.ChecklistCorrectiveAction);
                }
            }
        }

        public void UpdateDocument()
        {
            try
            {
                var dalLeitfaden = getDataAccessObject("DocumentZuLeitfaden", true);
                var dalCheckListe = getDataAccessObject("DocumentZuCheckListe", true);
                var dalCheckListeCorrectiveAction = getDataAccessObject("DocumentZuCheckListeZuAbweichungZuMassnahme", true);

                BeginnTran();
                dalLeitfaden.Update(DsDaten.Tables["DocumentZuLeitfaden"]);
                dalCheckListe.Update(DsDaten.Tables["DocumentZuCheckListe"]);
                dalCheckListeCorrectiveAction.Update(DsDaten.Tables["DocumentZuCheckListeZuAbweichungZuMassnahme"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }



        /// <summary>
        /// The static dt holds whichever table the most recent Create or CreateMassnahme call
        /// returned, shared by all callers. Both methods pass the new key before the old key to
        /// their loaders. Each returns null when the loader's DataSet has no table of the expected
        /// name.
        /// </summary>
        public class checkListeDocument
        {
            static DataTable dt;

            public static DataTable Create(string FK_LeitfadenAlt, string FK_LeitfadenNeu)
            {
                var dalCheckliste = new CheckListeDocument();
                dalCheckliste.GetDaten(new string[] { FK_LeitfadenNeu, FK_LeitfadenAlt });
                dt = dalCheckliste.DsDaten.Tables["ChecklisteDocumente"];
                return dt;
            }

            public static DataTable CreateMassnahme(string FK_LeitfadenAlt, string FK_LeitfadenNeu)
            {
                var dalCheckliste = new CheckListeZuAbweichungMassnahmeDocumente();
                dalCheckliste.GetDaten(new string[] { FK_LeitfadenNeu, FK_LeitfadenAlt });
                dt = dalCheckliste.DsDaten.Tables["CheckListeZuAbweichungMassnahmeDocumente"];
                return dt;
            }

            /// <summary>
            /// Builds server file names for the old and new document keys with the same content
            /// type and copies the first file to the second.
            /// </summary>
            public static void CopyFile(string oldPK_Document, string newPK_Document, string ContentType)
            {
                var f = new DocUtil.DocumentUtil();
                string oldfile = DocUtil.DocumentUtil.BuildServerFilename(oldPK_Document, ContentType);
                string newFile = DocUtil.DocumentUtil.BuildServerFilename(newPK_Document, ContentType);
                f.CopyFile(oldfile, newFile);
            }
        }

        #endregion
    }
}
