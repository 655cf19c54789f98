/*
 * Builds a two-level sidebar menu from a DataTable in which Ebene 0 rows are groups and the Ebene
 * 1 rows directly after a group, in Reihung order, are its entries. The constructor copies the
 * visible rows into _dtMenuInit, adds state columns, fills Enable from Enabled and calls
 * SetupMenu. SetupMenu resolves the active group and entry, marks Active, hides the entries of
 * every other group and publishes the visible rows as _dtMenuSetUp, which MenuClickAllowed and
 * SetDirtyFlags read. Rows are identified by PK_PageZuContext.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core.Data;
using WebApp.KnockoutControls.SideBarMenu.Interfaces;
using WebApp.WebPageFramework;

namespace WebApp.KnockoutControls.SideBarMenu
{
    public  class SideBarMenuFisheryAssessmentWorkflow : ISideBarMenu<Guid>
    {
        #region Fields
        
        private readonly DataTable _dtMenuInit;
        private Guid _activeMenuGroup;
        private Guid _activeMenuEntry;
        private readonly string _dtName;
        #endregion


        #region Properties+
        private DataTable _dtMenuSetUp;

        public DataTable DtMenuSetUp
        {
            get
            {
                // The sort is reapplied on every read, so Reihung order returns even if a caller
                // changed DefaultView.Sort.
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
        /// <param name="dtmenu">datasource for creation, rows WHERE 'Visible = 1' are taken, remaining rows will be ignored</param>
        /// <param name="dtName">tablename</param>
        /// <param name="pkMenueEintrag">PK_MenueEintrag to load initially, leave Guid.Empty to load first entry</param>
        public SideBarMenuFisheryAssessmentWorkflow(DataTable dtmenu, string dtName, Guid pkMenueEintrag = default(Guid))
        {
            //1. table definition
            DataRow[] rows = dtmenu.Select("Visible = 1", "Reihung asc");
         
            if (rows.Length == 0)
                throw new Exception("No SideBarMenuFisheryAssessmentWorkflow menu items configured.");
			
            // The copy keeps the Reihung order from Select, so row index order equals menu order;
            // SetMenuEntry relies on this when it reads the row after a group.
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
                foreach (DataRow row in _dtMenuInit.Rows)
                {
                    row.SetFieldI("Enable", false, false);
                    row.SetFieldI("DirtyItem", false, false);
                }

                // Enable mirrors the source Enabled column; every other row stays false.
                foreach (DataRow row in _dtMenuInit.Select("Enabled = 1"))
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
            var rows  = _dtMenuInit.Select("PK_PageZuContext = '" + pkMenueEintrag + "'");
            if (rows.Length == 0)
                return;
            // Only _dtMenuInit is changed, so the height reaches DtMenuSetUp with the next
            // SetupMenu call; an unknown key is ignored.
            rows[0].SetFieldI("WithContainerHeight", minHeight.ToString(System.Globalization.CultureInfo.InvariantCulture), false);
        }

        #endregion


        /// <summary>
        /// Resolves the active group and entry from a key. With rows G1(0), E1(1), E2(1), G2(0): G1
        /// gives group G1 and entry E1; G2, with no Ebene 1 row after it, becomes its own entry; E2
        /// becomes the entry while the group keeps its previous value, because only Ebene 0 keys
        /// set _activeMenuGroup.
        /// </summary>
        private void SetMenuEntry(Guid pkMenueEintrag)
        {
            if (pkMenueEintrag == Guid.Empty)
            {
                pkMenueEintrag = _dtMenuInit.Select("Ebene = 0").FieldWithCheck<Guid>("PK_PageZuContext");
            }

            _activeMenuEntry = Guid.Empty;

            var row = _dtMenuInit.Select("PK_PageZuContext = '" + pkMenueEintrag + "'");
            int ebene = row.FieldWithCheck<int>("Ebene");

            if (ebene == 0)
            {
                _activeMenuGroup = pkMenueEintrag;
                row = _dtMenuInit.Select("PK_PageZuContext = '" + _activeMenuGroup + "'", "Reihung asc");

                // The position in Rows follows Reihung order and is used to find the group's first
                // entry.
                int currentindex = _dtMenuInit.Rows.IndexOf(row[0]);
                if (currentindex < _dtMenuInit.Rows.Count - 1)
                {
                    DataRow nextrow = _dtMenuInit.Rows[currentindex + 1];
                    if (nextrow.FieldI<int>("Ebene") == 1)
                        _activeMenuEntry = nextrow.FieldI<Guid>("PK_PageZuContext");
                }

            }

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

            var active = _dtMenuInit.Select("PK_PageZuContext = '" + _activeMenuEntry + "'");
            ActiveItemName = active.FieldWithCheck<string>("ItemName");

            var rows = _dtMenuInit.Select("", "Reihung asc");

            foreach (var row in rows)
            {
                row.SetFieldI("Active", false, false);
                var pk = row.FieldI<Guid>("PK_PageZuContext");
                if (pk == _activeMenuEntry || pk == _activeMenuGroup)
                {
                    row.SetFieldI("Active", true, false);
                }
            }

            for (int i = 0; i < rows.Length; i++)
            {
                rows[i].SetFieldI("Visible", true, false);

                // Rows of the active group stay visible; for any other group the loop hides the
                // unbroken run of Ebene 1 rows after it and moves i past them. At the first row
                // that is not Ebene 1 it sets i = j - 1, so the outer i++ revisits that row.
                // Example: G1, E1, E2, G2 with active group G2 hides E1 and E2 and keeps G1 and
                // G2.
                if (rows[i].FieldI<Guid>("PK_PageZuContext") != _activeMenuGroup)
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
            // Row 0 is never hidden, so the filtered set is never empty. The result is a new
            // table, so DirtyItem flags set on the previous copy are lost.
            _dtMenuSetUp = rows.CopyToDataTable().Select("Visible = 1").CopyToDataTable();
            _dtMenuSetUp.TableName = _dtName;
            // Keyed on whichever column comes first in the source table.
            _dtMenuSetUp.PrimaryKey = new[] { _dtMenuSetUp.Columns[0] };
            _dtMenuSetUp.DefaultView.Sort = "Reihung";
            _dtMenuSetUp.AcceptChanges();
            return _dtMenuSetUp;
        }

        public bool MenuClickAllowed(Guid pkMenueEintrag)
        {
            // Checks the source Enabled column, not Enable, and only rows in _dtMenuSetUp, so
            // entries hidden in a collapsed group return false.
            return _dtMenuSetUp.Select("PK_PageZuContext = '" + pkMenueEintrag + "' and Enabled = 1").Length != 0;
        }

        public Guid GetPkFromItemname(string key)
        {
            // Searches _dtMenuInit, so hidden entries are found too; the ItemName match is exact.
            return _dtMenuInit.Select("ItemName = '" + key + "'").FieldWithCheck<Guid>("PK_PageZuContext");
        }

        public void SetDirtyFlags(List<string> dirtyitems)
        {
            foreach (DataRow row in _dtMenuSetUp.Rows)
            {
                // ItemName is lowercased but the list is compared as given, so list entries must
                // be lowercase: "report" matches ItemName "Report", but "Report" does not. Reapply
                // after each SetupMenu, which replaces _dtMenuSetUp.
                var itemName = row.FieldI<string>("ItemName").ToLowerInvariant();
                if (dirtyitems.Contains(itemName))
                    row.SetFieldI("DirtyItem", true, false);
            }
        }
        
    }
}
