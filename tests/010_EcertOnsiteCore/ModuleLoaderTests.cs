/*
 * Compiles tiny IModule assemblies into a fresh temp folder under different file names and checks
 * what ModuleLoader.LoadModules returns. Files named with Modules load in name order (Alpha before
 * Beta) and ahead of the Customizations file (Zeta). A compiled assembly without Modules in its
 * name is left out, and a .dll that is not an assembly is skipped without failing the load.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Ecert.Onsite.Core.Modules;
using Microsoft.CSharp;
using Xunit;

namespace Tests.EcertOnsiteCore
{
    public class ModuleLoaderTests
    {
        /// <summary>
        /// Compiles a small assembly holding one module that reports the given name.
        /// </summary>
        private static void CompileModule(string path, string name)
        {
            string source = "public class M : Ecert.Onsite.Core.Modules.IModule {" +
                            " public void Attach(Ecert.Onsite.Core.Host.IModuleHost host) {}" +
                            " public string Name { get { return \"" + name + "\"; } }" +
                            " public void Dispose() {} }";
            var options = new CompilerParameters(new[] { typeof(IModule).Assembly.Location }, path);
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(options, source);
            Assert.Empty(results.Errors);
        }

        [Fact]
        public void ModulesLoadInNameOrderBeforeCustomizationsAndOtherFilesAreSkipped()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            try
            {
                CompileModule(Path.Combine(dir.FullName, "Ecert.Customizations.Zeta.dll"), "Zeta");
                // Names of no real module: Mono keeps a loaded assembly by name for later loads of the
                // real module (Reporting, Base) in this process.
                CompileModule(Path.Combine(dir.FullName, "Ecert.Onsite.Modules.Beta.dll"), "Beta");
                CompileModule(Path.Combine(dir.FullName, "Ecert.Onsite.Modules.Alpha.dll"), "Alpha");
                CompileModule(Path.Combine(dir.FullName, "Ecert.Onsite.Tools.dll"), "NotAModuleFile");
                // A file named like a module that cannot be loaded as an assembly must be skipped,
                // not thrown on.
                File.WriteAllText(Path.Combine(dir.FullName, "Broken.Modules.X.dll"), "not an assembly");

                IModule[] modules = new ModuleLoader().LoadModules(dir);

                Assert.Equal(new[] { "Alpha", "Beta", "Zeta" }, modules.Select(m => m.Name).ToArray());
            }
            finally
            {
                // A recursive delete, since the folder still holds the compiled files.
                dir.Delete(true);
            }
        }
    }
}
