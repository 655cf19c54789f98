/*
 * Carries the key of an opened document, which the split page matches against the order's
 * documents.
 */
namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
    using System;

    public class OpenDocumentEventArgs : EventArgs
    {
        public OpenDocumentEventArgs(Guid PK_Document)
        {
            this.PK_Document = PK_Document;
        }

        public Guid PK_Document { get; set; }
    }
}
