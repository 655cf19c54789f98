/*
 * Compares the XML data of a page context, optionally with its subpages, between this database and
 * another one. It can also import edited XML or export the loaded XML to a named target database.
 * GetData loads the compare row and takes IsDevEnvironment and DatabaseName from it.
 * DoImportOrExport can first write the XML through PageToContextXmlDataImport and reload; it then
 * fills the result table and clears the UPD flags where both sides hold the same content. GetData
 * has to run before an export, or before an import without an explicit target, because
 * DatabaseName and XmlData come from it.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using System.Xml;
using System.Linq;
using System.Text;
using BusinessLayerBase;
using System.IO;
using System.Collections.Generic;

namespace Midetec.eCLib
{
    using Midetec.Core;
    using Midetec.Core.Data;
    using ValnoVio.eCInterfaces;

    public class PageToContextXmlDataCompare : eCDataLib, IDataLib
    {
        #region Public Properties

        private const string DataTableName = "PageToContextXmlDataCompare";

        public DataRow DrPageToContextXmlDataCompare { get => GetDataRow(DataTableName); }
        /// <summary>
        /// A missing row or a null column yields an empty string, and passing that to
        /// DoImportOrExport makes LoadXml throw an XmlException.
        /// </summary>
        public string XmlData { get => DrPageToContextXmlDataCompare?.FieldI<string>("XmlData", null) ?? ""; }
        public DataTable DtResult { get => GetDataTable("PageToContextXmlDataImport"); }
        public bool ResultHasActions()
        {
            // Null and empty flags both count as no action; the loop returns true at the first row
            // that still carries a flag.
            foreach (DataRow row in DtResult.Rows)
            {
                if (!string.IsNullOrEmpty(row.FieldI<string>("ActionFlag", null)))
                    return true;
            }
            return false;
        }
        public bool IncludeSubPages { get; private set; }
        public bool IsDevEnvironment { get; private set; }
        public string DatabaseName { get; private set; }
        public Guid PkPageZuContext { get; private set; }

        #endregion
        #region Constructors

        public PageToContextXmlDataCompare(Guid pkPageZuContext)
        {
            // Subpages are included by default until GetData sets the flag from its argument.
            IncludeSubPages = true;
            PkPageZuContext = pkPageZuContext;
        }

        #endregion
        #region Public Methods

        public void GetData(bool includeSubPages)
        {
            IncludeSubPages = includeSubPages;
            // The key is passed as text and the flag in the form ToBitStr produces, as the two
            // parameters of the compare query.
            FillDaten(DataTableName, new string[] { PkPageZuContext.ToString(), includeSubPages.ToBitStr() });
            IsDevEnvironment = DrPageToContextXmlDataCompare.FieldI<bool>("IsDevEnvironment", false);
            DatabaseName = DrPageToContextXmlDataCompare.FieldI<string>("DatabaseName", null);
        }

        /// <summary>
        /// Import a modified copy of the XML data into the table "PageToContext".
        /// </summary>
        /// <param name="newXmlText"></param>
        public void ImportExternalData(string newXmlText, bool doImport)
        {
            DoImportOrExport(newXmlText, doImport);
        }

        /// <summary>
        /// Export merge data into the database.
        /// </summary>
        public void ExportMergeDataToDb(bool doExport, string targetDbName)
        {
            // Exports the XML loaded by GetData, not external text, to the given target or to
            // DatabaseName.
            DoImportOrExport(XmlData, doExport, targetDbName);
        }

        /// <summary>
        /// Get list of names of the databases involving the merge data. 
        /// </summary>
        public List<string> GetMergeDatabases()
        {
            IDataAccessObject dao = getDataAccessObject("Databases");
            DataTable dtDBs = dao.GetDaten();
            List<string> db = new List<string>();
            // Each row adds its Database value; a null value is added as a null entry.
            foreach (DataRow row in dtDBs.Rows) db.Add(row.FieldI<string>("Database", null));
            return db;
        }

        /// <summary>
        /// general method for importing/exporting data from/to PageData of separate databases
        /// </summary>
        /// <param name="newXmlText"></param>
        /// <param name="doExportOrImport">write the data before comparing</param>
        /// <param name="targetDbName">for export deviating target database name, optional</param>
        public void DoImportOrExport(string newXmlText, bool doExportOrImport, string targetDbName = null)
        {
            // validate new xml
            XmlDocument def = new XmlDocument();
            // LoadXml throws an XmlException on malformed text before anything is written, so a
            // bad import never reaches the database.
            def.LoadXml(newXmlText);

            // Without an explicit target, the database name read by GetData is used.
            if (string.IsNullOrEmpty(targetDbName)) targetDbName = DatabaseName;
            
            if (doExportOrImport)
            {                
                // Add target data to internal dataTable
                DataTable dtLib = new DataTable("PageToContextXmlDataImport");
                AddColumnWithValuesToDataTable(dtLib, "ComparisonXmlString", typeof(string), def.OuterXml);
                AddColumnWithValuesToDataTable(dtLib, "IncludeSubnodes", typeof(bool), IncludeSubPages);
                AddColumnWithValuesToDataTable(dtLib, "PK_PageZuContext", typeof(Guid), PkPageZuContext);
                AddColumnWithValuesToDataTable(dtLib, "TargetDbName", typeof(string), targetDbName);
                dtLib.Rows.Add(dtLib.NewRow());

                // A name such as "OtherDb" gives true, so the write runs in a local transaction; a
                // name such as "Srv.OtherDb" gives false, so no transaction is begun and the data
                // access object is requested with false.
                bool singleUpdate = !targetDbName.Contains(".");
                IDataAccessObject dao = getDataAccessObject("PageToContextXmlDataImport", singleUpdate);
                if (singleUpdate) BeginnTran();
                try
                {
                    dao.Update(dtLib);
                    if (singleUpdate) CommitTran();
                }
                catch (Exception microExc)
                {
                    if (singleUpdate) RollBackTran();
                    throw microExc;
                }

                // compare/refresh data because source data may have been manipulated 
                GetData(IncludeSubPages);
            }

            
            // The fourth parameter is always false here; the others are the key, the validated
            // XML, the subpage flag and the resolved target name.
            FillDaten("PageToContextXmlDataImport", new string[] { PkPageZuContext.ToString(), def.OuterXml.ToString(), IncludeSubPages.ToBitStr(), false.ToBitStr(), targetDbName });
            foreach (DataRow row in DtResult.Rows)
            {
                // A UPD row is cleared when both sides are equal as text, or equal after
                // indenting. For example, "<a><b/></a>" and "<a>\n <b />\n</a>" both format as an
                // indented a containing "<b />". Two invalid contents both format to "" and so
                // also count as equal.
                if (row.FieldI<string>("ActionFlag", null) == "UPD")
                {
                    // unchanged content, also after formatting, needs no update
                    if (row.FieldI<string>("XmlContentInSourceDb", null) == row.FieldI<string>("XmlContentInDestinationDb", null)
                    || GetFormattedXmlString(row.FieldI<string>("XmlContentInSourceDb", null)) == 
                       GetFormattedXmlString(row.FieldI<string>("XmlContentInDestinationDb", null)))
                        row.SetFieldI("ActionFlag", "");
                }
            }

            // change default sort order:
            DtResult.DefaultView.Sort = "ActionFlag DESC, FullPathName";
        }

        /// <summary>
        /// Get formatted XML string with indentation.
        /// </summary>
        /// <param name="xml">Traditional XML string</param>
        /// <returns>Formatted XML string</returns>
        public string GetFormattedXmlString(string xml)
        {
            // The XML is reparsed and written back with indentation through a UTF-16 writer into
            // memory, then read back as a string; input that does not parse gives "".
            string formattedResult = "";
            MemoryStream mStream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(mStream, Encoding.Unicode);
            XmlDocument document = new XmlDocument();

            try
            {
                document.LoadXml(xml);

                // Set formatting
                writer.Formatting = Formatting.Indented;

                // write dom xml to the writer
                document.WriteContentTo(writer);
                writer.Flush();
                mStream.Flush();

                // Get data from Mem            
                mStream.Position = 0;

                StreamReader sReader = new StreamReader(mStream);


                String formattedXML = sReader.ReadToEnd();

                formattedResult = formattedXML;
            }
            catch (XmlException)
            {
                // invalid XML yields an empty result
            }

            mStream.Close();
            writer.Close();

            return formattedResult;
        }

        /// <summary>
        /// Any exception from parsing counts as invalid, so the method returns false rather than
        /// throwing.
        /// </summary>
        public bool IsValidXmlDocument(string content)
        {
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(content);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Does nothing; loading goes through GetData.
        /// </summary>
        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Does nothing; writing goes through DoImportOrExport.
        /// </summary>
        public void Update()
        {
        }
        #endregion

    }
}
