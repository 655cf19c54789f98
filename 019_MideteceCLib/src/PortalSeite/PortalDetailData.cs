/*
 * Loads and saves the detail texts of a portal page. GetDaten adds the PortalSeiteDetail table.
 * When that table is empty it creates a row keyed by param[0]; otherwise it cuts Text1 and Text2
 * down to their HTML body content. Update writes the table back in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Midetec.Core.Data;

namespace Midetec.eCLib.PortalSeite
{
    public class PortalDetailData : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        //Abfrage der Metadaten
        private static DataSet _dsMeta;
        public const string _PortalDetailData = "PortalSeiteDetail";
        protected override DataSet _DsMeta
        {
            get
            {
                return PortalDetailData._dsMeta;
            }
            set
            {
                PortalDetailData._dsMeta = value;
            }
        }

        /// <summary>
        /// Abfrage der Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();
        }

        public DataTable DtPortalDetailData
        {
            get
            {
                return DsDaten.Tables[_PortalDetailData];
            }
        }
        public void GetDaten(string[] param)
        {
            DataTable portalDetailDataTabelle = this.addDsTable(PortalDetailData._PortalDetailData, param);
            // With no stored row a new one is added, so there is always one row to edit. The table
            // must have a primary key, and its first column receives param[0].
            if (portalDetailDataTabelle.Rows.Count == 0)
            {
                DataRow dr = portalDetailDataTabelle.NewRow();
                dr[portalDetailDataTabelle.PrimaryKey[0].ColumnName] = param[0];
                portalDetailDataTabelle.Rows.Add(dr);
            }
            else
            {
                foreach (DataRow dr in portalDetailDataTabelle.Rows)
                {
                    this.extractHtmlBody(dr, "Text1");
                    this.extractHtmlBody(dr, "Text2");
                }
            }
                
            this.mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Den textinhalt aus den HTML-Inhalt extrahieren
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="columnName"></param>
        private void extractHtmlBody(DataRow dr, string columnName)
        {
            // Null or empty text is left alone, and text changes only when both <body> and </body>
            // occur, matched regardless of case.
            string text = dr.FieldI<string>(columnName);
            if (string.IsNullOrEmpty(text))
                return;
            if (text.IndexOf("<body>", StringComparison.OrdinalIgnoreCase) > -1 && text.IndexOf("</body>", StringComparison.OrdinalIgnoreCase) > -1)
            {
                // Cuts after the 6 characters of <body> and before </body>, so
                // <html><body>Hi</body></html> becomes Hi. A body tag with attributes is not found
                // as <body>, and the text then stays whole.
                text = text.Substring(text.IndexOf("<body>", StringComparison.OrdinalIgnoreCase) + 6);
                text = text.Remove(text.IndexOf("</body>", StringComparison.OrdinalIgnoreCase));
                dr[columnName] = text;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_PortalDetailData, true);
            try
            {
                BeginnTran();
                dao.Update(DtPortalDetailData);

                CommitTran();
            }
            catch (Exception)
            {
                // Any exception rolls back the transaction and is rethrown unchanged.
                RollBackTran();
                throw;
            }

        }

    }
}
