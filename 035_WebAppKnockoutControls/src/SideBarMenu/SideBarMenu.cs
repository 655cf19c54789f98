/*
 * Turns a flat menu table into a two-level sidebar: rows with FK_Vorgaenger 0 are groups, and
 * other rows sit under the group whose PK_MenueEintrag they reference. SetupMenu picks the active
 * group and entry, then builds DtMenuSetUp from every group in Eintrag_Index order, inserting the
 * active group's entries directly after it, setting Active flags and numbering rows in Reihung.
 * Construction adds three columns to the source table, and SetupMenu also writes Active flags into
 * the source rows. Selecting another entry means calling SetupMenu again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Midetec.Core.Data;
using WebApp.KnockoutControls.SideBarMenu.Interfaces;

namespace WebApp.KnockoutControls.SideBarMenu
{
    public class SideBarMenu : ISideBarMenu<int>
    {

  
        private readonly DataTable _dtMenuInit;
        private int _activeMenuGroup;
        private int _activeMenuEntry;
        private readonly string _dtName;

        /// <summary>
        /// Rebuilt as a copy on each SetupMenu call, so later changes to DtMenuInit show up only
        /// after the next call.
        /// </summary>
        private DataTable _dtMenuSetUp;
        private string _activeItemName;

        /// <summary>
        /// Reapplies the Reihung sort on each read; stays null until SetupMenu has run, for example
        /// when the source table was empty.
        /// </summary>
        public DataTable DtMenuSetUp
        {
            get
            {
                if (_dtMenuSetUp != null)
                {
                    _dtMenuSetUp.DefaultView.Sort = "Reihung";
                }
                return _dtMenuSetUp;
            }
        }

        public DataTable DtMenuInit
        {
            get { return _dtMenuInit; }
        }

        public int ActiveMenuGroup
        {
            get { return _activeMenuGroup; }
        }
        public int ActiveMenuEntry
        {
            get { return _activeMenuEntry; }
        }

        public string ActiveFullPageName { get; set; }
        public WebPageFramework.PathLocation ActivePathLocation { get; set; }

        /// <summary>
        /// A non-empty SpecialIdItemName takes precedence; SetupMenu clears it, so it lasts only
        /// until the next setup.
        /// </summary>
        public string ActiveItemName
        {
            get
            {
                if (!string.IsNullOrEmpty(SpecialIdItemName))
                    return SpecialIdItemName;

                return _activeItemName;
            }
        }
        public string SpecialIdItemName { get; set; }

        /// <summary>
        /// The three columns are added to the passed table itself. With no rows no setup runs and
        /// both active ids stay 0; pkMenueEintrag -1 selects the default entry.
        /// </summary>
        public SideBarMenu(DataTable dtmenu, string dtName, int pkMenueEintrag = -1)
        {
            _dtMenuInit = dtmenu;
            _dtMenuInit.AddColumn("Active", typeof(bool));
            _dtMenuInit.AddColumn("WithContainerHeight", typeof(string));
            _dtMenuInit.AddColumn("Reihung", typeof(int));

            _dtName = dtName;

            if (dtmenu.Rows.Count > 0)
            {
                //auf erste Einheit gesetzt
                SetupMenu(pkMenueEintrag);
            }
        }

        public void AddContainerAfterMenuEntry(string pkMenueEintrag, int minHeight)
        {
            // Only the first matching row receives the height, stored as an invariant-culture
            // string; unknown keys are ignored.
            var rows = _dtMenuInit.Select("PK_MenueEintrag = " + pkMenueEintrag);
            if (rows.Length > 0)
            {
                rows[0].SetFieldI("WithContainerHeight", minHeight.ToString(System.Globalization.CultureInfo.InvariantCulture), false);
            }
        }

        /// <summary>
        /// die Seite muß übrhaupt nicht gelesen werden
        /// nur der erste eingabberettigte bzw. der mit dem ersten Index
        /// </summary>
        private void SetFirstEntry()
        {
            // Rows flagged Checked take priority; otherwise the top-level groups in Eintrag_Index
            // order are the candidates.
            var checkedEntries = _dtMenuInit.Select("Checked = 1");
            DataRow[] foundSubEntries;

            if (checkedEntries.Length == 0)
                foundSubEntries = _dtMenuInit.Select("FK_Vorgaenger = 0", "Eintrag_Index asc");
            else
                foundSubEntries = checkedEntries;

            if (foundSubEntries.Length > 0)
            {
                _activeMenuGroup = foundSubEntries.FieldWithCheck("PK_MenueEintrag", 0);

                DataRow[] foundMenuEntries = _dtMenuInit.Select("FK_Vorgaenger = " + _activeMenuGroup, "Eintrag_Index asc");

                // A group without children reads 0 here and becomes its own active entry.
                _activeMenuEntry = foundMenuEntries.FieldWithCheck("PK_MenueEintrag", 0);
                if (_activeMenuEntry == 0)
                    _activeMenuEntry = _activeMenuGroup;
            }
            else
            {
                // With no candidates both ids become -1, so SetupMenu finds no active row and
                // marks nothing active.
                _activeMenuGroup = _activeMenuEntry = -1;
            }
        }

        /// <summary>
        /// Example: group 5 has children 7 (index 1) and 8 (index 2); key 8 gives group 5 with
        /// entry 8, and key 5 gives group 5 with entry 7.
        /// </summary>
        private void SetMenuEntry(int pkMenueEintrag)
        {
            var selectKriterieum = "PK_MenueEintrag = " + pkMenueEintrag;
            var foundRows = _dtMenuInit.Select(selectKriterieum);

            // A top-level row has FK_Vorgaenger 0, so the row itself becomes the group.
            _activeMenuGroup = foundRows.FieldWithCheck("FK_Vorgaenger", 0);
            if (_activeMenuGroup == 0)
                _activeMenuGroup = foundRows.FieldWithCheck("PK_MenueEintrag", 0);

            var foundMenuEntries = _dtMenuInit.Select("FK_Vorgaenger = " + _activeMenuGroup, "Eintrag_Index asc");
            if (_activeMenuGroup == pkMenueEintrag)
            {
                _activeMenuEntry = foundMenuEntries.FieldWithCheck("PK_MenueEintrag", 0);
            }
            else
            {
                _activeMenuEntry = pkMenueEintrag;
            }

            // A group without children, or an unknown key, falls back to the passed key as the
            // active entry.
            if (_activeMenuEntry == 0)
                _activeMenuEntry = pkMenueEintrag;

        }

        public DataTable SetupMenu(int menueEintrag = -1)
        {

            if (menueEintrag == -1)
            {
                this.SetFirstEntry();
            }
            else
            {
                SetMenuEntry(menueEintrag);
            }

            var selectedMenuEntry = _dtMenuInit.Select("PK_MenueEintrag = " + _activeMenuEntry);
            _activeItemName = selectedMenuEntry.FieldWithCheck("ItemName", (string)null);

            var foundMenueEintragGroups = _dtMenuInit.Select("FK_Vorgaenger = 0", "Eintrag_Index asc");
            var foundMenueEinträge = _dtMenuInit.Select("FK_Vorgaenger = " + _activeMenuGroup, "Eintrag_Index asc");

            // Example: groups A and B with B active and children b1 and b2 give the rows A, B, b1,
            // b2 with Reihung 1 to 4; children of inactive groups are left out.
            var list = new List<DataRow>();
            foreach (DataRow dt in foundMenueEintragGroups)
            {
                // Flags are reset on every group row, since they persist in the source table
                // between calls.
                dt.SetFieldI("Active", false, false);
                list.Add(dt);

                if (dt.FieldI("PK_MenueEintrag", 0) == _activeMenuGroup)
                {
                    dt.SetFieldI("Active", true, false);

                    foreach (var me in foundMenueEinträge)
                    {
                        if (me.FieldI("PK_MenueEintrag", 0) == _activeMenuEntry)
                        {
                            me.SetFieldI("Active", true, false);
                        }
                        else
                        {
                            me.SetFieldI("Active", false, false);
                        }
                        list.Add(me);
                    }
                }
            }

            // CopyToDataTable throws InvalidOperationException for an empty list, so setup needs
            // at least one top-level row.
            _dtMenuSetUp = list.CopyToDataTable();
            _dtMenuSetUp.TableName = _dtName;

            int count = 1;
            foreach (DataRow dr in _dtMenuSetUp.Rows)
            {
                dr["Reihung"] = count++;
            }
            _dtMenuSetUp.DefaultView.Sort = "Reihung";
            _dtMenuSetUp.AcceptChanges();

            SpecialIdItemName = null;
            return _dtMenuSetUp;
        }

        /// <summary>
        /// True only when the row exists and its Enabled field is true; an unknown key gives false.
        /// </summary>
        public bool MenuClickAllowed(int pkMenueEintrag)
        {
            var foundRow = this.DtMenuInit.Select("PK_MenueEintrag = " + pkMenueEintrag.ToString());

            if (foundRow.Length != 0 && foundRow.FieldWithCheck("Enabled", false))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// wenn getklickter menüeintrag ein Vorgaenger ist und direkt die seite inkludiert (Menu Officles, Einstellungen)
        /// dann holt sich die seite den ersten Child Eintrag
        /// </summary>
        public int GetFirstChildIfParentVorgaenger(string pkMenueEintrag)
        {
            // Returns the first child by Eintrag_Index if there is one; otherwise returns the key
            // parsed as an int, or 0 when it is not a number.
            DataRow[] foundsubmenu = _dtMenuInit.Select("FK_Vorgaenger = " + pkMenueEintrag, "Eintrag_Index asc");
            if (foundsubmenu.Length > 0)
            {
                return foundsubmenu.FieldWithCheck("PK_MenueEintrag", 0);
            }

            int retval = 0;
            int.TryParse(pkMenueEintrag, out retval);
            return retval;
        }

        public void SetDirtyFlags(List<string> dirtyitems)
        {
        }

        /// <summary>
        /// Returns the PK of the first row whose ItemName equals itemName under ordinal,
        /// case-sensitive comparison, or 0 when no row matches.
        /// </summary>
        public int GetPkFromItemname(string itemName)
        {
            var foundRow = _dtMenuInit.AsEnumerable()
                .FirstOrDefault(r => string.Equals(r.FieldI("ItemName", (string)null), itemName));
            return foundRow == null ? 0 : foundRow.FieldI("PK_MenueEintrag", 0);
        }
    }
}
