/*
 * doJob writes a start entry to the log with the user, language and category, then returns true
 * with an empty message.
 */
using Midetec.eCLib.Allgemein.Logging;
using System;
using Midetec.Core.Diagnostics;
using System.Data;
using Midetec.ActiveDirectoryAccessClient;
using System.Net.Mail;
using ValnoVio.Shared;

namespace Midetec.eCLib.Reminder
{
	public class WebServiceClientJob : BaseTimerJob
	{
		public WebServiceClientJob(ReminderSettingsInfo data) : base(data) { }
		/// <summary>
		/// A delegate that takes one input and gives back a result plus an out value; doJob uses it
		/// as DataRow in, string out, bool result.
		/// </summary>
		public delegate TResult FuncOut<T1, T2, TResult>(T1 input, out T2 output);

		public bool doJob(FuncOut<DataRow, string, bool> func, out string msg)
		{
			Log.InfoFormat("Start {0}", new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } }, Data.Bezeichnung);

			try
			{
				msg = string.Empty;
				return true;
			}
			catch (Exception ex)
			{
				msg = ex.Message;
				Log.Error(ex.Message, ex, new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } });
			}
			return false;
		}
	}
}
