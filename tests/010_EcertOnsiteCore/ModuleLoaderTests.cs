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
        // The test modules carry names of their own: the real module assemblies may already be
        // loaded in this test process, and a file of the same assembly name would resolve to them.
        public void ModulesLoadInNameOrderBeforeCustomizationsAndOtherFilesAreSkipped()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            try
            {
                CompileModule(Path.Combine(dir.FullName, "Test.Customizations.Zeta.dll"), "Zeta");
                CompileModule(Path.Combine(dir.FullName, "Test.Onsite.Modules.Reporting.dll"), "Reporting");
                CompileModule(Path.Combine(dir.FullName, "Test.Onsite.Modules.Base.dll"), "Base");
                CompileModule(Path.Combine(dir.FullName, "Test.Onsite.Tools.dll"), "NotAModuleFile");
                File.WriteAllText(Path.Combine(dir.FullName, "Broken.Modules.X.dll"), "not an assembly");

                IModule[] modules = new ModuleLoader().LoadModules(dir);

                Assert.Equal(new[] { "Base", "Reporting", "Zeta" }, modules.Select(m => m.Name).ToArray());
            }
            finally
            {
                dir.Delete(true);
            }
        }
    }
}
