/*
 * Carries which SerializableDataMode a serialization request wants through event handlers; a new
 * instance starts in Render until RequestMode is set.
 */
using System;
using WebApp.ControlModel.Interfaces;
using IBusinessLayerBase;

namespace WebApp.ControlModel.EventArgs
{
    public class SerializableDataEventArgs : System.EventArgs, IWebAppSerializableDataEventArgs
    {
        public SerializableDataEventArgs()
        {
            this.RequestMode = SerializableDataMode.Render;
        }

        public SerializableDataMode RequestMode { get; set; }
    }
}
