/*
 * Loads each non-empty file. If any Connection element equals the current database name, the file
 * is re-read with ExceptionLog.FromFile and passed to the DBExceptionLogWriter registered with
 * ExceptionLogger. A failure on one file skips its deletion and moves on to the next; the outer
 * catch silences everything else.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Midetec.Core;
using IDataAccessLayerBase;

namespace Midetec.eCLib.Allgemein.Exceptions
{
	/// <summary>
	/// Schreibt noch nicht gespeicherte Exception-Logs der aktuellen Verbindung in die Datenbank.
	/// </summary>
	public static class SafeExceptionWriter
	{
		public static void SavePendingExceptions(FileInfo[] files)
		{
			try
			{
				foreach (FileInfo file in files)
				{
					try
					{
						string connectionName = DBConnectionInfo.DataBaseName;
						DBExceptionLogWriter dbWriter = (DBExceptionLogWriter)ExceptionLogger.Instance.LogWriter
							.Where(lw => lw.GetType() == typeof(DBExceptionLogWriter))
							.FirstOrDefault();

						if (file.Length > 0)
						{
							XDocument logDocument = XDocument.Load(file.FullName);
							XElement connection = logDocument.Descendants("Connection")
								.Where(c => c.Value == connectionName)
								.FirstOrDefault();

							if (connection != null)
								dbWriter.Write(ExceptionLog.FromFile(file.FullName));
						}

						// Empty files and logs of other databases are deleted here too, without
						// being written.
						file.Delete();
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}
	}
}
