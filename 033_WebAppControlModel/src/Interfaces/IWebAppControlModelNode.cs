using System;
using IBusinessLayerBase;
using ValnoVio.eCInterfaces.Validation;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Web.UI;

namespace WebApp.ControlModel.Interfaces
{
    /// <summary>
    /// Model node that is also a list of its child nodes. ParentModelNode links upward, and isRoot
    /// marks the top.
    /// </summary>
    public interface IWebAppControlModelNode
      : IList<IWebAppControlModelNode>, INotifyPropertyChanged, IDisposable
    {
        bool isRoot { get; }
        bool isDisposed { get; }
        bool Initialized { get; }
        IWebAppControlModelNode ParentModelNode { get; set; }

        #region attributes and fields
        TrackDirtyEnum TrackDirty { get; set; }
        bool IsTrackDirty();
        string GetLocAttribute();

        string DataObjekt { get; set; }
        string DataAttribute { get; set; }

        string LocObjekt { get; set; }
        string LocObjektModus { get; set; }

        string LocAttribute { get; set; }
        string FallBackLocAttribute { get; set; }
        string Key { get; }
        string CompositeKey { get; }

        IWebAppControlModelView WebControl { get; set; }

        bool LocSecDone { get; }
        bool LocSecFound { get; }
        string LocSecDoneObjekt { get; }
        string LocSecDoneAttribute { get; }
        bool LocVisible { get; }
        bool LocEnabled { get; }

        /// <summary>
        /// Gibt an ob dieser Typ Controls sich selbst auf IWebAppDataBindable bindet
        /// </summary>
        bool IDoMyOwnBinding { get; }
        #endregion

        #region control attributes
        /// <summary>
        /// Gibt an ob Ajax-PostBack erfolgen soll sobald ein Wert geändert wird
        /// </summary>
        AutoPostBackValue AutoRequestAfterValueChanged { get; set; }
        /// <summary>
        /// Gets or sets a value that indicates whether an automatic postback refresh should be delayed
        /// </summary>
        bool AutoRequestDelayed { get; set; }
        #endregion

        #region public member methods
        /// <summary>
        /// Reads posted values from daten into the model and returns validation results.
        /// </summary>
        IValidationResults PostBackData(DataSet daten);
        void LocSecBind(ILocObjectStore locObjects, string objectName, string modus);
        void DataBind(DataSet dsDaten, DataSet dsMetdaDaten);
        #endregion

        #region model member attributes
        string Text { get; set; }
        string HelpText { get; set; }
        string ToolTip { get; set; }
        object Value { get; set; }
        #endregion

        #region Model-View compoise check in startup
        /// <summary>
        /// Method to prform a check of composed model-view
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="parentNode"></param>
        /// <returns>List of messages with severity or null if all is ok</returns>
        IEnumerable<IWebAppControlModelNode> CheckModelViewComposition(Control parent,
          IWebAppControlModelNode parentNode);
        #endregion

        #region Ajax-Post
        /// <summary>
        /// Method to create serializable object with model data
        /// </summary>
        /// <returns>new wrapper object to carry model data</returns>
        IWebAppSerializableData CollectSerializableData(IWebAppSerializableDataEventArgs eventArgs);

        /// <summary>
        /// Method to extract serializable object and set specific model values
        /// </summary>
        /// <param name="data">wrapper object</param>
        /// <returns>validation results</returns>
        IValidationResults SpreadSerializableData(IWebAppSerializableData data);

        /// <summary>
        /// Reset value property to value is set in default constructor
        /// </summary>
        void ResetToDefaultValue();
        #endregion

    }
}
