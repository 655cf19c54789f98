/*
 * Declares shared contracts: a disposable visualizer attached to a sequence of data access
 * objects, a service that can be started, stopped, paused and continued and reports Running, and
 * fixed object-type codes.
 */
using System;
using System.Collections.Generic;

namespace Midetec.eCLib.Allgemein
{
    public interface IDataUpdateVisualizer : IDisposable
    {
        void Attach(IEnumerable<IDataAccessLayerBase.IDataAccessObject> values);
    }

    public interface IHostableService
    {
        void Stop();
        void Pause();
        void Continue();
        void Start(string[] arguments);
        bool Running { get; }
    }

    public enum ObjektTyp
    {
        Posteingang = 3066756,
        Postausgang = 3066757,
        Telefonnotiz = 3066758,
        Postsammelausgang = 3066815
    }
}
