/*
 * Replaces an order's copy of a document, matched by Id, with the given instance. The first match
 * is removed and the new one is appended, so its list position changes; without a match nothing is
 * added.
 */
using System.Collections.Generic;
using Ecert.Onsite.DocumentBase;


namespace Ecert.Onsite.Document
{
    public class OrderItemDocumentSynchonizer
    {
        public void Synchonize(OrderItem orderItem, DocumentBase.Document document)
        {
            var orderDocument = orderItem.Documents.Find(
                delegate(DocumentBase.Document doc)
                {
                    return doc.Id == document.Id;
                });

            if (orderDocument != null)
            {
                orderItem.Documents.Remove(orderDocument);
                orderItem.Documents.Add(document);                
            }
        }
    }
}
