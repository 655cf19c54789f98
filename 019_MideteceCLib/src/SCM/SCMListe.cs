/*
 * Loads one certificate-monitor user's supply-chain list into the shared DsDaten data set and
 * edits it in memory before writing it back. InitDatenList is the entry point: it builds the stage
 * tables, reads the user's settings row, then loads the effective node types, the main list, a
 * one-row PersonInfo table and the country, filter, colour and export tables. GetDatenFilterList
 * then re-queries with filters and copies only Show and FilterOK onto the loaded rows. addCompany,
 * AddCompany and removeCompany change tree membership, setPermissions derives button flags, and
 * Update saves the list table in a transaction. Several edits save and restore each row's RowState
 * so that computed columns do not count as user changes.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;
using BusinessLayerBase.PA;
using Midetec.eCLib.ProzedurAdapter;
using Midetec.Core;
using Midetec.Core.Data;


namespace Midetec.eCLib.SCM
{
	/// <summary>
	/// Klasse für die Verwaltung von SCMListe-Objekten.
	/// </summary>
	public class SCMListe : eCDataLib, ValnoVio.eCInterfaces.IDataLib
	{
        /// <summary>
        /// These constants are table names: the Dt properties look them up in DsDaten.Tables, and
        /// the same names are passed to addDsTable when each table is loaded.
        /// </summary>
        public const string _CertMonitorUser = "CertMonitorUser";
        public const string _SCMListe = "SCMListe";
        public const string _SCMGraph = "SCMGraph";
        /// <summary>
        /// Unlike the other names this one is private, so outside code reaches this table only
        /// through DtPersonTreeNodeTypEffektiv.
        /// </summary>
        private const string _PersonTreeNodeTypEffektiv = "PersonTreeNodeTypEffektiv";
        public const string _CertMonitorUser_Laender = "CertMonitorUser_Laender";
        public const string _CertMonitorUser_Filter = "CertMonitorUser_Filter";
        public const string _CertMonitorUser_ZertStatusColour = "CertMonitorUser_ZertStatusColour";
        public const string _SupplyChainToUser = "SupplyChainToUser";
        public const string _CertMonitorZuExport = "CertMonitorZuExport";

        /// <summary>
        /// Static, so every SCMListe instance shares the one metadata set that the _DsMeta override
        /// reads and writes.
        /// </summary>
        private static DataSet _dsMeta = null;

        public SCMListe() { }


        /// <summary>
        /// Taken from the settings row in InitDatenList and left at Guid.Empty if that row is
        /// missing. It feeds the procedure calls and the debug assert in
        /// getPersonTreeNodeTypEffektiv.
        /// </summary>
        public Guid PK_CertMonitor { get; private set; }

        /// <summary>
        /// Set only when InitDatenList finds a settings row. addCompany and AddCompany write it as
        /// FK_PersonTree into new rows.
        /// </summary>
        public Guid PK_CertMonitorUser { get; private set; }

        public Guid FK_PersonTreeTyp { get; private set; }

        public bool AsSupplyChain { get; private set; }

        public bool AsClientList { get; private set; }

        public bool AsMonitoringList { get; private set; }

        /// <summary>
        /// Changes how rows are added and removed: in a monitoring list it forces new rows flat, it
        /// sets the Monitoring value of new rows, and it makes removal from the supplier or client
        /// grid clear isFlat as well.
        /// </summary>
        public bool AutoMonitoring { get; private set; }

        public bool OnlyClientEditable { get; private set; }

        /// <summary>
        /// Set by loadStages, and true only when a predecessor row has a stage above 0.
        /// hasClientStages follows the same rule for successor rows.
        /// </summary>
        public bool hasSupplierStages { get; private set; }

        public bool hasClientStages { get; private set; }

        /// <summary>
        /// Assigned only when the stored mode is nonzero, so a zero in the settings row leaves
        /// whatever value the property already held.
        /// </summary>
        public SCMBetriebsSuche.SCM_Betriebssuche_Modus FK_Betriebssuche_Modus { get; private set; }


        /// <summary>
        /// MetaDaten
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
        }

        /// <summary>
        /// Each Dt property returns null until its table has been loaded, because
        /// DataTableCollection returns null for an unknown name.
        /// </summary>
        public System.Data.DataTable DtCertMonitorUser
        {
            get { return DsDaten.Tables[_CertMonitorUser]; }
        }

        public System.Data.DataTable DtSCMListe
        {
            get { return DsDaten.Tables[_SCMListe]; }
        }

        public System.Data.DataTable DtPersonTreeNodeTypEffektiv
        {
            get { return DsDaten.Tables[_PersonTreeNodeTypEffektiv]; }
        }

        public System.Data.DataTable DtCertMonitorUser_Laender
        {
            get { return DsDaten.Tables[_CertMonitorUser_Laender]; }
        }

        public System.Data.DataTable DtCertMonitorUser_Filter
        {
            get { return DsDaten.Tables[_CertMonitorUser_Filter]; }
        }

        public System.Data.DataTable DtCertMonitorUser_ZertStatusColour
        {
            get { return DsDaten.Tables[_CertMonitorUser_ZertStatusColour]; }
        }

        public System.Data.DataTable DtSupplyChainToUser
        {
            get { return DsDaten.Tables[_SupplyChainToUser]; }
        }

        public System.Data.DataTable DtCertMonitorZuExport
        {
            get { return DsDaten.Tables[_CertMonitorZuExport]; }
        }

        /// <summary>
        /// Counts of export rows whose flag is 1 for each category, computed at the end of
        /// InitDatenList.
        /// </summary>
        public int ExportOverView { get; private set; }
        public int ExportSupplier { get; private set; }
        public int ExportClients { get; private set; }
        public int ExportMonitoring { get; private set; }

        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Loads the SupplyChainToUser table for one person. It does not depend on InitDatenList
        /// having run.
        /// </summary>
        public void InitCertMonitorUserDrp(Guid PK_Person)
        {
            addDsTable(_SupplyChainToUser, new string[] { PK_Person.ToString() });
        }

        /// <summary>
        /// Splits the stage rows into supplier and client sets and builds a dropdown table for
        /// each. For example, predecessor rows with stages 0, 1 and 3 give a maximum of 3, so the
        /// SupplierStages table holds -1 "---", then 1, 2 and 3.
        /// </summary>
        public void loadStages(Guid pk_CertMonitorUser)
        {
            hasSupplierStages = false;
            hasClientStages = false;
            // bool.ToString passes this flag to the query as the text True.
            bool intern = true;
            DataTable dt = addDsTable("SCMStages", new string[] { pk_CertMonitorUser.ToString(), intern.ToString() });

            // Clone copies only the columns, so each named table starts empty and takes exactly
            // the rows imported below.
            DataTable dtSupplierStages = dt.Clone();
            dtSupplierStages.TableName = "SupplierStagesNamed";
            DataTable dtSupplyChainStages = new DataTable("SupplierStages");
            dtSupplyChainStages.Columns.Add("StageID", typeof(int));
            dtSupplyChainStages.Columns.Add("StageName", typeof(string));

            DataTable dtClientStages = dt.Clone();
            dtClientStages.TableName = "ClientStagesNamed";
            DataTable dtClientBetweenStages = new DataTable("ClientStages");
            dtClientBetweenStages.Columns.Add("StageID", typeof(int));
            dtClientBetweenStages.Columns.Add("StageName", typeof(string));

            int supplierStages = 0;
            int stage = 0;
            // Stage 0 rows match both this filter and the client filter, so they land in both
            // named tables. They never raise the maximum.
            foreach (DataRow dr in dt.Select("isPredecessor = 1 or stage = 0"))
            {
                dtSupplierStages.ImportRow(dr);
                // The stage value must be integer text; a null stage gives an empty string and
                // int.Parse throws.
                stage = int.Parse(dr["stage"].ToString());
                if (stage > supplierStages)
                    supplierStages = stage;
            }
            // When no stage is above 0, the dropdown table stays empty without even the "---" row,
            // and the flag stays false.
            if (supplierStages > 0)
            {
                hasSupplierStages = true;
                DataRow crow = dtSupplyChainStages.NewRow();
                crow.SetField<int>("StageID", -1);
                crow.SetField<string>("StageName", "---");
                dtSupplyChainStages.Rows.Add(crow);
                for (int i = 1; i <= supplierStages; i++)
                {
                    crow = dtSupplyChainStages.NewRow();
                    crow.SetField<int>("StageID", i);
                    crow.SetField<string>("StageName", i.ToString());
                    dtSupplyChainStages.Rows.Add(crow);
                }
                // The rows were already added in ascending order. This sort only affects views
                // bound through DefaultView.
                dtSupplyChainStages.DefaultView.Sort = "StageID";
            }

            // The same counter is reused as the running maximum for the successor side, so it must
            // be reset here.
            supplierStages = 0 ;
            stage = 0;
            foreach (DataRow dr in dt.Select("isSuccessor = 1 or stage = 0"))
            {
                dtClientStages.ImportRow(dr);
                stage = int.Parse(dr["stage"].ToString());
                if (stage > supplierStages)
                    supplierStages = stage;
            }
            if (supplierStages > 0)
            {
                hasClientStages = true;
                DataRow crow = dtClientBetweenStages.NewRow();
                crow.SetField<int>("StageID", -1);
                crow.SetField<string>("StageName", "---");
                dtClientBetweenStages.Rows.Add(crow);
                for (int i = 1; i <= supplierStages; i++)
                {
                    crow = dtClientBetweenStages.NewRow();
                    crow.SetField<int>("StageID", i);
                    crow.SetField<string>("StageName", i.ToString());
                    dtClientBetweenStages.Rows.Add(crow);
                }
                dtClientBetweenStages.DefaultView.Sort = "StageID";
            }

            // All four tables are added whether or not they are empty, so callers can always find
            // them by name.
            addDsTable(dtSupplierStages);

            addDsTable(dtClientStages);

            addDsTable(dtSupplyChainStages);
            addDsTable(dtClientBetweenStages);
        }

        /// <summary>
        /// The numeric value of the mode is passed as the last procedure parameter.
        /// </summary>
        public enum SearchModeEnum
        {
            Standard = 0,
            Fishy = 1
        }

        /// <summary>
        /// The order matters: PK_CertMonitor comes from the settings row and is needed by
        /// getPersonTreeNodeTypEffektiv and every later query. The stage filters here only narrow
        /// the procedure call.
        /// </summary>
        public void InitDatenList(Guid pk_CertMonitorUser, SearchModeEnum mode = SearchModeEnum.Standard, int? supplierStage = null, int? clientStage = null)
        {
            loadStages(pk_CertMonitorUser);
            DataTable dt = addDsTable(_CertMonitorUser, new string[] { pk_CertMonitorUser.ToString() });

            // 0 means no mode is stored, and then FK_Betriebssuche_Modus is left unchanged below.
            int fK_Betriebssuche_Modus = 0;
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                PK_CertMonitorUser = pk_CertMonitorUser;
                PK_CertMonitor = dr.Field<Guid>("PK_CertMonitor");
                FK_PersonTreeTyp = dr.Field<Guid>("FK_PersonTreeTyp");
                AsSupplyChain = dr.Field<bool>("AsSupplyChain");
                AsClientList = dr.Field<bool>("AsClientList");
                AsMonitoringList = dr.Field<bool>("AsMonitoringList");
                AutoMonitoring = dr.Field<bool>("AutoMonitoring");
                OnlyClientEditable = dr.Field<bool>("OnlyClientEditable");
                    fK_Betriebssuche_Modus = dr.FieldI<int>("FK_Betriebssuche_Modus", 0);
            }
            getPersonTreeNodeTypEffektiv(PK_CertMonitor, pk_CertMonitorUser);
            if (fK_Betriebssuche_Modus != 0)
                FK_Betriebssuche_Modus = (SCMBetriebsSuche.SCM_Betriebssuche_Modus)fK_Betriebssuche_Modus;

            var pa = getProzedurAdapter(ProzedurAdapterModul.SCM, ProzedurAdapterKategorie.SCMListe, ProzedurAdapterAuspraegung.Standard);

            // The list procedure takes eleven positional strings. Filter, country, product and
            // colour are null here. A stage is passed only when it is above 0, so 2 becomes "2"
            // while 0 or null become null, because a null int? never compares greater than 0. The
            // changed-since and active slots are also null, and the mode goes last.
            DataTable dtList = addDsTable(pa.GetDaten(new string[] { pk_CertMonitorUser.ToString(), PK_CertMonitor.ToString(), null, null, null, null, supplierStage > 0 ? supplierStage.ToString() : null, clientStage > 0 ? clientStage.ToString() : null, null, null, ((int)mode).ToString() }, _SCMListe));

            // Added when the procedure does not return the column, so the loop below can write the
            // second status image.
            if (!dtList.Columns.Contains("statusImg2"))
                dtList.Columns.Add("statusImg2", typeof(string));

            foreach (DataRow drl in dtList.Rows)
            {
                // Both images use the 16 px set: image2 comes from Status and statusImg2 from
                // FK_Status2. Either value must parse as an integer.
                drl["image2"] = GetStatusColourImage(int.Parse(drl["Status"].ToString()), StatusIconSize.S16);
                drl["statusImg2"] = GetStatusColourImage(int.Parse(drl["FK_Status2"].ToString()), StatusIconSize.S16);
            }
            // PersonInfo is filled only when exactly one Ebene 0 row exists, and then with a 24 px
            // icon. With zero or several such rows it is still added, but empty.
            DataTable dtPersonInfo = dtList.Clone();
            dtPersonInfo.TableName = "PersonInfo";
            DataRow[] drsP = dtList.Select("Ebene = 0");
            if (drsP.Length == 1)
            {
                dtPersonInfo.ImportRow(drsP[0]);
                dtPersonInfo.Rows[0]["image2"] = GetStatusColourImage(int.Parse(dtPersonInfo.Rows[0]["Status"].ToString()), StatusIconSize.S24);
            }
            addDsTable(dtPersonInfo);
            // These defaults apply to rows created later. AddCompany does not set Show or
            // FilterOK, so its rows start shown and passing the filter.
            dtList.Columns["FilterOK"].DefaultValue = true;
            dtList.Columns["Show"].DefaultValue = true;
            addDsTable(_CertMonitorUser_Laender, new string[] { PK_CertMonitor.ToString(), PK_CertMonitorUser.ToString() });
            addDsTable(_CertMonitorUser_Filter, new string[] { PK_CertMonitor.ToString(), pk_CertMonitorUser.ToString() });
            addDsTable(_CertMonitorUser_ZertStatusColour, new string[] { PK_CertMonitor.ToString(), pk_CertMonitorUser.ToString() });
            DataTable dt4 = addDsTable(_CertMonitorZuExport, new string[] { PK_CertMonitor.ToString() });
            // DataTable.Select returns the matching rows, so each Length is the number of export
            // entries with that flag set.
            ExportOverView = dt4.Select("OverView = 1").Length;
            ExportSupplier = dt4.Select("Supplier = 1").Length;
            ExportClients = dt4.Select("Clients = 1").Length;
            ExportMonitoring = dt4.Select("Monitoring = 1").Length;

            // ReCalcRowNum numbers rows in table order, so this sort keeps the default view in the
            // same order as the underlying rows.
            DtSCMListe.DefaultView.Sort = "RowNum";
        }

        /// <summary>
        /// The values equal the pixel sizes, but the image methods map them to file-name text
        /// through a switch and do not use the numbers.
        /// </summary>
        public enum StatusIconSize
        {
            S16 = 16,
            S24 = 24
        }

        /// <summary>
        /// Builds the image path from the size suffix and a fixed set of status codes. For example,
        /// 3084871 with S16 gives images/webImages/status_green_16.png. -1 gives images/null.gif at
        /// any size, and every unlisted code, including 3107208, falls to the grey image.
        /// </summary>
        public static string GetStatusColourImage(int status, StatusIconSize size)
        {
            string img = "";
            string isize = "";
            // A size outside the two enum values leaves the suffix empty, which gives a path such
            // as status_grey_.png.
            switch (size)
            {
                case StatusIconSize.S16:
                    isize = "16";
                    break;
                case StatusIconSize.S24:
                    isize = "24";
                    break;
            }

            switch (status)
            {
                case 3084871:
                    img = "images/webImages/status_green_" + isize + ".png";
                    break;
                case 3084870:
                    img = "images/webImages/status_red_" + isize + ".png";
                    break;
                case 3084872:
                    img = "images/webImages/status_amber_" + isize + ".png";
                    break;
                case -1:
                    img = "images/null.gif";
                    break;
                case 3107208:
                default:
                    img = "images/webImages/status_grey_" + isize + ".png";
                    break;
            }
            return img;
        }

        /// <summary>
        /// Works like GetStatusColourImage but with its own code set. Several codes share a colour,
        /// one code maps to a black image, and unlisted codes fall back to grey.
        /// </summary>
        public static string GetMSCStatusColourImage(int status, StatusIconSize size)
        {
            string img = "";
            string isize = "";
            switch (size)
            {
                case StatusIconSize.S16:
                    isize = "16";
                    break;
                case StatusIconSize.S24:
                    isize = "24";
                    break;
            }

            switch (status)
            {
                case 3021463:
                case 3084977:
                    img = "images/webImages/status_green_" + isize + ".png";
                    break;
                case 3021465:
                case 3056917:
                case 3084980:
                case 3108838:
                    img = "images/webImages/status_red_" + isize + ".png";
                    break;
                case 3021461:
                case 3076344:
                case 3084976:
                case 3084979:
                    img = "images/webImages/status_amber_" + isize + ".png";
                    break;
                case 3084978:
                    img = "images/webImages/status_black_" + isize + ".png";
                    break;
                case -1:
                    img = "images/null.gif";
                    break;
                default:
                    img = "images/webImages/status_grey_" + isize + ".png";
                    break;
            }
            return img;
        }

        /// <summary>
        /// Runs the same list procedure with filters and rebuilds PersonInfo. Of the fetched data
        /// only Show and FilterOK are copied onto rows already in DtSCMListe, so local edits in
        /// other columns survive. The fetched table is disposed at the end of the using block.
        /// </summary>
        public void GetDatenFilterList(Guid pk_CertMonitorUser, Guid fk_CertMonitor, string filter, string land, string produkt, int fk_ZertStatusColour, int? supplierStage = null, int? clientStage = null, string supplierStageType = null, string clientStageType = null, SearchModeEnum mode = SearchModeEnum.Standard, DateTime? changedSinze = null, bool onlyActive = false)
        {
            var pa = getProzedurAdapter(ProzedurAdapterModul.SCM, ProzedurAdapterKategorie.SCMListe, ProzedurAdapterAuspraegung.Standard);

            // The colour is passed only when above 0. changedSinze is formatted as a short date in
            // the current culture, and onlyActive is sent as "1" or "0".
            using (var dt = pa.GetDaten(new string[] { pk_CertMonitorUser.ToString(), fk_CertMonitor.ToString(), filter, land, produkt, fk_ZertStatusColour > 0 ? fk_ZertStatusColour.ToString() : null, supplierStage > 0 ? supplierStage.ToString() : null, clientStage > 0 ? clientStage.ToString() : null, changedSinze == null ? null : changedSinze.Value.ToShortDateString(), onlyActive ? "1" : "0", ((int)mode).ToString() }, _SCMListe))
            {
                if (!dt.Columns.Contains("statusImg2"))
                    dt.Columns.Add("statusImg2", typeof(string));

                foreach (DataRow drl in dt.Rows)
                {
                    drl["image2"] = GetStatusColourImage(int.Parse(drl["Status"].ToString()), StatusIconSize.S16);
                    drl["statusImg2"] = GetStatusColourImage(int.Parse(drl["FK_Status2"].ToString()), StatusIconSize.S16);
                }
                // Predecessor rows at the chosen stage whose node type differs from the given type
                // are hidden. The stage is formatted into the filter text, so a stage type should
                // come with a stage value; otherwise the comparison after Ebene is left empty.
                if (!string.IsNullOrEmpty(supplierStageType))
                    foreach (DataRow drShow in dt.Select(string.Format("isPredecessor = 1 and Ebene = {0} and FK_PersonTreeNodeTyp <> '{1}'", supplierStage, supplierStageType)))
                    {
                        drShow["Show"] = 0;
                        drShow.AcceptChanges();
                    }
                if (!string.IsNullOrEmpty(clientStageType))
                    foreach (DataRow drShow in dt.Select(string.Format("isSuccessor = 1 and Ebene = {0} and FK_PersonTreeNodeTyp <> '{1}'", clientStage, clientStageType)))
                    {
                        drShow["Show"] = 0;
                        drShow.AcceptChanges();
                    }

                // Unlike InitDatenList, this keeps the 16 px image2 in the PersonInfo row.
                DataTable dtPersonInfo = dt.Clone();
                dtPersonInfo.TableName = "PersonInfo";
                DataRow[] drsP = dt.Select("Ebene = 0");
                if (drsP.Length == 1)
                {
                    dtPersonInfo.ImportRow(drsP[0]);
                }
                addDsTable(dtPersonInfo);

                    // Rows.Find needs a primary key on DtSCMListe. Fetched rows without a match,
                    // and matched rows that are deleted or detached, are skipped. A row that was
                    // Unchanged is accepted again so the new filter flags do not count as edits,
                    // while rows already edited keep their pending state.
                    DataRow[] drs = dt.Select();
                    DataTable dt1 = DtSCMListe;
                    for (int i = 0; i < drs.Length; i++)
                    {
                            Guid guid = drs[i].Field<Guid>("PK_PersonTreeNode");
                            DataRow drt = dt1.Rows.Find(guid);
                            if (drt != null && drt.RowState != DataRowState.Deleted && drt.RowState != DataRowState.Detached)
                            {
                                bool accept = drt.RowState == DataRowState.Unchanged;
                                drt["Show"] = drs[i]["Show"];
                                drt["FilterOK"] = drs[i]["FilterOK"];

                            if (accept)
                                    drt.AcceptChanges();
                            }
                    }
            }
        }


        /// <summary>
        /// For each list row whose node type appears in the effective types, it sets AddCompany and
        /// showAddMonitoring, then restores the row's earlier state. showAddMonitoring becomes 1
        /// only when Monitoring reads as the text "1" and isFlat is false. Rows without a matching
        /// type are left as they are.
        /// </summary>
        public void setPermissions()
        {
            foreach (DataRow dr in DtSCMListe.Rows)
            {
                DataRow[] drs = DtPersonTreeNodeTypEffektiv.Select(string.Format("PK_PersonTreeNodeTyp = '{0}'", dr["FK_PersonTreeNodeTyp"].ToString()));
                if (drs.Count() > 0)
                {
                    // The state is saved before any write so setOrigRowState can tell whether
                    // these computed values turned the row into an edit.
                    DataRowState state = dr.RowState;

                    if (drs[0].Field<bool>("hasSuccessor"))
                    {
                        dr["AddCompany"] = 1;
                        if (dr.Table.Columns.Contains("Add"))
                        {
                            dr["AddCompany"] = 1;
                        }
                    }
                    else
                    {
                        if (dr.Table.Columns.Contains("Add"))
                        {
                            dr["AddCompany"] = 1;
                        }
                    }
                    if (dr["Monitoring"].ToString() == "1")
                        if (dr.FieldI<bool>("isFlat", false))
                            dr["showAddMonitoring"] = 0;
                        else
                            dr["showAddMonitoring"] = 1;
                    else
                        dr["showAddMonitoring"] = 0;
                    setOrigRowState(dr, state);
                }
            }
        }

        /// <summary>
        /// Editing an Unchanged row makes it Modified, so the Unchanged branch calls AcceptChanges
        /// and the written values become the row's originals. Added rows stay Added after edits and
        /// Modified rows stay Modified, so for them the states already match and nothing runs.
        /// </summary>
        private void setOrigRowState(DataRow dr, DataRowState state)
        {
            if (dr.RowState != state)
            {

                switch (state)
                {
                    case DataRowState.Added: dr.SetAdded(); break;
                    case DataRowState.Deleted: dr.Delete(); break;
                    case DataRowState.Unchanged: dr.AcceptChanges(); break;
                }
            }
        }

        /// <summary>
        /// Hides the row, clears its membership for the given grid, then repeats this for every row
        /// whose FK_Vorgaenger is this node. In a chain A to B to C, removing A also hides and
        /// clears B and then C.
        /// </summary>
        public void removeCompany(string grid, Guid pk)
        {
            DataRow row = DtSCMListe.Rows.Find(pk);
            if (row != null)
            {
                row["show"] = 0;
                deleteFromGrid(grid, row);
                foreach (DataRow dr in DtSCMListe.Select("FK_Vorgaenger = '" + pk.ToString() + "'"))
                    removeCompany(grid, Guid.Parse(dr["PK_PersonTreeNode"].ToString()));
            }
        }

        /// <summary>
        /// The grid name selects which membership flag is cleared; an unknown name clears nothing.
        /// With AutoMonitoring the flat flag goes along with supplier or client membership.
        /// </summary>
        private void deleteFromGrid(string grid, DataRow dr)
        {
            switch (grid)
            {
                case "grdSupplierList":
                    dr["isPredecessor"] = 0;
                    if (AutoMonitoring) dr["isFlat"] = 0;
                    break;
                case "grdClientList":
                    dr["isSuccessor"] = 0;
                    if (AutoMonitoring) dr["isFlat"] = 0;
                    break;
                case "grdMonitoringList":
                    dr["isFlat"] = 0;
                    if (dr["Monitoring"].ToString() == "1")
                        dr["showAddMonitoring"] = 1;
                    break;
            }
            // bool.Parse reads the flags' text, so these columns must hold True or False. A row
            // left with no role that was never saved (inDB false) is taken out of the table with
            // Remove, so Update never sees it. Saved rows stay so their cleared flags can be
            // written.
            if (!bool.Parse(dr["isPredecessor"].ToString()) && !bool.Parse(dr["isSuccessor"].ToString()) && !bool.Parse(dr["isFlat"].ToString()) && !bool.Parse(dr["inDB"].ToString()))
                DtSCMListe.Rows.Remove(dr);
        }

        /// <summary>
        /// New rows go directly below the predecessor row, or at the end when there is none. Each
        /// row is inserted at the same index, so later selections end up above earlier ones. If the
        /// predecessor is not found, IndexOf returns -1 and the rows go to the top.
        /// </summary>
        public void addCompany(DataTable dtSelected, bool Predecessor, bool Successor, bool Flat, int Ebene, Guid? FK_Vorgaenger)
        {
            int iRow = 0;
            if (FK_Vorgaenger != null)
                iRow = DtSCMListe.Rows.IndexOf(DtSCMListe.Rows.Find(FK_Vorgaenger)) + 1;
            else
                iRow = DtSCMListe.Rows.Count;
            if (dtSelected != null)
            {
                foreach (DataRow dr in dtSelected.Rows)
                {
                    DataRow crow = DtSCMListe.NewRow();
                    // The primary key is set before InsertAt because the row joins the table at
                    // that point.
                    Guid guid = GuidEx.NewCombGuid();
                    crow["PK_PersonTreeNode"] = guid;
                    DtSCMListe.Rows.InsertAt(crow, iRow);
                    dr.CopyValuesToDataRow(crow);
                    crow["key"] = guid;
                    crow["text"] = dr["Nachname"];
                    crow["FK_PersonTree"] = PK_CertMonitorUser;
                    crow["FK_PersonTreeTyp"] = FK_PersonTreeTyp;
                    crow["FK_PersonTreeNodeTyp"] = dr["FK_PersonTreeNodeType"];
                    crow["PK_Person"] = dr["PK_Person"];
                    crow["Strasse"] = dr["Strasse"];
                    crow["Company"] = dr["Nachname"];
                    crow["Address"] = dr["Ort"];
                    crow["PLZOrt"] = dr["Ort"];
                    crow["Country"] = dr["Landname"];
                    crow["Landname"] = dr["Landname"];
                    crow["Telefon"] = dr["Telefon"];
                    crow["Fax"] = dr["Fax"];
                    crow["Nr1"] = dr["Nr1"];
                    crow["Email"] = dr["Email"];
                    crow["Status"] = dr["Status"];
                    crow["ImageByte"] = dr["ImageByte"];
                    // Top-level rows get LeerGuid as both predecessor and parent.
                    crow["FK_Vorgaenger"] = FK_Vorgaenger == null ? LeerGuid : FK_Vorgaenger.ToString();
                    crow["parent"] = FK_Vorgaenger == null ? LeerGuid : FK_Vorgaenger.ToString();
                    crow["isPredecessor"] = Predecessor;
                    crow["isSuccessor"] = Successor;
                    crow["NodeType"] = dr["NodeType"];
                    crow["TreeNodeType"] = " - " + dr["NodeType"].ToString();
                    crow["status"] = dr["FK_Colour"];
                    crow["StatusName"] = dr["StatusName"];
                    crow["image2"] = GetStatusColourImage(Core.ConvertEx.ToInt32(dr["FK_Colour"]), StatusIconSize.S16);
                    // When a monitoring list also auto-monitors, Flat is forced true. Because the
                    // parameter itself is changed, it stays true for the remaining rows too.
                    if (AsMonitoringList)
                    {
                        if (AutoMonitoring) Flat = true;
                    }
                    crow["isFlat"] = Flat;
                    // In a monitoring list Monitoring is always 1; otherwise it is the opposite of
                    // AutoMonitoring.
                    if (!AsMonitoringList)
                        crow["Monitoring"] = !AutoMonitoring;
                    else
                        crow["Monitoring"] = 1;
                    crow["Ebene"] = Ebene;
                    // This is only a temporary number; ReCalcRowNum renumbers every row once the
                    // loop ends.
                    crow["rowNum"] = DtSCMListe.Rows.Count + 1;
                    crow["AddCompany"] = 0;
                    crow["showCompanyDetails"] = 1;
                    crow["DisplayAllLiveStockDenorm"] = dr["DisplayAllLiveStockDenorm"];
                    crow["DisplayAllCropsDenorm"] = dr["DisplayAllCropsDenorm"];
                    crow["DisplayAllProductsDenorm"] = dr["DisplayAllProductsDenorm"];
                    crow["Show"] = 1;
                }
                ReCalcRowNum();
            }
        }

        /// <summary>
        /// Does the same insert as addCompany but returns the new rows. It sets the primary key
        /// again after the value copy and leaves Nr1 and Show unset, so Show takes the true default
        /// set in InitDatenList.
        /// </summary>
        public List<DataRow> AddCompany(DataTable dtSelected, bool Predecessor, bool Successor, bool Flat, int Ebene, Guid? FK_Vorgaenger)
        {
            List<DataRow> ret = new List<DataRow>();
            int iRow = 0;
            if (FK_Vorgaenger != null)
                iRow = DtSCMListe.Rows.IndexOf(DtSCMListe.Rows.Find(FK_Vorgaenger)) + 1;
            else
                iRow = DtSCMListe.Rows.Count;
            if (dtSelected != null)
            {
                foreach (DataRow dr in dtSelected.Rows)
                {
                    DataRow crow = DtSCMListe.NewRow();
                    Guid guid = GuidEx.NewCombGuid();
                    crow["PK_PersonTreeNode"] = guid;
                    DtSCMListe.Rows.InsertAt(crow, iRow);
                    dr.CopyValuesToDataRow(crow);
                    crow["PK_PersonTreeNode"] = guid;
                    crow["key"] = guid;
                    crow["text"] = dr["Nachname"];
                    crow["FK_PersonTree"] = PK_CertMonitorUser;
                    crow["FK_PersonTreeTyp"] = FK_PersonTreeTyp;
                    crow["FK_PersonTreeNodeTyp"] = dr["FK_PersonTreeNodeType"];
                    crow["PK_Person"] = dr["PK_Person"];
                    crow["Strasse"] = dr["Strasse"];
                    crow["Company"] = dr["Nachname"];
                    crow["Address"] = dr["Ort"];
                    crow["PLZOrt"] = dr["Ort"];
                    crow["Country"] = dr["Landname"];
                    crow["Landname"] = dr["Landname"];
                    crow["Telefon"] = dr["Telefon"];
                    crow["Fax"] = dr["Fax"];
                    crow["Email"] = dr["Email"];
                    crow["Status"] = dr["Status"];
                    crow["ImageByte"] = dr["ImageByte"];
                    crow["FK_Vorgaenger"] = FK_Vorgaenger == null ? LeerGuid : FK_Vorgaenger.ToString();
                    crow["parent"] = FK_Vorgaenger == null ? LeerGuid : FK_Vorgaenger.ToString();
                    crow["isPredecessor"] = Predecessor;
                    crow["isSuccessor"] = Successor;
                    crow["NodeType"] = dr["NodeType"];
                    crow["TreeNodeType"] = " - " + dr["NodeType"].ToString();
                    crow["status"] = dr["FK_Colour"];
                    crow["StatusName"] = dr["StatusName"];
                    crow["image2"] = GetStatusColourImage(Core.ConvertEx.ToInt32(dr["FK_Colour"]), StatusIconSize.S16);
                    if (AsMonitoringList)
                    {
                        if (AutoMonitoring) Flat = true;
                    }
                    crow["isFlat"] = Flat;
                    if (!AsMonitoringList)
                        crow["Monitoring"] = !AutoMonitoring;
                    else
                        crow["Monitoring"] = 1;
                    crow["Ebene"] = Ebene;
                    crow["rowNum"] = DtSCMListe.Rows.Count + 1;
                    crow["AddCompany"] = 0;
                    crow["showCompanyDetails"] = 1;
                    crow["DisplayAllLiveStockDenorm"] = dr["DisplayAllLiveStockDenorm"];
                    crow["DisplayAllCropsDenorm"] = dr["DisplayAllCropsDenorm"];
                    crow["DisplayAllProductsDenorm"] = dr["DisplayAllProductsDenorm"];
                    ret.Add(crow);
                }
                ReCalcRowNum();
            }
            return ret;
        }

        /// <summary>
        /// Numbers the rows 1 to n in their physical order in Rows, which follows InsertAt, and
        /// restores each row's state so renumbering alone does not make a row look edited. Deleted
        /// rows cannot be written, so this expects none in the table.
        /// </summary>
        public void ReCalcRowNum()
        {
            int i = 1;
            foreach (DataRow dr in DtSCMListe.Rows)
            {
                DataRowState state = dr.RowState;
                dr["rowNum"] = i;
                setOrigRowState(dr, state);
                i++;
            }
        }

        /// <summary>
        /// Matches on the key column, which the add methods fill with the new node id. PersonInfo
        /// changes only when exactly one row matches, and that table must already have been created
        /// by InitDatenList.
        /// </summary>
        public void UpdatePersonInfo(Guid PK_Person)
        {
            DataRow[] drs = DtSCMListe.Select("key = '" + PK_Person.ToString() + "'");
            if (drs.Length == 1)
            {
                DsDaten.Tables["PersonInfo"].Clear();
                // When Nr1 is set, it is appended to the copied header row's text,
                // so "Name" with Nr1 "42" becomes "Name [42]".
                DsDaten.Tables["PersonInfo"].ImportRow(drs[0]);
                DataRow drInfo = DsDaten.Tables["PersonInfo"].Rows[0];
                if (!string.IsNullOrEmpty(string.Format("{0}", drInfo["Nr1"]))) drInfo["text"] = drInfo["text"] + " [" + drInfo["Nr1"] + "]";
            }
        }

        private void getPersonTreeNodeTypEffektiv(Guid pk_CertMonitor, Guid pk_CertMonitorUser)
        {
            // Debug.Assert only runs in debug builds; release builds pass empty ids on to the
            // query.
            Debug.Assert(pk_CertMonitor != Guid.Empty && pk_CertMonitorUser != Guid.Empty);
            addDsTable(_PersonTreeNodeTypEffektiv, new string[] { pk_CertMonitor.ToString(), pk_CertMonitorUser.ToString() });
        }

        /// <summary>
        /// The node types are joined into one parameter, so ["a", "b"] becomes "a|b" and an empty
        /// list becomes an empty string.
        /// </summary>
        public DataTable getLaenderZuTreeNodeTyp(List<string> treeNodeTypes)
        {
            string s = string.Join("|", treeNodeTypes.ToArray());
            DataTable dt;
            dt = dt = addDsTable("TreeNodeTypeLaender", new string[] { s });
            return dt;
        }

        /// <summary>
        /// Writes DtSCMListe through the list's data access object inside a transaction. On any
        /// exception it rolls back, and throw; rethrows the original exception with its stack trace
        /// intact.
        /// </summary>
        public void Update()
        {
            var oDa = getDataAccessObject(_SCMListe, true);
            try
            {
                BeginnTran();
                oDa.Update(DtSCMListe);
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
