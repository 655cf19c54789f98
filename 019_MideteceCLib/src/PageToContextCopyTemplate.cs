using System;
using System.Data;
using IDataAccessLayerBase;
using System.Xml;
using System.Linq;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    using Midetec.Core;
    using Midetec.Core.Data;
    using ValnoVio.eCInterfaces;

    /// <summary>
    /// Data lib, that provides resources to copy a page structure to context from template.
    /// Therefore it loads the structure of the source page and its assigned roles and modules.
    /// It then allows to create new page based on this page and updates the corresponding roles and modules of the given context.
    /// </summary>
    public class PageToContextCopyTemplate: eCDataLib, IDataLib
    {
        #region Public Constants

        public const string TableNameRoleMapping = "PageZuContextCopyTemplateRoles";
        public const string TableNameModuleMapping = "PageZuContextCopyTemplateModules";

        #endregion

        public PageZuContext ObjPageZuContext { get; set; }
        public Guid PkPageZuContext { get; private set; }

        public string SourceProjectName { get; set; }

        #region Public Properties/Views of tables that store the temporary data

        /// <summary>
        /// The user defined role mapping.
        /// </summary>
        public DataTable DtRoleMapping {
            // Each mapping view returns null until GetDaten has loaded its table.
            get => Daten.Tables.Contains(TableNameRoleMapping) ? Daten.Tables[TableNameRoleMapping] : null;
        }
        /// <summary>
        /// The user defined module mappings.
        /// </summary>
        public DataTable DtModuleMapping
        {
            get => Daten.Tables.Contains(TableNameModuleMapping) ? Daten.Tables[TableNameModuleMapping] : null;
        }
        /// <summary>
        /// Listing of all available roles.
        /// </summary>
        public DataTable DtPageZuContextAllRoles
        {
            get => Daten.Tables.Contains("PageZuContextRollen") ? Daten.Tables["PageZuContextRollen"] : null;
        }
        /// <summary>
        /// Listing of all available modules.
        /// </summary>
        public DataTable DtPageZuContextAllModules
        {
            get => Daten.Tables.Contains("PageZuContextModule") ? Daten.Tables["PageZuContextModule"] : null;
        }

        #endregion

        #region Overrides/Implementations/Constructors

        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region Constructors

        /// <summary>
        /// Provides the "WebProjekt" lookup the constructor uses to resolve the source project
        /// name.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsM = DsMeta;
            dsM.Tables.Add(GetHilfsDatenLeer("WebProjekt", StDeletedRow.Show));
        }

        /// <summary>
        /// Creates new instance of a CopyTemplate-Lib with the initial parameters of:
        /// ▸ Reference to the intializing PageZuContext-BO (including key).
        /// ▸ The key of the Page to copy
        /// </summary>
        /// <param name="objPageZuContext">Instance of the BO being passed</param>
        /// <param name="pkPageZuContext">Key of the page to be copied</param>
        public PageToContextCopyTemplate(PageZuContext objPageZuContext, Guid pkPageZuContext)
        {
            ObjPageZuContext = objPageZuContext;
            PkPageZuContext = pkPageZuContext;
            //DsDaten cannot be accessed since it triggers DataAccess

            DataRow row = ObjPageZuContext.Dt_PageZuContext.Rows.Find(PkPageZuContext);
            if (row != null)
            {
                int pkWebproject = row.FieldI("FK_Projekt", 0);
                DataRow projectRow = DsMeta.Tables["hilWebProjekt"].Rows.Find(pkWebproject);
                if (projectRow != null)
                    SourceProjectName = projectRow.FieldI("Bezeichnung", null as string);
            }
        }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Get Context Data needed for copying the template to current webproject.
        /// </summary>
        public void GetDaten()
        {
            // PageZuContext Info
            FillDaten("PageZuContextRollen", PkPageZuContext, SearchMethod.Default);
            FillDaten("PageZuContextModule", PkPageZuContext, SearchMethod.Default);

            // The mapping tables hold the user's source-to-destination choices that UpdateData
            // sends.
            FillDaten(TableNameRoleMapping, PkPageZuContext);
            FillDaten(TableNameModuleMapping, PkPageZuContext);
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        public void Update()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Updates data on DB level
        /// </summary>
        /// <param name="pkWebProjekt"></param>
        /// <returns>Guid of the root page that was inserted</returns>
        public Guid UpdateData(int pkWebProjekt, bool assignTemplateRoles, bool assignBasisModules)
        {
            // GetDaten must run first, otherwise DtRoleMapping is null and building the XML
            // throws.
            XmlDocument xmlDocRoleMappings = GetMappingXmlDocument(DtRoleMapping, "PK_Rolle", "FK_RolleDestination");
            XmlDocument xmlDocModuleMappings = GetMappingXmlDocument(DtModuleMapping, "PK_Module", "FK_ModuleDestination");

            // Builds a one-row parameter table. FK_PageZuContextInserted starts empty and is read
            // back after the update as the new root page key.
            DataTable dtLib = new DataTable("PageZuContextCopyTemplate");
            AddColumnWithValuesToDataTable(dtLib, "PK_PageZuContext", typeof(Guid), PkPageZuContext);
            AddColumnWithValuesToDataTable(dtLib, "FK_WebProjekt", typeof(int), pkWebProjekt);
            AddColumnWithValuesToDataTable(dtLib, "ModulesXml", typeof(object), xmlDocModuleMappings.OuterXml);
            AddColumnWithValuesToDataTable(dtLib, "RolesXml", typeof(object), xmlDocRoleMappings.OuterXml);
            AddColumnWithValuesToDataTable(dtLib, "AssignTemplateRoles", typeof(bool), assignTemplateRoles);
            AddColumnWithValuesToDataTable(dtLib, "AssignBasisModules", typeof(bool), assignBasisModules);
            AddColumnWithValuesToDataTable(dtLib, "FK_PageZuContextInserted", typeof(Guid), Guid.Empty);
            // Exactly one row, so the update sends a single call.
            dtLib.Rows.Add(dtLib.NewRow());
            IDataAccessObject dao = getDataAccessObject("PageZuContextCopyTemplate", true);
            try
            {
                BeginnTran();
                dao.Update(dtLib);
                CommitTran();
                // Read only after the commit, from row 0 of the parameter table.
                Guid pkRootPage = dtLib.FieldWithCheck<Guid>("FK_PageZuContextInserted", 0);
                return pkRootPage;
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Generates a XML document out of a key/value mapping provided by a data table.
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="keyName"></param>
        /// <param name="valueName"></param>
        /// <returns></returns>
        private XmlDocument GetMappingXmlDocument(DataTable dt, string keyName, string valueName)
        {
            XmlDocument xmlDocMappings = new XmlDocument();

            XmlElement mappings = xmlDocMappings.CreateElement("mappings");
            XmlNode mappingsNode = xmlDocMappings.AppendChild(mappings);

            // Output shape:
            // <mappings><mapping><source>key</source><destination>key</destination></mapping>...</mappings>.
            foreach (DataRow row in dt.Rows)
            {
                // Fields of deleted rows cannot be read, so those mappings are left out.
                if (row.RowState == DataRowState.Deleted) continue;
                XmlElement mapping = xmlDocMappings.CreateElement("mapping");
                XmlNode source = xmlDocMappings.CreateElement("source");
                XmlNode destination = xmlDocMappings.CreateElement("destination");

                source.InnerText = row.FieldI( keyName, new Guid()).ToString();
                destination.InnerText = row.FieldI( valueName, new Guid()).ToString();
                mapping.AppendChild(source);
                mapping.AppendChild(destination);
                mappingsNode.AppendChild(mapping);
            }
            return xmlDocMappings;
        }
        #endregion

    }
}
