/*
 * Copies the running test host into a temporary folder as App.exe with its own config file. It
 * then runs protect, read and unprotect each in a fresh AppDomain whose ConfigurationFile is that
 * config, because the provider works on the config of the program it runs in. A value comes back
 * from the child domain through its "Server" data slot. The folder is deleted in the finally block
 * even when an assertion fails.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using ValnoVio.CypherLib;
using Xunit;

namespace Tests.CypherLibTests
{
    public class ConfigurationProtectionProviderTests
    {
        /// <summary>
        /// Registers the provider as the default protected-data provider, by type name in the
        /// CypherLib assembly. It is written into the config before any domain reads it.
        /// </summary>
        private const string Provider =
            "<configProtectedData defaultProvider=\"ConfigurationProtectionProvider\"><providers>" +
            "<add name=\"ConfigurationProtectionProvider\" type=\"ValnoVio.CypherLib.ConfigurationProtectionProvider, CypherLib\" />" +
            "</providers></configProtectedData>";

        // App.exe protects, reads and unprotects its own config in an AppDomain that runs on it.
        // The config lists the provider up front: Mono takes providers from the running config only.
        [Fact]
        public void ProtectAndUnprotectAProgramsConfigFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cypher-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string exe = Path.Combine(dir, "App.exe");
                // The config is named after this copied executable, as exe + ".config".
                File.Copy(Process.GetCurrentProcess().MainModule.FileName, exe);
                string configFile = exe + ".config";
                File.WriteAllText(configFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration>" + Provider +
                    "<appSettings><add key=\"Server\" value=\"127.0.0.1\" /></appSettings>" +
                    "<connectionStrings><add name=\"eCert\" connectionString=\"Data Source=127.0.0.1;Password=geheim\" /></connectionStrings>" +
                    "</configuration>");

                RunInProgram(configFile, ProtectOwnConfig);
                string protectedText = File.ReadAllText(configFile);
                Assert.DoesNotContain("geheim", protectedText);
                Assert.Contains("EncryptedData", protectedText);
                // After protection, a new domain still reads the plain appSettings value through
                // ConfigurationManager.
                Assert.Equal("127.0.0.1", RunInProgram(configFile, ReadServer));

                RunInProgram(configFile, UnprotectOwnConfig);
                Assert.Contains("Password=geheim", File.ReadAllText(configFile));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        private static string RunInProgram(string configFile, CrossAppDomainDelegate action)
        {
            // ApplicationBase points at the test's directory so the child domain can load the test
            // and CypherLib assemblies.
            AppDomain program = AppDomain.CreateDomain("App", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = configFile
            });
            try
            {
                program.DoCallBack(action);
                // Only ReadServer fills the "Server" slot. After protect and unprotect this
                // returns null, which the callers ignore.
                return (string)program.GetData("Server");
            }
            finally
            {
                AppDomain.Unload(program);
            }
        }

        private static void ProtectOwnConfig()
        {
            ConfigurationProtectionProvider.ProtectConfig();
        }

        private static void UnprotectOwnConfig()
        {
            ConfigurationProtectionProvider.UnprotectConfig();
        }

        private static void ReadServer()
        {
            // Runs inside the child domain, so SetData writes to that domain, and RunInProgram
            // reads it back with GetData.
            AppDomain.CurrentDomain.SetData("Server", ConfigurationManager.AppSettings["Server"]);
        }
    }
}
