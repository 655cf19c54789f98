using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace DocumentDienst.Host
{
	/// <summary>
	/// Startet den Dokumentenserver: TCP-Kanal auf 127.0.0.1 am Port FileServerPort, client-aktivierter Typ
	/// DocumentDienst.DocumentServer unter dem Namen FileServiceName. Läuft, bis die Standardeingabe endet
	/// (Ctrl+D), Ctrl+C oder ein kill kommt.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			foreach (string key in new[] { "Path", "ReleasePath", "TestPath" })
			{
				if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings[key]))
				{
					Directory.CreateDirectory(ConfigurationManager.AppSettings[key]);
				}
			}

			Hashtable properties = new Hashtable();
			properties["port"] = Int32.Parse(ConfigurationManager.AppSettings["FileServerPort"]);
			properties["bindTo"] = "127.0.0.1";
			ChannelServices.RegisterChannel(new TcpServerChannel(properties, new BinaryServerFormatterSinkProvider()), false);

			RemotingConfiguration.ApplicationName = ConfigurationManager.AppSettings["FileServiceName"];
			RemotingConfiguration.RegisterActivatedServiceType(typeof(DocumentServer));

			Console.WriteLine("DocumentServer: tcp://127.0.0.1:{0}/{1}", properties["port"], RemotingConfiguration.ApplicationName);
			Console.In.ReadToEnd();
		}
	}
}
