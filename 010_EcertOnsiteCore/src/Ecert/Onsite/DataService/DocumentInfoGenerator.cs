/*
 * Turns a query result into a DocumentInfo. Exactly one row yields a filled object, and zero or
 * several rows yield null.
 */
using Ecert.Onsite.Core.InspectionOrderService;
using System.Data;

namespace Ecert.Onsite.DataService
{
    public class DocumentInfoGenerator
    {
        public DocumentInfo Generate(DataTable dataTable)
        {
            if (dataTable.Rows.Count == 1)
            {
                var row = dataTable.Rows[0];

                // Both PK_Document and Id take the row's PK_Document value. HashCode is read from
                // Base64 text, and the transfer position starts at zero.
                return new DocumentInfo()
                {
                    PK_Document = (System.Guid)row["PK_Document"],
                    Id = (System.Guid)row["PK_Document"],
                    Filename = (string)row["Filename"],
                    Filelength = (int)row["FileSize"],
                    HashCode = System.Convert.FromBase64String(row["HashCode"].ToString()),
                    TransferPositionInDocument = 0
                };
            }
            else
                return null;
        }
    }
}
