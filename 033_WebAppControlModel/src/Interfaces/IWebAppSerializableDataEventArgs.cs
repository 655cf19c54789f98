/*
 * Lets serialization callers read or set the requested SerializableDataMode.
 */
using IBusinessLayerBase;
using WebApp.ControlModel.EventArgs;

namespace WebApp.ControlModel.Interfaces
{
    public interface IWebAppSerializableDataEventArgs
    {
        SerializableDataMode RequestMode { get; set; }
    }
}
