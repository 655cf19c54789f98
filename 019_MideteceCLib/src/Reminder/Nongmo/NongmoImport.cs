/*
 * Writes a fetched XML payload to storage as a one-row table that also carries an import id, and
 * reads import settings; both go through data access objects chosen by name.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using System.Net.Http;
using Newtonsoft.Json;
using System.Xml.Linq;

namespace Midetec.eCLib.Reminder.Nongmo
{
    public class NonGmoImport : eCDataLib, ValnoVio.eCInterfaces.IDataLib, IRestClientCallJob
    {
        const string defaultObjectName = "nonGmoImport";

        public void GetDaten(string[] param)
        {
        }

        public System.Data.DataTable GetConfig()
        {
            // Settings come from the data access object named RestImportConfig, and its GetDaten
            // table is returned unchanged.
            IDataAccessObject ado = this.getDataAccessObject("RestImportConfig");
            return ado.GetDaten(); 
        }

        public void Update(string restXmlString, Guid pk_RestImport)
        {
            Update(restXmlString, pk_RestImport, defaultObjectName);
        }

        public void Update(string restXmlString, Guid pk_RestImport, string ObjectName)
        {
            string update_ObjectName = ObjectName;
            // A null or empty name falls back to nonGmoImport, so the table name and the data
            // access object name always match.
            if(string.IsNullOrEmpty(update_ObjectName))
                update_ObjectName = defaultObjectName;

            DataTable dt = new DataTable(update_ObjectName);
            dt.Columns.Add("PK_RestImport", typeof(Guid));
            dt.Columns.Add("xml", typeof(string));
            DataRow dr = dt.NewRow();
            dt.Rows.Add(dr);

            // Parsing happens before any data access, so malformed XML throws here and nothing is
            // written.
            XDocument xDoc = XDocument.Parse(restXmlString);

            dr["xml"] = xDoc;
            // DataRow lookup by name falls back to case-insensitive matching, so this reaches the
            // PK_RestImport column.
            dr["pk_RestImport"] = pk_RestImport;

            IDataAccessObject ado = this.getDataAccessObject(update_ObjectName);
            ado.Update(dt);
        }

        public void Update()
        {           
        }
    }
}
