/*
 * Finds module assemblies in a directory, loads them, and creates an instance of each exported
 * concrete IModule type. Module files are loaded before customization files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Midetec.Core.Diagnostics;

namespace Ecert.Onsite.Core.Modules
{
	public class ModuleLoader
	{
		private static ILog m_logger = LogManager.GetLogger(typeof(ModuleLoader));

		public IModule[] LoadModules(DirectoryInfo directory)
		{
			List<IModule> loadedModules = new List<IModule>();

			// A file whose name matches both patterns is loaded in both passes.
			LoadModules(loadedModules, directory, "*.Modules.*.dll");
			LoadModules(loadedModules, directory, "*.Customizations.*.dll");

			return loadedModules.ToArray();
		}


		private void LoadModules(List<IModule> loadedModules, DirectoryInfo directory, string searchPattern)
		{
			// LoadDir

			// Name order, as Windows lists them; Mono on Linux gives directory order, and Base must
			// attach before the modules that use its services.
			foreach (FileInfo file in directory.GetFiles(searchPattern).OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase))
			{
				try
				{
					Assembly asssembly = Assembly.LoadFrom(file.FullName);
					Type[] types = asssembly.GetExportedTypes();
					foreach (Type t in types)
					{
						// Interfaces and abstract classes can't be created, so only concrete
						// implementations are kept.
						if (typeof(IModule).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
						{
							try
							{
								// The type needs a public parameterless constructor. A failure
								// here also skips the file's remaining types, while instances
								// already created stay loaded.
								IModule module = (IModule)t.Assembly.CreateInstance(t.FullName);
								loadedModules.Add(module);
								m_logger.Info("Module " + module.Name + " loaded...");
							}
							catch (Exception ex)
							{
								m_logger.Error("Error creating instance of module " + file.Name, ex);
								break;
							}
						}
					}
				}
				catch (Exception ex)
				{
					m_logger.Error("Error loading modulefile " + file.Name, ex);
				}
			}
		}
	}
}
