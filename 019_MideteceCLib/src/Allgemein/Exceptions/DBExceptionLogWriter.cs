/*
 * Stores an exception log through the up_Trace procedure. It sends the first exception's message
 * and stack trace, the full log text, and the current user and language. It then copies each
 * column of the first returned row back onto the log root as an attribute.
 */
using System;
using System.Xml.Linq;
using Midetec.Core;
using System.Data;
using IDataAccessLayerBase;
using BusinessLayerBase;
using System.Timers;

namespace Midetec.eCLib.Allgemein.Exceptions
{
	public class DBExceptionLogWriter : IExceptionLogWriter
	{
		private AllgemeinesLib m_objAllgemein = null;
		public void Write(ExceptionLog log)
		{
			if (m_objAllgemein == null)
				m_objAllgemein = new AllgemeinesLib();
			
			XElement exception = log.GetException(0); //nur die erste Exception logen
			string description = exception.Element("Message").Value;

			object stacktrace = null;
			if (exception.Element("StackTrace") != null)
				stacktrace = exception.Element("StackTrace").Value;

			string exceptionType = exception.Element("Type").Value;
			object pk_Person = null;
			object sprache = DBNull.Value;
			
			// Without a ticket, the user goes in as null and the language as DBNull; a ticket
			// without a user sends a fixed id string and the ticket language.
			if (BusinessBaseObject.Ticket != null)
			{
				if (BusinessBaseObject.Ticket.User != null)
				{
					pk_Person = BusinessBaseObject.Ticket.User.PK_Person;
					sprache = BusinessBaseObject.Ticket.User.Sprache;
				}
				else
				{
					pk_Person = "00000000-0000-0000-0000-000000000000";
					sprache = BusinessBaseObject.Ticket.TicketLanguage;
				}
			}

			// Locks on the instance, so concurrent writes through one shared writer run one at a
			// time.
			lock(this)
			{
				DataTable dtTrace = m_objAllgemein.ExecuteProcedur("up_Trace", new[] {
					new ProzedurParameter("@r_dtTraceDateTime", DateTime.Now),
					new ProzedurParameter("@r_vcTraceCategory", "Exception"),
					new ProzedurParameter("@r_vcTraceDescription", description),
					new ProzedurParameter("@r_vcStackTrace", stacktrace ?? DBNull.Value),
					new ProzedurParameter("@r_vcDetailedErrorDescription", log.ToString()),
					new ProzedurParameter("@Benutzer", pk_Person),
					new ProzedurParameter("@Sprache", sprache ) });

				// Only the first row is read; an empty result leaves the log untouched.
				if (dtTrace.Rows.Count > 0)
				{
					foreach (DataColumn dc in dtTrace.Columns)
						log.Root.Add(new XAttribute(dc.ColumnName, dtTrace.Rows[0][dc].ToString()));
				}
			}
		}
	}
}
