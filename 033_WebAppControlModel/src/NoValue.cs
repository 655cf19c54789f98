/*
 * A control model for text shown without an input control. Postback, localization and security
 * binding, and data binding are all overridden with empty bodies, so the data set is never read or
 * written.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using IBusinessLayerBase;
using Newtonsoft.Json;

namespace WebApp.ControlModel
{
    /// <summary>
    /// Kontrollklasse zum Anzeigen von Text ohne Steuerelement
    /// </summary>
    public class NoValue : ControlModelBase
    {
          protected override void doProcessPostback(DataSet daten)
        { }

        protected override void doLocSecBind(ILocObject locObj, ILocObjectStore locObjects, string objectName, string modus)
        { }

        protected override void doDataBind(DataSet dsDaten, DataSet dsMetaDaten)
        { }
    }
}
