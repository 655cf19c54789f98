using System.Collections.Generic;
using System.Web.UI;
using System.Data;
using ValnoVio.eCInterfaces.Validation;
using IBusinessLayerBase;

namespace WebApp.ControlModel.Interfaces
{
    /// <summary>
    /// View side of a model node. ClientID is the id sent to the client in KoSerializableInfo.
    /// </summary>
    public interface IWebAppControlModelView
    {
        ControlViewType ViewType { get; }
        IWebAppControlModelNode Model { get; }
        string ClientID { get; }
        string ID { get; set; }
        bool Visible { get; }
        /// <summary>
        /// Visible for internal client-side logik to hide control in <see cref="ReadOnly" />=true
        /// </summary>
        bool ControlVisible { get; }
        bool Enabled { get; set; }
        bool ReadOnly { get; set; }
        bool IgnoreSetReadOnly { get; set; }
        /// <summary>
        /// Its getValidatorDictionary yields null for a disabled or read-only view unless forced.
        /// </summary>
        IControlModelValidator Validator { get; }
        IValidationResults ValidationResults { get; set; }
        bool hasPostData { get; }
        IWebAppSerializableData PostData { get; set; }
        /// <summary>
        /// Prädikator ob Control im Client veränderbar und Daten an Server senden soll
        /// </summary>
        bool AllowUIsetEditable { get; }
        bool AllowUIsetEnabled { get; }
        /// <summary>
        /// Prädikator ob Control im Client immer sichtbar sein soll
        /// </summary>
        bool AllowUIsetVisible { get; set; }
        /// <summary>
        /// Delay on a client for change events
        /// </summary>
        int ChangeDelay  { get; set; }
        IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs);
        IValidationResults ReadPostData(DataSet daten);
        void ViewDataBind(DataSet daten, DataSet dsMetaDaten);
        IEnumerable<Control> GetControls();
        string GetLabelText();
    }
}
