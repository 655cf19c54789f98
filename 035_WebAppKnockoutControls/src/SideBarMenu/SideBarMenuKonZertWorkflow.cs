/*
 * Builds a two-level sidebar menu keyed by PK_MenueEintrag, where each Ebene 0 row is a group
 * followed in Reihung order by its Ebene 1 entries, and a row is used only when both its own flag
 * and its role flag allow it. The constructor keeps rows with Visible and RolleVisible set, adds
 * state columns, and marks Enable where Enabled and RolleEnabled are both 1 before calling
 * SetupMenu. SetupMenu picks the active group and entry, sets Active, collapses the other groups
 * and rebuilds _dtMenuSetUp, which SetDirtyFlags and MenuClickAllowed read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Midetec.Core.Data;
using WebApp.KnockoutControls.SideBarMenu.Interfaces;
using WebApp.WebPageFramework;

namespace WebApp.KnockoutControls.SideBarMenu
{
    public class SideBarMenuKonZertWorkflow : ISideBarMenu<Guid>
    {
        #region Fields
        private readonly DataTable _dtMenuInit;
        private Guid _activeMenuGroup;
        private Guid _activeMenuEntry;
        private readonly string _dtName;
        #endregion

        #region Properties

        private DataTable _dtMenuSetUp;

        public DataTable DtMenuSetUp
        {
            get
            {
                if (_dtMenuSetUp != null) _dtMenuSetUp.DefaultView.Sort = "Reihung";
                return _dtMenuSetUp;
            }
        }

        public DataTable DtMenuInit
        {
            get { return _dtMenuInit; }
        }

        public Guid ActiveMenuGroup
        {
            get { return _activeMenuGroup; }
        }

        public Guid ActiveMenuEntry
        {
            get { return _activeMenuEntry; }
        }

        public string ActiveFullPageName { get; set; }

        public string ActiveItemName { get; private set; }

        public PathLocation ActivePathLocation { get; set; }

        #endregion

        #region Constructors
        
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="dtmenu">datasource for creation, rows WHERE 'Visible = 1' AND 'RolleVisible = 1' are taken, remaining rows will be ignored</param>
        /// <param name="dtName">tablename</param>
        /// <param name="pkMenueEintrag">PK_MenueEintrag to load initially, leave Guid.Empty to load first entry</param>
        public SideBarMenuKonZertWorkflow(DataTable dtmenu, string dtName, Guid pkMenueEintrag = default(Guid))
        {
            //1. table definition
            var rows = dtmenu.Select("Visible = 1 and RolleVisible = 1", "Reihung asc");
            if (rows.Length == 0)
                throw new Exception("No SideBarMenuKonZertWorkflow menu items configured.");

            // Row index order now equals Reihung order; SetMenuEntry takes the row right after a
            // group as that group's first entry.
            _dtMenuInit = rows.CopyToDataTable();

            //add additional columns
            _dtMenuInit.AddColumn("Active", typeof(bool));
            _dtMenuInit.AddColumn("Enable", typeof(bool));
            _dtMenuInit.AddColumn("Visible", typeof(bool));
            _dtMenuInit.AddColumn("DirtyItem", typeof(bool));
            _dtMenuInit.AddColumn("WithContainerHeight", typeof(string));
            
            //2. Row containter 
            _dtName = dtName;

            if (dtmenu.Rows.Count > 0)
            {

                foreach (var row in _dtMenuInit.Rows.Cast<DataRow>())
                {
                    row.SetFieldI("Enable", false, false);
                    row.SetFieldI("DirtyItem", false, false);
                }

                // Enable is true only when both the item flag and the role flag are 1.
                foreach (var row in _dtMenuInit.Select("Enabled = 1 and RolleEnabled = 1"))
                {
                    row.SetFieldI("Enable", true, false);
                }

                SetupMenu(pkMenueEintrag);
            }
        }

        /// <summary>
        /// Einen Container mit der angegebenen Mindesthöhe und absolutem Scrollbar nach dem Menüpunkt generieren.
        /// </summary>
        /// <param name="pkMenueEintrag"></param>
        /// <param name="minHeight"></param>
        public void AddContainerAfterMenuEntry(string pkMenueEintrag, int minHeight)
        {
            var rows = _dtMenuInit.Select("PK_MenueEintrag = '" + pkMenueEintrag + "'");
            if (rows.Length == 0)
                return;
            // Written to _dtMenuInit only, so it reaches DtMenuSetUp with the next SetupMenu; if
            // no row matches, nothing changes.
            rows[0].SetFieldI("WithContainerHeight", minHeight.ToString(CultureInfo.InvariantCulture), false);
        }

        #endregion

        /// <summary>
        /// With an empty key, the key is read from the Ebene 0 rows by FieldWithCheck. A group key
        /// makes that group active, with the next row as its entry when that row is Ebene 1 and the
        /// group itself otherwise; any other key becomes the entry and leaves _activeMenuGroup as
        /// it was. Example: with G1, E1, G2, key G2 at the end gives group G2 and entry G2.
        /// </summary>
        private void SetMenuEntry(Guid pkMenueEintrag)
        {
            if (pkMenueEintrag == Guid.Empty)
            {
                pkMenueEintrag = _dtMenuInit.Select("Ebene = 0").FieldWithCheck<Guid>("PK_MenueEintrag");
            }

            _activeMenuEntry = Guid.Empty;

            var row = _dtMenuInit.Select("PK_MenueEintrag = '" + pkMenueEintrag + "'");
            int ebene = row.FieldWithCheck<int>("Ebene");

            if (ebene == 0)
            {
                _activeMenuGroup = pkMenueEintrag;
                row = _dtMenuInit.Select("PK_MenueEintrag = '" + _activeMenuGroup + "'", "Reihung asc");

                int currentindex = _dtMenuInit.Rows.IndexOf(row[0]);
                if (currentindex < _dtMenuInit.Rows.Count - 1)
                {
                    DataRow nextrow = _dtMenuInit.Rows[currentindex + 1];
                    if (nextrow.FieldI<int>("Ebene") == 1)
                        _activeMenuEntry = nextrow.FieldI<Guid>("PK_MenueEintrag");
                }

            }

            // Handles a group with no entry after it: the group is shown as its own active entry.
            if (_activeMenuGroup == pkMenueEintrag && _activeMenuEntry == Guid.Empty && ebene == 0)
            {
                _activeMenuEntry = _activeMenuGroup;
            }

            if (_activeMenuEntry == default(Guid))
            {
                _activeMenuEntry = pkMenueEintrag;
            }
        }

        public DataTable SetupMenu(Guid menueEintrag = default(Guid))
        {
            ActivePathLocation = null;
            ActiveFullPageName = null;
            SetMenuEntry(menueEintrag);

            var active = _dtMenuInit.Select("PK_MenueEintrag = '" + _activeMenuEntry + "'");
            ActiveItemName = active.FieldWithCheck<string>("ItemName");

            var rows = _dtMenuInit.Select("", "Reihung asc");

            foreach (var row in rows)
            {
                row.SetFieldI("Active", false, false);
                var pk = row.FieldI<Guid>("PK_MenueEintrag");
                if (pk == _activeMenuEntry || pk == _activeMenuGroup)
                {
                    row.SetFieldI("Active", true, false);
                }
            }

            // Every row is first made visible; a group other than the active one hides the
            // unbroken run of Ebene 1 rows behind it and the index jumps past them, with i = j - 1
            // letting the outer loop see the next group. Example: G1, E1, G2, E2 with G2 active
            // hides only E1.
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i].SetFieldI("Visible", true, false);

                if (rows[i].FieldI<Guid>("PK_MenueEintrag") != _activeMenuGroup)
                {
                    if (rows[i].FieldI<int>("Ebene") == 0 && i + 1 < rows.Length)
                    {
                        for (int j = i + 1; j < rows.Length; j++)
                        {
                            if (rows[j].FieldI<int>("Ebene") == 1)
                            {
                                rows[j].SetFieldI("Visible", false, false);
                                i = j;
                            }
                            else
                            {
                                i = j - 1;
                                break;
                            }
                        }
                    }
                }
            }
            // Row 0 is never hidden, so the second copy always has rows. Unlike
            // SideBarMenuFisheryAssessmentWorkflow, no primary key is set here, and each call
            // discards flags set on the earlier copy.
            _dtMenuSetUp = rows.CopyToDataTable().Select("Visible = 1").CopyToDataTable();
            _dtMenuSetUp.TableName = _dtName;
            _dtMenuSetUp.DefaultView.Sort = "Reihung";
            _dtMenuSetUp.AcceptChanges();
            return _dtMenuSetUp;
        }

        public void SetDirtyFlags(List<string> dirtyitems)
        {
            foreach (var row in _dtMenuSetUp.Rows.Cast<DataRow>())
            {
                // Compares the lowercased ItemName with the list as given, so list entries must be
                // lowercase; _dtMenuSetUp is always built by the constructor's SetupMenu call.
                var itemName = row.FieldI<string>("ItemName").ToLowerInvariant();
                if (dirtyitems.Contains(itemName))
                    row.SetFieldI("DirtyItem", true, false);
            }
        }

        public bool MenuClickAllowed(Guid pk)
        {
            // Requires a row in _dtMenuSetUp with both Enabled and RolleEnabled set, so entries of
            // collapsed groups are not clickable.
            return _dtMenuSetUp.Select("PK_MenueEintrag = '" + pk + "' and Enabled = 1 and RolleEnabled = 1").Length != 0;
        }

        public Guid GetPkFromItemname(string itemName)
        {
            // Looks in _dtMenuInit, which also holds hidden entries.
            return _dtMenuInit.Select("ItemName = '" + itemName + "'").FieldWithCheck<Guid>("PK_MenueEintrag");

        }
    }
}
