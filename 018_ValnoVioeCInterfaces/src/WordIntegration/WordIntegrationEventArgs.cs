/*
 * Event argument carriers for closing and creating documents, holding only settable properties: a
 * saved flag, or an index, key, source row and document.
 */
using System;
using ValnoVio.DocumentManagerBase;
using System.Data;

namespace ValnoVio.eCInterfaces.WordIntegration
{
    public class DocumentClosedEventArgs: EventArgs
    {
        public bool Saved { get; set; }
    }

    public class DocumentCreatedEventArgs: EventArgs
    {
        public int Index { get; set; }
        public Guid PK_Postausgang { get; set; }
        public DataRow SourceRow { get; set; }
        public Document Document { get; set; }
    }
}
