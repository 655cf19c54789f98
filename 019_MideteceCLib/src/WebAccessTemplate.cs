/*
 * Edits web access templates. GetMetaDaten loads the web project list used for selection. GetDaten
 * loads one template and, unless the instance was built for searching, the role list, two template
 * link tables, the module table and the group and role tables of one module. GetDatenModuleDetail
 * can be called again for each module. Update saves the template and, outside search mode, all
 * detail tables in one transaction.
 */
using System;
using IDataAccessLayerBase;
using System.Data;
using ValnoVio.eCInterfaces;



namespace Midetec.eCLib
{
    #region eine handgeschriebene IDataLib

    public class WebAccessTemplate :
        eCDataLib, IDataLib
    {
        #region class specifics

        private static DataSet _dsMeta;

        /// <summary>
        /// Set in the constructor. When true, GetDaten loads and Update saves only the
        /// WebAccessTemplate table.
        /// </summary>
        private bool  IsSuche;

        #endregion class specifics

        #region DataLib Methoden

        protected override DataSet _DsMeta
        {
            get
            {
                return WebAccessTemplate._dsMeta;
            }
            set
            {
                WebAccessTemplate._dsMeta = value;
            }
        }
        public WebAccessTemplate(bool isSuche) : base()
        {
            IsSuche = isSuche;
        }

        #region Meta

        public override void GetMetaDaten()
        {

            this.DsMeta = new DataSet();

            IDataAccessObject data = this.getDataAccessObject("WebProjectCmb");

            DataTable dt = data.GetDaten();
            dt.TableName = "hilWebProjectCmb";
            // InsertRowForNothingSelected runs unless the list has exactly one row, e.g. it runs
            // for 0 or 3 projects but not for 1.
            if (dt.Rows.Count != 1)
                this.InsertRowForNothingSelected(dt);

            this.DsMeta.Tables.Add(dt);
        }

        #endregion Meta

        #region Daten

        public void GetDaten()
        {
            // Guid.Empty is passed as the template key and detail data is left out.
            GetDaten(Guid.Empty, false);
        }

        public void GetDaten(Guid PK_WebAccessTemplate, bool inklDetailDaten = false)
        {
            this.addDsTable("WebAccessTemplate", new string[] { PK_WebAccessTemplate.ToString() });

            if (IsSuche)
                return;

            this.addDsTable("RollenAdmin", Array.Empty<string>());

            // The same server table is loaded twice under two local names, each with a different
            // second parameter. Both are registered with RegisterAutoSetPK.
            this.RegisterAutoSetPK(this.addDsTable("WebAccessTemplateZuVorlagen", "WebAccessTemplateZuVorlagenIssue", false, new string[] { PK_WebAccessTemplate.ToString(), Convert.ToString(3029177) }));
            this.RegisterAutoSetPK(this.addDsTable("WebAccessTemplateZuVorlagen", "WebAccessTemplateZuVorlagenTerminate", false, new string[] { PK_WebAccessTemplate.ToString(), Convert.ToString(3029413) }));
            // New rows in either link table default to the current template key.
            DsDaten.Tables["WebAccessTemplateZuVorlagenIssue"].Columns["FK_WebAccessTemplate"].DefaultValue = PK_WebAccessTemplate;
            DsDaten.Tables["WebAccessTemplateZuVorlagenTerminate"].Columns["FK_WebAccessTemplate"].DefaultValue = PK_WebAccessTemplate;

            // Loading with empty keys creates the module and detail tables before any module is
            // chosen, so later calls and Update find them.
            GetDatenModule(Guid.Empty, 0);
            GetDatenModuleDetail(Guid.Empty);
        }


        public void GetDatenModule(Guid PK_WebAccessTemplate,int FK_WebProject)
        {
            this.addDsTable("WebAccessTemplateZuModule", new string[] { PK_WebAccessTemplate.ToString(), FK_WebProject.ToString() });
        }

        public void GetDatenModuleDetail(Guid pk_WebAccessTemplateZuModule)
        {
            string[] _panelTables = new string[]{
                        "WebAccessTemplateZuModuleZuGruppe",
                        "WebAccessTemplateZuModuleZuRolle",
                    };
            // For each table: if it exists, that module's rows are fetched and merged only when
            // none are held yet. Otherwise the table is created through addDsTable and registered
            // for automatic keys.
            foreach (string _panelTable in _panelTables)
            {
                string filter = string.Format("FK_WebAccessTemplateZuModule = '{0}'", pk_WebAccessTemplateZuModule);

                if (DsDaten.Tables.Contains(_panelTable))
                {
                    DataRow[] rows = this.DsDaten.Tables[_panelTable].Select(filter);
                    if (rows.Length == 0)
                    {
                        IDataAccessObject data = this.getDataAccessObject(_panelTable);
                        this.DsDaten.Tables[_panelTable].Merge(data.GetDaten(new string[] { pk_WebAccessTemplateZuModule.ToString() }));
                    }
                }
                else
                {
                    RegisterAutoSetPK(this.addDsTable(_panelTable, new string[] { pk_WebAccessTemplateZuModule.ToString() }));
                }

                // New rows default to the chosen module, and the view shows only that module's
                // rows, while rows of other modules stay loaded for Update.
                this.DsDaten.Tables[_panelTable].Columns["FK_WebAccessTemplateZuModule"].DefaultValue = pk_WebAccessTemplateZuModule;

                this.DsDaten.Tables[_panelTable].DefaultView.RowFilter = filter;

            }
        }

        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        #endregion Daten


        #region update

        public void Update()
        {
            IDataAccessObject data;

            data = this.getDataAccessObject("WebAccessTemplate", true);
            try
            {
                this.BeginnTran();

                // Write order is template, modules, groups, roles, then both link tables through
                // the one WebAccessTemplateZuVorlagen data object.
                data.Update(this.DsDaten.Tables["WebAccessTemplate"]);
                // In search mode only the template table was loaded, so only it is written.
                if (!IsSuche)
                {
                    IDataAccessObject dataZuModule = this.getDataAccessObject("WebAccessTemplateZuModule", true);
                    IDataAccessObject dataZuModuleZuGruppe = this.getDataAccessObject("WebAccessTemplateZuModuleZuGruppe", true);
                    IDataAccessObject dataZuModuleZuRolle = this.getDataAccessObject("WebAccessTemplateZuModuleZuRolle", true);
                    IDataAccessObject dataZuVorlagenIssue = this.getDataAccessObject("WebAccessTemplateZuVorlagen", true);

                    dataZuModule.Update(this.DsDaten.Tables["WebAccessTemplateZuModule"]);
                    dataZuModuleZuGruppe.Update(this.DsDaten.Tables["WebAccessTemplateZuModuleZuGruppe"]);
                    dataZuModuleZuRolle.Update(this.DsDaten.Tables["WebAccessTemplateZuModuleZuRolle"]);
                    dataZuVorlagenIssue.Update(this.DsDaten.Tables["WebAccessTemplateZuVorlagenIssue"]);
                    dataZuVorlagenIssue.Update(this.DsDaten.Tables["WebAccessTemplateZuVorlagenTerminate"]);
                }
                this.CommitTran();
            }
            catch (Exception e)
            {
                this.RollBackTran();
                throw e;
            }
        }

        #endregion update
        #endregion DataLib Methoden
    }

    #endregion eine handgeschriebene IDataLib
}
