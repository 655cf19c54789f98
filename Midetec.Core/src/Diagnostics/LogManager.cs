/*
 * Provides named loggers that write through System.Diagnostics.Trace. GetLogger returns a new
 * TraceLog on each call, and all instances share one static TraceSwitch that decides which levels
 * are written. Each call compares its level with the switch, builds one line with the time, the
 * level, the logger name and the message, adds the exception text if there is one, and hands the
 * line to Trace.WriteLine.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Midetec.Core.Diagnostics
{
    /// <summary>
    /// Ein benannter Logger.
    /// </summary>
    public interface ILog
    {
        bool IsWarnEnabled { get; }

        void DebugFormat(string format, params object[] args);
        void Info(object message);
        void InfoFormat(string format, params object[] args);
        void Warn(object message);
        void WarnFormat(string format, params object[] args);
        void Error(object message, Exception exception);
        /// <summary>Fehler mit zusätzlichen Angaben (z. B. Benutzer, Sprache).</summary>
        void Error(object message, Exception exception, IDictionary<string, object> properties);
        void ErrorFormat(string format, params object[] args);
    }

    /// <summary>
    /// Liefert Logger. Sie schreiben über System.Diagnostics.Trace; welche Stufen, bestimmt der TraceSwitch
    /// "Midetec.Core.Log" (app.config system.diagnostics/switches, Default Info).
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Created once when the class is first used, so later changes to the configured switch
        /// value are not picked up by running code.
        /// </summary>
        private static readonly TraceSwitch s_switch = new TraceSwitch("Midetec.Core.Log", "Protokollstufe der Midetec-Logger", "Info");

        public static ILog GetLogger(Type type)
        {
            // A null type throws here before any logger exists.
            return new TraceLog(type.FullName);
        }

        public static ILog GetLogger(string name)
        {
            return new TraceLog(name);
        }

        private class TraceLog : ILog
        {
            private readonly string m_name;

            public TraceLog(string name)
            {
                m_name = name;
            }

            public bool IsWarnEnabled { get { return s_switch.TraceWarning; } }

            public void DebugFormat(string format, params object[] args) { WriteFormat(TraceLevel.Verbose, format, args); }
            public void Info(object message) { Write(TraceLevel.Info, message, null); }
            public void InfoFormat(string format, params object[] args) { WriteFormat(TraceLevel.Info, format, args); }
            public void Warn(object message) { Write(TraceLevel.Warning, message, null); }
            public void WarnFormat(string format, params object[] args) { WriteFormat(TraceLevel.Warning, format, args); }
            public void Error(object message, Exception exception) { Write(TraceLevel.Error, message, exception); }
            public void ErrorFormat(string format, params object[] args) { WriteFormat(TraceLevel.Error, format, args); }

            public void Error(object message, Exception exception, IDictionary<string, object> properties)
            {
                // The properties are folded into the message text; with null properties the
                // message ends in a trailing space.
                Write(TraceLevel.Error, message + " " + FormatProperties(properties), exception);
            }

            private void WriteFormat(TraceLevel level, string format, object[] args)
            {
                // TraceLevel runs from Off (0) through Error, Warning and Info to Verbose, so a
                // higher level is less important. With the default Info, DebugFormat (Verbose) is
                // dropped before any formatting is done.
                if (level > s_switch.Level)
                    return;
                // A dictionary argument is replaced by its key=value text; every other argument is
                // passed to string.Format unchanged.
                object[] formatted = args == null ? null
                    : args.Select(a => a is IDictionary<string, object> ? FormatProperties((IDictionary<string, object>)a) : a).ToArray();
                Write(level, string.Format(format, formatted), null);
            }

            private void Write(TraceLevel level, object message, Exception exception)
            {
                if (level > s_switch.Level)
                    return;
                // {1,-5} left-aligns the level name in five characters, giving "INFO " and
                // "ERROR". Longer names such as "WARNING" and "VERBOSE" are not cut. The time is
                // local time.
                string text = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1,-5} {2} - {3}", DateTime.Now, level.ToString().ToUpperInvariant(), m_name, message);
                if (exception != null)
                    text += Environment.NewLine + exception;
                Trace.WriteLine(text);
            }

            /// <summary>
            /// "{key=value, …}" (ein Dictionary als Formatargument würde sonst nur seinen Typnamen zeigen).
            /// </summary>
            private static string FormatProperties(IDictionary<string, object> properties)
            {
                if (properties == null)
                    return string.Empty;
                // A null value gives "key=" with nothing after it, and entries appear in the
                // dictionary's own enumeration order.
                return "{" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
            }
        }
    }
}
