using BusinessLayerBase;
using Midetec.Core;
using System;
using System.Xml.Linq;

namespace Midetec.eCLib.Allgemein.Exceptions
{
	/// <summary>
	/// UserDetailProvider schreibt zusätzlichen User-spezifischen Informationen in das Exception-Log.
	/// </summary>
	public class UserDetailProvider : IExceptionDetailProvider
	{
		#region Implementation of IExceptionDetailProvider

		/// <summary>
		/// Gets the detail provider name. Used by startup code to check whether the class is 
		/// listed in a custom configuration section.
		/// </summary>
		public string Name
		{
			get { return "User"; }
		}

		/// <summary>
		/// Schreibt die User-Detail Informationen in den übergebenen XML-Knoten.
		/// </summary>
		/// <param name="element">XML-Root-Knoten.</param>
		/// <param name="exception">The exception.</param>
		public void Write(XElement element, Exception exception)
		{
			// Without a ticket nothing is written; user fields and the connection name are added
			// only when the ticket also has a user.
			if (BusinessBaseObject.Ticket != null)
			{
				XElement ticketElement = new XElement("Ticket");
				ticketElement.Add(new XElement("TicketID", BusinessBaseObject.Ticket.TicketID));
				ticketElement.Add(new XElement("IP", BusinessBaseObject.Ticket.IP));
				element.Add(ticketElement);

				if (BusinessBaseObject.Ticket.User != null)
				{
					element.Add(new XElement("FullName", BusinessBaseObject.Ticket.User.FullName));
					element.Add(new XElement("AktuelleKonzertSaison", BusinessBaseObject.Ticket.User.AktuelleKonzertSaison));
					element.Add(new XElement("FK_Client", BusinessBaseObject.Ticket.User.FK_Client));
					element.Add(new XElement("IsSystemAdmin", BusinessBaseObject.Ticket.User.IsSystemAdmin));
					element.Add(new XElement("Sprache", BusinessBaseObject.Ticket.User.Sprache));
					// SafeExceptionWriter matches this Connection element against the current
					// database name to decide which pending log files belong to this connection.
					element.Add(new XElement("Connection", IDataAccessLayerBase.DBConnectionInfo.DataBaseName));
				}
			}
		}

		#endregion
	}
}
