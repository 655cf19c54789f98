using Ecert.Onsite.Core.Data;

namespace Ecert.Onsite.Core.Host
{
    /// <summary>
    /// Three separate initialisation calls. This interface itself imposes no order among them.
    /// </summary>
    public interface IModuleHost
    {
        /// <summary>
        /// Initialisiert das aktive Anwendungsprofil
        /// </summary>
        /// <param name="profile"></param>
        void InitializeProfile(Ecert.Onsite.Core.Configuration.ApplicationProfileElement profile);

        /// <summary>
        /// Initialisiert die Anwendungsdienste
        /// </summary>
        void InitializeServices();

        /// <summary>
        /// Initialisiert die Lokalisierung
        /// </summary>
        void InitializeLocalization();
    }
}
