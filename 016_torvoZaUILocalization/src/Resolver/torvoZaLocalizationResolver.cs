/*
 * Derives names from item names that carry a three-character prefix: the text between the prefix
 * and the first underscore is the object name, and the text after the underscore is the
 * localization name. For "frmOrders_Grid" this gives object "Orders" and name "Grid"; for
 * "txtCity" the object is "City" and the name falls back to the property's alias.
 */
using System;
using System.Collections.Generic;

namespace torvoZa.UI.Localization.Resolver {
  public class torvoZaLocalizationResolver : ILocalizationDataResolver {
    #region ILocalizationDataResolver Members

    public string[] GetLocalizationObjects(LocalizationTree tree) {
      List<String> objectNames = new List<string>();
      GetLocalizationObjects(objectNames, tree);
      return objectNames.ToArray();
    }

    /// <summary>
    /// Walks the whole item tree depth first, collecting each distinct non-empty object name;
    /// non-localizable items are skipped, but their children are still visited.
    /// </summary>
    private void GetLocalizationObjects(List<String> objectNames, LocalizationTreeItem item) {
      if(item.IsLocalizable) {
        string objectname = item.Name;
        string name = "";

        if(objectname.Contains("_")) {
          // Left empty when the underscore sits before index 3.
          if(objectname.IndexOf("_") >= 3)
            name = objectname.Substring(3, objectname.IndexOf("_") - 3);
        } else if(objectname.Length > 3) {
          name = objectname.Substring(3);
        }

        if(name != "" && !objectNames.Contains(name))
          objectNames.Add(name);
      }

      foreach(LocalizationTreeItem i in item.Items) {
        GetLocalizationObjects(objectNames, i);
      }
    }

    public string GetLocalizationObject(LocalizableProperty property) {
      string objectname = property.Item.Name;
      // Stays null, where the list builder uses an empty string, for short names or an underscore
      // before index 3.
      string name = null;
      if(objectname.Contains("_")) {
        if(objectname.IndexOf("_") >= 3)
          name = objectname.Substring(3, objectname.IndexOf("_") - 3);
      } else if(objectname.Length > 3) {
        name = objectname.Substring(3);
      }

      return name;
    }

    public string GetLocalizationName(LocalizableProperty property) {
      string objectname = property.Item.Name;
      string name = property.Alias;
      if(objectname.Contains("_")) {
        name = objectname.Substring(objectname.IndexOf("_") + 1);
      }

      return name;
    }

    #endregion

    #region IDisposable Members

    public void Dispose() {
    }

    #endregion
  }
}
