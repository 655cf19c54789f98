/*
 * Keeps the journal of an XML import. NewData adds a row with a comb GUID, the current time and
 * the import key. WriteNewJournalEntry fills in the status, the message type and the optional
 * texts, and stores exception text wrapped in XML. GetDaten loads journal rows by journal, import
 * and session key, and Update saves pending rows in one transaction. The journal table must
 * already be in Daten before NewData runs.
 */
using System;
using System.Data;
using Midetec.Core;
using BusinessBaseObject = BusinessLayerBase.BusinessBaseObject;
using Midetec.eCLib.TypedObjects.DataRows;
using System.Xml;

namespace Midetec.eCLib.XmlImport
{
    public class XmlImportJournal : eCDataLib
    {
        #region "const and enum"

        public const string DataTableName = "XmlImportJournal";

        #endregion

        #region attributes & properties

        public DataTable DtXmlImportJournal
        {
            get { return Daten.Tables[DataTableName]; }
        }

        #endregion

        #region Methods

        public void GetDaten(Guid pkXmlImportJournal, Guid fkXmlImport, Guid importSessionId)
        {
            FillDaten(DataTableName, new string[] {pkXmlImportJournal.ToString(), fkXmlImport.ToString(), importSessionId.ToString()},
                BusinessBaseObject.SearchMethod.SEARCH);
        }

        public XmlImportJournalRow WriteNewJournalEntry(Guid pkXmlImport, XmlUpload.XmlImportStatus status, XmlUpload.XmlImportMessageType messageType, String referenceNumber, String statusTextCode, String statusText, Exception ex = null)
        {

            var drImportJournal = NewData(pkXmlImport);
            drImportJournal.SetStatus(status);
            drImportJournal.SetXmlImportMessageType(messageType);
            // Null or empty texts leave their columns unset instead of writing empty strings.
            if (!String.IsNullOrEmpty(referenceNumber)) drImportJournal.ReferenceNumber = referenceNumber;
            if (!String.IsNullOrEmpty(statusTextCode)) drImportJournal.StatusTextCode = statusTextCode;
            if (!String.IsNullOrEmpty(statusText)) drImportJournal.StatusText = statusText;
            if (ex != null)
            {
                // The exception text becomes the content of one ErrorMessage element. InnerText
                // escapes markup, so "<" is stored as "&lt;".
                var doc = new XmlDocument();
                var node = doc.CreateNode(XmlNodeType.Element, "ErrorMessage", "");
                node.InnerText = ex.ToString();
                doc.AppendChild(node);
                drImportJournal.ErrorDetail = doc.InnerXml;
            }

            return drImportJournal;
        }

        public XmlImportJournalRow NewData(Guid pkXmlImport)
        {
            // Values are set on the new row before it is added to the table.
            var xmljournalRow = new XmlImportJournalRow(DtXmlImportJournal.NewRow())
            {
                PK_XmlImportJournal = GuidEx.NewCombGuid(),
                TimeStamp = DateTime.Now,
                FK_XmlImport = pkXmlImport
            };

            DtXmlImportJournal.Rows.Add(xmljournalRow.Row);

            return xmljournalRow;
        }

        public void Update()
        {
            // The transaction is opened before the try; a failed update rolls back and rethrows.
            BeginnTran();
            try
            {
                var daoXmlImportJournal = getDataAccessObject(DataTableName, true);

                daoXmlImportJournal.Update(DtXmlImportJournal);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        #endregion
    }
}
