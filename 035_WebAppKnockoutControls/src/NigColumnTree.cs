/*
 * Configures a tree column that cannot be moved. SetTemplate takes the key, level and node-type
 * column names and the grid ID, installs the row template and adds the treeCol class.
 */
using System;
using System.Runtime.Serialization;
using System.Web.UI;

namespace WebApp.KnockoutControls {
  [Serializable, DataContract, ParseChildren(true), PersistChildren(false)]
#pragma warning disable 618
  public class NigColumnTree : NigColumn {
    public NigColumnTree() {
      Type = TypeEnum.Default;
      ColumnMoving = false;
    }

    public void SetTemplate(string keyColName, string ebeneColName, string nodeTypeColname, string gridID) {
      // Doubled braces escape format braces, so ${{{0}}} becomes ${Name} and {{{{if}}}} becomes
      // {{if}}. Rows whose value is "null" or empty show &nbsp;.
      Template = string.Format(
        " {{{{if ${{{0}}} != \"null\" && ${{{0}}} != \"\" }}}} <div class=\"treeEb${{{2}}} treeNode${{{3}}}exp\" data-nodeType=\"${{{3}}}\" data-ebene=\"${{{2}}}\" data-expanded=\"exp\"  onclick=\"Nig.treeClick('{4}', '${{{1}}}', event);\" >${{{0}}} </div> {{{{else}}}} <div class=\"treeEb${{{2}}} treeNode${{{3}}}exp\" data-nodeType=\"${{{3}}}\" data-ebene=\"${{{2}}}\" data-expanded=\"exp\"  onclick=\"Nig.treeClick('{4}', '${{{1}}}', event);\" >&nbsp;</div> {{{{/if}}}}",
        ColumnName, keyColName, ebeneColName, nodeTypeColname, gridID);
      // This appends, so each call to SetTemplate adds the class again.
      CssClass += " treeCol ";
    }
  }
}
