/*
 * Reads the import protocols. The metadata holds the message-type lookup table, and the methods
 * fill the search list, the detail rows, a file-exists flag and the XmlImport row through the data
 * layer. No method here saves anything.
 */
using System;
using System.Data;
using Midetec.Core.Data;
using BusinessBaseObject = BusinessLayerBase.BusinessBaseObject;

namespace Midetec.eCLib.XmlImport
{
    public class XmlImportProtocol : eCDataLib
    {
        #region "const members"

        ///for search and overview
        public const string DataTableNameSuche = "XmlImportProtocolSearch";

        public const string DataTableNameDetail = "XmlImportProtocolDetail";

        #endregion

        /// <summary>
        /// Static, so all instances share one metadata set.
        /// </summary>
        private static DataSet _dsMeta;

        public XmlImportProtocol()
        {
        }

        /// <summary>
        /// Gets or sets the _ds meta.
        /// </summary>
        /// <value>The _ds meta.</value>
        protected override DataSet _DsMeta
        {
            get => _dsMeta;
            set => _dsMeta = value;
        }

        public override void GetMetaDaten()
        {
            var dsMeta = new DataSet();
            // Assigned before the table is added, so the lookup table lands in the shared set.
            DsMeta = dsMeta;

            //Messagetype - enum cast Int(0-1-2...)
            var dt = GetHilfsDaten("XmlImportMessageType", StDeletedRow.Show);
            dsMeta.Tables.Add(dt);
        }

        public void GetDatenSuche(DateTime? dateFrom, DateTime? dateTo, Int32 messageType,
            String importType)
        {
            // A null date gives an empty string from ToString, so open ranges are passed as empty
            // parameters.
            FillDaten(DataTableNameSuche, new string[] {dateFrom.ToString(), dateTo.ToString(), messageType.ToString(), importType},
                BusinessBaseObject.SearchMethod.SEARCH);
        }

        public void GetDatenDetail(Guid fkXmlImport)
        {
            FillDaten(DataTableNameDetail, new string[] {fkXmlImport.ToString()},
                BusinessBaseObject.SearchMethod.SEARCH);
        }

        public Boolean XmlFileExists(Guid fkXmlImport)
        {
            FillDaten("XmlImportFileExists", new string[] {fkXmlImport.ToString()},
                BusinessBaseObject.SearchMethod.SEARCH);

            // Reads FileExists from the first row, with false as the fallback given to
            // FieldWithCheck.
            var retVal =
                Daten.Tables["XmlImportFileExists"].FieldWithCheck("FileExists", 0, false);

            return retVal;
        }

        public void FillXmlImport(Guid pkXmlImport)
        {
            FillDaten("XmlImport", new string[] {pkXmlImport.ToString()},
                BusinessBaseObject.SearchMethod.SEARCH);
        }
    }
}
