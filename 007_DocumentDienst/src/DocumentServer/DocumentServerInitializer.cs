using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using DocumentDienst;
using IDataAccessLayerBase;

namespace DocumentServer
{
	/// <summary>
	/// DocumentServerInitializer creating an Proxy of DocumentServer, who is running on a remote server.
	/// </summary>
	public static class DocumentServerInitializer
	{
		#region Konstanten

		private const string TRENNZEICHEN = "_";
		private const string TCP = "tcp://";
		private const char PUNKTSPLITTER = '.';
		private const char BACKSLASCHSPLITTER = '\\';

		#endregion Konstanten

		#region Statics

		private static DocumentDienst.DocumentServer documentServer;
		private static TcpClientChannel tcpClientChannel;
		private static string servicename_;
		private static string server_;
		private static string port_;
		private static DatabaseModeEnum databaseMode_;

		#endregion Statics

		/// <summary>
		/// Erstellt den Proxy des DocumentServers.
		/// </summary>
		public static DocumentDienst.DocumentServer Initialize(string server, string port, string servicename, DatabaseModeEnum databaseMode)
		{
			// Only the first successful call uses its arguments; later calls return the cached
			// proxy whatever server, port or mode they pass.
			if (documentServer == null)
			{
				databaseMode_ = databaseMode;
				DocumentServerInitializer.server_ = server;
				DocumentServerInitializer.port_ = port;
				DocumentServerInitializer.servicename_ = servicename;

				try
				{
					#region Initialize Channel

					try
					{
						RegisterChannel();
					}
					catch (Exception ex)
					{
						string message = ex.Message;
						throw new Exception("Register Channel", ex);
					}

					#endregion Initialize Channel

					InitClientActivatedObjects();
				}
				catch (Exception ex)
				{
					// Any failure is swallowed here, so the method returns null and a later call
					// runs the setup again.
					string message = ex.Message;
				}
			}

			return documentServer;
		}


		/// <summary>
		/// Depends on Initialize having registered the type, because only then does new create a
		/// remote instance.
		/// </summary>
		public static DocumentDienst.DocumentServer ReCreateServerProxy()
		{
			documentServer = new DocumentDienst.DocumentServer(databaseMode_);
			return documentServer;
		}

		#region Methoden

		private static void InitClientActivatedObjects()
		{
			RemotingConfiguration.RegisterActivatedClientType(typeof(DocumentDienst.DocumentServer), string.Format("{0}{1}:{2}/{3}", TCP, server_, port_, servicename_));

			documentServer = new DocumentDienst.DocumentServer(databaseMode_);
		}

		/// <summary>
		/// prüfen ob der ClienType registiert ist.
		/// </summary>
		private static bool isRegistered(Type type)
		{
			// Compares exact types, so a registration for a subclass does not count.
			foreach (ActivatedClientTypeEntry entry in RemotingConfiguration.GetRegisteredActivatedClientTypes())
			{
				if (type == entry.ObjectType)
					return true;
			}
			return false;
		}

		private static void RegisterChannel()
		{
			// Looking the channel up by the name "DocumentUtil" means it is registered only once
			// per application domain, however often this runs.
			if (ChannelServices.GetChannel("DocumentUtil") == null)
			{
				tcpClientChannel = new TcpClientChannel("DocumentUtil", new BinaryClientFormatterSinkProvider());
				ChannelServices.RegisterChannel(tcpClientChannel, false);
			}
		}

		#endregion Methoden
	}
}
