/*
 * Keeps a single-level step menu keyed by ItemName and marks the active step. GetMenuTable builds
 * a matching source table; the constructor adds Active and Visible columns directly to the table
 * it receives and calls SetupMenu if that table has rows. SetupMenu rebuilds _dtMenuSetUp from all
 * rows, so MenuClickAllowed accepts any known ItemName.
 */
using System.Collections.Generic;
using System.Data;
using WebApp.WebPageFramework;
using Midetec.Core.Data;

namespace WebApp.KnockoutControls.SideBarMenu
{
    public class SideBarMenuWizard  
    {
        #region Fields
        private readonly DataTable _dtMenuInit;
        private string _activeMenuEntry;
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

        
        public string ActiveMenuEntry
        {
            get { return _activeMenuEntry; }
        }


        #endregion


        #region Constructors


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dtmenu">datasource for creation, all rows are taken</param>
        /// <param name="dtName">tablename</param>
        /// <param name="pkMenueEintrag">ItemName to load initially, leave "" to load first entry</param>
        public SideBarMenuWizard(DataTable dtmenu, string dtName, string pkMenueEintrag = "")
        {
            // The caller's table is used, not copied, so the added columns and the Active flags
            // appear in it as well.
            _dtMenuInit = dtmenu;
            
            //add additional columns
            _dtMenuInit.AddColumn("Active", typeof(bool));
            _dtMenuInit.AddColumn("Visible", typeof(bool));

            _dtName = dtName;

            // With no rows, SetupMenu is skipped and DtMenuSetUp stays null, so MenuClickAllowed
            // must not be called.
            if (dtmenu.Rows.Count > 0)
                SetupMenu(pkMenueEintrag);
        }

        public static DataTable GetMenuTable(List<KeyValuePair<string, string>> itemNameAndBezeichnung)
        {
            var dt = new DataTable("dtwizard");
            dt.Columns.Add("ItemName", typeof(string));
            dt.Columns.Add("Bezeichnung", typeof(string));
            // Reihung counts up from 1 in list order; for example [("a","A"),("b","B")] gives a =
            // 1 and b = 2.
            var rh = dt.Columns.Add("Reihung", typeof(int));
            rh.AutoIncrement = true;
            rh.AutoIncrementSeed = 1;

            foreach (var itemString in itemNameAndBezeichnung)
            {

                var newRow = dt.NewRow();
                newRow["ItemName"] = itemString.Key;
                newRow["Bezeichnung"] = itemString.Value;
                dt.Rows.Add(newRow);
            }
            // ItemName becomes the primary key; it is set after the rows are added, so two entries
            // sharing a key make this assignment throw.
            dt.PrimaryKey = new[] { dt.Columns[0] };
            dt.AcceptChanges();

            return dt;
        }

        #endregion


        private void SetMenuEntry(string pkMenueEintrag)
        {
            // An empty name selects the ItemName read from the rows in Reihung order; a given name
            // is not checked, so an unknown name leaves every row inactive.
            if (string.IsNullOrEmpty(pkMenueEintrag))
                pkMenueEintrag = _dtMenuInit.Select("", "Reihung").FieldWithCheck<string>("ItemName");

            _activeMenuEntry = pkMenueEintrag;
        }

        public DataTable SetupMenu(string menueEintrag = "")
        {
            SetMenuEntry(menueEintrag);

            var rows = _dtMenuInit.Select("", "Reihung");

            foreach (var row in rows)
            {
                row.SetFieldI("Active", false, false);
                var itemname = row.FieldI<string>("ItemName");
                if (itemname == _activeMenuEntry)
                {
                    row.SetFieldI("Active", true, false);
                }
            }


            _dtMenuSetUp = rows.CopyToDataTable();
            _dtMenuSetUp.TableName = _dtName;
            _dtMenuSetUp.DefaultView.Sort = "Reihung";
            _dtMenuSetUp.AcceptChanges();
            return _dtMenuSetUp;
        }

        public bool MenuClickAllowed(string pkMenueEintrag)
        {
            // True for any ItemName present, since _dtMenuSetUp holds every row.
            return _dtMenuSetUp.Select("ItemName = '" + pkMenueEintrag + "'").Length != 0;
        }

    }
}
