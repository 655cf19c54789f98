using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Ecert.Onsite.Core.Configuration;
using Ecert.Onsite.Core.Modules;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;

namespace Ecert.Onsite
{
    /// <summary>
    /// Start of the Onsite desktop program: the HostForm shell with the modules beside the exe.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The app.config section that lists the application profiles.
        /// </summary>
        public const string ProfilesSectionName = "ApplicationProfiles";

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The first profile of the section is the one the program works with.
            ApplicationProfilesSection section = (ApplicationProfilesSection)ConfigurationManager.GetSection(ProfilesSectionName);
            ApplicationProfileElement profile = section.Profiles[0];

            IModule[] modules;
            HostForm host = Start(profile, new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory), out modules);
            Application.Run(host);

            foreach (IModule module in modules)
            {
                module.Dispose();
            }
        }

        /// <summary>
        /// Builds the shell for the profile: the host is registered as IRuntimeService first, since
        /// every service constructor reads its profile data directory; then the core modules attach
        /// (Base registers the services), the host initialises its services and localization, and
        /// the other modules attach, as they use those services. The core modules are told once
        /// the window is shown.
        /// </summary>
        public static HostForm Start(ApplicationProfileElement profile, DirectoryInfo moduleDirectory, out IModule[] modules)
        {
            HostForm host = new HostForm();
            host.InitializeProfile(profile);
            ServiceManager.Current.AddService<IRuntimeService>(host);

            modules = new ModuleLoader().LoadModules(moduleDirectory);
            ICoreModule[] coreModules = modules.OfType<ICoreModule>().ToArray();
            foreach (ICoreModule module in coreModules)
            {
                module.Attach(host);
            }

            host.InitializeServices();
            host.InitializeLocalization();

            foreach (IModule module in modules.Where(m => !(m is ICoreModule)))
            {
                module.Attach(host);
            }

            host.Shown += delegate
            {
                foreach (ICoreModule module in coreModules)
                {
                    module.OnStartupReady();
                }
            };
            return host;
        }
    }
}
