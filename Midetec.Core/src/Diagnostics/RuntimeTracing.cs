using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Midetec.Core.Diagnostics
{
    /// <summary>
    /// Ein aufgezeichneter Datenbankaufruf.
    /// </summary>
    public class DbCallTrace
    {
        public DateTime TimeStamp { get; internal set; }
        /// <summary>Der Aufruf als ausführbares SQL (exec Prozedur @p = 'Wert', …).</summary>
        public string SqlCall { get; internal set; }
        /// <summary>Dauer und gegebenenfalls der Fehler des Aufrufs.</summary>
        public string Log { get; internal set; }
    }

    /// <summary>
    /// Ein aufgezeichneter Protokolltext.
    /// </summary>
    public class LogTrace
    {
        public DateTime TimeStamp { get; internal set; }
        public string Text { get; internal set; }
    }

    /// <summary>
    /// Laufzeit-Aufzeichnung der letzten Datenbankaufrufe und Protokolltexte für Fehlerberichte.
    /// Datenbankaufrufe zeichnen die Aufrufer nur bei <see cref="IsEnabled"/> auf.
    /// </summary>
    public static class RuntimeTracing
    {
        /// <summary>So viele Einträge je Liste werden behalten; ältere fallen heraus.</summary>
        private const int MaxEntries = 500;

        private static readonly LinkedList<DbCallTrace> s_dbCalls = new LinkedList<DbCallTrace>();
        private static readonly LinkedList<LogTrace> s_logs = new LinkedList<LogTrace>();

        /// <summary>
        /// Schaltet die Aufzeichnung der Datenbankaufrufe und Lokalisierungs-Merges ein.
        /// </summary>
        public static bool IsEnabled { get; set; }

        /// <summary>
        /// Zeichnet einen Datenbankaufruf mit Dauer und Fehler (oder null) auf.
        /// </summary>
        public static void TraceDbCall(IDbCommand command, TimeSpan duration, Exception exception)
        {
            if (command == null)
                return;
            string log = string.Format("{0} ms", (long)duration.TotalMilliseconds);
            if (exception != null)
                log += " - " + exception.GetType().Name + ": " + exception.Message;
            Add(s_dbCalls, new DbCallTrace { TimeStamp = DateTime.Now, SqlCall = FormatCommand(command), Log = log });
        }

        /// <summary>
        /// Zeichnet einen Protokolltext auf.
        /// </summary>
        public static void TraceLog(string text)
        {
            Add(s_logs, new LogTrace { TimeStamp = DateTime.Now, Text = text });
        }

        /// <summary>
        /// Zeichnet das Zusammenführen zweier Lokalisierungsobjekte auf.
        /// </summary>
        public static void TraceMergeLoc(string operation, string source, string target, string info)
        {
            TraceLog(string.Format("{0}: {1} -> {2} ({3})", operation, source, target, info));
        }

        /// <summary>Kopie der aufgezeichneten Datenbankaufrufe, älteste zuerst.</summary>
        public static IEnumerable<DbCallTrace> GetDbCalls()
        {
            lock (s_dbCalls)
                return s_dbCalls.ToArray();
        }

        /// <summary>Kopie der aufgezeichneten Protokolltexte, älteste zuerst.</summary>
        public static IEnumerable<LogTrace> GetLogs()
        {
            lock (s_logs)
                return s_logs.ToArray();
        }

        private static void Add<T>(LinkedList<T> list, T item)
        {
            lock (list)
            {
                list.AddLast(item);
                while (list.Count > MaxEntries)
                    list.RemoveFirst();
            }
        }

        /// <summary>
        /// "exec Name @a='x', @b=NULL" für Prozeduren, sonst der Befehlstext mit den Parametern.
        /// </summary>
        private static string FormatCommand(IDbCommand command)
        {
            StringBuilder sb = new StringBuilder();
            if (command.CommandType == CommandType.StoredProcedure)
                sb.Append("exec ");
            sb.Append(command.CommandText);
            bool first = true;
            foreach (IDataParameter p in command.Parameters)
            {
                if (p.Direction == ParameterDirection.ReturnValue)
                    continue;
                sb.Append(first ? " " : ", ");
                first = false;
                sb.Append(p.ParameterName).Append('=');
                if (CompareEx.IsNull(p.Value))
                    sb.Append("NULL");
                else if (p.Value is bool)
                    sb.Append((bool)p.Value ? "1" : "0");
                else if (p.Value is DateTime)
                    sb.Append('\'').Append(((DateTime)p.Value).ToString("yyyy-MM-ddTHH:mm:ss.fff")).Append('\'');
                else
                    sb.Append('\'').Append(Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture).Replace("'", "''")).Append('\'');
            }
            return sb.ToString();
        }
    }
}
