/*
 * Exposes one data row as a typed group record: its own key, the document it belongs to, an object
 * key, two flags and a source byte, each read from a named column with a fallback value and
 * written back through SetValue.
 */
using ValnoVio.Shared;
using System;
using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class DocumentGruppe : DataRowContainer
    {
        public DocumentGruppe(DataRow row) : base(row) { }

        public Guid ID
        {
            get { return GetValue("PK_DocumentGruppe", Guid.Empty); }
            set { SetValue("PK_DocumentGruppe", value, true); }
        }

        /// <summary>
        /// DocumentCoordinator matches this value against Document.ID to build each document's
        /// group list.
        /// </summary>
        public Guid DocumentId
        {
            get { return GetValue("FK_Document", Guid.Empty); }
            set { SetValue("FK_Document", value, true); }
        }

        public Guid ObjektId
        {
            get { return GetValue("FK_ObjektKey", Guid.Empty); }
            set { SetValue("FK_ObjektKey", value, true); }
        }

        public bool EditDuringWorkflow
        {
            get { return GetValue("EditDuringWorkflow", false); }
            set { SetValue("EditDuringWorkflow", value, true); }
        }

        public byte Source
        {
            get { return GetValue("Source", (byte)0); }
            set { SetValue("Source", value, true); }
        }

        public bool Link
        {
            get { return GetValue("Link", false); }
            set { SetValue("Link", value, true); }
        }
    }

}
