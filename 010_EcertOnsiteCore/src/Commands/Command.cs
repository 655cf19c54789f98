/*
 * Defines the abstract base for application commands: each subclass implements Execute and reports
 * the argument and result types it handles. The base class derives a default name from the class
 * name. It also offers helpers that check documents on disk. CheckDocumentsLocal runs
 * CheckDocumentLocal over a list, filling in a missing LocalPath first, and gathers the names of
 * the documents that fail into one comma-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Ecert.Onsite.Core.Data.Classes;
using System.Windows.Forms;

namespace Ecert.Onsite.Core.Commands
{
    /// <summary>
    /// Ein Command ist eine Aktion, die von außerhalb (also zb von aussen 
    /// dem Program-Core) angefordert wird. Formulare, Dialoge und andere
    /// Klassen können über Commands definiert werden. Ein Command repräsentiert eien 
    /// Fähigkeit der Anwendung.
    /// </summary>
    public abstract class Command
    {
        private string m_name;

        protected Command()
        {
            // The default name is the runtime type name with every "Command" removed, so a
            // subclass OpenReportCommand is named "OpenReport"; the Name setter can replace it.
            m_name = GetType().Name.Replace("Command", "");
        }

        public abstract CommandResult Execute(CommandArgument args);

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        public abstract Type ResultType
        {
            get;
        }

        public abstract Type ArgumentType
        {
            get;
        }

        /// <summary>
        /// When CheckLocalExists reports no local file this returns true; only an existing file
        /// makes the result depend on TryOpen.
        /// </summary>
        protected bool CheckDocumentLocal(Document document)
        {
            var checker = new LocalDocumentInspector();

            if (checker.CheckLocalExists(document))
            {
                return checker.TryOpen(document);
            } else {
                return true;
            }
        }

        protected Tuple<bool, string> CheckDocumentsLocal(List<Document> documents, string localPath)
        {
            var strb = new StringBuilder(string.Empty);
            var isOK = true;

            foreach (var doc in documents)
            {
                // Documents without a LocalPath get the given path, so the passed list is changed
                // in place before it is checked.
                if (doc.LocalPath == null)
                    doc.LocalPath = localPath;

                if (!CheckDocumentLocal(doc))
                {
                    strb.Append(doc.Name + ", ");
                    isOK = false;
                }
            }
            
            // Drops the trailing ", " left by the last name, so failures A and B turn "A, B, "
            // into "A, B".
            if (strb.ToString().Length > 2) 
                strb.Remove(strb.Length - 2, 2);

            return new Tuple<bool, string>(isOK, strb.ToString());
        }
    }
}
