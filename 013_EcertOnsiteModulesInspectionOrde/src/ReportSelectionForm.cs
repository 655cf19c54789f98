/*
 * Shows a dialog that lists the reports available for the print items, lets the user toggle a
 * report's boolean parameters, and can export a report's data source as XML. The constructor fills
 * a two-column DataTable with each report's name and its ReportConfiguration object, binds it to
 * the grid and hides the object column. Activating a row rebuilds checkboxes bound to that
 * configuration's parameters, so edits go straight into the stored object. Double-clicking a row
 * or pressing OK puts that same object in SelectedConfiguration and closes with OK.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.UI;

namespace Ecert.Onsite.Modules.InspectionOrder {
    using Ecert.Onsite.Document;
    using Ecert.Onsite.Core;
    using Ecert.Onsite.Core.Services;
    using Ecert.Onsite.Core.Services.Reporting;
    using System.Collections.Generic;
    using System.Data;
    using IO = System.IO;
    using Ecert.Onsite.Modules.InspectionOrder.ReportDatasources;
    using System.Configuration;

    /// <summary>
    /// Value type that groups a node's type and ID with two more GUIDs and the Art number; chaining
    /// to this() zero-fills every field before the body assigns them.
    /// </summary>
    struct NodePathInfo {
        public NodeType NodeType;
        public Guid ID;
        public Guid IDLeitfaden;
        public Guid IDDienstleistung;
        public int Art;

        public NodePathInfo(NodeType nodeType, Guid id, Guid idLeitfaden,Guid idDienstleistung , int art) : this() {
            NodeType = nodeType;
            ID = id;
            this.IDLeitfaden=idLeitfaden;
            this.IDDienstleistung=idDienstleistung;
            Art=art;
        }
    }

    public partial class ReportSelectionForm : Ecert.Onsite.UI.OfflineFormBase {
        /// <summary>
        /// Kept for the export button, which loads only the first item.
        /// </summary>
        IEnumerable<InspectionOrderStorageItem> printItems;
        bool onlinePrint;
        /// <summary>
        /// Grid data source; the Config column holds the ReportConfiguration instance itself, so
        /// every handler gets from a grid row back to its configuration by reading that column.
        /// </summary>
        DataTable dtReports;

        public ReportSelectionForm(IEnumerable<InspectionOrderStorageItem> printItems, bool onlinePrint) {
            InitializeComponent();

            this.printItems = printItems;
            this.onlinePrint = onlinePrint;
            dtReports = new DataTable();
            dtReports.Columns.Add("Reportname", typeof(string));
            dtReports.Columns.Add("Config", typeof(ReportConfiguration));

            Localize();

           
            // Only a single print item narrows the report list by its ID; with zero or two items,
            // null is passed.
            Guid? IDDienstleistung= null;
            if (printItems.Count() == 1) {
                IDDienstleistung = printItems.First().ID;
            }
            foreach(var rpt in ServiceManager.Current.GetService<IReportingService>().GetAvailableReports(onlinePrint, IDDienstleistung)){
             // Passing true accepts the new rows, so they are loaded as unchanged rows.
             dtReports.LoadDataRow(new object[]{rpt.Name,rpt}, true);
            }
            

            grdReports.DataSource = dtReports;
            // These band settings follow the DataSource assignment because the band's columns
            // exist only once the grid is bound.
            grdReports.DisplayLayout.Bands[0].PerformAutoResizeColumns(true, Infragistics.Win.UltraWinGrid.PerformAutoSizeType.VisibleRows);
            grdReports.DisplayLayout.Bands[0].Columns["Config"].Hidden = true;
            grdReports.DisplayLayout.Bands[0].ColHeadersVisible = false;
            grdReports._ShowMatches = false;
            grdReports.SetMatches();

            // Touch support follows the user's tablet setting, which defaults to false.
            ultraTouchProvider.Enabled = ServiceManager.Current.GetService<IUserSettingsService>().GetSetting<bool>("IsTabletMode", false);
            string str = ConfigurationManager.AppSettings.Get("ExportReportXmlActive");
            // Only the text "true", in any letter case, shows the export button; "1" or "yes"
            // leaves it hidden.
            if (!String.IsNullOrEmpty(str) && str.ToLower() == "true") {
                btnExportDatasource.Visible = true;
            }
        }
        
        #region Localization

        public override void Localize() {
            var translation = ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.ReportSelectionForm");

            LocalizationHelper.Localize(this, translation);

            // When the translation hides the Parameters group, the reports group widens to 713,
            // which is its 380 plus the 5 margin plus the 328 of the parameters group.
            if (!translation.GetVisible("Parameters")) {
                grpAvailableReports.Width = 713;
            }
        }
        #endregion

        /// <summary>
        /// True once at least one report was loaded; callers can check this before showing the
        /// dialog.
        /// </summary>
        public bool HasReports { get { return this.dtReports.Rows.Count > 0; } }

        public ReportConfiguration SelectedConfiguration { get; private set; }

        #region Events

        private void ecUltraGrid1_BeforeEnterEditMode(object sender, System.ComponentModel.CancelEventArgs e) {
            // Cancelling every edit attempt keeps the grid read-only.
            e.Cancel = true;
        }

        private void ecUltraGrid1_DoubleClickRow(object sender, Infragistics.Win.UltraWinGrid.DoubleClickRowEventArgs e) {
            // Double clicks on rows that are not data rows, such as headers, are ignored.
            if (e.Row != null && e.Row.IsDataRow) {
                var config = (ReportConfiguration)((DataRowView)(e.Row.ListObject))["Config"];
                this.SelectedConfiguration = config;

                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void ecUltraGrid1_AfterRowActivate(object sender, EventArgs e) {
            if (grdReports.ActiveRow != null && grdReports.ActiveRow.IsDataRow) {
                var config = (ReportConfiguration)((DataRowView)(grdReports.ActiveRow.ListObject))["Config"];

                // Clearing first stops checkboxes from the previously activated report from piling
                // up.
                ParameterPanel.Controls.Clear();

                foreach (var p in config.Parameters) {
                    // Only visible boolean parameters get a checkbox; all others keep their values
                    // untouched.
                    if (p.Type == typeof(bool) && p.Visible) {
                        var ckb = new CheckBox() {
                            Text = p.DisplayName,
                            AutoSize = true,
                            Checked = p.Value != null && (bool)p.Value
                        };
                        ParameterPanel.Controls.Add(ckb);
                        ckb.Visible = true;

                        // The binding pushes the checkbox state back to p.Value, so reactivating
                        // the row later shows the edited value.
                        ckb.DataBindings.Add("Checked", p, "Value");
                    }
                }

            }
        }

        private void btnOK_Click(object sender, EventArgs e) {
            // The result is set to OK only when a data row is active.
            if (grdReports.ActiveRow != null && grdReports.ActiveRow.IsDataRow) {
                var config = (ReportConfiguration)((DataRowView)(grdReports.ActiveRow.ListObject))["Config"];

                this.SelectedConfiguration = config;

                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void btnExportDatasource_Click(object sender, EventArgs e) {
            // Export needs print items and an active data row.
            if (printItems != null && grdReports.ActiveRow != null && grdReports.ActiveRow.IsDataRow) {
                var config = (ReportConfiguration)((DataRowView)(grdReports.ActiveRow.ListObject))["Config"];
                var loc = ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.ReportSelectionForm");
                using (SaveFileDialog sfd = new SaveFileDialog()) {
                    sfd.DefaultExt = ".xml";
                    sfd.Filter = "Xml Files (*.xml)|*.xml";
                    if (sfd.ShowDialog(this) == DialogResult.OK) {
                        try {
                            string sFilePath = sfd.FileName;
                            // An unresolvable loader type name is turned into an exception so the
                            // catch below reports it.
                            var loaderType = Type.GetType(config.LoaderType);
                            if (loaderType == null) {
                                throw new Exception("LoaderType " + config.LoaderType + " was not found!");
                            }
                            
                            // Only the first print item is loaded, even when several were
                            // selected.
                            var orderItem = printItems.First();
                            var inspectionOrder = orderItem.Load();
                            
                            var reportDatasourceLoader=(IReportDatasourceLoader)Activator.CreateInstance(loaderType);
                            var reportDatasource = reportDatasourceLoader.Load(inspectionOrder);

                            // The cast expects a DataSetReportDatasource; any other kind throws
                            // and is shown by the catch. WriteSchema stores the schema with the
                            // data so column types survive reading it back.
                            var ds = ((DataSetReportDatasource)reportDatasource).Data;
                            ds.WriteXml(sFilePath, XmlWriteMode.WriteSchema);
                            Utils.ShowInfo(loc.GetText("INFO.DatasourceExported", "Datasource was exported successfully!"));
                        } catch (Exception ex) {
                            // Any failure is shown as an error message and the dialog stays open.
                            Utils.ShowError(ex.Message);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
