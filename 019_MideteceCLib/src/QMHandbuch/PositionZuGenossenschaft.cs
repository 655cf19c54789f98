/*
 * Two data classes load and save table data through DataSets, with lookup tables that each class
 * keeps in a static metadata DataSet shared by all its instances. PositionZuGenossenschaft edits
 * position rows for one cooperative person. QMHandbuch loads a handbook with its main processes,
 * tree, revision numbers and position tables, then merges the lookup tables in. It saves inside
 * transactions, creates new handbooks and revisions, and builds distribution lists in a caller's
 * DataSet. It also sets child-column defaults so new rows point at the current handbook, and it
 * answers the document-series interface so a shared helper can find its document table and file
 * kinds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using BusinessLayerBase;
using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.eCLib;
using Midetec.eCLib.WebSerienDoc;
using ValnoVio.DocumentManager;
using Midetec.Core;
using DocumentManagerBase;

namespace Midetec.eCLib.QMHandbuch
{
    /// <summary>
    /// Edits the PositionZuGenossenschaft table for a single cooperative person, using the
    /// cooperative search result as its only lookup table.
    /// </summary>
    public class PositionZuGenossenschaft : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class reads and replaces the same metadata set.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public static string DATATABLENAME = "PositionZuGenossenschaft";

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            // The cooperative table is merged into Daten by GetDaten, which needs it both as the
            // fallback person source and for looking up the person's FK_STArt.
            DsMeta.Tables.Add(getDataAccessObject("Genossenschaft").GetDatenSuche(new string[] { null, null, "1" }));
        }

        /// <summary>
        /// param[0] must be the person key as a Guid string, or null to take it from the
        /// Genossenschaft table; a non-Guid string makes the Guid constructor throw after the data
        /// was already filled.
        /// </summary>
        public void GetDaten(String[] param)
        {
            Daten.Clear();
           // The metadata must be merged first, because the null fallback and the FK_STArt lookup
           // below both read the Genossenschaft table from Daten.
           Daten.Merge(MetaDaten);
            if (param[0] == null)
                param[0] = StringFromColumn("Genossenschaft", "PK_Person");
            FillDaten(BusinessBaseObject.DALName.eCAdm, DATATABLENAME, param, SearchMethod.StoredProcedure);
            Daten.Tables[DATATABLENAME].Columns["FK_PersonGenossenschaft"].DefaultValue = new Guid(param[0]);
            // The person must exist in the Genossenschaft table, and that table needs a primary
            // key: Find returns null for an unknown key, and reading FK_STArt from it then throws.
            Daten.Tables[DATATABLENAME].Columns["FK_StArt"].DefaultValue = Daten.Tables["Genossenschaft"].Rows.Find(new Guid(param[0]))["FK_STArt"];
            Daten.Tables[DATATABLENAME].Columns["FK_Position"].DefaultValue = -3;
        }
        /// <summary>
        /// Writes the table's pending changes in one transaction; on any failure the transaction is
        /// rolled back and the exception is passed on.
        /// </summary>
        public void Update()
        {
            BeginnTran();
            try
            {
                IDataAccessObject dao = getDataAccessObject(DATATABLENAME, true);
                dao.Update(Daten.Tables[DATATABLENAME]);
                // The ticket slot is cleared only after the table update succeeded, so a failed
                // save leaves it unchanged.
                BusinessBaseObject.Ticket[("QMHandbuchPositionZuGenossenschaftDaten")] = null;
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
    /// <summary>
    /// Handbook data object: keeps the handbook, its main processes, tree, revision numbers and
    /// lookup tables in DsDaten and picks workflow keys from the loaded values.
    /// </summary>
    public class QMHandbuch : eCDataLib, IDataLib, IWebSerienDokMaster
    {
        #region table constants
        public const String STR_QMHandbuch = "QMHandbuch";
        public const String QMHandbuchHauptprozess = "QMHandbuchHauptprozess";
        public const String STR_QMHandbuchTree = "QMHandbuchTree";
        public const String STR_QMHandbuchQDoc = "QMHandbuchQDoc";
        public const String STR_QMHandbuchQDocAlle = "QMHandbuchQDocAlle";
        public const String STR_QMHandbuchMitgeltendeRegelungen = "QMHandbuchMitgeltendeRegelungen";
        public const String STR_QMHandbuchQDocRevisionen = "QMHandbuchQDocRevisionen";
        public const String STR_QMHandbuchVerteiler = "QMHandbuchVerteiler";
        public const String STR_QMHandbuchVerteilerVerband = "QMHandbuchVerteilerVerband";
        public const String STR_QMHandbuchPositionZuStellenbeschreibung = "QMHandbuchPositionZuStellenbeschreibung";


        public const String STR_QMHandbuchHilfsmittel = "QMHandbuchHilfsmittel";
        public const String STR_QMHandbuchHilfsmittelRevisionen = "QMHandbuchHilfsmittelRevisionen";
        public const String STR_QMHandbuchStellenbeschreibung = "QMHandbuchStellenbeschreibung";

        #endregion
        /// <summary>
        /// These enum values are lookup codes stored in FK_ columns; code compares them as integer
        /// strings or casts column values straight to the enum.
        /// </summary>
        public enum HandbuchArt
        {
            Intern = 3036098,
            Extern = 3036099
        }
        public enum Geltungsbereich
        {
            Verband = 3036101,
            Genossenschaft = 3036102,
            VOGBuero = 3073541,
            VOGBueroGenossenschaft = 3073542
        }
        /// <summary>
        /// Verband and Genossenschaft carry the same codes as in Geltungsbereich, which is why
        /// getDatenVerteiler can store Geltungsbereich codes as FK_Verteilerart; Null (0) means no
        /// distribution type.
        /// </summary>
        public enum Verteiler
        {
            Null = 0,
            Verband = 3036101,
            Genossenschaft = 3036102
        }
        /// <summary>
        /// FK_Status is cast with an unboxing cast, so the column must hold an Int32; the cast does
        /// not check that the value is one of these members.
        /// </summary>
        public enum Status
        {
            Neu = 3036353,
            Geprueft = 3042403,
            Freigegeben = 3036354,
            Ersetzt = 3036355,
            WeitergeleitetOG = 3039396,
            NichtUebernommen = 3039411,
            UebernommenOG = 3040350,
            Archiviert = 3040539
        }
        public enum HilfsmittelArt
        {
            Standardhilfsmittel = 3073360,
            Stellenbeschreibung = 3073361
        }
        public QMHandbuch() : base() { }
        /// <summary>
        /// Works directly on the caller's DataSet, so loads and edits are visible to the caller.
        /// </summary>
        public QMHandbuch(DataSet daten) : this() { Daten = daten; }
        public DataTable DtQMHandbuch
        {
            get { return DsDaten.Tables[STR_QMHandbuch]; }
        }
        public DataTable HilQMHandbuchStatus
        {
            get { return DsDaten.Tables["hilQMHandbuchStatus"]; }
        }

        /// <summary>
        /// Reads only the first handbook row; with no table or no rows it returns Guid.Empty.
        /// </summary>
        public Guid GetPersonOwner()
        {
            Guid pk_PersonOwner = Guid.Empty;
            DataTable dt = DtQMHandbuch;
            if (dt != null && dt.Rows.Count > 0)
            {
                pk_PersonOwner = ConvertEx.GuidFromValue(dt.Rows[0]["FK_PersonOwner"]);
            }
            return pk_PersonOwner;
        }
        public DataTable DtQMHandbuchTree
        {
            get { return DsDaten.Tables[STR_QMHandbuchTree]; }
        }
        public DataTable DtQMHandbuchHauptprozess
        {
            get { return DsDaten.Tables[QMHandbuchHauptprozess]; }
        }
        internal WorkflowProtokoll protokoll;
        public WorkflowProtokoll Protokoll { get { return protokoll; } }

        /// <summary>
        /// Workflow keys handed out by FKWorkflow (the two handbook workflows) and
        /// getFK_WorkFlowHilfsMittel (the aid workflows).
        /// </summary>
        public readonly Guid PK_WorkflowGEN = new Guid("4B2FBD68-8C44-4F0B-B126-F97F41BAD93A");
        public readonly Guid PK_WorkflowVB = new Guid("B230AE24-26AB-46CB-8DBF-A2C8B6BBCD59");
        public readonly Guid PK_HilfsMittelWorkflowOG = new Guid("59EE261C-9C46-4AAB-BD3A-42AB9B2C0993");
        public readonly Guid PK_HilfsMittelWorkflowVB = new Guid("39A8FA76-C783-4858-914C-B645CA7C3797");

        /// <summary>
        /// These hold the same values as the two aid keys above, so both aid kinds resolve to the
        /// same workflow for a given handbook type.
        /// </summary>
        public readonly Guid PK_HilfsMittelStellenbeschreibungWorkflowOG = new Guid("59EE261C-9C46-4AAB-BD3A-42AB9B2C0993");
        public readonly Guid PK_HilfsMittelStellenbeschreibungWorkflowVB = new Guid("39A8FA76-C783-4858-914C-B645CA7C3797");

        /// <summary>
        /// nurFreigegeben is sent to the tree query as "1" when true and "0" otherwise; verteilt
        /// becomes true once GetVerteiler has merged a distribution list.
        /// </summary>
        public bool nurFreigegeben = false;
        public bool verteilt = false;

        public String mailMessageSuccess;

        /// <summary>
        /// Compares the QDoc row's FK_Geltungsbereich text with the integer codes: "3036102"
        /// (Genossenschaft) gives PK_WorkflowGEN, "3036101" (Verband) falls through to
        /// PK_WorkflowVB, as do a null Daten and a missing QDoc table.
        /// </summary>
        public Guid FKWorkflow
        {
            get
            {
                if (Daten != null && Daten.Tables.Contains(STR_QMHandbuchQDoc))
                {
                    string fk_Gelten = StringFromColumn(STR_QMHandbuchQDoc, "FK_Geltungsbereich");
                    if (((int)QMHandbuch.Geltungsbereich.Genossenschaft).ToString().Equals(fk_Gelten))
                        return PK_WorkflowGEN;
                    if (((int)QMHandbuch.Geltungsbereich.VOGBuero).ToString().Equals(fk_Gelten))
                        return PK_WorkflowGEN;
                    // For VOGBueroGenossenschaft both handbook kinds reach PK_WorkflowGEN, so
                    // FK_HandbuchArt does not change the result here.
                    if (((int)QMHandbuch.Geltungsbereich.VOGBueroGenossenschaft).ToString().Equals(fk_Gelten))
                    {
                        if (Convert.ToInt32(QMHandbuch.HandbuchArt.Intern).ToString().Equals(StringFromColumn(STR_QMHandbuch, "FK_HandbuchArt")))
                            return PK_WorkflowGEN;
                        return PK_WorkflowGEN;
                    }

                }
                return PK_WorkflowVB;
            }
        }

        /// <summary>
        /// A handbook without FK_QMHandbuchMaster counts as master; with no rows, or a null Daten,
        /// it also counts as master. When Daten is set, the QMHandbuch table must exist, or reading
        /// Rows throws.
        /// </summary>
        public bool IsMasterHandbuch
        {
            get
            {
                if (Daten != null && Daten.Tables[STR_QMHandbuch].Rows.Count > 0)
                    return Daten.Tables[STR_QMHandbuch].Rows[0]["FK_QMHandbuchMaster"] == DBNull.Value;
                return true;
            }
        }

        public enum HandbuchArtenNeu
        {
            Masterhandbuch,
            Genossenschaft,
            VOG
        }

        /// <summary>
        /// For a non-master handbook the Genossenschaftshandbuch column is unboxed as Boolean, so a
        /// DBNull there throws; false gives VOG.
        /// </summary>
        public HandbuchArtenNeu HandbuchArtNeu
        {
            get
            {
                if (IsMasterHandbuch)
                    return HandbuchArtenNeu.Masterhandbuch;
                else if ((Boolean)Daten.Tables[STR_QMHandbuch].Rows[0]["Genossenschaftshandbuch"])
                    return HandbuchArtenNeu.Genossenschaft;
                else
                    return HandbuchArtenNeu.VOG;
            }
        }
        /// <summary>
        /// Master handbooks get the VB aid workflows and all others the OG ones; an unknown aid
        /// kind is treated like a standard aid.
        /// </summary>
        public Guid getFK_WorkFlowHilfsMittel(QMHandbuch.HilfsmittelArt art)
        {
            if (IsMasterHandbuch)
                switch (art)
                {
                    case QMHandbuch.HilfsmittelArt.Stellenbeschreibung:
                        return PK_HilfsMittelStellenbeschreibungWorkflowVB;
                    case QMHandbuch.HilfsmittelArt.Standardhilfsmittel:
                    default:
                        return PK_HilfsMittelWorkflowVB;
                }
            switch (art)
            {
                case QMHandbuch.HilfsmittelArt.Stellenbeschreibung:
                    return PK_HilfsMittelStellenbeschreibungWorkflowOG;
                case QMHandbuch.HilfsmittelArt.Standardhilfsmittel:
                default:
                    return PK_HilfsMittelWorkflowOG;
            }

        }
        /// <summary>
        /// Builds the shared lookup set: the handbook helper tables, which come back with the "hil"
        /// prefix that later renames and properties rely on, plus cooperatives and the person-group
        /// combo table.
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet dsMetaDaten = DsMeta = new DataSet();
            dsMetaDaten.Tables.Add(GetHilfsDatenLeer("QMHandbuchart", StDeletedRow.Show));
            dsMetaDaten.Tables.Add(GetHilfsDatenLeer("QMHandbuchGeltungsbereich", StDeletedRow.Show));
            dsMetaDaten.Tables.Add(GetHilfsDatenLeer("QMHandbuchDokumentart", StDeletedRow.Show));
            dsMetaDaten.Tables.Add(GetHilfsDatenLeer("QMHandbuchGuetligkeitsart", StDeletedRow.Show));
            dsMetaDaten.Tables.Add(GetHilfsDatenLeer("QMHandbuchAufbewahrungsfrist", StDeletedRow.Show));
            dsMetaDaten.Tables.Add(GetHilfsDatenLeer("EinheitZeitspanne", StDeletedRow.Show));
            dsMetaDaten.Tables.Add(GetHilfsDaten("QMHandbuchStatus", StDeletedRow.Show));

            //hilfstabelle für mitarbeiterauswahlen
            dsMetaDaten.Tables.Add(GetHilfsDatenLeer("PositionZuMitarbeiterGenossenschaft", StDeletedRow.Show)); ;
           
            // After this rename, the name hilPositionZuMitarbeiterGenossenschaft stays free for
            // the per-owner copies that getPositionZuGenossenschaftDaten returns under that name.
            dsMetaDaten.Tables["hilPositionZuMitarbeiterGenossenschaft"].TableName = "hilPositionen";
            dsMetaDaten.Tables["hilPositionen"].DefaultView.RowFilter = "Del = 0";

            // Rows with Del = 1 are removed from the table itself, not only hidden by the view
            // filter, so code reading Rows directly does not see them. Selection runs on a copy,
            // and each row is found again by its first column, which must be the primary key; a
            // failed Find would make Remove throw.
            foreach (DataRow dr in dsMetaDaten.Tables["hilPositionen"].Copy().Select("Del = 1"))
            {
                DataRow r = dsMetaDaten.Tables["hilPositionen"].Rows.Find(dr[0]);
                dsMetaDaten.Tables["hilPositionen"].Rows.Remove(r);
            }

            IDataAccessObject dao0 = getDataAccessObject("Genossenschaft");
            dsMetaDaten.Tables.Add(dao0.GetDatenSuche(new string[2] { null, null }));
            IDataAccessObject dao1 = getDataAccessObject("PersonZuGruppeCmb");
            dsMetaDaten.Tables.Add(dao1.GetDaten(new string[2] { null, 65.ToString() }));
            dsMetaDaten.Tables["PersonZuGruppeCmb"].DefaultView.RowFilter = "Del = 0"; //zusätzliche cbo Filterung!!!
        }
        #region Verteiler
        /// <summary>
        /// Loads the mail addresses for an object through QMHandbuchVerteiler and replaces any
        /// table of the same name in Daten.
        /// </summary>
        public void GetVerteiler(System.Guid fk_Objekt, Verteiler verteilerart, Guid fk_PersonOwner, Int32 fk_Position)
        {
            Midetec.CLib.QMHandbuch.QMHandbuchVerteiler test = new Midetec.CLib.QMHandbuch.QMHandbuchVerteiler();
            DataTable tble = test.loadQMHandbuchMailAdressen(fk_Objekt, verteilerart, fk_PersonOwner, fk_Position);
            // Clearing first matters because Merge would otherwise keep the old rows next to the
            // new ones.
            if (Daten.Tables.Contains(tble.TableName))
                Daten.Tables[tble.TableName].Clear();
            Daten.Merge(tble);           
            verteilt = true;
        }
        /// <summary>
        /// Fills the caller's DataSet with everything a distribution editor needs: two position
        /// tables and two distribution lists, one for the cooperative (filtered by owner) and one
        /// for the association (not filtered by owner).
        /// </summary>
        public void getDatenVerteiler(DataSet ds, Guid fk_Objekt, Guid fk_PersonOwner)
        {
            // With an empty owner and code 62 the result is named hilPositionZuMitarbeiter; the
            // owner call returns hilPositionZuMitarbeiterGenossenschaft. setVerteilerAlle reads
            // the two tables under these names.
            ds.Merge(getPositionZuGenossenschaftDaten(Guid.Empty, 62));
            ds.Merge(getPositionZuGenossenschaftDaten(fk_PersonOwner, 3042507));
            IDataAccessObject dao0 = getDataAccessObject(STR_QMHandbuchVerteiler);
            DataTable tble0 = dao0.GetDaten(new string[3] { fk_Objekt.ToString(), ((int)Midetec.eCLib.QMHandbuch.QMHandbuch.Geltungsbereich.Genossenschaft).ToString(), fk_PersonOwner.ToString() });
            DataTable tble1 = dao0.GetDaten(new string[3] { fk_Objekt.ToString(), ((int)Midetec.eCLib.QMHandbuch.QMHandbuch.Geltungsbereich.Verband).ToString(), null });
            // Both lists come from the same access object, so the second is renamed to keep both
            // in ds; setVerteilerAlle reads the association list under this name.
            tble1.TableName = STR_QMHandbuchVerteilerVerband;
            tble0.Columns["FK_Verteilerart"].DefaultValue = ((int)Midetec.eCLib.QMHandbuch.QMHandbuch.Geltungsbereich.Genossenschaft).ToString();
            tble0.Columns["FK_Objekt"].DefaultValue = fk_Objekt;
            tble1.Columns["FK_Verteilerart"].DefaultValue = ((int)Midetec.eCLib.QMHandbuch.QMHandbuch.Geltungsbereich.Verband).ToString();
            tble1.Columns["FK_Objekt"].DefaultValue = fk_Objekt;
            // DataTableCollection.Add throws on a duplicate name, so an existing table is removed
            // first; this drops its old rows and schema rather than merging them.
            if (ds.Tables.Contains(tble0.TableName))
                ds.Tables.Remove(tble0.TableName);

            ds.Tables.Add(tble0);

            if (ds.Tables.Contains(tble1.TableName))
                ds.Tables.Remove(tble1.TableName);

            ds.Tables.Add(tble1);
        }
        #endregion
        /// <summary>
        /// Copies every row of the named table into a new revision: each copy gets a fresh key in
        /// its first column, the new object key and the current user.
        /// </summary>
        public void RevisionVerteiler(Guid pkNew, string tableName)
        {
            DataTable dt0 = DsDaten.Tables[tableName];
            DataTable dt1 = dt0.Clone();
            foreach (DataRow dr0 in dt0.Rows)
            {
                DataRow dr1 = newRow(dt1);
                dr1 = CopyDataRow(dr0, dr1);
                // The first column is taken to be the row key.
                dr1[0] = Guid.NewGuid();
                dr1["FK_Objekt"] = pkNew;
                // Ticket.User must implement IUserLight, or the cast throws.
                dr1["FK_User"] = ((IUserLight)Ticket.User).PK_User;
            }
            // Clear removes the old rows outright instead of marking them deleted, so a later
            // update sees only the copies and does not delete the old rows in storage. The copies
            // reach dt1 only through newRow, since the loop never adds them itself.
            dt0.Clear();
            dt0.Merge(dt1);
            dt0.Columns["FK_Objekt"].DefaultValue = pkNew;
        }

        /// <summary>
        /// Caches one position table per owner and code in the metadata set and returns a renamed
        /// copy, so callers can merge or change it without touching the cache.
        /// </summary>
        public DataTable getPositionZuGenossenschaftDaten(Guid fk_PersonOwner, int fkStart)
        {
            string stTable = fkStart == 62 ? "hilPositionZuMitarbeiter" : "hilPositionZuMitarbeiterGenossenschaft";

            // Cache key example: an empty owner with code 62 gives "VOG62"; an owner Guid with
            // 3042507 gives that Guid's text followed by "3042507".
            string tableName = (fk_PersonOwner == Guid.Empty ? "VOG" : fk_PersonOwner.ToString()) + fkStart.ToString();
            if (!DsMetaDaten.Tables.Contains(tableName))
            {
                DataTable dt = getDataAccessObject("PositionZuGenossenschaft").GetDaten(new string[2] { fk_PersonOwner.ToString(), fkStart.ToString() });
                dt.TableName = tableName;
                DsMetaDaten.Tables.Add(dt);
            }
            DataTable dt1 = DsMetaDaten.Tables[tableName];
            // The result name depends only on whether fkStart is 62, so two owners' copies share a
            // name and would collide if merged into one DataSet.
            DataTable retTable = dt1.Copy();
            retTable.TableName = stTable;
            return retTable;
        }

        /// <summary>
        /// Search load: the result table replaces any earlier one of the same name, then the lookup
        /// tables are merged back in.
        /// </summary>
        public void GetDatenSuche(string[] param)
        {
            IDataAccessObject dao = getDataAccessObject(STR_QMHandbuch);
            // DataSet.Clear empties the rows of every table but keeps the tables and their
            // schemas.
            DsDaten.Clear();
            DataTable tblSuche = dao.GetDatenSuche(param);
            if (DsDaten.Tables.Contains(tblSuche.TableName))
                DsDaten.Tables.Remove(tblSuche.TableName);
            DsDaten.Tables.Add(tblSuche);
            DsDaten.Merge(DsMetaDaten);
        }
        void IDataLib.GetDaten(string[] param) { }
        /// <summary>
        /// Load order matters: the handbook table is read first because its first row supplies
        /// ID_QMHandbuch and FK_Status. For a key that has no handbook row yet, the defaults and
        /// the status filter are skipped; newRow sets them itself.
        /// </summary>
        public void GetDaten(Guid pk_QMHandbuch)
        {
            DataTable tblQMHandbuch = addDsTable(STR_QMHandbuch, new string[1] { pk_QMHandbuch.ToString() });
            addDsTable(QMHandbuchHauptprozess, new string[1] { pk_QMHandbuch.ToString() });
            GetDatenTree(pk_QMHandbuch);
            GetDaten_QMHandbuchPositionZuStellenbeschreibung();
            getRevisionsNummernZuHandbuch(pk_QMHandbuch);
            // The merge must come before SetFilterStatus, because HilQMHandbuchStatus reads
            // hilQMHandbuchStatus from DsDaten, and that table arrives only from the metadata.
            DsDaten.Merge(DsMetaDaten);
            if (tblQMHandbuch.Rows.Count > 0)
            {
                setDefaultColumns(pk_QMHandbuch, (Guid)tblQMHandbuch.Rows[0]["ID_QMHandbuch"]);
                SetFilterStatus(HilQMHandbuchStatus, (Status)tblQMHandbuch.Rows[0]["FK_Status"]);
            }
        }
        public DataTable GetDatenTree(Guid pk_QMHandbuch)
        {
            return addDsTable(STR_QMHandbuchTree, new string[2] { pk_QMHandbuch.ToString(), nurFreigegeben ? "1" : "0" });
        }
        public DataTable GetDaten_QMHandbuchPositionZuStellenbeschreibung()
        {
            return addDsTable(STR_QMHandbuchPositionZuStellenbeschreibung, null);
        }
        /// <summary>
        /// Saves the handbook and its main processes in one transaction. After the commit it
        /// reloads the revision numbers and tree for the first row's key and reapplies the status
        /// filter, so a status that has left Neu widens the status list again. At least one
        /// handbook row is required.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject(STR_QMHandbuch, true);
            IDataAccessObject dao1 = getDataAccessObject(QMHandbuchHauptprozess, true);

            BeginnTran();
            try
            {
                // Handbook rows are written before the main-process rows, whose FK_QMHandbuch
                // defaults point at the handbook key.
                dao.Update(DsDaten.Tables[STR_QMHandbuch]);
                dao1.Update(DsDaten.Tables[QMHandbuchHauptprozess]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

            DataTable tbl = DsDaten.Tables[STR_QMHandbuch];
            Guid pk = (Guid)tbl.Rows[0][0];
            getRevisionsNummernZuHandbuch(pk);
            GetDatenTree(pk);
            if (tbl.Columns.Contains("FK_Status"))
            {
                Status status = (Status)tbl.Rows[0]["FK_Status"];
                SetFilterStatus(HilQMHandbuchStatus, status);
            }
        }
        /// <summary>
        /// Deletes the first loaded handbook row.
        /// </summary>
        public void delete()
        {
            IDataAccessObject dao = getDataAccessObject(STR_QMHandbuch, true);
            BeginnTran();
            try
            {
                DsDaten.Tables[STR_QMHandbuch].Rows[0].Delete();
                dao.Update(DsDaten.Tables[STR_QMHandbuch]);
                CommitTran();
            }
            catch
            {
                // The rollback leaves the row marked Deleted in DsDaten, so a retry sends the same
                // deletion again.
                RollBackTran();
                throw;
            }
        }
        /// <summary>
        /// Creates a handbook in memory only: PK_QMHandbuch and the tree's PK_Eintrag share the new
        /// key, while ID_QMHandbuch is a second new Guid that is copied into the tree row's ID.
        /// Nothing is stored until Update.
        /// </summary>
        public Guid newRow()
        {
            Guid pk = Guid.NewGuid();
            // Loading with the new key fills DsDaten with the table schemas and lookup tables that
            // the new rows below are added to.
            GetDaten(pk);
            DataRow dr = newRow(DsDaten.Tables[STR_QMHandbuch]);
            dr["PK_QMHandbuch"] = pk;
            dr["ID_QMHandbuch"] = Guid.NewGuid();
            dr["Revision"] = 0;
            dr["FK_Status"] = (int)Status.Neu;
            dr["enabled"] = true;
            DataRow dr0 = newRow(DsDaten.Tables[STR_QMHandbuchTree]);
            dr0["PK_Eintrag"] = pk;
            dr0["Index_Eintrag"] = 0;
            dr0["Bezeichnung"] = "-- New --";
            dr0["ID"] = dr["ID_QMHandbuch"];
            DataRow dr1 = newRow(DsDaten.Tables["RevisionsNummernZuQMHandbuch"]);
            dr1["PK_QMHandbuch"] = pk;
            dr1["Revision"] = 0;
            // Done here because GetDaten skipped both steps when no handbook row existed; the Neu
            // filter limits the status list to Code < 3.
            setDefaultColumns(pk, (Guid)dr["ID_QMHandbuch"]);
            SetFilterStatus(HilQMHandbuchStatus, Status.Neu);
            return pk;
        }
        /// <summary>
        /// Creates a revision of the first handbook row, refreshes its documents for the new
        /// revision key, then reloads and returns that key; the incoming pkHandbuch value is
        /// replaced by the new key.
        /// </summary>
        public Guid revisionErstellen(Guid pkHandbuch, IWordIntegrationService service)
        {
            IDataAccessObject dao = getDataAccessObject("QMHandbuchRevisionErstellen", true);
            DataTable tbl = DtQMHandbuch;
            if (!tbl.Columns.Contains("PK_QMHandbuchRevision")) tbl.Columns.Add("PK_QMHandbuchRevision", typeof(Guid));
            // The column starts as DBNull, and the new revision key is read from it after the
            // update, so the access object is expected to write the key back into this row.
            tbl.Rows[0]["PK_QMHandbuchRevision"] = DBNull.Value;
            BeginnTran();
            try
            {
                dao.Update(tbl);
                // The transaction is committed before the document refresh runs, using the
                // handbook's TimeStamp.
                CommitTran();

                IWebSerienDoc docHelper = new WebSerienDokument(); // gegen cyclisches referenzieren (EMAIL)     
                docHelper.refreshDokumente((Guid)tbl.Rows[0]["PK_QMHandbuchRevision"], (DateTime)DtQMHandbuch.Rows[0]["TimeStamp"], service, this);
            }
            catch
            {
                RollBackTran();
                throw;
            }
            // The revision key stays in the handbook row until GetDaten reloads DsDaten for that
            // key.
            pkHandbuch = (Guid)Daten.Tables[STR_QMHandbuch].Rows[0]["PK_QMHandbuchRevision"];
            GetDaten(pkHandbuch);
            return pkHandbuch;
        }
        private void getRevisionsNummernZuHandbuch(Guid pk_QMHandbuch)
        {
            DataTable tblRevision = addDsTable("RevisionsNummernZuQMHandbuch", new string[1] { pk_QMHandbuch.ToString() });
        }
        private void setDefaultColumns(Guid pk, Guid id)
        {
            DataTable tblHauptprozess = DtQMHandbuchHauptprozess;
            tblHauptprozess.Columns["FK_QMHandbuch"].DefaultValue = pk;
            tblHauptprozess.Columns["FK_IDQMHandbuch"].DefaultValue = id;
        }

        /// <summary>
        /// Adds a distribution row for every position with PK_ST &gt; 0 that the chosen list does
        /// not yet contain. FK_Objekt and FK_Verteilerart come from the column defaults set in
        /// getDatenVerteiler.
        /// </summary>
        public static void setVerteilerAlle(DataSet ds, QMHandbuch.Verteiler verteiler)
        {
            DataTable tblBasis = null, tblMitarbeiter = null;
            if (verteiler == Verteiler.Verband)
            {
                tblBasis = ds.Tables[QMHandbuch.STR_QMHandbuchVerteilerVerband];
                tblMitarbeiter = ds.Tables["hilPositionZuMitarbeiter"];
            }
            else
            {
                tblBasis = ds.Tables[QMHandbuch.STR_QMHandbuchVerteiler];
                tblMitarbeiter = ds.Tables["hilPositionZuMitarbeiterGenossenschaft"];
            }
            // Example: positions 5 and 7 with an existing entry FK_Funktion = 5 add only a row for
            // 7; a second call adds nothing, because existing functions are skipped.
            foreach (DataRow dr in tblMitarbeiter.Select("PK_ST > 0"))
            {
                if (tblBasis.Select("FK_Funktion = " + dr[0].ToString()).Length == 0)
                {
                    DataRow dr1 = tblBasis.NewRow();
                    dr1[tblBasis.PrimaryKey[0].ColumnName] = Guid.NewGuid();
                    dr1["FK_Funktion"] = dr[0];
                    tblBasis.Rows.Add(dr1);
                }
            }
        }
        #region static methods
        /// <summary>
        /// Only the DefaultView changes: Neu shows the status codes below 3 and every other status
        /// shows all codes.
        /// </summary>
        public static void SetFilterStatus(DataTable hilQMHandbuchStatus, Status status)
        {
            if (status == Status.Neu)
                hilQMHandbuchStatus.DefaultView.RowFilter = "Code < 3";
            else
                hilQMHandbuchStatus.DefaultView.RowFilter = "";
        }
        #endregion
        // Interface-Implementierungen für GenereischeKlasse WebSerienDok

        #region IWebSerienDokMaster Member

        WebSerienDokumentArt WebSerienDoc.IWebSerienDokMaster.DokumentArt
        {
            get
            {
                return WebSerienDokumentArt.QMHandbuchQDoc;
            }
        }

        Guid WebSerienDoc.IWebSerienDokMaster.FK_Person
        {
            get
            {
                // The assertion fires only in debug builds; in release builds an empty table
                // yields Guid.Empty.
                Debug.Assert(DtQMHandbuch != null && DtQMHandbuch.Rows.Count > 0);
                if (DtQMHandbuch != null && DtQMHandbuch.Rows.Count > 0)
                    return (Guid)DtQMHandbuch.Rows[0]["FK_PersonGenossenschaft"];
                else
                    return Guid.Empty;
            }
        }

        Guid WebSerienDoc.IWebSerienDokMaster.PK_Objekt
        {
            get
            {
                // Returns the first QDoc row's key, or Guid.Empty when that table is missing or
                // empty.
                DataTable tblDoc = DsDaten.Tables[STR_QMHandbuchQDoc];
                Guid pkDoc = Guid.Empty;
                if (tblDoc != null && tblDoc.Rows.Count > 0)
                    pkDoc = (Guid)tblDoc.Rows[0]["PK_QMHandbuchQDoc"];
                return pkDoc;
            }
        }
        DataTable WebSerienDoc.IWebSerienDokMaster.getTable4Doc(DataTable views, out string pkName)
        {
            // Gives the document helper the QDoc table and the name of its key column.
            DataTable tblHandbuch = DsDaten.Tables[STR_QMHandbuchQDoc];
            pkName = "PK_QMHandbuchQDoc";
            return tblHandbuch;
        }

        /// <summary>
        /// File kinds and file-manager forms are fixed values, the same as in
        /// QMHandbuchUebernehmen.
        /// </summary>
        int WebSerienDoc.IWebSerienDokMaster.FK_SystemFileArtDokument
        {
            get { return (int)SystemFileArtEnum.Qualitätsdokument; }
        }

        int WebSerienDoc.IWebSerienDokMaster.FK_SystemFileArtVorlage
        {
            get { return (int)SystemFileArtEnum.QualitätsdokumentVorlage; }
        }

        FilemanagerFormKey WebSerienDoc.IWebSerienDokMaster.FileManagerFormDocument
        {
            get { return FilemanagerFormKey.QMHandbuch; }
        }
        FilemanagerFormKey WebSerienDoc.IWebSerienDokMaster.FileManagerFormVorlage
        {
            get { return FilemanagerFormKey.QMHandbuchVorlage; }
        }
        public Guid PK_DocKatMod { get { return new Guid("022E86D6-90D7-4FC9-9AA4-9B42DACAC925"); } }


        #endregion
    }
}
