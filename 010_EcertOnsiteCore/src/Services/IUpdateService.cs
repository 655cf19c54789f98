/*
 * Disposable service with a check interval that signals when an application update is available.
 */
using System;

namespace Ecert.Onsite.Core.Services
{
    public interface IUpdateService : IDisposable
    {
        event EventHandler ApplicationUpdateAvailable;

        TimeSpan CheckInterval { get; set; }
    }
}
