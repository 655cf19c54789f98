using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

namespace Midetec.Core
{
    /// <summary>
    /// Schreibt zusätzliche Angaben (Benutzer, Request, …) in den Root-Knoten eines Exception-Logs.
    /// </summary>
    public interface IExceptionDetailProvider
    {
        /// <summary>Name des Providers.</summary>
        string Name { get; }

        /// <summary>Schreibt die Angaben in element (den Root-Knoten des Logs).</summary>
        void Write(XElement element, Exception exception);
    }

    /// <summary>
    /// Ziel eines Exception-Logs (Datenbank, Datei, …).
    /// </summary>
    public interface IExceptionLogWriter
    {
        void Write(ExceptionLog log);
    }

    /// <summary>
    /// Ein Exception-Log als XML: Root "ExceptionLog" mit je einem Element "Exception" (Type, Message,
    /// StackTrace) für die Exception und ihre InnerExceptions, außen zuerst, und den Angaben der Detail-Provider.
    /// </summary>
    public class ExceptionLog
    {
        private readonly XDocument m_document;

        private ExceptionLog(XDocument document)
        {
            m_document = document;
        }

        public ExceptionLog(Exception exception, IEnumerable<IExceptionDetailProvider> detailProviders = null)
        {
            XElement root = new XElement("ExceptionLog",
                new XAttribute("Time", DateTime.Now.ToString("s")),
                new XAttribute("Machine", Environment.MachineName));
            for (Exception e = exception; e != null; e = e.InnerException)
            {
                XElement element = new XElement("Exception",
                    new XElement("Type", e.GetType().FullName),
                    new XElement("Message", e.Message));
                if (e.StackTrace != null)
                    element.Add(new XElement("StackTrace", e.StackTrace));
                root.Add(element);
            }
            if (detailProviders != null)
            {
                foreach (IExceptionDetailProvider provider in detailProviders)
                    provider.Write(root, exception);
            }
            m_document = new XDocument(root);
        }

        /// <summary>Der Root-Knoten.</summary>
        public XElement Root
        {
            get { return m_document.Root; }
        }

        /// <summary>Die index-te Exception (0 = die geloggte, danach ihre InnerExceptions); null, wenn es sie nicht gibt.</summary>
        public XElement GetException(int index)
        {
            return Root.Elements("Exception").ElementAtOrDefault(index);
        }

        /// <summary>Liest ein mit <see cref="Save"/> gespeichertes Log.</summary>
        public static ExceptionLog FromFile(string path)
        {
            return new ExceptionLog(XDocument.Load(path));
        }

        public void Save(string path)
        {
            m_document.Save(path);
        }

        public override string ToString()
        {
            return m_document.ToString();
        }
    }

    /// <summary>
    /// Protokolliert Exceptions: baut das <see cref="ExceptionLog"/> mit den registrierten Detail-Providern
    /// und übergibt es jedem registrierten Writer. Fehler eines Writers gehen nur in den Trace.
    /// </summary>
    public class ExceptionLogger
    {
        private static readonly ExceptionLogger s_instance = new ExceptionLogger();

        public static ExceptionLogger Instance
        {
            get { return s_instance; }
        }

        /// <summary>Die Writer, an die jedes Log geht.</summary>
        public List<IExceptionLogWriter> LogWriter { get; } = new List<IExceptionLogWriter>();

        /// <summary>Die Provider, die jedes Log ergänzen.</summary>
        public List<IExceptionDetailProvider> DetailProvider { get; } = new List<IExceptionDetailProvider>();

        public ExceptionLog Log(Exception exception)
        {
            ExceptionLog log = new ExceptionLog(exception, DetailProvider.ToArray());
            foreach (IExceptionLogWriter writer in LogWriter.ToArray())
            {
                try
                {
                    writer.Write(log);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("ExceptionLogger: " + writer.GetType().Name + " failed: " + ex.Message);
                }
            }
            return log;
        }
    }
}
