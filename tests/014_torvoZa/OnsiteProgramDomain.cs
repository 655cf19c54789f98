using System;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Runs Ecert.Onsite.exe's Main in an application domain of its own under a test profile (its
    /// own copy of the program's config, no start forms of the modules); install runs in that
    /// domain before Main (a probe hooks the idle window there) and the domain's "answer" comes back.
    /// </summary>
    internal static class OnsiteProgramDomain
    {
        public static string Run(string profileName, string probe, CrossAppDomainDelegate install)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string config = Path.Combine(Path.GetTempPath(), profileName + ".config");
            File.WriteAllText(config, File.ReadAllText(Path.Combine(dir, "Ecert.Onsite.exe.config"))
                .Replace("Name=\"Local\"", "Name=\"" + profileName + "\"")
                .Replace("OnStartup\" value=\"true\"", "OnStartup\" value=\"false\""));
            AppDomain domain = AppDomain.CreateDomain(profileName, null, new AppDomainSetup { ApplicationBase = dir, ConfigurationFile = config });
            try
            {
                domain.SetData("probe", probe);
                domain.DoCallBack(install);
                domain.ExecuteAssembly(Path.Combine(dir, "Ecert.Onsite.exe"));
                return (string)domain.GetData("answer");
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(config);
                var data = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Example Vendor", "Ecert.Onsite", "Profiles." + profileName));
                if (data.Exists)
                    data.Delete(true);
            }
        }
    }
}
