/*
 * Holds the editing state for one certification monitor user: the user's settings row, the list of
 * certification monitors the user can choose from, a searchable table of levelled entries (group,
 * category, item), and the entries picked as filter references. GetDaten loads or creates the user
 * row, GetProduktDaten then loads the entries and builds the selection table, and FilterDaten,
 * AddProduktstamm, RemoveProduktstamm and ApplySelected work on those tables in the shared
 * DsDaten. Update saves the user row and the selection in one transaction. Most properties read
 * the first user row, so GetDaten must run before them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using DataAccessLayerBase;
using Conversions = Midetec.Core.ConvertEx;
using Midetec.Core.Data;
using IDataAccessLayerBase;
using System.Linq;
using System.Text;

namespace Midetec.eCLib.SCM
{
    public class SCMHinzufuegen : eCDataLib, IDataLib
    {
        #region Consts

        /// <summary>
        /// These table names serve both as keys into DsDaten and as the names passed to addDsTable
        /// when each table is loaded.
        /// </summary>
        public const string _CertMonitorUser = "CertMonitorUser";
        public const string _SCMProduktsuche = "SCMProduktsuche";
        public const string _SCMProduktsucheSelected = "SCMProduktsucheSelected";
        public const string _CertMonitorCmb = "CertMonitorCmb";
        public const int _ProduktstammST = 3019451;
        public const int _KulturstammST = 3019449;
        public const int _TierstammST = 3019447;

        public const bool OptIn = true;

        #endregion Consts

        #region Properties

        /// <summary>
        /// The five show switches read the single row that GetMetaDaten places in
        /// hilCategorySwitch, parsing its text form, so they are all true until a caller changes
        /// that row.
        /// </summary>
        public bool showProdukte { get { return bool.Parse(DsDaten.Tables["hilCategorySwitch"].Rows[0]["showProduktstamm"].ToString()); } }

        public bool showKulturen { get { return bool.Parse(DsDaten.Tables["hilCategorySwitch"].Rows[0]["showKulturstamm"].ToString()); } }

        public bool showTiere { get { return bool.Parse(DsDaten.Tables["hilCategorySwitch"].Rows[0]["showTierstamm"].ToString()); } }

        public bool showEingeschlossen { get { return bool.Parse(DsDaten.Tables["hilCategorySwitch"].Rows[0]["showEingeschlossen"].ToString()); } }

        public bool showAusgeschlossen { get { return bool.Parse(DsDaten.Tables["hilCategorySwitch"].Rows[0]["showAusgeschlossen"].ToString()); } }

        /// <summary>
        /// Looks up the monitor row in the combo table by the primary key FK_CertMonitor, which
        /// comes from the user row, so GetCertMonitorCmb and GetDaten must both have run. Returns
        /// the default when the combo table is absent or empty.
        /// </summary>
        private T getValCmb<T>(string colName, T defaultValue)
        {
            var dtCert = DtCertMonitorCmb;
            System.Diagnostics.Debug.Assert(dtCert != null && dtCert.Rows.Count > 0);
            if (dtCert != null && dtCert.Rows.Count > 0)
                return dtCert.Rows.Find(FK_CertMonitor).FieldI<T>(colName, defaultValue);
            return defaultValue;
        }

        private T getVal<T>(string colName, T defaultValue)
        {
            var dtCert = DtCertMonitorUser;
            // The assert only checks in debug builds; in release, any non-empty table is accepted
            // and only its first row is read.
            System.Diagnostics.Debug.Assert(dtCert != null && dtCert.Rows.Count == 1);
            if (dtCert != null && dtCert.Rows.Count > 0)
                return dtCert.Rows[0].FieldI<T>(colName, defaultValue);
            return defaultValue;
        }

        /// <summary>
        /// When the user table is missing or empty, the write is silently skipped.
        /// </summary>
        private void setVal(string colName, object val)
        {
            var dtCert = DtCertMonitorUser;
            System.Diagnostics.Debug.Assert(dtCert != null && dtCert.Rows.Count == 1);
            if (dtCert != null && dtCert.Rows.Count > 0)
                dtCert.Rows[0][colName] = val;
        }

        public bool AllowMonitoring
        {
            // These four flags are stored on the user row; AllowCustomFilters and CustomizeFilter
            // together decide in ApplySelected whether filter references take effect.
            get { return getVal<bool>("AllowMonitoring", false); }
            set { setVal("AllowMonitoring", value); }
        }

        public bool CustomizeFilter
        {
            get { return getVal<bool>("CustomizeFilter", false); }
            set { setVal("CustomizeFilter", value); }
        }

        public bool AllowCustomFilters
        {
            get { return getVal<bool>("AllowCustomFilters", false); }
            set { setVal("AllowCustomFilters", value); }
        }

        public bool AutoMonitoring
        {
            get { return getVal<bool>("AutoMonitoring", false); }
            set { setVal("AutoMonitoring", value); }
        }

        /// <summary>
        /// aus CertmonitorCmb
        /// </summary>
        public bool HasTierstamm
        {
            get
            {
                return getValCmb("hasTierstamm", false);
            }
        }

        /// <summary>
        /// aus CertmonitorCmb
        /// </summary>
        public bool HasKulturstamm
        {
            get { return getValCmb("hasKulturstamm", false); }
        }

        /// <summary>
        /// aus CertmonitorCmb
        /// </summary>
        public bool HasProduktstamm
        {
            get { return getValCmb("hasProduktstamm", false); }
        }

        /// <summary>
        /// aus CertmonitorCmb
        /// </summary>
        public bool HasKDLStandard
        {
            get { return getValCmb("hasKDLStandard", false); }
        }

        public Guid FK_CertMonitor
        {
            // Reads PK_CertMonitor from the first user row, falling back to Guid.Empty when there
            // is no row.
            get
            {
                var dtCert = DtCertMonitorUser;
                var ret = Guid.Empty;
                if (dtCert != null && dtCert.Rows.Count > 0)
                {
                    ret = dtCert.Rows[0].FieldI("PK_CertMonitor", Guid.Empty);
                }
                Debug.Assert(ret != Guid.Empty);
                return ret;
            }
        }

        /// <summary>
        /// Set by GetDaten to the key it was called with, whether or not a row was created.
        /// </summary>
        public Guid FK_CertMonitorUser { get; private set; }

        #endregion Properties

        #region MetaData

        /// <summary>
        /// Static, so one metadata set is shared by all instances of this class.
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

        public override void GetMetaDaten()
        {
            // Builds an in-memory switch table with one row, all flags true, so by default
            // getGridRowFilter allows all three entry types and every Add state.
            var dt = new DataTable("hilCategorySwitch");
            dt.Columns.Add("showProduktstamm", typeof(bool));
            dt.Columns.Add("showKulturstamm", typeof(bool));
            dt.Columns.Add("showTierstamm", typeof(bool));
            dt.Columns.Add("showEingeschlossen", typeof(bool));
            dt.Columns.Add("showAusgeschlossen", typeof(bool));

            var dr = dt.AddRow();
            dr["showProduktstamm"] = true;
            dr["showKulturstamm"] = true;
            dr["showTierstamm"] = true;
            dr["showEingeschlossen"] = true;
            dr["showAusgeschlossen"] = true;

            addDsTable(dt);
        }

        #endregion MetaData

        #region DataTables
        public DataTable DtCertMonitorUser
        {
            get
            {
                return DsDaten.Tables[_CertMonitorUser];
            }
        }

        public DataTable DtCertMonitorCmb
        {
            get
            {
                return DsDaten.Tables[_CertMonitorCmb];
            }
        }

        public DataTable DtSCMProduktSuche
        {
            get
            {
                return DsDaten.Tables[_SCMProduktsuche];
            }
        }

        public DataTable DtSCMProduktSucheSelected
        {
            get
            {
                return DsDaten.Tables[_SCMProduktsucheSelected];
            }
        }

        #endregion DataTables

        #region IDataLib

        void IDataLib.GetDaten(string[] param)
        {
        }

        #endregion IDataLib

        /// <summary>
        /// Loads the user table for the given key. With createNew, it adds a fresh row and fills
        /// the monitor fields from the combo table: the row matching fk_CertMonitor if given and
        /// found, otherwise the first combo row, otherwise none. Without createNew, it only loads
        /// the combo table for this user, which is expected to hold exactly one row.
        /// </summary>
        public DataTable GetDaten(Guid fk_CertMonitorUser, Guid fk_Person, bool isSupplyChain, bool createNew, Guid fk_CertMonitor)
        {
            var dt = addDsTable(_CertMonitorUser, fk_CertMonitorUser.ToString(), isSupplyChain.ToString());
            this.FK_CertMonitorUser = fk_CertMonitorUser;

            if (createNew)
            {
                var dr = dt.NewRow();
                dr["PK_CertMonitorUser"] = fk_CertMonitorUser;
                dr["FK_Person"] = fk_Person;
                dr["CustomizeFilter"] = false;
                dt.Rows.Add(dr);

                //1. get Values from CMB
                var dtCMB = GetCertMonitorCmb(Guid.Empty, fk_Person, isSupplyChain);
                System.Diagnostics.Debug.Assert((dtCMB.Rows.Count > 0));
                DataRow drCMB = null;
                if (fk_CertMonitor != Guid.Empty)
                {
                    drCMB = dtCMB.Rows.Find(fk_CertMonitor);
                }
                if (drCMB == null)
                    drCMB = dtCMB.Rows.Count > 0 ? dtCMB.Rows[0] : null;
                if (drCMB != null)
                {
                    var drUser = dt.Rows[0];
                    drUser["PK_CertMonitor"] = drCMB["PK_CertMonitor"];
                    drUser["CertMonitor"] = drCMB.FieldI<string>("CertMonitor", null);
                    drUser["AllowMonitoring"] = drCMB["AllowMonitoring"];
                    // AutoMonitoring is seeded from the combo row's AllowMonitoring value, so
                    // monitoring starts automatic whenever it is allowed.
                    drUser["AutoMonitoring"] = drCMB["AllowMonitoring"];
                    drUser["AllowCustomFilters"] = drCMB["AllowCustomFilters"];
                }
            }
            else
            {
                var dtCMB = GetCertMonitorCmb(fk_CertMonitorUser, fk_Person, isSupplyChain);
                System.Diagnostics.Debug.Assert(dtCMB.Rows.Count == 1);
            }
            return dt;
        }

        /// <summary>
        /// The argument order here (person, supply-chain flag, user) differs from GetDaten's user
        /// table call.
        /// </summary>
        public DataTable GetCertMonitorCmb(Guid fk_CertMonitorUser, Guid fk_Person, bool isSupplyChain)
        {
            return addDsTable(_CertMonitorCmb, fk_Person.ToString(), isSupplyChain.ToString(), fk_CertMonitorUser.ToString());
        }

        /// <summary>
        /// Loads the searchable entries for a monitor and user, adds working columns, creates the
        /// selection table on the first call only (a later call keeps the existing selection),
        /// ensures FilterOK exists, and then recomputes the Add states. The user row must already
        /// be loaded, because it is looked up by key.
        /// </summary>
        public void GetProduktDaten(Guid fk_CertMonitor, Guid fk_CertMonitorUser)
        {
            var dt = DtSCMProduktSuche;

            {
                var drUser = DtCertMonitorUser.Select("PK_CertMonitorUser = '" + fk_CertMonitorUser + "'");
                System.Diagnostics.Debug.Assert(drUser.Length == 1);
                var fk_Person = Conversions.GuidFromValue(drUser[0]["PK_CertMonitor"]);

                dt = addDsTable(_SCMProduktsuche, fk_CertMonitor.ToString(), fk_CertMonitorUser.ToString());
                dt.AddColumn("ProductsMerged", typeof(string));
                dt.AddColumn("AddRemove", typeof(string));

                //update selectedtable
                var dtSel = DtSCMProduktSucheSelected;
                if (dtSel == null)
                {
                    //Product reference
                    dtSel = new DataView(dt, "selected = 1", "Sort", DataViewRowState.CurrentRows).ToTable(_SCMProduktsucheSelected);
                    dtSel.TableName = _SCMProduktsucheSelected;
                    dtSel.PrimaryKey = new System.Data.DataColumn[] { dtSel.Columns["PK_Stammdaten"] };
                    addDsTable(dtSel);
                }
            }

            if (!dt.Columns.Contains("FilterOK"))
            {
                // New rows default to visible, so before FilterDaten first runs every entry
                // passes.
                dt.AddColumn<bool>("FilterOK", true);
            }

            ApplySelected();
        }

        /// <summary>
        /// Recomputes the FilterOK flag on every entry. It first clears all visible rows. A
        /// non-empty filter then marks rows whose group, category or item text contains it and that
        /// also pass the grid filter. An empty filter re-marks all rows passing the grid filter,
        /// which after the clear step means all of them.
        /// </summary>
        public void FilterDaten(string filter)
        {
            var dt = DtSCMProduktSuche;

            var oldRows = dt.Select("FilterOK = 1");
            for (int i = 0; i < oldRows.Length; i++)
            {
                oldRows[i]["FilterOK"] = false;
            }

            if (!string.IsNullOrEmpty(filter))
            {
                var dr = string.Format("(BezeichnungZertGruppe like '%{0}%' or BezeichnungKategorie like '%{0}%' or SachBezeichnung like '%{0}%'){1}", escapeLikeValue(filter), getGridRowFilter());
                var newRows = dt.Select(dr);

                for (int i = 0; i < newRows.Length; i++)
                {
                    newRows[i]["FilterOK"] = true;
                }
            }
            else
            {
                var newRows = dt.Select(string.Format("FilterOK = 0{0}", getGridRowFilter()));

                for (int i = 0; i < newRows.Length; i++)
                {
                    newRows[i]["FilterOK"] = true;
                }
            }

            // Accepting changes keeps these flag writes from showing up as pending modifications
            // when the table is later compared or saved.
            dt.AcceptChanges();
            dt.DefaultView.Sort = "Sort";
        }

        /// <summary>
        /// Escapes text for a DataColumn LIKE pattern: wildcard and bracket characters are wrapped
        /// in brackets and single quotes are doubled, so "a%b'c" becomes "a[%]b''c".
        /// </summary>
        private static string escapeLikeValue(string value)
        {
            var sb = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                    sb.Append('[').Append(ch).Append(']');
                else if (ch == '\'')
                    sb.Append("''");
                else
                    sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds the type and Add-state clause that is appended to FilterDaten's expressions. The
        /// always-false type -1 lets every later term start with "or". For example, with only
        /// products shown and both Add switches on, the result is " and (FK_StammdatenTyp = -1 or
        /// FK_StammdatenTyp = 3019451 ) and (  Add = 1 or Add = 2 or Add = 0)".
        /// </summary>
        private string getGridRowFilter()
        {
            var sb = new StringBuilder();
            sb.Append("FK_StammdatenTyp = -1");
            if (showProdukte)
                sb.Append(" or FK_StammdatenTyp = " + _ProduktstammST);
            if (showKulturen)
                sb.Append(" or FK_StammdatenTyp = " + _KulturstammST);
            if (showTiere)
                sb.Append(" or FK_StammdatenTyp = " + _TierstammST);
            // This closes the type group and opens the Add group; together with the outer " and ("
            // prefix, the parentheses balance.
            sb.Append(" ) and ( ");

            if (showEingeschlossen && showAusgeschlossen)
                sb.Append(" Add = 1 or Add = 2 or Add = 0");
            else
            if (!showEingeschlossen && showAusgeschlossen)
                sb.Append(" Add = 1 ");
            else if (showEingeschlossen && !showAusgeschlossen)
                sb.Append(" Add <> 1 ");
            else if (!showEingeschlossen && !showAusgeschlossen)
                sb.Append(" Add <> 1 and Add <> 0 and Add <> 2");

            return " and (" + sb.ToString() + ")";
        }

        /// <summary>
        /// Returns the CertMonitorLimitaions query result for the person and supply-chain flag
        /// unchanged, and leaves any decision to the caller.
        /// </summary>
        public DataTable allowAddCertMonitorUser(Guid fk_Person, bool isSupplyChain)
        {
            DataTable tab = getDataAccessObject("CertMonitorLimitaions").GetDaten(fk_Person.ToString(), isSupplyChain.ToString());
            return tab;
        }

        /// <summary>
        /// Creates and saves a user in one step. GetDaten must come first because the name copy,
        /// FK_CertMonitor and GetProduktDaten all read the new user row. The monitor's name becomes
        /// the user's Bezeichnung.
        /// </summary>
        public void AuoCreateCertMonitorUser(Guid fk_CertMonitorUser, Guid fk_Person, bool isSupplyChain, Guid fk_CertMonitor)
        {
            DataTable dtCert = GetDaten(fk_CertMonitorUser, fk_Person, isSupplyChain, true, fk_CertMonitor);
            DataRow drCert = dtCert.Rows[0];
            drCert["Bezeichnung"] = drCert["CertMonitor"];
            GetProduktDaten(FK_CertMonitor, fk_CertMonitorUser);
            Update();
        }

        /// <summary>
        /// Saves the user table and then the selection table inside one transaction. On any
        /// exception the transaction is rolled back and the exception is rethrown, so neither save
        /// is kept alone.
        /// </summary>
        public void Update()
        {
            IDataAccessObject da = getDataAccessObject(_CertMonitorUser, true);
            IDataAccessObject daProd = getDataAccessObject("CertMonitorUserZuStammdaten", true);

            try
            {
                BeginnTran();
                da.Update(DtCertMonitorUser);
                daProd.Update(DtSCMProduktSucheSelected);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Does nothing unless custom filters are allowed. Otherwise it marks the entry as
        /// selected, importing it into the selection table if it is not there yet, and clears the
        /// selection on its lower-level entries, because a selected parent already covers them.
        /// Ends by recomputing the Add states.
        /// </summary>
        public void AddProduktstamm(Guid pk_Stammdaten)
        {
            if (!AllowCustomFilters)
                return;
            DataTable dt = DtSCMProduktSuche;
            DataRow dr = dt.Rows.Find(pk_Stammdaten);
            var pk = dr.Field<Guid>("PK_Stammdaten");
            DataTable dtSel = DtSCMProduktSucheSelected;
            DataRow drSel = dtSel.Rows.Find(pk);
            if (drSel == null)
            {
                dr["Selected"] = true;
                dtSel.ImportRow(dr);
                drSel = dt.Rows.Find(pk);
            }
            else
            {
                drSel["Selected"] = true;
            }
            List<DataRow> dr2 = getChildRows(dtSel, drSel);
            for (int i = 0; i < dr2.Count; i++)
            {
                if (dr2[i].Field<bool>("Selected"))
                    dr2[i]["Selected"] = false;
            }
            ApplySelected();
        }

        /// <summary>
        /// Returns the rows on deeper levels that point to the given row through the foreign key
        /// matching its level. A group row finds rows whose FK_ZertifikatsGruppe is its key, and a
        /// category row finds rows whose FK_Kategorie is its key. Item rows, as well as a null
        /// table or row, yield an empty list.
        /// </summary>
        private List<DataRow> getChildRows(DataTable dt, DataRow dr)
        {
            var ret = new List<DataRow>();
            if (dt != null && dr != null)
            {
                var ebene = (StammdatenEbenenEnum)dr.Field<int>("Ebene");
                Guid pk = dr.Field<Guid>("PK_Stammdaten");

                switch (ebene)
                {
                    case StammdatenEbenenEnum.FK_ZertifikatsGruppe:
                        ret.AddRange(dt.Select(
                            string.Format("PK_Stammdaten <> '{0}' and FK_ZertifikatsGruppe = '{0}' and Ebene > {1}",
                            pk.ToString(), (int)ebene)));
                        break;

                    case StammdatenEbenenEnum.FK_Kategorie:
                        ret.AddRange(dt.Select(
                            string.Format("PK_Stammdaten <> '{0}' and FK_Kategorie = '{0}' and Ebene > {1}",
                            pk.ToString(), (int)ebene)));
                        break;

                    case StammdatenEbenenEnum.FK_Sachbezeichnung:
                        break;

                    default:
                        System.Diagnostics.Debug.Fail("Ebene verschissn");
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Only clears the Selected flag; the row stays in the selection table, so Update saves it
        /// with Selected false.
        /// </summary>
        public void RemoveProduktstamm(Guid pk_Stammdaten)
        {
            if (!AllowCustomFilters)
                return;
            DataRow drSel = DtSCMProduktSucheSelected.Rows.Find(pk_Stammdaten);
            if (drSel != null)
            {
                drSel["Selected"] = false;
                var pk = drSel.Field<Guid>("PK_Stammdaten");
            }
            ApplySelected();
        }

        /// <summary>
        /// The numeric values must match the Ebene column, because getChildRows compares levels
        /// numerically (Ebene &gt; level).
        /// </summary>
        public enum StammdatenEbenenEnum
        {
            WTF = 0,
            FK_ZertifikatsGruppe,
            FK_Kategorie,
            FK_Sachbezeichnung
        }

        /// <summary>
        /// Values stored in each entry's Add column, and the same numbers that getGridRowFilter
        /// tests.
        /// </summary>
        public enum SCMAddEnum
        {
            Disabled = 0,
            Add = 1,
            Rremove = 2
        }

        /// <summary>
        /// Recomputes the Add column of every entry. Custom filtering counts only when both
        /// CustomizeFilter and AllowCustomFilters are set; otherwise every row becomes Disabled.
        /// With custom filtering on, selected references get Rremove (2), their lower-level rows
        /// get Disabled (0), and all other rows get Add (1) if their Monitoring flag is set and
        /// Disabled if not.
        /// </summary>
        public void ApplySelected()
        {
            var dtSel = DtSCMProduktSucheSelected;
            var dt = DtSCMProduktSuche;

            var pkConfig = new List<Guid>();
            var pkNonConfig = new List<Guid>();
            bool HasCustomFilter = this.CustomizeFilter && this.AllowCustomFilters;
            // Sorting by Ebene handles higher-level references before their descendants.
            var drSels = dtSel.Select("Selected = 1", "Ebene");
            if (HasCustomFilter)
            {
                for (int i = 0; i < drSels.Length; i++)
                {
                    var pk = drSels[i].Field<Guid>("PK_Stammdaten");
                    pkConfig.Add(pk);

                    DataRow dRef = dt.Rows.Find(pk);
                    System.Diagnostics.Debug.Assert(dRef != null);
                    if (dRef != null)
                    {
                        var childs = getChildRows(dt, dRef);
                        for (int c = 0; c < childs.Count; c++)
                        {
                            var p = childs[c].Field<Guid>("PK_Stammdaten");
                            pkNonConfig.Add(p);
                        }
                    }
                }
            }

            drSels = dt.Select();
            for (int i = 0; i < drSels.Length; i++)
            {
                var AddInDtSrc = drSels[i].Field<int>("Add");
                if (HasCustomFilter)
                {
                    var pk = drSels[i].Field<Guid>("PK_Stammdaten");
                    var monitoring = drSels[i].Field<bool>("Monitoring");
                    // The reference check comes first, so a row that is both selected and a child
                    // of another selected row still gets Rremove.
                    if (pkConfig.Contains(pk))
                    {//Custom Filter and Reference Product
                        if (AddInDtSrc != (int)SCMAddEnum.Rremove)
                            drSels[i]["Add"] = (int)SCMAddEnum.Rremove;
                    }
                    else if (pkNonConfig.Contains(pk))
                    {//Child of Reference
                        if (AddInDtSrc != (int)SCMAddEnum.Disabled)
                            drSels[i]["Add"] = (int)SCMAddEnum.Disabled;
                    }
                    else
                    {
                        if (monitoring)
                        {
                            if (AddInDtSrc != (int)SCMAddEnum.Add)
                                drSels[i]["Add"] = (int)SCMAddEnum.Add;
                        }
                        else
                        {
                            if (AddInDtSrc != (int)SCMAddEnum.Disabled)
                                drSels[i]["Add"] = (int)SCMAddEnum.Disabled;
                        }
                    }
                }
                else
                {
                    if (AddInDtSrc != (int)SCMAddEnum.Disabled)
                        drSels[i]["Add"] = (int)SCMAddEnum.Disabled;
                }
            }
            // Accepting changes keeps these computed Add values from counting as edits.
            dt.AcceptChanges();
        }

        /// <summary>
        /// Returns false only when a user row exists and its name is blank or whitespace, or its
        /// monitor key is empty; a missing name counts as blank, and an empty user table passes.
        /// </summary>
        public bool CheckRequiredFieldsSet()
        {
            if (DtCertMonitorUser.Rows.Count > 0)
            {
                string Bezeichnung = DtCertMonitorUser.Rows[0].FieldI<string>("Bezeichnung", "");
                Guid FK_CertMonitor = DtCertMonitorUser.Rows[0].FieldI<Guid>("PK_CertMonitor", Guid.Empty);
                if (string.IsNullOrEmpty(Bezeichnung.Trim()) || FK_CertMonitor == Guid.Empty)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
