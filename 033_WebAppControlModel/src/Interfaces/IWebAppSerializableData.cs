using System.Collections.Generic;
using System.Linq;

namespace WebApp.ControlModel.Interfaces
{
    /// <summary>
    /// Wrapper interface to carry model-view data for ajax post
    /// </summary>
    public interface IWebAppSerializableData
    {
        /// <summary>
        /// original control information
        /// </summary>
        KoSerializableInfo Info { get; }
        /// <summary>
        /// On child for each sub-dataview-control node
        /// </summary>
        bool isContainer { get; }
        /// <summary>
        /// Children keyed by id, one per sub-control. FindSerializableData looks them up.
        /// </summary>
        Dictionary<string, IWebAppSerializableData> Children { get;  }
        /// <summary>
        /// Flag to indicate content in property &apos;Value&apos; available or not
        /// </summary>
        bool hasValue { get; }
        /// <summary>
        /// Value of control
        /// </summary>
        object getValue();
        /// <summary>
        /// Flag to indicate content in property &apos;ExtendedValue&apos; available or not
        /// </summary>
        bool hasExtendedValue { get; }
        /// <summary>
        /// Extended Value of control
        /// </summary>
        object getExtendedValue();
        /// <summary>
        /// Adds a child entry to Children.
        /// </summary>
        void AddSerializableData(IWebAppSerializableData child);
        /// <summary>
        /// Lookup child by id
        /// </summary>
        IWebAppSerializableData FindSerializableData(string id);
    }
}
