/*
 * Loads and saves the serial-document rows of one object, together with template search results
 * and document categories. getDaten fills DtWebSerienDocument, sets column defaults from the
 * master so new rows inherit its values, and adds helper columns. It then computes the DelCmd,
 * CreateDoc and MasterLookup flags from each row's keys and accepts those values so they do not
 * count as edits. Update saves the table and then recomputes the flags. The Word document partial
 * builds on this data.
 */
using Midetec.Core;
using System;
using System.Data;
using Newtonsoft.Json;
using System.Linq;

namespace Midetec.eCLib.WebSerienDoc
{
    public partial class WebSerienDokument : eCDataLib, ValnoVio.eCInterfaces.IDataLib, IWebSerienDoc
    {
        // IDataLib: param[0] is the document category, param[1] the filter.
        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param) { getDatenSuche(param[0], param.Length > 1 ? param[1] : null); }

        public const string _WebSerienDokument = "WebSerienDokument";
        public const string _VorlagenSuche = "VorlagenSuche";
        /// <summary>
        /// Passed to the word integration service together with each upload.
        /// </summary>
        public const string PK_Document = "PKDocument";

        public override void GetMetaDaten()
        {
            // Replaces the metadata with an empty DataSet.
            DsMetaDaten = new DataSet();
            DataSet ds = DsMetaDaten;
        }

        private SourceSafer objSourceSafer;

        /// <summary>
        /// Set by getDaten. recreateDocuments compares against it to decide whether this instance
        /// already holds the object's rows.
        /// </summary>
        private Guid fk_DocObjekt = Guid.Empty;
        public Guid FK_DocObjekt
        {
            get { return fk_DocObjekt; }
            set { fk_DocObjekt = value; }
        }
        public DataTable DtVorlageSuche { get { return DsDaten.Tables[_VorlagenSuche]; } }
        public DataTable DtWebSerienDocument { get { return DsDaten.Tables[_WebSerienDokument]; } }
        public SourceSafer ObjSourceSafer
        {
            get
            {
                // Created on first access and then reused. Methods that read the objSourceSafer
                // field call this getter first.
                if (objSourceSafer == null)
                    objSourceSafer = new SourceSafer();
                return objSourceSafer;
            }
        }
        private WSDRights rights = WSDRights.Enabled;
        public WSDRights Rights
        {
            get { return rights; }
            set { rights = value; }
        }
        public enum WSDRights {  Enabled, RefreshOnly, Disabled }

        public void getDatenSuche(string pk_DocumentKategorisierung, string filter)
        {
            // Loads the template search filtered by category and filter, then the category table.
            addDsTable(_VorlagenSuche, pk_DocumentKategorisierung, filter, null);
            addDsTable("DocumentKategorisierungKategorien");
        }

