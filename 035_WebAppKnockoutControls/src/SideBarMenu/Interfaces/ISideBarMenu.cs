using System.Collections.Generic;
using System.Data;
using WebApp.WebPageFramework;

namespace WebApp.KnockoutControls.SideBarMenu.Interfaces
{
    /// <summary>
    /// Sidebar menu whose keys have type T, for example int or Guid.
    /// </summary>
    public interface ISideBarMenu<T>
    {
        /// <summary>
        /// Datatable containing the structure of the sidebar menu entries.
        /// Lables their pks and level.
        /// </summary>
        DataTable DtMenuSetUp { get; }

        /// <summary>
        /// the active full pagename
        /// </summary>
        string ActiveFullPageName { get; set; }

        /// <summary>
        /// Pk of the active menu group
        /// </summary>
        T ActiveMenuGroup { get; }

        /// <summary>
        /// Pk of the active menu entry
        /// </summary>
        T ActiveMenuEntry { get; }

        /// <summary>
        /// ActivePathLocation
        /// </summary>
        PathLocation ActivePathLocation { get; set; }

        /// <summary>
        /// concateneated itemtype + itemliteralname of the activated menu entry/subentry + its parent items
        /// </summary>
        string ActiveItemName { get; }

        /// <summary>
        /// get item labels, pks and levels from the database
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        DataTable SetupMenu(T pk = default(T));

        /// <summary>
        /// test if an entry is allowed to be clicked on
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        bool MenuClickAllowed(T pk);

        /// <summary>
        /// set dirty flags for changed dropdown items
        /// as the type of its pk is not known (could be int or Guid), a list of pk strings is passed
        /// </summary>
        /// <param name="dirtyitems"></param>
        void SetDirtyFlags(List<string> dirtyitems);

        /// <summary>
        /// Resolves a menu item name to its key; the inverse of the names in ActiveItemName.
        /// </summary>
        T GetPkFromItemname(string itemName);
    }
}
