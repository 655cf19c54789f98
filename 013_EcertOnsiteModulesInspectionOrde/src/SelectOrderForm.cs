/*
 * Lets the user pick an inspector and a language, loads that inspector's orders into a grid where
 * rows can be ticked, and on OK turns the ticked rows into OrderItem objects that the caller reads
 * from SelectedOrders. DataBind starts LoadInspectors asynchronously through a delegate
 * BeginInvoke, and LoadInspectors hands its result back to the UI thread with Invoke.
 * EndLoadInspectors then sets the combo's selection, which raises
 * cbxInspectors_SelectedIndexChanged, and that starts LoadOrders the same way, ending in
 * EndLoadOrders or EndLoadWithError. SetLoading is the shared switch that disables the inspector
 * combo and shows or hides the progress panel around each load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Linq;
using Infragistics.Win.UltraWinGrid;
using System.Configuration;
using Ecert.Onsite.Document;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Midetec.Core;
using Ecert.Onsite.UI.Controls;
using Midetec.ImageLib;

namespace Ecert.Onsite.Modules.InspectionOrder
{
    public partial class SelectOrderForm : OfflineFormBase
    {
        /// <summary>
        /// Combo box entry that pairs a person key with a display name; ToString returns the name,
        /// so that is what the combo shows.
        /// </summary>
        private class InspectorItem
        {
            private Guid _id;
            private string _name;

            public InspectorItem(Guid id, string name)
            {
                _id = id;
                _name = name;
            }

            public Guid ID
            {
                get { return _id; }
            }

            public string Name
            {
                get { return _name; }
            }

            public override string ToString()
            {
                return _name;
            }
        }
        /// <summary>
        /// Read once in the constructor; when true, grdInspectionOrders_BeforeEnterEditMode lets
        /// rows that are already checked out be ticked.
        /// </summary>
        private bool _allowDownloadAlreadyCheckedOut = false;

        /// <summary>
        /// Fills the language combo with the supported cultures and preselects the current UI
        /// culture. Touch support follows the IsTabletMode user setting, which defaults to false.
        /// </summary>
        public SelectOrderForm()
        {
            InitializeComponent();

            var service = ServiceManager.Current.GetService<ILocalizationService>();

            cbxLanguage.DisplayMember = "DisplayName";
            foreach (var ci in service.GetSupportedLanguages())
            {
                cbxLanguage.Items.Add(ci);
            }
            cbxLanguage.SelectedItem = service.CurrentCultureUI;

            ultraTouchProvider.Enabled = ServiceManager.Current.GetService<IUserSettingsService>().GetSetting("IsTabletMode", false);

            // The comparison ignores case, so "TRUE" and "True" also enable it; a missing key
            // yields null, which never equals "true", so the flag stays false.
            _allowDownloadAlreadyCheckedOut = string.Compare(System.Configuration.ConfigurationManager.AppSettings["AllowDownloadAlreadyCheckedOut"], "true", true) == 0;
        }

        /// <summary>
        /// Assigned only in btnOK_Click, where it is an empty array if no orders were ever loaded;
        /// if the form is closed with Cancel it keeps its default null.
        /// </summary>
        public OrderItem[] SelectedOrders
        {
            get;
            set;
        }
        /// <summary>
        /// Runs on the UI thread through Invoke from either background loader: it re-enables the
        /// combo, hides both kinds of progress indicator and only then passes the exception to
        /// Exceptions.Handle.
        /// </summary>
        private void EndLoadWithError(Exception err)
        {
            SetLoading(false, false);
            ProgressRollerInspectors.Stop();
            lblProgressInspectors.Visible = false;
            ProgressRollerInspectors.Visible = false;
            Exceptions.Handle(err);
        }

        /// <summary>
        /// Runs on the UI thread. It rebuilds the inspector list from the PK_Person and Name
        /// columns of the first table and preselects the row whose person key equals the logged-in
        /// user's FK_User; if several rows match, the last one wins.
        /// </summary>
        private void EndLoadInspectors(DataSet ds, InspectionOrderLoader loader)
        {
            if (IsDisposed)
            {
                return;
            }

            this.cbxInspectors.BeginUpdate();
            this.cbxInspectors.Items.Clear();
            int i = 0;
            // Stays -1 (no selection) when no row belongs to the logged-in user.
            int selIndex = -1; // default selection

            foreach (DataRow row in ds.Tables[0].Rows)
            {
                this.cbxInspectors.Items.Add(new InspectorItem(Midetec.Core.ConvertEx.GuidFromValue(row["PK_Person"]), row["Name"].ToString()));

                //LOGON-ID FOR PRESELECTION
                if (loader.LoginResult.FK_User == Midetec.Core.ConvertEx.GuidFromValue(row["PK_Person"]))
                {
                    selIndex = i;
                }
                i++;
            }

            this.cbxInspectors.EndUpdate();
            
            ProgressRollerInspectors.Stop();
            lblProgressInspectors.Visible = false;
            ProgressRollerInspectors.Visible = false;
            SetLoading(false, false);
            // The text of the hidden warning label is reused as the message box text when no
            // inspectors came back.
            if (cbxInspectors.Items.Count == 0)
            {
                Utils.ShowWarn(lblInspectorWarning.Text);
            }

            // Items.Clear already left the index at -1, so only a match changes it and raises
            // SelectedIndexChanged, which downloads that inspector's orders. This comes after
            // SetLoading(false, false) because the handler calls SetLoading(true, true); the
            // reverse order would hide the panel it just showed.
            this.cbxInspectors.SelectedIndex = selIndex; 
        }

        /// <summary>
        /// Runs on a thread-pool thread. It optionally checks the web service first, then fetches
        /// the orders, adds the Selected column and marshals the DataSet to EndLoadOrders; any
        /// exception, including the one thrown here, goes to EndLoadWithError instead.
        /// </summary>
        private void LoadOrders(InspectionOrderLoader loader, InspectorItem inspector,string language)
        {
            try
            {
              
                // check, if services are OK!
                ISystemSettingsService systemSettingsService = Ecert.Onsite.Core.Services.ServiceManager.Current.GetService<Ecert.Onsite.Core.Services.ISystemSettingsService>();

                // The check runs by default, including when no system settings service is
                // registered.
                bool checkServiceStatus = true;
                if (systemSettingsService!=null)
                {
                    string checkoutAllowedBySeveralUsers = systemSettingsService.GetSetting<string>("CheckoutAllowedBySeveralUsers", "false");
                    // Exact, case-sensitive match: only the string "false" turns the check off;
                    // "False" or any other value keeps it on.
                    if (checkoutAllowedBySeveralUsers == "false")
                    {
                        checkServiceStatus = false;
                    }
                }
                
                if (checkServiceStatus)
                {
                    var result = loader.EcertWebInspectionServiceCheckValid(language);
                    // Loading fails when the check is not successful, or when checkout by several
                    // users is allowed but eCertWeb is not connected. The service's own message is
                    // used when it sent one; otherwise the fixed text is used.
                    if (!result.Success || (result.CheckoutAllowedBySeveralUsers && !result.EcertWebIsConnected))
                    {
                        string message = "eCertWeb not connected with service!";

                        if (!string.IsNullOrEmpty(result.Message))
                            message = result.Message;

                        throw new Exception(message);
                    }
                }

                var ds = loader.GetOrders(inspector.ID, language);

                // The form can be closed while GetOrders is running; returning here keeps Invoke
                // from being called on a disposed form.
                if (this.IsDisposed)
                {
                    return;
                }

                // Default false and no nulls, so every row has a real bool that btnOK_Click and
                // the grid's checkbox can use without a null check.
                DataColumn col = new DataColumn("Selected", typeof(bool));
                col.DefaultValue = false;
                col.AllowDBNull = false;
                col.ReadOnly = false;
                ds.Tables[0].Columns.Add(col);

                // Invoke blocks this worker thread until EndLoadOrders has finished on the UI
                // thread.
                this.Invoke(new Action<DataSet>(EndLoadOrders), new object[] { ds });
            }
            catch (Exception err)
            {
                this.Invoke(new Action<Exception>(EndLoadWithError), new object[] { err });
            }
        }

        /// <summary>
        /// On the first load it binds the DataSet and applies the saved grid settings. On later
        /// loads it clears the bound DataSet and merges in the new one, so the user's layout is
        /// kept. It then applies column order, widths, the checked-out icons and the greying of
        /// rows with FreieFristen.
        /// </summary>
        private void EndLoadOrders(DataSet ds)
        {
            if (this.IsDisposed)
            {
                return;
            }

            ProgressPanel.ProgressText = lblProgressUpdatingView.Text;

            // If the grid was empty when loading, load the settings from the configuration
            // otherwise it resetting the grid visible to DEFAULT.
            bool loadSettings = this.grdInspectionOrders.DataSource == null;

            grdInspectionOrders.BeginUpdate();
            // The grid shows the "Orders" table, while LoadOrders and btnOK_Click work on
            // Tables[0]; both paths rely on that being the same table.
            grdInspectionOrders.DataMember = "Orders";

            // Clear followed by Merge keeps the same DataSet bound, which is why loadSettings is
            // false on a reload.
            if (grdInspectionOrders.DataSource != null)
            {
                ((DataSet)grdInspectionOrders.DataSource).Clear();
                ((DataSet)grdInspectionOrders.DataSource).Merge(ds, false);
            }
            else
            {
                grdInspectionOrders.DataSource = ds;
            }

            // The array index becomes each column's VisiblePosition: "Selected" is 0,
            // "Ausgechecked" 1 and "InspectionNumber" 2. Every name listed must be a column of the
            // loaded table.
            var visibleColumns = new string[] {
                "Selected",
                "Ausgechecked",
                "InspectionNumber",
                "Name",
                "Msg",
                "PrioritaetText",
                "Nr",
                "Nr2",
                "Kontrolldienstleistung",
                "KontrollartLoc",
                "PlanDatum",
                "PlanDatumTime",
                "SollVonDatum",
                "SollBisDatum",
                "Saison",
                "ProbenNahme",
                "Kontakt",
                "Telefon",
                "Mobil",
                "Strasse",
                "PLZ",
                "Ort",
                "LandBezeichnung",
                "AnmerkungKontrollor",
                "AnmerkungKontrollor2",
                "Kontrolldauer",
                "Erhalten",
                "LetzteKontrolle",
                "Kontrollstelle",
                "Sprache",
                "TimeStamp",
                "TimeStampAnl",
                "Ueberfaellig",
                "IsCoAuditor",
                "InspectionRiskRating",
                "InspectionRiskRatingCalculated",
                "AnmerkungZertifizierer",
                "Facilities",
                "MainPersonNamesForFacility"
            };
            for (var i = 0; i < visibleColumns.Length; i++)
            {
                grdInspectionOrders.DisplayLayout.Bands[0].Columns[visibleColumns[i]].Header.VisiblePosition = i;
            }

            // The first four columns are pinned to the left, always shown and left out of the
            // column chooser, so the user cannot hide the checkbox, the status icon, the order
            // number or the name.
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Selected"].Header.Fixed = true;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Selected"].Hidden = false;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Selected"].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Selected"].Width = 50;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Ausgechecked"].Header.Fixed = true;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Ausgechecked"].Hidden = false;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Ausgechecked"].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Ausgechecked"].AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Ausgechecked"].Width = 60;
            // Any exception from clearing an existing filter on the status column is ignored.
            try { grdInspectionOrders.DisplayLayout.Bands[0].ColumnFilters["Ausgechecked"].ClearFilterConditions(); }
            catch { }

            grdInspectionOrders.DisplayLayout.Bands[0].Columns["InspectionNumber"].Header.Fixed = true;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["InspectionNumber"].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["InspectionNumber"].Hidden = false;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["InspectionNumber"].Width = 90;

            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Name"].Header.Fixed = true;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Name"].Hidden = false;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Name"].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;

            grdInspectionOrders.DisplayLayout.Bands[0].Columns["PrioritaetText"].Width = 60;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["PlanDatum"].Width = 90;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["PlanDatumTime"].Width = 90;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["SollVonDatum"].Width = 90;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["SollBisDatum"].Width = 90;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Saison"].Width = 50;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Kontakt"].Width = 60;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["PLZ"].Width = 70;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["LandBezeichnung"].Width = 100;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Kontrolldauer"].Width = 85;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Erhalten"].Width = 90;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["LetzteKontrolle"].Width = 90;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Sprache"].Width = 60;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["TimeStamp"].Width = 90;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["TimeStampAnl"].Width = 90;
            grdInspectionOrders.DisplayLayout.Bands[0].Columns["Ueberfaellig"].Width = 55;
 
            // These columns are only hidden from the user, by HideSystemHiddenColums further down;
            // the key columns are registered with the grid separately.
            grdInspectionOrders.SystemHiddenColumns.AddRange(new string[]{"Anm2", "FK_KonzertDienstleistungen", "Betreff", "Anrede", "Rechtsform", "Land", "Kontrollart"});
            grdInspectionOrders.SetKeyColumns(new string[]{"PK_Nachrichten", "PK_KonzertSammelauftrag", "FK_PersonSubjekt", "PrioritaetIcon", "DokumenteExists"});

            // Maps cell values of the Kontakt column to icons: 0 shows the info icon and 1 shows
            // the person-info icon.
            var columnTypeImages = new Dictionary<object, Image>();
            columnTypeImages.Add(0, Midetec.ImageLib.Application.status_info_16x16);
            columnTypeImages.Add(1, Midetec.ImageLib.Person.person_info_16x16);
            this.grdInspectionOrders.SetColumnTypeImage("Kontakt", columnTypeImages);
            // Runs only on the first bind, after the DataSource has been set, so the saved layout
            // applies to columns that already exist.
            if (loadSettings)
            {
                // Load settings AFTER the DataBind!
                SettingsManager.LoadSettings(this.grdInspectionOrders);
            }

            this.grdInspectionOrders.HideSystemHiddenColums();

            // The value list is kept across reloads, so it is created only once. True shows the
            // CheckedOut image and false shows CheckedIn; the display texts are only whitespace,
            // so the cell shows just the icon.
            if (grdInspectionOrders.DisplayLayout.Bands[0].Columns["Ausgechecked"].ValueList == null)
            {
                // Must be done after the HideSystemHiddenColumns
                var list = this.grdInspectionOrders.DisplayLayout.ValueLists.Add("CheckedOut");
                list.ValueListItems.Add(true).Appearance.Image = this.ImgGrid.Images["CheckedOut"];
                list.ValueListItems.Add(false).Appearance.Image = this.ImgGrid.Images["CheckedIn"];
                list.ValueListItems[0].DisplayText = "\u00A0";
                list.ValueListItems[1].DisplayText = " ";
                grdInspectionOrders.DisplayLayout.Bands[0].Columns["Ausgechecked"].ValueList = list;
                grdInspectionOrders.DisplayLayout.Bands[0].Columns["Ausgechecked"].CellAppearance.ImageHAlign = Infragistics.Win.HAlign.Center;
            }

            // Every cell can be activated but not edited, except Selected, which is the only
            // editable column and keeps the default fixed-header indicator.
            foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn column in grdInspectionOrders.DisplayLayout.Bands[0].Columns)
            {
                column.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
                column.Header.FixedHeaderIndicator = Infragistics.Win.UltraWinGrid.FixedHeaderIndicator.Button;
                if (column.Key == "Selected")
                {
                    column.CellActivation = Infragistics.Win.UltraWinGrid.Activation.AllowEdit;
                    column.Header.FixedHeaderIndicator = Infragistics.Win.UltraWinGrid.FixedHeaderIndicator.Default;
                }
            }

            // Rows with FreieFristen set are drawn in grey and get the explanation as a tooltip;
            // grdInspectionOrders_BeforeEnterEditMode also refuses to tick them.
            foreach (Infragistics.Win.UltraWinGrid.UltraGridRow row in grdInspectionOrders.Rows)
            {
                if ((bool)(row.GetCellValue("FreieFristen")))
                {
                    row.CellAppearance.ForeColor = Color.LightGray;
                    row.ToolTipText = lblCannotCheckoutFreieFristen.Text;
                }
            }

            // Configure row filtering

            grdInspectionOrders.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
            grdInspectionOrders.ShowFilterRow(true, true);

            grdInspectionOrders.DisplayLayout.Override.MaxSelectedRows = -1;
            grdInspectionOrders.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            grdInspectionOrders.EndUpdate();
            // Localize runs after EndUpdate; SetLoading then re-enables the combo and hides the
            // progress panel shown by cbxInspectors_SelectedIndexChanged.
            Localize();
            SetLoading(false, false);
        }

        /// <summary>
        /// Starts the order download on a thread-pool thread. The language is passed as
        /// SelectedItem.ToString(), which for a CultureInfo is its name, such as "de-DE". If no
        /// loader is registered, no load starts and the loading state set here is not cleared by
        /// this method.
        /// </summary>
        private void cbxInspectors_SelectedIndexChanged(object sender, EventArgs e)
        {
            var inspector = (InspectorItem)(cbxInspectors.SelectedItem);
            var action = new Action<InspectionOrderLoader, InspectorItem, string>(LoadOrders);

            this.SetLoading(true, true);
            ProgressPanel.ProgressText = lblProgressDownloadingOrders.Text;
            var runtime = ServiceManager.Current.GetService<IRuntimeService>();
            if (runtime.Loader != null)
            {
                action.BeginInvoke((InspectionOrderLoader)(runtime.Loader), inspector, cbxLanguage.SelectedItem.ToString(), null, null);
            }
        }

        /// <summary>
        /// Applies only to the Selected cell of a data row. Rows with FreieFristen can never be
        /// ticked; rows that are already checked out can be ticked only when the
        /// AllowDownloadAlreadyCheckedOut setting is on.
        /// </summary>
        private void grdInspectionOrders_BeforeEnterEditMode(object sender, CancelEventArgs e)
        {
            if (grdInspectionOrders.ActiveCell != null && grdInspectionOrders.ActiveRow.IsDataRow && grdInspectionOrders.ActiveCell.Column.Key == "Selected")
            {
                if ((bool)(grdInspectionOrders.ActiveRow.GetCellValue("FreieFristen")))
                {
                    e.Cancel = true;
                    return;
                }

                if (_allowDownloadAlreadyCheckedOut)
                    return;

                e.Cancel = (bool)(grdInspectionOrders.ActiveRow.GetCellValue("Ausgechecked"));                
            }
        }

        /// <summary>
        /// Worker-thread counterpart of DataBind: it fetches the inspector list and hands it to
        /// EndLoadInspectors on the UI thread, or hands any exception to EndLoadWithError.
        /// </summary>
        private void LoadInspectors(InspectionOrderLoader loader)
        {
            try
            {
                var ds = loader.GetInspectors();

                if (this.IsDisposed)
                {
                    return;
                }

                this.Invoke(new Action<DataSet, InspectionOrderLoader>(EndLoadInspectors), new object[] { ds, loader });
            }
            catch (Exception err)
            {
                this.Invoke(new Action<Exception>(EndLoadWithError), new object[] { err });
            }
        }

        /// <summary>
        /// The combo is disabled for as long as isLoading is true. The panel appears only when both
        /// flags are true and is brought to the front because it sits over the grid; every other
        /// combination hides it.
        /// </summary>
        private void SetLoading(bool isLoading, bool showProgressPanel)
        {
            this.cbxInspectors.Enabled = !isLoading;

            if (isLoading && showProgressPanel)
            {
                ProgressPanel.BringToFront();
                ProgressPanel.Visible = true;
                ProgressPanel.Start();
            }
            else
            {
                ProgressPanel.Visible = false;
            }
        }

        /// <summary>
        /// Loads the inspector list once; later calls return early while the combo still has items.
        /// During this load only the small roller is shown, not the progress panel.
        /// </summary>
        public override void DataBind()
        {
            if (this.cbxInspectors.Items.Count > 0)
            {
                return; //INSPECTORS ALREADY LOADED
            }

            SetLoading(true, false);  
            ProgressRollerInspectors.Start();
            lblProgressInspectors.Visible = true;
            ProgressRollerInspectors.Visible = true;
            var action = new Action<InspectionOrderLoader>(LoadInspectors);
            var runtime = ServiceManager.Current.GetService<IRuntimeService>();
            if (runtime.Loader != null)
            {
                action.BeginInvoke((InspectionOrderLoader)(runtime.Loader), null, null);
            }            
        }

        /// <summary>
        /// Builds SelectedOrders from the rows whose Selected flag is true. For rows with
        /// DokumenteExists it opens a modal document picker, and the chosen documents are added
        /// only when that dialog returns OK. The order is kept either way, and the form closes with
        /// OK even if nothing was ticked.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.SelectedOrders = new OrderItem[0];

            if (grdInspectionOrders.DataSource != null)
            {
                var orderItems = new List<OrderItem>();
                foreach (DataRow row in ((DataSet)(grdInspectionOrders.DataSource)).Tables[0].Rows)
                {
                    if ((bool)row["Selected"])
                    {
                        var orderItem = new OrderItem(true, Midetec.Core.ConvertEx.GuidFromValue(row["PK_KonzertSammelauftrag"]));
                        orderItem.CustomerName = row["Name"].ToString();
                        orderItem.OrderNo = row["InspectionNumber"].ToString();
                        // The language stored on each order is the CultureInfo name of the current
                        // combo selection.
                        orderItem.Language = ((CultureInfo)cbxLanguage.SelectedItem).Name;

                        orderItems.Add(orderItem);

                        if ((bool)row["DokumenteExists"])
                        {
                            using (var selectDocumentForm = new SelectDocumentForm(orderItem.ID, orderItem.OrderNo, orderItem.Language, row["Nr"].ToString(), orderItem.CustomerName))
                            {
                                var runtime = ServiceManager.Current.GetService<IRuntimeService>();
                                if (runtime.ShowAsModalDialog(selectDocumentForm) == DialogResult.OK)
                                {
                                    orderItem.Documents.AddRange(selectDocumentForm.SelectedDocuments);
                                }
                            }
                        }
                    }
                }

                this.SelectedOrders = orderItems.ToArray();
            }

            this.DialogResult = DialogResult.OK;

            this.Close();
        }

        /// <summary>
        /// A click on Kontakt fetches the contact details through the loader on the UI thread and
        /// shows them in a dialog. A click on Anm2 whose value is 1 opens AnmerkungKontrollor2
        /// read-only, at the mouse position, titled with the column caption. Clicks on any other
        /// column do nothing.
        /// </summary>
        private void grdInspectionOrders_ClickCell(object sender, ClickCellEventArgs e)
        {
            switch (e.Cell.Column.Key)
            {
                case "Kontakt":

                    var runtime = ServiceManager.Current.GetService<IRuntimeService>();
                    var akteId = (Guid)e.Cell.Row.GetCellValue("PK_KonZertSammelauftrag");
                    using (var kontaktdetailForm = new ContactInfoForm(((InspectionOrderLoader)runtime.Loader).GetPersonContactInfo(akteId, cbxLanguage.SelectedItem.ToString())))
                    {
                        kontaktdetailForm.ShowDialog();
                    }

                    break;
                case "Anm2":
                    // Convert.ToInt16 accepts numeric and boolean cell values, so a stored true
                    // also counts as 1 here.
                    if (Convert.ToInt16(e.Cell.Value) == 1)
                    {
                        using (var edit = new MultiLineTextEditForm(e.Cell.Row.GetCellValue("AnmerkungKontrollor2").ToString()))
                        {
                            edit.Text = e.Cell.Column.Header.Caption;
                            edit.ReadOnly = true;
                            edit.Location = Control.MousePosition;
                            edit.StartPosition = FormStartPosition.Manual;
                            edit.ShowDialog(this);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
