/*
 * Holds a control's client ID, its active tab and the names of tabs already loaded, starting with
 * an empty list.
 */
using System.Collections.Generic;

namespace WebApp.WebPageFramework {
  public class TabsOnPage : Interfaces.ITabsOnPage {
    public TabsOnPage(string clientID) {
      ControlID = clientID;
      LoadedTabs = new List<string>();
    }

    public string ControlID { get; set; }

    public string ActiveTab { get; set; }

    public List<string> LoadedTabs { get; set; }
  }
}
