/*
 * Creates a logger by reflection: the enum member's name is appended to "DocumentServer." and that
 * type is instantiated from the executing assembly. Each member must therefore match such a class
 * that has a parameterless constructor and implements IDocumentLogger.
 */
using System;
using System.Reflection;

namespace DocumentServer.Logger
{
	/// <summary>
	/// Zusammenfassung für IDocumentLoggerFactory.
	/// </summary>
	public static class IDocumentLoggerFactory
	{
		#region Const
		private const string NAMESPACE = "DocumentServer";
		#endregion Const

		public static IDocumentLogger CreateInstance(DocumentLoggerType documentLoggerType)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			string type = Enum.GetName(typeof(DocumentLoggerType), documentLoggerType);
			object o = Activator.CreateInstance(assembly.FullName, string.Format("{0}.{1}", NAMESPACE, type)).Unwrap();
			return (IDocumentLogger)o;
		}
	}
}
