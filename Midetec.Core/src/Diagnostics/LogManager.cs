using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Midetec.Core.Diagnostics
{
    /// <summary>
    /// Stufen des Protokolls.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error
    }

    /// <summary>
    /// Ein benannter Logger.
    /// </summary>
    public interface ILog
    {
        bool IsDebugEnabled { get; }
        bool IsInfoEnabled { get; }
        bool IsWarnEnabled { get; }
        bool IsErrorEnabled { get; }

        void Debug(object message);
        void Debug(object message, Exception exception);
        void DebugFormat(string format, params object[] args);
        void Info(object message);
        void Info(object message, Exception exception);
        void InfoFormat(string format, params object[] args);
        void Warn(object message);
        void Warn(object message, Exception exception);
        void WarnFormat(string format, params object[] args);
        void Error(object message);
        void Error(object message, Exception exception);
        /// <summary>Fehler mit zusätzlichen Angaben (z. B. Benutzer, Sprache).</summary>
        void Error(object message, Exception exception, IDictionary<string, object> properties);
        void ErrorFormat(string format, params object[] args);
    }

    /// <summary>
    /// Liefert Logger. Sie schreiben über System.Diagnostics.Trace, ab der Stufe <see cref="Level"/>.
    /// </summary>
    public static class LogManager
    {
        /// <summary>Niedrigste Stufe, die geschrieben wird (Default Info).</summary>
        public static LogLevel Level { get; set; } = LogLevel.Info;

        public static ILog GetLogger(Type type)
        {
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

            public bool IsDebugEnabled { get { return Level <= LogLevel.Debug; } }
            public bool IsInfoEnabled { get { return Level <= LogLevel.Info; } }
            public bool IsWarnEnabled { get { return Level <= LogLevel.Warn; } }
            public bool IsErrorEnabled { get { return true; } }

            public void Debug(object message) { Write(LogLevel.Debug, message, null); }
            public void Debug(object message, Exception exception) { Write(LogLevel.Debug, message, exception); }
            public void DebugFormat(string format, params object[] args) { WriteFormat(LogLevel.Debug, format, args); }
            public void Info(object message) { Write(LogLevel.Info, message, null); }
            public void Info(object message, Exception exception) { Write(LogLevel.Info, message, exception); }
            public void InfoFormat(string format, params object[] args) { WriteFormat(LogLevel.Info, format, args); }
            public void Warn(object message) { Write(LogLevel.Warn, message, null); }
            public void Warn(object message, Exception exception) { Write(LogLevel.Warn, message, exception); }
            public void WarnFormat(string format, params object[] args) { WriteFormat(LogLevel.Warn, format, args); }
            public void Error(object message) { Write(LogLevel.Error, message, null); }
            public void Error(object message, Exception exception) { Write(LogLevel.Error, message, exception); }
            public void ErrorFormat(string format, params object[] args) { WriteFormat(LogLevel.Error, format, args); }

            public void Error(object message, Exception exception, IDictionary<string, object> properties)
            {
                Write(LogLevel.Error, message + " " + FormatProperties(properties), exception);
            }

            private void WriteFormat(LogLevel level, string format, object[] args)
            {
                if (level < Level)
                    return;
                object[] formatted = args == null ? null
                    : args.Select(a => a is IDictionary<string, object> ? FormatProperties((IDictionary<string, object>)a) : a).ToArray();
                Write(level, string.Format(format, formatted), null);
            }

            private void Write(LogLevel level, object message, Exception exception)
            {
                if (level < Level)
                    return;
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
                return "{" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
            }
        }
    }
}
