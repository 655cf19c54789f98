/*
 * Abstract base for document tasks: derived classes set the serializer, order, status proxy and
 * priority fields and implement Execute. They can use the checks here to find documents that exist
 * locally but cannot be opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Ecert.Onsite.Core.InspectionOrderService;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.DocumentBase.PriorityQueue;
using System.Xml.Serialization;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;

namespace Ecert.Onsite.Document
{
    public abstract class DocumentTask
    {
        #region felder
        protected DocumentTaskSerializer taskSerializer_;
        protected OrderItem order;
        protected StatusUpdaterProxy statusUpdaterProxy;
        protected QueuePriority queuePriority;
        #endregion

        #region Konstruktoren

        protected DocumentTask()
        {
            
        }
        public abstract void Execute();

        /// <summary>
        /// A document with no local copy passes; only an existing copy that TryOpen rejects yields
        /// false.
        /// </summary>
        protected virtual bool CheckDocumentLocal(DocumentBase.Document document)
        {

            LocalDocumentInspector localDocumentInspector = new LocalDocumentInspector();
            if (localDocumentInspector.CheckLocalExists(document))
            {
               return localDocumentInspector.TryOpen(document);
            }
            

            return true;
        }
        protected virtual Tuple<bool, string> CheckDocumentsLocal(List<DocumentBase.Document> Documents)
        {



            var sb = new System.Text.StringBuilder(string.Empty);
            var rc = true;

            //validate documents
            foreach (var doc in order.Documents)
            {
                if (!CheckDocumentLocal(doc))
                {
                    sb.Append(doc.Name + ", ");
                    rc = false;
                }
            }

            // Failing names are appended as "name, " and the trailing separator is cut, so two
            // failures give e.g. "a.pdf, b.pdf" with false, while no failures give an empty string
            // with true.
            if (sb.ToString().Length > 2)
            {
                sb.Remove(sb.Length - 2, 2);
            }

            return new Tuple<bool, string>(rc, sb.ToString());
        }

        #endregion
    }
}
