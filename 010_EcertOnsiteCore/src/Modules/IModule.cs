using System;

using Ecert.Onsite.Core.Host;

namespace Ecert.Onsite.Core.Modules
{
    /// <summary>
    /// Definiert ein Modul für die Host Anwendung. Module müssen also bestimmte 
    /// Hooks suppoorten aus denen der Core die Anwendungs-Logik zusammen fügt.
    /// </summary>
    public interface IModule : IDisposable
    {
        /// <summary>
        /// Tritt beim Anfügen an den Host ein.
        /// </summary>
        /// <param name="host"></param>
        void Attach(IModuleHost host);

        /// <summary>
        /// Only a getter, so no caller can rename a module through this interface.
        /// </summary>
        string Name
        {
            get;
        }
    }
}
