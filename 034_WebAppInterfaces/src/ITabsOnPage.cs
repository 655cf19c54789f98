/*
 * Tab state for one control on a page: its ID, the active tab and the list of loaded tabs.
 */
using System.Collections.Generic;

namespace WebApp.Interfaces
{
    public interface ITabsOnPage
    {
        string ControlID { get; set; }
        string ActiveTab { get; set; }
        List<string> LoadedTabs { get; set; }
    }
}
