/*
 * A disposable module with an extra OnStartupReady callback.
 */
using System;

namespace Ecert.Onsite.Core.Modules
{
    public interface ICoreModule : IModule, IDisposable
    {
        void OnStartupReady();
    }
}