        public void getDaten(Guid fk_Objekt, IWebSerienDokMaster _Master)
        {
            fk_DocObjekt = fk_Objekt;
            DataTable dt = addDsTable(
                _WebSerienDokument,
                fk_Objekt.ToString(),
                ((int)_Master.DokumentArt).ToString(),
                _Master.PK_DocKatMod.ToString());
            // These defaults fill the master's owner, form and file type into rows added later.
            dt.Columns["FK_Person"].DefaultValue = _Master.FK_Person;
            dt.Columns["FK_FileManagerForm"].DefaultValue = (int)_Master.FileManagerFormDocument;
            dt.Columns["FK_SystemFileArt"].DefaultValue = _Master.FK_SystemFileArtDokument;
            dt.Columns["FK_FileManagerFormVorlage"].DefaultValue = (int)_Master.FileManagerFormVorlage;
            dt.Columns["FK_SystemFileArtVorlage"].DefaultValue = _Master.FK_SystemFileArtVorlage;
            RegisterAutoSetPK(dt);
            Midetec.eCLib.SourceSafer.addWebUploadCols(dt);

            // Helper columns are added only when the query did not return them, so reloading does
            // not add duplicates.
            if (!dt.Columns.Contains("MasterLookup"))
            {
                DataColumn dc = new DataColumn("MasterLookup", typeof(int));
                dc.DefaultValue = 1;
                dt.Columns.Add(dc);
            }
            if (!dt.Columns.Contains("VorlageUpload"))
            {
                DataColumn dc = new DataColumn("VorlageUpload", typeof(string));
                dt.Columns.Add(dc);
            }
            if (!dt.Columns.Contains("DelCmd"))
            {
                DataColumn dc = new DataColumn("DelCmd", typeof(int));
                dc.DefaultValue = 0;
                dt.Columns.Add(dc);
            }
            if (!dt.Columns.Contains("CreateDoc"))
            {
                DataColumn dc = new DataColumn("CreateDoc", typeof(int));
                dc.DefaultValue = 0;
                dt.Columns.Add(dc);
            }

            dt.Columns["FK_Objekt"].DefaultValue = fk_Objekt;
            dt.Columns["Art"].DefaultValue = (int)_Master.DokumentArt;
            dt.Columns["DelCmd"].DefaultValue = 0;
            dt.Columns["CreateDoc"].DefaultValue = 0;
            dt.Columns["MasterLookup"].DefaultValue = 1;
            dt.Columns["FK_Documentkategoriesierung"].DefaultValue = _Master.PK_DocKatMod;
            // The flags are computed before AcceptChanges, so the freshly loaded rows remain
            // unchanged.
            UpdateSeriendokColumns(dt);

            dt.AcceptChanges();
            mergeMetadatenToDsDaten();
        }

        public void UpdateSeriendokColumns(DataTable dtSerienDoc)
        {
            DataRow[] rows = dtSerienDoc.Select();
            for (int i = 0; i < rows.Length; i++)
            {
                DataRow dr = rows[i];
                DataRowState st = dr.RowState;
                // Deleted and detached rows are skipped because reading their fields would throw.
                if (st == DataRowState.Deleted || st == DataRowState.Detached)
                    continue;
                Guid fk_Master = ConvertEx.GuidFromValue(dr["FK_Master"]);
                Guid fk_Vorlage = ConvertEx.GuidFromValue(dr["FK_Vorlage"]);
                Guid pk_PkDocument = ConvertEx.GuidFromValue(dr["PK_Document"]);
                int delCmd = 0;
                int createDoc = 0;
                int masterLookup = 0;
                // Example: a row with FK_Vorlage set and no PK_Document or FK_Master gets
                // CreateDoc 1, MasterLookup 0 and DelCmd 1. A row with only FK_Master gets
                // CreateDoc 0, MasterLookup 1 and DelCmd 1.
                if (pk_PkDocument != Guid.Empty || fk_Vorlage != Guid.Empty) createDoc = 1;
                if (fk_Vorlage == Guid.Empty) masterLookup = 1;
                if (fk_Vorlage != Guid.Empty || fk_Master != Guid.Empty) delCmd = 1;
                dr["DelCmd"] = delCmd;
                dr["CreateDoc"] = createDoc;
                dr["MasterLookup"] = masterLookup;
                // Only rows that were unchanged are accepted again. Added or modified rows keep
                // their pending changes.
                if (st == DataRowState.Unchanged) dr.AcceptChanges();
            }
        }
        public string UpdateDokumentCreate(Guid pk_WebSerienDokument, Guid pk_Dokument, Guid fk_Vorlage)
        {
            using (DataTable dt = getDataAccessObject("WebSerienDokumentCreate").GetDaten(pk_WebSerienDokument.ToString(), pk_Dokument.ToString(), fk_Vorlage.ToString()))
            {
                // Returns the file name from the first result row, or null when the query returns
                // no rows.
                if (dt.Rows.Count > 0)
                    return dt.Rows[0]["FileName"].ToString();
            }
            return null;
        }

        public void Update()
        {
            getDataAccessObject(_WebSerienDokument).Update(DtWebSerienDocument);
            // The flags are recomputed after the save so they match the stored keys.
            UpdateSeriendokColumns(DtWebSerienDocument);
        }
    }
}
