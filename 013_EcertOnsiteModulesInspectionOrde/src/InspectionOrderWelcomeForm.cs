/*
 * Lists the locally stored inspection orders in a grid and runs actions on the selected rows:
 * open, delete, print, upload, export to a folder or zip file, import by drag and drop, and
 * system-file imports. The grid's data source is a new list copied from the shared
 * InspectionOrderStorage singleton each time its AfterRefresh event fires or the "include
 * uploaded" box changes. Actions that change storage therefore call Refresh and let that event
 * rebuild the view. The context menu and the explorer bar share the same click handlers, every row
 * action reads its rows through GetSelectedItems, and larger work goes to named commands through
 * ICommandProviderService.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Xml;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Modules.InspectionOrder.Commands;
using Ecert.Onsite.Modules.InspectionOrder.Classes;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Ecert.Onsite.Document;
using Ecert.Onsite.DocumentBase;
using eCert.Resources;
using Infragistics.Win.UltraWinGrid;

namespace Ecert.Onsite.Modules.InspectionOrder
{
    /// <summary>
    /// Implements IContextualCommandTarget so that commands routed with the context data "PRINT" or
    /// "PRINTONLINE" reach the same print handlers as the menu items.
    /// </summary>
    public class InspectionOrderWelcomeForm : OfflineFormBase, IContextualCommandTarget
    {
        /// <summary>
        /// Set only in the Shown handler; keeping it in a field holds a reference to the checker
        /// for as long as the form lives.
        /// </summary>
        private TaskDisruptionChecker taskDisrutionChecker;

        /// <summary>
        /// Order matters here: InitializeComponent must run first so the controls exist. The
        /// checkbox is restored from user settings before its CheckedChanged handler is attached,
        /// so restoring it does not trigger RefreshView. Binding an empty list of the item type
        /// gives the grid its band and columns before FormatGrid looks them up by key. Real rows
        /// arrive only after DataBind calls Refresh and AfterRefresh fires.
        /// </summary>
        public InspectionOrderWelcomeForm()
        {
            this.InitializeComponent();

            var us = ServiceManager.Current.GetService<IUserSettingsService>();
            this.chkIncludeUploadedOrders.Checked = us.GetSetting<bool>("IncludeUploadedOrders", false);
            this.chkIncludeUploadedOrders.CheckedChanged += this.chkIncludeUploadedOrders_CheckedChanged;

            // The storage is a singleton that outlives this form, so Dispose must remove this
            // handler or the storage keeps calling RefreshView on a disposed form.
            InspectionOrderStorage.Instance.AfterRefresh += this.StorageAfterRefresh;
            this.grdInspectionOrders.DataSource = new List<InspectionOrderStorageItem>();
            this.FormatGrid();

            this.ApplyStandardStyle();
        }


        /// <summary>
        /// Runs after InitializeComponent, so these shared small images replace any image the
        /// designer set on the same menu items, such as tsbPersonData's.
        /// </summary>
        private void ApplyStandardStyle()
        {
            this.tsbDelete.Image = eCert.Resources.ResourceManager.GetImage(ResourceRepository.FamFamFam, StandardImage.Delete, ImageSize.Small);
            this.tsbOnline.Image = eCert.Resources.ResourceManager.GetImage(ResourceRepository.FamFamFam, StandardImage.Online, ImageSize.Small);
            this.tsbPrint.Image = eCert.Resources.ResourceManager.GetImage(ResourceRepository.FamFamFam, StandardImage.Print, ImageSize.Small);
            this.tsbPrintOnline.Image = eCert.Resources.ResourceManager.GetImage(ResourceRepository.FamFamFam, StandardImage.PrintOnline, ImageSize.Small);
            this.tsbExport.Image = eCert.Resources.ResourceManager.GetImage(ResourceRepository.FamFamFam, StandardImage.Export, ImageSize.Small);
            this.tsbDownload.Image = eCert.Resources.ResourceManager.GetImage(ResourceRepository.FamFamFam, StandardImage.Download, ImageSize.Small);
            this.tsbOpen.Image = eCert.Resources.ResourceManager.GetImage(ResourceRepository.FamFamFam, StandardImage.Open, ImageSize.Small);
            this.tsbUpgrade.Image = eCert.Resources.ResourceManager.GetImage(ResourceRepository.FamFamFam, StandardImage.Upgrade, ImageSize.Small);
            this.tsbPersonData.Image = eCert.Resources.ResourceManager.GetImage(ResourceRepository.FamFamFam, StandardImage.PersonData, ImageSize.Small);
        }

        /// <summary>
        /// AfterRefresh may be raised off the UI thread; RefreshView handles the thread switch.
        /// </summary>
        private void StorageAfterRefresh(object sender, EventArgs e)
        {
            this.RefreshView();            
        }

        private void RefreshView()
        {
            // The grid may only be touched on the thread that created it. Invoke runs the same
            // method again synchronously on that thread, where InvokeRequired is false, and this
            // call returns.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => this.RefreshView()));
                return;
            }

            // Each call binds a new list, so the grid never shares the storage's own collection.
            // With the box cleared, items in Uploaded status are filtered out: a storage of 3
            // items with one Uploaded shows 2 rows.
            if (this.chkIncludeUploadedOrders.Checked)
            {
                this.grdInspectionOrders.DataSource = new List<InspectionOrderStorageItem>(InspectionOrderStorage.Instance.Items);
            }
            else
            {
                this.grdInspectionOrders.DataSource = new List<InspectionOrderStorageItem>(InspectionOrderStorage.Instance.Items.Where(i => i.Status != StorageItemStatus.Uploaded));
            }
        }

        /// <summary>
        /// Indexes band 0 columns by key, so every key in the Status, Priority and ordering lists
        /// below must be a column of the bound item type or the indexer fails. Only the
        /// hidden-column loops check Exists first.
        /// </summary>
        private void FormatGrid()
        {
            this.grdInspectionOrders.SetModes(ECUltraGrid.GridModes.ExportApplication | ECUltraGrid.GridModes.LocalizeColumns);

            // Joins the current culture's short date and short time patterns; under en-US this
            // gives "M/d/yyyy h:mm tt". CreateDate reuses the same format string.
            this.grdInspectionOrders.DisplayLayout.Bands[0].Columns["LastChange"].Format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            this.grdInspectionOrders.DisplayLayout.Bands[0].Columns["CreateDate"].Format = this.grdInspectionOrders.DisplayLayout.Bands[0].Columns["LastChange"].Format;

            // Maps each storage status to an icon from ImgDocuments by the key names set in
            // InitializeComponent; VersionConflict uses the key "VersionError".
            var images = new Dictionary<object, Image>();
            images.Add(StorageItemStatus.Normal, ImgDocuments.Images["Normal"]);
            images.Add(StorageItemStatus.Error, ImgDocuments.Images["Error"]);
            images.Add(StorageItemStatus.Uploaded, ImgDocuments.Images["Uploaded"]);
            images.Add(StorageItemStatus.Finished, ImgDocuments.Images["Finished"]);
            images.Add(StorageItemStatus.Modified, ImgDocuments.Images["Modified"]);
            images.Add(StorageItemStatus.VersionConflict, ImgDocuments.Images["VersionError"]);
            images.Add(StorageItemStatus.Uploading, ImgDocuments.Images["Uploading"]);
            this.grdInspectionOrders.SetColumnTypeImage("Status", images);


            // HasKontakt values 0 and 1 each get an icon; a click on this column opens the contact
            // dialog in the MouseDown handler.
            var ppimg = new Dictionary<object, Image>();
            ppimg.Add(0, Midetec.ImageLib.Application.status_info_16x16);
            ppimg.Add(1, Midetec.ImageLib.Person.person_info_16x16);
            this.grdInspectionOrders.SetColumnTypeImage("HasKontakt", ppimg);

            // Keys 0 to Count-1 take the images of imageList2 by index (four images are loaded in
            // InitializeComponent, so 0 to 3). Three further fixed keys get images loaded by name
            // at 16 by 16.
            var prio = new Dictionary<object, Image>();
            for(int i = 0; i < this.imageList2.Images.Count; i++)
            {
                prio.Add(i, this.imageList2.Images[i]);
            }
            prio.Add(3032346, Midetec.ImageLib.WinImageProvider.GetImage("infoportal.exclamation1", new Size(16, 16)));
            prio.Add(3035474, Midetec.ImageLib.WinImageProvider.GetImage("infoportal.exclamation2", new Size(16, 16)));
            prio.Add(3035758, Midetec.ImageLib.WinImageProvider.GetImage("infoportal.exclamation3", new Size(16, 16)));

            // A one-character centred caption keeps the 50-pixel Priority column narrow.
            this.grdInspectionOrders.DisplayLayout.Bands[0].Columns["Priority"].Header.Caption = "!";
            this.grdInspectionOrders.DisplayLayout.Bands[0].Columns["Priority"].Header.Appearance.TextHAlign = Infragistics.Win.HAlign.Center;
            this.grdInspectionOrders.SetColumnTypeImage("Priority", prio);


            // When the system setting is 0, or missing and so defaulting to 0, the additional
            // address columns are hidden and also removed from the column chooser, so users cannot
            // show them again. Columns absent from the item type are skipped.
            if (ServiceManager.Current.GetService<ISystemSettingsService>().GetSetting<int>("AdditionalAddresstype", 0) == 0)
            {
                string[] columnsToHide = { "AdditionalAddressStreet", "AdditionalAddressStreet2", "AdditionalAddressPostalCode", "AdditionalAddressCity", "AdditionalAddressCountry",
                                         "AdditionalAddressState", "AdditionalAddressMunicipality", "AdditionalAddressDistrict" };
                foreach (var col in columnsToHide)
                {
                    if (this.grdInspectionOrders.DisplayLayout.Bands[0].Columns.Exists(col))
                    {
                        this.grdInspectionOrders.DisplayLayout.Bands[0].Columns[col].Hidden = true;
                        this.grdInspectionOrders.DisplayLayout.Bands[0].Columns[col].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                    }
                }
            }

            // These two columns are always hidden and kept out of the column chooser, whatever the
            // settings say.
            string[] hiddenColumns = { "TimeStamp", "TimeStampAnl" };
            foreach (var col in hiddenColumns)
            {
                if (this.grdInspectionOrders.DisplayLayout.Bands[0].Columns.Exists(col))
                {
                    this.grdInspectionOrders.DisplayLayout.Bands[0].Columns[col].Hidden = true;
                    this.grdInspectionOrders.DisplayLayout.Bands[0].Columns[col].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                }
            }

            // The array index becomes each column's VisiblePosition, so the first entry is shown
            // leftmost. Columns not named here keep the position the grid gave them.
            string[] columns = {
                                   "Status",
                                   "InspectionNo",
                                   "CustomerName",
                                   "Priority",
                                   "No1",
                                   "No2",
                                   "InspectionServices",
                                   "InspectionType",
                                   "PlannedDate",
                                   "PlannedTime",
                                   "InspectionPeriodFrom",
                                   "InspectionPeriodTo",
                                   "SamplingRequired",
                                   "HasKontakt",
                                   "Phone",
                                   "Mobile",
                                   "EMail",
                                   "Homepage",
                                   "Address",
                                   "AnmerkungKontrollor",
                                   "AnmerkungKontrollor2",
                                   "MandatedTime",
                                   "Inspector",
                                   "InspectionBody",
                                   "Language",
                                   "LastChange",
                                   "CreateDate",
                                   "FileName",
                                   "InspectionRiskRating",
                                   "InspectionRiskRatingCalculated",
                                   "InspectionDuration",
                                   "HarvestDate",
                                   "AnmerkungZertifizierer",
                                   "Facilities",
                                   "MainPersonNamesForFacility"
                               };

            for(int i = 0; i < columns.Length; i++)
            {
                this.grdInspectionOrders.DisplayLayout.Bands[0].Columns[columns[i]].Header.VisiblePosition = i;
            }

            // Fixed widths in pixels for the icon and date columns; the other columns keep their
            // default widths.
            this.grdInspectionOrders.DisplayLayout.Bands[0].Columns["Status"].Width = 40;
            this.grdInspectionOrders.DisplayLayout.Bands[0].Columns["Priority"].Width = 50;
            this.grdInspectionOrders.DisplayLayout.Bands[0].Columns["PlannedDate"].Width = 90;
            this.grdInspectionOrders.DisplayLayout.Bands[0].Columns["PlannedTime"].Width = 90;
            this.grdInspectionOrders.DisplayLayout.Bands[0].Columns["InspectionPeriodFrom"].Width = 90;
            this.grdInspectionOrders.DisplayLayout.Bands[0].Columns["InspectionPeriodTo"].Width = 90;
            this.grdInspectionOrders.DisplayLayout.Bands[0].Columns["SamplingRequired"].Width = 100;
            this.grdInspectionOrders.DisplayLayout.Bands[0].Columns["SamplingRequired"].Width = 60;
            this.grdInspectionOrders.DisplayLayout.Bands[0].Columns["MandatedTime"].Width = 85;
        }

        /// <summary>
        /// Localizes the context menu, the explorer bar and the dock manager panes from the form's
        /// localization object after the base load. The comparison with "false" is exact and
        /// case-sensitive: a value such as "true" or even "False" hides the online print action in
        /// both the menu and the explorer bar.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            var lo = ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.InspectionOrderWelcomeForm");
            LocalizationHelper.Localize(this.CtxGrid, lo);
            LocalizationHelper.Localize(this.OrderExplorerBar, lo);
            LocalizationHelper.LocalizeDockManager(this.DockMgr, "DockMgr", lo);
            var _systemSettingsService = ServiceManager.Current.GetService<ISystemSettingsService>();
            if(_systemSettingsService != null)
            {
                if (_systemSettingsService.GetSetting<string>("CheckoutAllowedBySeveralUsers", "false") != "false")
                {
                    this.tsbPrintOnline.Visible = false;
                    this.OrderExplorerBar.GetItemByKey("PrintOnline").Visible = false;
                }

            }
        }

        /// <summary>
        /// Only asks storage to reload. The grid fills later through AfterRefresh and RefreshView,
        /// not here.
        /// </summary>
        public override void DataBind()
        {
            InspectionOrderStorage.Instance.Refresh();
        }

        /// <summary>
        /// Runs after base.Localize, so the Export group's visibility checked here is the state
        /// localization left behind. The context menu's export entry follows it.
        /// </summary>
        public override void Localize()
        {
            base.Localize();

            //Do not offer export options if no exports available.
            if (!this.OrderExplorerBar.Groups["Export"].Visible)
            {
                this.tsbExport.Visible = false;
            }
        }

        /// <summary>
        /// The keys must match the item keys set in InitializeComponent; a key with no case does
        /// nothing. The four system items all run ImportSystemFiles: "UpdateAll" sets all three
        /// flags, and each import item sets one flag. Any exception a handler throws is shown as a
        /// plain error message.
        /// </summary>
        private void OrderExplorerBar_ItemClick(object sender, Infragistics.Win.UltraWinExplorerBar.ItemEventArgs e)
        {
            try
            {
                switch (e.Item.Key)
                {
                    case "PersonData":
                        this.tsbPersonData_Click(sender, EventArgs.Empty);
                        break;
                    case "Download":
                        this.tsbDownload_Click(sender, EventArgs.Empty);
                        break;
                    case "Online":
                        this.tsbOnline_Click(sender, EventArgs.Empty);
                        break;
                    case "Print":
                        this.tsbPrint_Click(sender, EventArgs.Empty);
                        break;
                    case "PrintOnline":
                        this.tsbPrintOnline_Click(sender, EventArgs.Empty);
                        break;
                    case "Upgrade":
                        this.tsbUpgrade_Click(sender, EventArgs.Empty);
                        break;
                    case "ExportFolder":
                        this.tsbExportFolder_Click(this, EventArgs.Empty);
                        break;
                    case "ExportZip":
                        this.tsbExportZip_Click(this, EventArgs.Empty);
                        break;
                    case "Delete":
                        this.tsbDelete_Click(sender, EventArgs.Empty);
                        break;
                    case "UpdateAll":
                        ServiceManager.Current.GetService<ICommandProviderService>().Execute("ImportSystemFiles", new ImportSystemFilesCommandArgument(true, true, true));
                        break;
                    case "ImportReports":
                        ServiceManager.Current.GetService<ICommandProviderService>().Execute("ImportSystemFiles", new ImportSystemFilesCommandArgument(false, false, true));
                        break;
                    case "ImportSettings":
                        ServiceManager.Current.GetService<ICommandProviderService>().Execute("ImportSystemFiles", new ImportSystemFilesCommandArgument(false, true, false));
                        break;
                    case "ImportLocalization":
                        ServiceManager.Current.GetService<ICommandProviderService>().Execute("ImportSystemFiles", new ImportSystemFilesCommandArgument(true, false, false));
                        break;
                }
            }
            catch (Exception exc)
            {
                Utils.ShowError(exc.Message);
            }

        }

        /// <summary>
        /// Opens the selected orders, the same as a double click or the Enter key.
        /// </summary>
        private void tsbOpen_Click(object sender, EventArgs e)
        {
            this.OpenSelectedOrders(GetSelectedItems());
        }

        /// <summary>
        /// One confirmation covers the whole selection, and any answer but Yes aborts. Then each
        /// order not yet uploaded asks again. No or Cancel on that second prompt returns at once,
        /// so orders already deleted in this loop stay deleted and the Refresh below does not run.
        /// The same happens on the first exception. Each deletion removes the item from storage and
        /// then its task data by ID.
        /// </summary>
        private void tsbDelete_Click(object sender, EventArgs e)
        {
            ILocalizationService loc = ServiceManager.Current.GetService<ILocalizationService>();
            string content = loc.GetText("StatusTexte", "DataDelQue01", "Do you really want to delete the selected orders?");
            var obj = loc.GetObject("OfflineLight.InspectionOrderWelcomeForm");

            var wantFinish = MessageBox.Show(content, Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

            if (wantFinish != DialogResult.Yes)
                return;

            foreach (var item in this.GetSelectedItems())
            {
                try
                {
                    if (item.Status != StorageItemStatus.Uploaded)
                    {
                        var p = MessageBox.Show(string.Format(loc.GetText("OfflineLight.InspectionOrderWelcomeForm", "String.OrderNotUploadedDelete", "Order " + item.InspectionNo + " is not uploaded, are you sure to delete this order?"), item.InspectionNo), Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

                        if (p != DialogResult.Yes)
                            return;
                    }

                    InspectionOrderStorage.Instance.Delete(item);
                    DocumentTaskSerializer serializer = new DocumentTaskSerializer();
                    serializer.DeleteComplete(item.ID);
                }
                catch (Exception ex)
                {
                    Exceptions.Handle(ex, "Error deleting file");
                    return;
                }
            }

            // Rebuilds the grid through AfterRefresh so the deleted rows disappear.
            InspectionOrderStorage.Instance.Refresh();
        }

        private void tsbUpgrade_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Before printing, each selected order that is open in a form gets a chance to save
        /// through HandleChanges(true). Cancel on any of them aborts the whole print. The command
        /// then receives the full selection.
        /// </summary>
        private void tsbPrintOnline_Click(object sender, EventArgs e)
        {
            ICommandProviderService commandService = ServiceManager.Current.GetService<ICommandProviderService>();

            InspectionOrderStorageItem[] selection = this.GetSelectedItems();

            foreach (var item in selection)
            {
                var form = (InspectionOrderForm)GetOpenOrderForm(item);
                if (form != null)
                {
                    //wenn das Dokument nicht gespeichert werden kann, wird auch nichts gedruckt
                    if (form.HandleChanges(true) == DialogResult.Cancel)
                        return;
                }
            }

            commandService.Execute("PrintOnlineInspectionReport", new PrintInspectionReportCommandArgument(selection));

        }
        
        /// <summary>
        /// Same save check as the online print; only the command name passed to the command service
        /// differs.
        /// </summary>
        private void tsbPrint_Click(object sender, EventArgs e)
        {
            ICommandProviderService commandService = ServiceManager.Current.GetService<ICommandProviderService>();

            InspectionOrderStorageItem[] selection = this.GetSelectedItems();

            foreach (var item in selection)
            {
                var form = (InspectionOrderForm)GetOpenOrderForm(item);
                if (form != null)
                {
                    //wenn das Dokument nicht gespeichert werden kann, wird auch nichts gedruckt
                    if (form.HandleChanges(true) == DialogResult.Cancel)
                        return;
                }
            }

            commandService.Execute("PrintInspectionReport", new PrintInspectionReportCommandArgument(selection));
        }

        /// <summary>
        /// Starts the download command with an empty argument, so it does not depend on the grid
        /// selection.
        /// </summary>
        private void tsbDownload_Click(object sender, EventArgs e)
        {
            ServiceManager.Current.GetService<ICommandProviderService>().Execute("DownloadOrder", new DownloadOrderCommandArgument());         
        }

        /// <summary>
        /// Returns true only when no selected order is open. Otherwise it shows a message naming
        /// just the first open order: with open orders 17 and 23, only 17 appears. A localized text
        /// without "{0}" gets " {0}" appended so the order number is still shown.
        /// </summary>
        private bool HandleOpenOrdersInUse(List<OrderItem> orderListOpen)
        {
            var localizationService = ServiceManager.Current.GetService<ILocalizationService>();
            var loc = localizationService.GetObject("OfflineLight.InspectionOrderWelcomeForm");

            //handle open orders
            if (orderListOpen.Count > 0)
            {
                string msg = loc.GetText("String.OrderInUse", "Order Number {0} is currently in use, please close this order before you proceed.");
                if (!msg.Contains("{0}"))
                {
                    msg += " {0}";
                }
                MessageBox.Show(string.Format(msg, Convert.ToString(orderListOpen[0].OrderNo)),
                                    Application.ProductName,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Splits the selection into orders ready to upload and orders still open in an editor;
        /// both lists are filled by the caller's references. Error and Uploaded items are skipped
        /// silently, and Uploading items are skipped with a warning. Openness is checked among the
        /// MDI parent's children by OrderID, not through GetOpenOrderForm, so the form needs an MDI
        /// parent. Every remaining item is loaded and its documents are prepared, including orders
        /// that end up in the open list.
        /// </summary>
        private void CreateUploadOrderList(List<OrderItem> orderList, List<OrderItem> orderListOpen)
        {
            var localizationService = ServiceManager.Current.GetService<ILocalizationService>();
            var selectedItems = this.GetSelectedItems();

            DocumentUploadPreparer preparer = new DocumentUploadPreparer();

            foreach (var item in selectedItems)
            {
                //do not upload orders with status error
                if (item.Status == StorageItemStatus.Error)
                    continue;

                //do not upload orders with status uploaded
                if (item.Status == StorageItemStatus.Uploaded)
                    continue;

                if (item.Status == StorageItemStatus.Uploading)
                {
                    Utils.ShowWarn(string.Format(localizationService.GetObject("OfflineLight.Common").GetText("OrderAlreadyCheckingin", "The Order {0} is already checking in."), item.InspectionNo), MessageBoxButtons.OK);
                    continue;
                }

                bool orderInUse = false;
                foreach (var form in this.MdiParent.MdiChildren)
                {
                    if (form is InspectionOrderForm)
                    {
                        if (((InspectionOrderForm)form).OrderID == item.ID)
                        {
                            orderInUse = true;
                            break;
                        }
                    }

                }

                // When the order loads, the inspector ID comes from the first header row's
                // FK_KontrollorPerson, so that row must exist and hold a Guid. When it does not
                // load, the ID stays Guid.Empty.
                var inspOrder = item.Load();
                Guid kontrollorID = Guid.Empty;
                if (inspOrder != null)
                {
                    kontrollorID = (Guid)inspOrder.m_DataStorage.Dt_HeaderData.Rows[0]["FK_KontrollorPerson"];
                }

                OrderItem orderItem = new OrderItem
                {
                    ID = item.ID,
                    OrderNo = item.InspectionNo,
                    Address = item.Address,
                    CustomerName = item.CustomerName,
                    FK_KontrollorPerson = kontrollorID
                };
                // Set on the order item before it is passed to PrepareDocuments.
                orderItem.Status = Status.Locked;
                orderItem.Type = WorkerType.Undefined;

                var checkinDocuments = preparer.PrepareDocuments(item, orderItem, inspOrder);

                // Item1 false means some documents cannot be checked in, and Item2 lists them.
                // Their names are joined with ", " and the trailing separator is cut: "A, B, "
                // becomes "A, B". An empty list leaves the text empty. The order is then left out
                // of both lists.
                if (!checkinDocuments.Item1)
                {
                    StringBuilder sb = new StringBuilder(string.Empty);
                    checkinDocuments.Item2.ForEach(doc => sb.Append(doc.Name + ", "));
                    if (sb.ToString().Length > 2)
                    {
                        sb.Remove(sb.Length - 2, 2);
                    }

                    Utils.ShowWarn(string.Format(localizationService.GetObject("OfflineLight.Common").GetText("CloseDocument", "The document(s) {0} are open and can not be checked in, please close the document(s)."), sb.ToString()), MessageBoxButtons.OK);
                    continue;
                }

                if (!orderInUse)
                {
                    orderList.Add(orderItem);
                }
                else
                {
                    orderListOpen.Add(orderItem);
                }
            }
        }

        /// <summary>
        /// Returns true only for Yes; No and Cancel both cancel. The count fills {0}: three orders
        /// give "Are you sure to upload 3 order(s)?". A text without "{0}" gets one appended.
        /// </summary>
        private bool ConfirmUpload(List<OrderItem> orderList)
        {
            var localizationService = ServiceManager.Current.GetService<ILocalizationService>();
            var loc = localizationService.GetObject("OfflineLight.InspectionOrderWelcomeForm");

            var orderNumbers = orderList.Select(o => o.OrderNo).ToArray();

            string msg1 = loc.GetText("String.ConfirmUpload", "Are you sure to upload {0} order(s)?");
            if (!msg1.Contains("{0}"))
            {
                msg1 += " {0}";
            }
            var ret = MessageBox.Show(string.Format(msg1, orderList.Count.ToString()),
                                Application.ProductName,
                                MessageBoxButtons.YesNoCancel,
                                MessageBoxIcon.Question);
            return ret == DialogResult.Yes;
        }

        /// <summary>
        /// A logged-in user is required. RequestLogin(false) returning null ends the action before
        /// any order is examined.
        /// </summary>
        private void tsbOnline_Click(object sender, EventArgs e)
        {
            var user = ServiceManager.Current.GetService<IRuntimeService>().RequestLogin(false);
            if (user == null) //we need a valid user!
                return;

            List<OrderItem> orderList = new List<OrderItem>();
            List<OrderItem> orderListOpen = new List<OrderItem>();

            // The steps run in order: build the lists, refuse if any order is open, stop quietly
            // if nothing is left to upload, and ask for confirmation.
            this.CreateUploadOrderList(orderList, orderListOpen);

            if (!HandleOpenOrdersInUse(orderListOpen))
                return;

            if (orderList.ToArray().Length == 0)
                return;

            if (!ConfirmUpload(orderList))
                return;

            // The selection is read again here, so the command receives all selected items,
            // including those skipped above, alongside the filtered order list.
            InspectionOrderStorageItem[] selection = this.GetSelectedItems();
            ServiceManager.Current.GetService<ICommandProviderService>().Execute("UploadOrder", new UploadOrderCommandArgument(orderList.ToArray(), selection));
        }

        /// <summary>
        /// Only the exact upper-case strings are accepted; ExecuteContext handles the same two
        /// values.
        /// </summary>
        public bool AcceptsContext(CommandContext context)
        {
            return context.Data == "PRINT" || context.Data == "PRINTONLINE";
        }

        /// <summary>
        /// Other context values are ignored without error.
        /// </summary>
        public void ExecuteContext(CommandContext context)
        {
            switch (context.Data)
            {
                case "PRINTONLINE":
                    this.tsbPrintOnline_Click(this, EventArgs.Empty);
                    break;
                case "PRINT":
                    this.tsbPrint_Click(this, EventArgs.Empty);
                    break;
                    
            }
        }
        /// <summary>
        /// Exports each selected order into the chosen folder through storage. The first failure is
        /// reported and stops the loop; earlier files stay exported and the success message is not
        /// shown. With no selection, the success message still appears.
        /// </summary>
        private void tsbExportFolder_Click(object sender, EventArgs e)
        {
            var dlg = new FolderBrowserDialog();
            dlg.ShowNewFolderButton = true;

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                var folder = new DirectoryInfo(dlg.SelectedPath);

                foreach (var item in this.GetSelectedItems())
                {
                    try
                    {
                        InspectionOrderStorage.Instance.Export(item, folder);
                    }
                    catch (Exception ex)
                    {
                        Exceptions.Handle(ex, "Error exporting file");
                        return;
                    }
                }
                Utils.ShowInfo("Files exported successfully!");
            }
        }

        /// <summary>
        /// The save dialog asks before overwriting, and FileMode.Create truncates an existing file.
        /// Each selected order becomes one entry named by its Filename and holding the whole stored
        /// file, read into memory at once. Finish completes the zip structure before the using
        /// blocks close the streams. The outer catch handles failures in creating the file and
        /// resets the cursor.
        /// </summary>
        private void tsbExportZip_Click(object sender, EventArgs e)
        {
            var dlg = new SaveFileDialog();
            dlg.DefaultExt = "zip";
            dlg.Filter = "Zip files (*.zip)|*.zip";
            dlg.OverwritePrompt = true;

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                var filename = dlg.FileName;

                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    using (var fs = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite))
                    using (var zipOutputStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(fs))
                    {
                        foreach (var item in this.GetSelectedItems())
                        {
                            try
                            {
                                var entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(item.Filename);
                                zipOutputStream.PutNextEntry(entry);

                                var buffer = File.ReadAllBytes(InspectionOrderStorage.Instance.GetFile(item).FullName);
                                zipOutputStream.Write(buffer, 0, buffer.Length);
                            }
                            catch (Exception ex)
                            {
                                // A failure on one entry stops the export; the using blocks still
                                // close the file, and the success message is not shown.
                                Exceptions.Handle(ex, "Error exporting file");
                                return;
                            }
                        }

                        zipOutputStream.Finish();
                    }

                    Cursor.Current = Cursors.Default;
                    Utils.ShowInfo("Files exported successfully!");
                }
                catch (Exception ex)
                {
                    Cursor.Current = Cursors.Default;
                    Exceptions.Handle(ex, "Error exporting file");
                }

            }
           
        }

        /// <summary>
        /// A row that is only active, for example one just clicked, is marked selected as a side
        /// effect, so it counts as part of the selection. Group-by rows (the grid uses
        /// OutlookGroupBy) are dropped by the IsDataRow check. With no active and no selected rows,
        /// the result is empty.
        /// </summary>
        private UltraGridRow[] GetSelectedRows()
        {
            if (this.grdInspectionOrders.ActiveRow != null && this.grdInspectionOrders.ActiveRow.Selected == false)
            {
                this.grdInspectionOrders.ActiveRow.Selected = true;
            }

            var items = new List<UltraGridRow>();
            foreach (UltraGridRow row in this.grdInspectionOrders.Selected.Rows)
            {
                if (row.IsDataRow)
                {
                    items.Add(row);
                }
            }
            return items.ToArray();
        }

        private InspectionOrderStorageItem[] GetSelectedItems()
        {
            // Each data row's ListObject is the bound storage item, because the grid is only ever
            // bound to lists of InspectionOrderStorageItem.
            return this.GetSelectedRows().Select(r => (InspectionOrderStorageItem)r.ListObject).ToArray();
        }

        /// <summary>
        /// Imports each dropped path in turn. An exception escaping ImportFile stops the remaining
        /// files and is shown. The finally block always refreshes storage, so orders imported
        /// before a failure still appear.
        /// </summary>
        private void grdInspectionOrders_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;

                try
                {
                    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                    foreach (var file in files)
                    {
                        var fi = new FileInfo(file);

                        this.ImportFile(fi);
                    }
                }
                catch (Exception ex)
                {
                    Utils.ShowError(ex.Message);
                }
                finally
                {
                    InspectionOrderStorage.Instance.Refresh();
                }
            }
        }

        /// <summary>
        /// Only a dropped file whose extension is exactly ".xml" or ".zip" is handled; other
        /// extensions, including ".XML", leave the file list empty and nothing happens. A zip is
        /// extracted into the temp folder, and only extracted files ending in .xml, in any case,
        /// are considered.
        /// </summary>
        private void ImportFile(FileInfo fi)
        {

            var loc = ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.InspectionOrderWelcomeForm");

            FileInfo[] orderFiles = new FileInfo[] { };
            ExtractionResult er = null;
            var extractionService = ServiceManager.Current.GetService<IZipExtractionService>();

            if (fi.Extension == ".xml")
            {
                orderFiles = new FileInfo[] { fi };
            }
            else if (fi.Extension == ".zip")
            {
                er = extractionService.Extract(new FileInfo[] { fi }, Path.GetTempPath());
                orderFiles = er.ExtractedFiles;
            }

            try
            {
                foreach (var orderFile in orderFiles)
                {
                    try
                    {
                        if (orderFile.Extension.ToLower() != ".xml")
                            continue;

                        var doc = new XmlDocument();
                        // With no resolver, external entities and DTD references are not fetched
                        // while the file loads.
                        doc.XmlResolver = null;
                        doc.Load(orderFile.FullName);

                        // Files without a HeaderData element anywhere in the document are not
                        // treated as orders and are skipped without a message.
                        if (doc.SelectSingleNode("//HeaderData") == null)
                            continue;

                        //check if an item with the same Filename is already imported
                        if (InspectionOrderStorage.Instance.GetLocalFileExists(orderFile))
                        {
                            string msg = loc.GetText("String.FileExists", "The file {0} already exists, do you want to overwrite the existing file?");
                            if (!msg.Contains("{0}"))
                            {
                                msg += " {0}";
                            }
                            var question = MessageBox.Show(string.Format(msg, orderFile.Name),
                                                            Application.ProductName,
                                                            MessageBoxButtons.YesNoCancel,
                                                            MessageBoxIcon.Question);

                            if (question == DialogResult.Cancel)
                                break;

                            if (question == DialogResult.No)
                                continue;
                        }

                        InspectionOrderStorage.Instance.Import(orderFile);

                    }
                    catch (Exception ex)
                    {
                        // The first import error is shown and ends the loop over this file's order
                        // files.
                        Utils.ShowError(ex.Message);
                        break;
                    }
                }
            }
            finally
            {
                // The extraction result is disposed even when an import fails; er is null for a
                // plain xml file.
                if (er != null)
                    er.Dispose();

                er = null;
            }
        }

        /// <summary>
        /// Accepts only file drops and shows the copy cursor; anything else is refused.
        /// </summary>
        private void grdInspectionOrders_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// A double click opens the selection, which GetSelectedRows extends with the active row.
        /// </summary>
        private void grdInspectionOrders_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            this.OpenSelectedOrders(GetSelectedItems());
        }

        private void grdInspectionOrders_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            var item = (InspectionOrderStorageItem)e.Row.ListObject;
        }

        /// <summary>
        /// Enter opens the selected orders, like a double click.
        /// </summary>
        private void grdInspectionOrders_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.OpenSelectedOrders(GetSelectedItems());
            }
        }

        /// <summary>
        /// Error and Uploading items, and items that UploadDownloadCounter still reports as
        /// uploading, are not opened. An order already open in a form is activated instead of being
        /// opened twice. A new form whose InspectionOrder is null is never shown. The first
        /// exception is handled and stops the remaining items, and the finally block restores the
        /// cursor on every path.
        /// </summary>
        private void OpenSelectedOrders(InspectionOrderStorageItem[] selectedItems)
        {
            if (selectedItems.Length == 0)
                return;

            Cursor.Current = Cursors.WaitCursor;

            try
            {
                foreach (var item in selectedItems)
                {
                    try
                    {
                        //ignore orders with error
                        if ((item.Status == StorageItemStatus.Error) || (item.Status == StorageItemStatus.Uploading) || UploadDownloadCounter.HasUpload(item.ID))
                            continue;

                        Form orderForm = this.GetOpenOrderForm(item);
                        if (orderForm == null)
                        {

                            InspectionOrderForm iform = new InspectionOrderForm(item);
                            if (iform.InspectionOrder != null)
                            {
                                // The cursor is reset before the child form is shown so it does
                                // not appear under the wait cursor.
                                Cursor.Current = Cursors.Default;
                                ServiceManager.Current.GetService<IRuntimeService>().ShowAsMdiChild(iform); 
                            }
                        }
                        else
                        {
                            orderForm.Activate();
                        }
                    }
                    catch (Exception ex)
                    {
                        Exceptions.Handle(ex, "Error opening order");
                        return;                        
                    }
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

        }

        /// <summary>
        /// Scans all of the application's open forms, not only MDI children, and matches an order
        /// form by its InspectionOrder's IDKonzertSammelauftrag against the item ID. It returns the
        /// first match, or null when none matches. The print handlers rely on it returning only
        /// InspectionOrderForm instances.
        /// </summary>
        private Form GetOpenOrderForm(InspectionOrderStorageItem item)
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form is InspectionOrderForm)
                {
                    if (((InspectionOrderForm)form).InspectionOrder.IDKonzertSammelauftrag == item.ID)
                    {
                        return form;
                    }
                }
            }
            return null;
        }

        private void ultraExplorerBarContainerControl2_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// The checker is built only once the form is shown, from a document manager object that
        /// uses the closing-timer behaviour.
        /// </summary>
        private void InspectionOrderWelcomeForm_Shown(object sender, EventArgs e)
        {
            var formObj = DocumentManagerFormObject.CreateInstance(ClosingBehaviour.ClosingTimer);
            this.taskDisrutionChecker = TaskDisruptionChecker.CreateInstance(formObj);
        }

        /// <summary>
        /// Saves the checkbox state so the constructor restores it next time.
        /// </summary>
        private void InspectionOrderWelcomeForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            var us = ServiceManager.Current.GetService<IUserSettingsService>();
            us.SetSetting<bool>("IncludeUploadedOrders", this.chkIncludeUploadedOrders.Checked);
        }

        /// <summary>
        /// Reapplies the filter to the items already in storage without reloading them.
        /// </summary>
        private void chkIncludeUploadedOrders_CheckedChanged(object sender, EventArgs e)
        {
            this.RefreshView();
        }

        /// <summary>
        /// Hit-tests the pointer position for any mouse button. Only a non-empty HasKontakt cell
        /// opens anything: the order is loaded, and its storage's DataSet is passed to a modal
        /// contact dialog that is disposed when it closes. A failed load returns without a message.
        /// </summary>
        private void grdInspectionOrders_MouseDown(object sender, MouseEventArgs e)
        {
            UltraGridCell gridCell = this.grdInspectionOrders.CellFromMousePoint(e.X, e.Y);
            var sb = new System.Text.StringBuilder();
            if (gridCell != null && gridCell.Value != null && gridCell.Value != DBNull.Value)
            {
                InspectionOrderStorageItem item = gridCell.Row.ListObject as InspectionOrderStorageItem;
                string colKey = gridCell.Column.Key;
                if (colKey == "HasKontakt")
                {
                    var loadedOrder = item.Load();
                    if (loadedOrder == null)
                        return;
                    using (var contactInfoForm = new ContactInfoForm(((ValnoVio.Shared.DataSetStorage)loadedOrder.m_DataStorage).Data))
                    {
                        contactInfoForm.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Uses only the first selected order. It needs the loaded order's DataSet to contain a
        /// "Person" table, otherwise an error is shown. The person form opens as a non-modal MDI
        /// child.
        /// </summary>
        private void tsbPersonData_Click(object sender, EventArgs e)
        {
            var ls = ServiceManager.Current.GetService<ILocalizationService>();
            var loc = ls.GetObject("OfflineLight.InspectionOrderWelcomeForm");

            var orderItem = GetSelectedItems();
            
            if (orderItem.Any())
            {
                var inspectionOrder = orderItem.First().Load();
                if (inspectionOrder == null || !((ValnoVio.Shared.DataSetStorage)inspectionOrder.m_DataStorage).Data.Tables.Contains("Person"))
                {
                    Utils.ShowError(loc.GetText("Resources.Error.PersonDataNotAvailable",
                        "Person data not available!"));
                    return;
                }
                var tkf = new PersonInfoForm(inspectionOrder);
                ServiceManager.Current.GetService<IRuntimeService>().ShowAsMdiChild(tkf);
            }
        }

        /// <summary>
        /// The event handler is removed on every call, whatever the value of disposing, so the
        /// singleton storage stops calling back into this form. Removing a handler that is not
        /// attached does nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            InspectionOrderStorage.Instance.AfterRefresh -= this.StorageAfterRefresh;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. A left dock area holds two tabbed panes, "Actions" with the order
        /// explorer bar and "Legend" with the status icons and labels, and the grid fills the
        /// remaining panel below the checkbox. The explorer item keys and the ImgDocuments key
        /// names set here must match the strings in OrderExplorerBar_ItemClick and FormatGrid. The
        /// grid is read-only, allows extended row selection and drops, and the Upgrade entries
        /// start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InspectionOrderWelcomeForm));
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem3 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem4 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem5 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem6 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem7 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem8 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem9 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup3 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem10 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem11 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem12 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem13 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup4 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedLeft, new System.Guid("a2a57cc8-e744-4d7f-91de-ea3c1cb03fb9"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("cd219a64-2473-4793-8a00-e8fc3f452f0b"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("a2a57cc8-e744-4d7f-91de-ea3c1cb03fb9"), -1);
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane2 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("cea23922-6fbb-41ef-968a-29307705d545"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("a2a57cc8-e744-4d7f-91de-ea3c1cb03fb9"), -1);
            this.ultraExplorerBarContainerControl2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarContainerControl();
            this.lblLegendUploading = new System.Windows.Forms.Label();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.lblLegendVersionConflict = new System.Windows.Forms.Label();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.lblLegendUploaded = new System.Windows.Forms.Label();
            this.lblLegendNoChanges = new System.Windows.Forms.Label();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblLegendError = new System.Windows.Forms.Label();
            this.lblLegendFinished = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblLegendModified = new System.Windows.Forms.Label();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.OrderExplorerBar = new Ecert.Onsite.UI.Controls.ECExplorerBar();
            this.panel2 = new System.Windows.Forms.Panel();
            this.LegendExplorerBar = new Ecert.Onsite.UI.Controls.ECExplorerBar();
            this.grdInspectionOrders = new Ecert.Onsite.UI.Controls.ECUltraGrid();
            this.CtxGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsbOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbPersonData = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbDownload = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbOnline = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbExport = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbExportFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbExportZip = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbPrintOnline = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbUpgrade = new System.Windows.Forms.ToolStripMenuItem();
            this.ImgDocuments = new System.Windows.Forms.ImageList(this.components);
            this.DockMgr = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._OfflineFormBaseUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._OfflineFormBaseUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._OfflineFormBaseUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._OfflineFormBaseUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._OfflineFormBaseAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.dockableWindow2 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.windowDockingArea3 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.panel3 = new System.Windows.Forms.Panel();
            this.chkIncludeUploadedOrders = new Ecert.Onsite.UI.Controls.MidetecCheckBox();
            this.imageList3 = new System.Windows.Forms.ImageList(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.ultraExplorerBarContainerControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OrderExplorerBar)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LegendExplorerBar)).BeginInit();
            this.LegendExplorerBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdInspectionOrders)).BeginInit();
            this.CtxGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DockMgr)).BeginInit();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraExplorerBarContainerControl2
            // 
            this.ultraExplorerBarContainerControl2.Controls.Add(this.lblLegendUploading);
            this.ultraExplorerBarContainerControl2.Controls.Add(this.pictureBox7);
            this.ultraExplorerBarContainerControl2.Controls.Add(this.lblLegendVersionConflict);
            this.ultraExplorerBarContainerControl2.Controls.Add(this.pictureBox6);
            this.ultraExplorerBarContainerControl2.Controls.Add(this.lblLegendUploaded);
            this.ultraExplorerBarContainerControl2.Controls.Add(this.lblLegendNoChanges);
            this.ultraExplorerBarContainerControl2.Controls.Add(this.pictureBox5);
            this.ultraExplorerBarContainerControl2.Controls.Add(this.pictureBox3);
            this.ultraExplorerBarContainerControl2.Controls.Add(this.pictureBox2);
            this.ultraExplorerBarContainerControl2.Controls.Add(this.lblLegendError);
            this.ultraExplorerBarContainerControl2.Controls.Add(this.lblLegendFinished);
            this.ultraExplorerBarContainerControl2.Controls.Add(this.pictureBox1);
            this.ultraExplorerBarContainerControl2.Controls.Add(this.lblLegendModified);
            this.ultraExplorerBarContainerControl2.Controls.Add(this.pictureBox4);
            this.ultraExplorerBarContainerControl2.Location = new System.Drawing.Point(18, 41);
            this.ultraExplorerBarContainerControl2.Name = "ultraExplorerBarContainerControl2";
            this.ultraExplorerBarContainerControl2.Size = new System.Drawing.Size(201, 169);
            this.ultraExplorerBarContainerControl2.TabIndex = 0;
            this.ultraExplorerBarContainerControl2.Paint += new System.Windows.Forms.PaintEventHandler(this.ultraExplorerBarContainerControl2_Paint);
            // 
            // lblLegendUploading
            // 
            this.lblLegendUploading.AutoSize = true;
            this.lblLegendUploading.Location = new System.Drawing.Point(27, 76);
            this.lblLegendUploading.Name = "lblLegendUploading";
            this.lblLegendUploading.Size = new System.Drawing.Size(92, 13);
            this.lblLegendUploading.TabIndex = 11;
            this.lblLegendUploading.Text = "Order is uploading";
            // 
            // pictureBox7
            // 
            this.pictureBox7.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox7.Image")));
            this.pictureBox7.Location = new System.Drawing.Point(5, 73);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new System.Drawing.Size(16, 16);
            this.pictureBox7.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox7.TabIndex = 12;
            this.pictureBox7.TabStop = false;
            // 
            // lblLegendVersionConflict
            // 
            this.lblLegendVersionConflict.AutoSize = true;
            this.lblLegendVersionConflict.Location = new System.Drawing.Point(27, 144);
            this.lblLegendVersionConflict.Name = "lblLegendVersionConflict";
            this.lblLegendVersionConflict.Size = new System.Drawing.Size(79, 13);
            this.lblLegendVersionConflict.TabIndex = 9;
            this.lblLegendVersionConflict.Text = "Version conflict";
            // 
            // pictureBox6
            // 
            this.pictureBox6.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox6.Image")));
            this.pictureBox6.Location = new System.Drawing.Point(5, 141);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(16, 16);
            this.pictureBox6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox6.TabIndex = 10;
            this.pictureBox6.TabStop = false;
            // 
            // lblLegendUploaded
            // 
            this.lblLegendUploaded.AutoSize = true;
            this.lblLegendUploaded.Location = new System.Drawing.Point(27, 98);
            this.lblLegendUploaded.Name = "lblLegendUploaded";
            this.lblLegendUploaded.Size = new System.Drawing.Size(90, 13);
            this.lblLegendUploaded.TabIndex = 3;
            this.lblLegendUploaded.Text = "Order is uploaded";
            // 
            // lblLegendNoChanges
            // 
            this.lblLegendNoChanges.AutoSize = true;
            this.lblLegendNoChanges.Location = new System.Drawing.Point(27, 9);
            this.lblLegendNoChanges.Name = "lblLegendNoChanges";
            this.lblLegendNoChanges.Size = new System.Drawing.Size(94, 13);
            this.lblLegendNoChanges.TabIndex = 0;
            this.lblLegendNoChanges.Text = "No changes made";
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox5.Image")));
            this.pictureBox5.Location = new System.Drawing.Point(5, 95);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(16, 16);
            this.pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox5.TabIndex = 8;
            this.pictureBox5.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(5, 50);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(16, 16);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox3.TabIndex = 4;
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(5, 6);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 16);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 2;
            this.pictureBox2.TabStop = false;
            // 
            // lblLegendError
            // 
            this.lblLegendError.AutoSize = true;
            this.lblLegendError.Location = new System.Drawing.Point(27, 120);
            this.lblLegendError.Name = "lblLegendError";
            this.lblLegendError.Size = new System.Drawing.Size(72, 13);
            this.lblLegendError.TabIndex = 4;
            this.lblLegendError.Text = "File has errors";
            // 
            // lblLegendFinished
            // 
            this.lblLegendFinished.AutoSize = true;
            this.lblLegendFinished.Location = new System.Drawing.Point(27, 53);
            this.lblLegendFinished.Name = "lblLegendFinished";
            this.lblLegendFinished.Size = new System.Drawing.Size(82, 13);
            this.lblLegendFinished.TabIndex = 2;
            this.lblLegendFinished.Text = "Order is finished";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(5, 28);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lblLegendModified
            // 
            this.lblLegendModified.AutoSize = true;
            this.lblLegendModified.Location = new System.Drawing.Point(27, 31);
            this.lblLegendModified.Name = "lblLegendModified";
            this.lblLegendModified.Size = new System.Drawing.Size(122, 13);
            this.lblLegendModified.TabIndex = 1;
            this.lblLegendModified.Text = "Order has local changes";
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(5, 117);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(16, 16);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox4.TabIndex = 6;
            this.pictureBox4.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.OrderExplorerBar);
            this.panel1.Location = new System.Drawing.Point(0, 20);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(237, 493);
            this.panel1.TabIndex = 12;
            // 
            // OrderExplorerBar
            // 
            this.OrderExplorerBar.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.OrderExplorerBar.Dock = System.Windows.Forms.DockStyle.Fill;
            ultraExplorerBarItem1.Key = "PersonData";
            appearance1.Image = resources.GetObject("appearance1.Image");
            ultraExplorerBarItem1.Settings.AppearancesSmall.Appearance = appearance1;
            ultraExplorerBarItem1.Settings.SeparatorStyle = Infragistics.Win.UltraWinExplorerBar.SeparatorStyle.Standard;
            ultraExplorerBarItem1.Text = "Person data";
            ultraExplorerBarItem2.Key = "Download";
            appearance2.Image = resources.GetObject("appearance2.Image");
            ultraExplorerBarItem2.Settings.AppearancesSmall.Appearance = appearance2;
            ultraExplorerBarItem2.Text = "Download";
            ultraExplorerBarItem3.Key = "Online";
            appearance3.Image = resources.GetObject("appearance3.Image");
            ultraExplorerBarItem3.Settings.AppearancesSmall.Appearance = appearance3;
            ultraExplorerBarItem3.Text = "Put online";
            ultraExplorerBarItem4.Key = "Delete";
            appearance4.Image = resources.GetObject("appearance4.Image");
            ultraExplorerBarItem4.Settings.AppearancesSmall.Appearance = appearance4;
            ultraExplorerBarItem4.Text = "Delete";
            ultraExplorerBarItem5.Key = "Print";
            appearance5.Image = resources.GetObject("appearance5.Image");
            ultraExplorerBarItem5.Settings.AppearancesSmall.Appearance = appearance5;
            ultraExplorerBarItem5.Text = "Print";
            ultraExplorerBarItem6.Key = "PrintOnline";
            appearance6.Image = resources.GetObject("appearance6.Image");
            ultraExplorerBarItem6.Settings.AppearancesSmall.Appearance = appearance6;
            ultraExplorerBarItem6.Text = "PrintOnline";
            ultraExplorerBarItem7.Key = "Upgrade";
            appearance7.Image = resources.GetObject("appearance7.Image");
            ultraExplorerBarItem7.Settings.AppearancesSmall.Appearance = appearance7;
            ultraExplorerBarItem7.Text = "Upgrade";
            ultraExplorerBarItem7.Visible = false;
            ultraExplorerBarGroup1.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem1,
            ultraExplorerBarItem2,
            ultraExplorerBarItem3,
            ultraExplorerBarItem4,
            ultraExplorerBarItem5,
            ultraExplorerBarItem6,
            ultraExplorerBarItem7});
            ultraExplorerBarGroup1.Key = "Orders";
            ultraExplorerBarGroup1.Settings.ShowExpansionIndicator = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup1.Text = "Orders";
            ultraExplorerBarItem8.Key = "ExportZip";
            appearance8.Image = resources.GetObject("appearance8.Image");
            ultraExplorerBarItem8.Settings.AppearancesSmall.Appearance = appearance8;
            ultraExplorerBarItem8.Text = "To Zip file";
            ultraExplorerBarItem9.Key = "ExportFolder";
            appearance9.Image = resources.GetObject("appearance9.Image");
            ultraExplorerBarItem9.Settings.AppearancesSmall.Appearance = appearance9;
            ultraExplorerBarItem9.Text = "To Folder";
            ultraExplorerBarGroup2.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem8,
            ultraExplorerBarItem9});
            ultraExplorerBarGroup2.Key = "Export";
            ultraExplorerBarGroup2.Settings.ShowExpansionIndicator = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup2.Text = "Export";
            ultraExplorerBarItem10.Key = "UpdateAll";
            appearance10.Image = resources.GetObject("appearance10.Image");
            ultraExplorerBarItem10.Settings.AppearancesSmall.Appearance = appearance10;
            ultraExplorerBarItem10.Text = "Update all";
            ultraExplorerBarItem11.Key = "ImportSettings";
            appearance11.Image = resources.GetObject("appearance11.Image");
            ultraExplorerBarItem11.Settings.AppearancesSmall.Appearance = appearance11;
            ultraExplorerBarItem11.Text = "Import settings";
            ultraExplorerBarItem12.Key = "ImportLocalization";
            appearance12.Image = resources.GetObject("appearance12.Image");
            ultraExplorerBarItem12.Settings.AppearancesSmall.Appearance = appearance12;
            ultraExplorerBarItem12.Text = "Import localization";
            ultraExplorerBarItem13.Key = "ImportReports";
            appearance13.Image = resources.GetObject("appearance13.Image");
            ultraExplorerBarItem13.Settings.AppearancesSmall.Appearance = appearance13;
            ultraExplorerBarItem13.Text = "Import reports";
            ultraExplorerBarGroup3.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem10,
            ultraExplorerBarItem11,
            ultraExplorerBarItem12,
            ultraExplorerBarItem13});
            ultraExplorerBarGroup3.Key = "System";
            ultraExplorerBarGroup3.Settings.ShowExpansionIndicator = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup3.Text = "System";
            this.OrderExplorerBar.Groups.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup[] {
            ultraExplorerBarGroup1,
            ultraExplorerBarGroup2,
            ultraExplorerBarGroup3});
            this.OrderExplorerBar.GroupSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            appearance14.BackColor = System.Drawing.Color.FromArgb(166, 215, 235);
            appearance14.BackColor2 = System.Drawing.Color.FromArgb(0, 152, 212);
            appearance14.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance14.ForeColor = System.Drawing.Color.White;
            this.OrderExplorerBar.GroupSettings.AppearancesSmall.HeaderAppearance = appearance14;
            this.OrderExplorerBar.GroupSettings.BorderStyleItemArea = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.OrderExplorerBar.GroupSettings.NavigationAllowHide = Infragistics.Win.DefaultableBoolean.False;
            this.OrderExplorerBar.GroupSpacing = 10;
            this.OrderExplorerBar.ItemSettings.AllowDragCopy = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.None;
            this.OrderExplorerBar.ItemSettings.AllowDragMove = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.None;
            this.OrderExplorerBar.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            appearance15.BackColor = System.Drawing.Color.FromArgb(211, 227, 234);
            appearance15.BackColor2 = System.Drawing.Color.White;
            appearance15.BorderColor = System.Drawing.Color.Transparent;
            this.OrderExplorerBar.ItemSettings.AppearancesSmall.HotTrackAppearance = appearance15;
            this.OrderExplorerBar.Location = new System.Drawing.Point(0, 0);
            this.OrderExplorerBar.Margin = new System.Windows.Forms.Padding(0);
            this.OrderExplorerBar.Name = "OrderExplorerBar";
            this.OrderExplorerBar.ShowDefaultContextMenu = false;
            this.OrderExplorerBar.Size = new System.Drawing.Size(237, 493);
            this.OrderExplorerBar.TabIndex = 0;
            this.OrderExplorerBar.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.Office2007;
            this.OrderExplorerBar.ItemClick += new Infragistics.Win.UltraWinExplorerBar.ItemClickEventHandler(this.OrderExplorerBar_ItemClick);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.LegendExplorerBar);
            this.panel2.Location = new System.Drawing.Point(0, 20);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(237, 493);
            this.panel2.TabIndex = 14;
            // 
            // LegendExplorerBar
            // 
            this.LegendExplorerBar.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.LegendExplorerBar.Controls.Add(this.ultraExplorerBarContainerControl2);
            this.LegendExplorerBar.Dock = System.Windows.Forms.DockStyle.Fill;
            ultraExplorerBarGroup4.Container = this.ultraExplorerBarContainerControl2;
            ultraExplorerBarGroup4.Key = "Legend";
            ultraExplorerBarGroup4.Settings.ContainerHeight = 171;
            ultraExplorerBarGroup4.Settings.ShowExpansionIndicator = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup4.Text = "Legend";
            this.LegendExplorerBar.Groups.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup[] {
            ultraExplorerBarGroup4});
            this.LegendExplorerBar.GroupSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            appearance16.BackColor = System.Drawing.Color.FromArgb(166, 215, 235);
            appearance16.BackColor2 = System.Drawing.Color.FromArgb(0, 152, 212);
            appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance16.ForeColor = System.Drawing.Color.White;
            this.LegendExplorerBar.GroupSettings.AppearancesSmall.HeaderAppearance = appearance16;
            this.LegendExplorerBar.GroupSettings.BorderStyleItemArea = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.LegendExplorerBar.GroupSettings.NavigationAllowHide = Infragistics.Win.DefaultableBoolean.False;
            this.LegendExplorerBar.GroupSettings.Style = Infragistics.Win.UltraWinExplorerBar.GroupStyle.ControlContainer;
            this.LegendExplorerBar.GroupSpacing = 10;
            appearance17.BackColor = System.Drawing.Color.FromArgb(211, 227, 234);
            appearance17.BackColor2 = System.Drawing.Color.White;
            appearance17.BorderColor = System.Drawing.Color.Transparent;
            this.LegendExplorerBar.ItemSettings.AppearancesSmall.HotTrackAppearance = appearance17;
            this.LegendExplorerBar.Location = new System.Drawing.Point(0, 0);
            this.LegendExplorerBar.Margin = new System.Windows.Forms.Padding(0);
            this.LegendExplorerBar.Name = "LegendExplorerBar";
            this.LegendExplorerBar.Size = new System.Drawing.Size(237, 493);
            this.LegendExplorerBar.TabIndex = 9;
            this.LegendExplorerBar.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.Office2007;
            // 
            // grdInspectionOrders
            // 
            this.grdInspectionOrders.AllowDrop = true;
            this.grdInspectionOrders.ContextMenuStrip = this.CtxGrid;
            appearance18.BackColor = System.Drawing.SystemColors.Window;
            appearance18.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.grdInspectionOrders.DisplayLayout.Appearance = appearance18;
            this.grdInspectionOrders.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grdInspectionOrders.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance19.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance19.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance19.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance19.BorderColor = System.Drawing.SystemColors.Window;
            this.grdInspectionOrders.DisplayLayout.GroupByBox.Appearance = appearance19;
            appearance20.ForeColor = System.Drawing.SystemColors.GrayText;
            this.grdInspectionOrders.DisplayLayout.GroupByBox.BandLabelAppearance = appearance20;
            this.grdInspectionOrders.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance21.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance21.BackColor2 = System.Drawing.SystemColors.Control;
            appearance21.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance21.ForeColor = System.Drawing.SystemColors.GrayText;
            this.grdInspectionOrders.DisplayLayout.GroupByBox.PromptAppearance = appearance21;
            this.grdInspectionOrders.DisplayLayout.MaxColScrollRegions = 1;
            this.grdInspectionOrders.DisplayLayout.MaxRowScrollRegions = 1;
            appearance22.BackColor = System.Drawing.SystemColors.Window;
            appearance22.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grdInspectionOrders.DisplayLayout.Override.ActiveCellAppearance = appearance22;
            appearance23.BackColor = System.Drawing.SystemColors.Highlight;
            appearance23.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.grdInspectionOrders.DisplayLayout.Override.ActiveRowAppearance = appearance23;
            this.grdInspectionOrders.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.grdInspectionOrders.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
            this.grdInspectionOrders.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.grdInspectionOrders.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.grdInspectionOrders.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance24.BackColor = System.Drawing.SystemColors.Window;
            this.grdInspectionOrders.DisplayLayout.Override.CardAreaAppearance = appearance24;
            appearance25.BorderColor = System.Drawing.Color.Silver;
            appearance25.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.grdInspectionOrders.DisplayLayout.Override.CellAppearance = appearance25;
            this.grdInspectionOrders.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.grdInspectionOrders.DisplayLayout.Override.CellPadding = 0;
            appearance26.BackColor = System.Drawing.SystemColors.Control;
            appearance26.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance26.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance26.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance26.BorderColor = System.Drawing.SystemColors.Window;
            this.grdInspectionOrders.DisplayLayout.Override.GroupByRowAppearance = appearance26;
            appearance27.TextHAlignAsString = "Left";
            this.grdInspectionOrders.DisplayLayout.Override.HeaderAppearance = appearance27;
            this.grdInspectionOrders.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.grdInspectionOrders.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance28.BackColor = System.Drawing.SystemColors.Window;
            appearance28.BorderColor = System.Drawing.Color.Silver;
            this.grdInspectionOrders.DisplayLayout.Override.RowAppearance = appearance28;
            this.grdInspectionOrders.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.SeparateElement;
            this.grdInspectionOrders.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            appearance29.BackColor = System.Drawing.SystemColors.ControlLight;
            this.grdInspectionOrders.DisplayLayout.Override.TemplateAddRowAppearance = appearance29;
            this.grdInspectionOrders.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.grdInspectionOrders.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.grdInspectionOrders.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.grdInspectionOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdInspectionOrders.Location = new System.Drawing.Point(15, 22);
            this.grdInspectionOrders.Name = "grdInspectionOrders";
            this.grdInspectionOrders.Size = new System.Drawing.Size(874, 498);
            this.grdInspectionOrders.TabIndex = 6;
            this.grdInspectionOrders.Text = "ecUltraGrid1";
            this.grdInspectionOrders.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.grdInspectionOrders_InitializeRow);
            this.grdInspectionOrders.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.grdInspectionOrders_DoubleClickRow);
            this.grdInspectionOrders.DragDrop += new System.Windows.Forms.DragEventHandler(this.grdInspectionOrders_DragDrop);
            this.grdInspectionOrders.DragOver += new System.Windows.Forms.DragEventHandler(this.grdInspectionOrders_DragOver);
            this.grdInspectionOrders.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdInspectionOrders_MouseDown);
            // 
            // CtxGrid
            // 
            this.CtxGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbOpen,
            this.tsbPersonData,
            this.toolStripMenuItem2,
            this.tsbDownload,
            this.tsbOnline,
            this.tsbExport,
            this.toolStripMenuItem1,
            this.tsbDelete,
            this.tsbPrint,
            this.tsbPrintOnline,
            this.toolStripMenuItem3,
            this.tsbUpgrade});
            this.CtxGrid.Name = "CtxGrid";
            this.CtxGrid.Size = new System.Drawing.Size(138, 220);
            // 
            // tsbOpen
            // 
            this.tsbOpen.DoubleClickEnabled = true;
            this.tsbOpen.Name = "tsbOpen";
            this.tsbOpen.Size = new System.Drawing.Size(137, 22);
            this.tsbOpen.Text = "Open";
            this.tsbOpen.Click += new System.EventHandler(this.tsbOpen_Click);
            // 
            // tsbPersonData
            // 
            this.tsbPersonData.Image = ((System.Drawing.Image)(resources.GetObject("tsbPersonData.Image")));
            this.tsbPersonData.Name = "tsbPersonData";
            this.tsbPersonData.Size = new System.Drawing.Size(137, 22);
            this.tsbPersonData.Text = "PersonData";
            this.tsbPersonData.Click += new System.EventHandler(this.tsbPersonData_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(134, 6);
            // 
            // tsbDownload
            // 
            this.tsbDownload.Name = "tsbDownload";
            this.tsbDownload.Size = new System.Drawing.Size(137, 22);
            this.tsbDownload.Text = "Download";
            this.tsbDownload.Click += new System.EventHandler(this.tsbDownload_Click);
            // 
            // tsbOnline
            // 
            this.tsbOnline.Name = "tsbOnline";
            this.tsbOnline.Size = new System.Drawing.Size(137, 22);
            this.tsbOnline.Text = "Put online";
            this.tsbOnline.Click += new System.EventHandler(this.tsbOnline_Click);
            // 
            // tsbExport
            // 
            this.tsbExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbExportFolder,
            this.tsbExportZip});
            this.tsbExport.Name = "tsbExport";
            this.tsbExport.Size = new System.Drawing.Size(137, 22);
            this.tsbExport.Text = "Send to";
            // 
            // tsbExportFolder
            // 
            this.tsbExportFolder.Image = ((System.Drawing.Image)(resources.GetObject("tsbExportFolder.Image")));
            this.tsbExportFolder.Name = "tsbExportFolder";
            this.tsbExportFolder.Size = new System.Drawing.Size(110, 22);
            this.tsbExportFolder.Text = "Folder";
            this.tsbExportFolder.Click += new System.EventHandler(this.tsbExportFolder_Click);
            // 
            // tsbExportZip
            // 
            this.tsbExportZip.Image = ((System.Drawing.Image)(resources.GetObject("tsbExportZip.Image")));
            this.tsbExportZip.Name = "tsbExportZip";
            this.tsbExportZip.Size = new System.Drawing.Size(110, 22);
            this.tsbExportZip.Text = "ZIP file";
            this.tsbExportZip.Click += new System.EventHandler(this.tsbExportZip_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(134, 6);
            // 
            // tsbDelete
            // 
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Size = new System.Drawing.Size(137, 22);
            this.tsbDelete.Text = "Delete";
            this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
            // 
            // tsbPrint
            // 
            this.tsbPrint.Name = "tsbPrint";
            this.tsbPrint.Size = new System.Drawing.Size(137, 22);
            this.tsbPrint.Text = "Print";
            this.tsbPrint.Click += new System.EventHandler(this.tsbPrint_Click);
            // 
            // tsbPrintOnline
            // 
            this.tsbPrintOnline.Name = "tsbPrintOnline";
            this.tsbPrintOnline.Size = new System.Drawing.Size(137, 22);
            this.tsbPrintOnline.Text = "Print Online";
            this.tsbPrintOnline.Click += new System.EventHandler(this.tsbPrintOnline_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(134, 6);
            this.toolStripMenuItem3.Visible = false;
            // 
            // tsbUpgrade
            // 
            this.tsbUpgrade.Name = "tsbUpgrade";
            this.tsbUpgrade.Size = new System.Drawing.Size(137, 22);
            this.tsbUpgrade.Text = "Upgrade";
            this.tsbUpgrade.Visible = false;
            this.tsbUpgrade.Click += new System.EventHandler(this.tsbUpgrade_Click);
            // 
            // ImgDocuments
            // 
            this.ImgDocuments.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImgDocuments.ImageStream")));
            this.ImgDocuments.TransparentColor = System.Drawing.Color.Transparent;
            this.ImgDocuments.Images.SetKeyName(0, "Normal");
            this.ImgDocuments.Images.SetKeyName(1, "Modified");
            this.ImgDocuments.Images.SetKeyName(2, "Finished");
            this.ImgDocuments.Images.SetKeyName(3, "Error");
            this.ImgDocuments.Images.SetKeyName(4, "Uploaded");
            this.ImgDocuments.Images.SetKeyName(5, "VersionError");
            this.ImgDocuments.Images.SetKeyName(6, "Uploading");
            // 
            // DockMgr
            // 
            this.DockMgr.CompressUnpinnedTabs = false;
            this.DockMgr.DefaultPaneSettings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
            dockAreaPane1.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
            dockableControlPane1.Control = this.panel1;
            dockableControlPane1.Key = "Actions";
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(308, 4, 264, 456);
            dockableControlPane1.Size = new System.Drawing.Size(100, 100);
            dockableControlPane1.Text = "Actions";
            dockableControlPane2.Control = this.panel2;
            dockableControlPane2.Key = "Legend";
            dockableControlPane2.OriginalControlBounds = new System.Drawing.Rectangle(370, 7, 200, 281);
            dockableControlPane2.Size = new System.Drawing.Size(100, 100);
            dockableControlPane2.Text = "Legend";
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1,
            dockableControlPane2});
            dockAreaPane1.Size = new System.Drawing.Size(237, 535);
            this.DockMgr.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1});
            this.DockMgr.HostControl = this;
            this.DockMgr.WindowStyle = Infragistics.Win.UltraWinDock.WindowStyle.Office2007;
            // 
            // _OfflineFormBaseUnpinnedTabAreaLeft
            // 
            this._OfflineFormBaseUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._OfflineFormBaseUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._OfflineFormBaseUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
            this._OfflineFormBaseUnpinnedTabAreaLeft.Name = "_OfflineFormBaseUnpinnedTabAreaLeft";
            this._OfflineFormBaseUnpinnedTabAreaLeft.Owner = this.DockMgr;
            this._OfflineFormBaseUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 535);
            this._OfflineFormBaseUnpinnedTabAreaLeft.TabIndex = 7;
            // 
            // _OfflineFormBaseUnpinnedTabAreaRight
            // 
            this._OfflineFormBaseUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._OfflineFormBaseUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._OfflineFormBaseUnpinnedTabAreaRight.Location = new System.Drawing.Point(1146, 0);
            this._OfflineFormBaseUnpinnedTabAreaRight.Name = "_OfflineFormBaseUnpinnedTabAreaRight";
            this._OfflineFormBaseUnpinnedTabAreaRight.Owner = this.DockMgr;
            this._OfflineFormBaseUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 535);
            this._OfflineFormBaseUnpinnedTabAreaRight.TabIndex = 8;
            // 
            // _OfflineFormBaseUnpinnedTabAreaTop
            // 
            this._OfflineFormBaseUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._OfflineFormBaseUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._OfflineFormBaseUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
            this._OfflineFormBaseUnpinnedTabAreaTop.Name = "_OfflineFormBaseUnpinnedTabAreaTop";
            this._OfflineFormBaseUnpinnedTabAreaTop.Owner = this.DockMgr;
            this._OfflineFormBaseUnpinnedTabAreaTop.Size = new System.Drawing.Size(1146, 0);
            this._OfflineFormBaseUnpinnedTabAreaTop.TabIndex = 9;
            // 
            // _OfflineFormBaseUnpinnedTabAreaBottom
            // 
            this._OfflineFormBaseUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._OfflineFormBaseUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._OfflineFormBaseUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 535);
            this._OfflineFormBaseUnpinnedTabAreaBottom.Name = "_OfflineFormBaseUnpinnedTabAreaBottom";
            this._OfflineFormBaseUnpinnedTabAreaBottom.Owner = this.DockMgr;
            this._OfflineFormBaseUnpinnedTabAreaBottom.Size = new System.Drawing.Size(1146, 0);
            this._OfflineFormBaseUnpinnedTabAreaBottom.TabIndex = 10;
            // 
            // _OfflineFormBaseAutoHideControl
            // 
            this._OfflineFormBaseAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._OfflineFormBaseAutoHideControl.Location = new System.Drawing.Point(0, 0);
            this._OfflineFormBaseAutoHideControl.Name = "_OfflineFormBaseAutoHideControl";
            this._OfflineFormBaseAutoHideControl.Owner = this.DockMgr;
            this._OfflineFormBaseAutoHideControl.Size = new System.Drawing.Size(0, 0);
            this._OfflineFormBaseAutoHideControl.TabIndex = 11;
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Controls.Add(this.panel1);
            this.dockableWindow2.Location = new System.Drawing.Point(0, 0);
            this.dockableWindow2.Name = "dockableWindow2";
            this.dockableWindow2.Owner = this.DockMgr;
            this.dockableWindow2.Size = new System.Drawing.Size(237, 515);
            this.dockableWindow2.TabIndex = 19;
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Controls.Add(this.panel2);
            this.dockableWindow1.Location = new System.Drawing.Point(-10000, 0);
            this.dockableWindow1.Name = "dockableWindow1";
            this.dockableWindow1.Owner = this.DockMgr;
            this.dockableWindow1.Size = new System.Drawing.Size(237, 515);
            this.dockableWindow1.TabIndex = 20;
            // 
            // windowDockingArea3
            // 
            this.windowDockingArea3.Controls.Add(this.dockableWindow1);
            this.windowDockingArea3.Controls.Add(this.dockableWindow2);
            this.windowDockingArea3.Dock = System.Windows.Forms.DockStyle.Left;
            this.windowDockingArea3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea3.Location = new System.Drawing.Point(0, 0);
            this.windowDockingArea3.Name = "windowDockingArea3";
            this.windowDockingArea3.Owner = this.DockMgr;
            this.windowDockingArea3.Size = new System.Drawing.Size(242, 535);
            this.windowDockingArea3.TabIndex = 17;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.grdInspectionOrders);
            this.panel3.Controls.Add(this.chkIncludeUploadedOrders);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(242, 0);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(15, 5, 15, 15);
            this.panel3.Size = new System.Drawing.Size(904, 535);
            this.panel3.TabIndex = 18;
            // 
            // chkIncludeUploadedOrders
            // 
            this.chkIncludeUploadedOrders.AutoSize = true;
            this.chkIncludeUploadedOrders.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkIncludeUploadedOrders.Location = new System.Drawing.Point(15, 5);
            this.chkIncludeUploadedOrders.Name = "chkIncludeUploadedOrders";
            this.chkIncludeUploadedOrders.Size = new System.Drawing.Size(874, 17);
            this.chkIncludeUploadedOrders.TabIndex = 7;
            this.chkIncludeUploadedOrders.Text = "Include uploaded orders";
            this.chkIncludeUploadedOrders.UseVisualStyleBackColor = true;
            // 
            // imageList3
            // 
            this.imageList3.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList3.ImageStream")));
            this.imageList3.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList3.Images.SetKeyName(0, "");
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "");
            this.imageList2.Images.SetKeyName(1, "");
            this.imageList2.Images.SetKeyName(2, "");
            this.imageList2.Images.SetKeyName(3, "");
            // 
            // InspectionOrderWelcomeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1146, 535);
            this.Controls.Add(this._OfflineFormBaseAutoHideControl);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.windowDockingArea3);
            this.Controls.Add(this._OfflineFormBaseUnpinnedTabAreaTop);
            this.Controls.Add(this._OfflineFormBaseUnpinnedTabAreaBottom);
            this.Controls.Add(this._OfflineFormBaseUnpinnedTabAreaLeft);
            this.Controls.Add(this._OfflineFormBaseUnpinnedTabAreaRight);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "InspectionOrderWelcomeForm";
            this.Text = "Inspection Orders";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.InspectionOrderWelcomeForm_FormClosing);
            this.Shown += new System.EventHandler(this.InspectionOrderWelcomeForm_Shown);
            this.ultraExplorerBarContainerControl2.ResumeLayout(false);
            this.ultraExplorerBarContainerControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OrderExplorerBar)).EndInit();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LegendExplorerBar)).EndInit();
            this.LegendExplorerBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdInspectionOrders)).EndInit();
            this.CtxGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DockMgr)).EndInit();
            this.dockableWindow2.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.windowDockingArea3.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Owns the context menu, the image lists and the dock manager, and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Ecert.Onsite.UI.Controls.ECExplorerBar OrderExplorerBar;
        /// <summary>
        /// Status icons looked up by key name in FormatGrid.
        /// </summary>
        private System.Windows.Forms.ImageList ImgDocuments;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblLegendNoChanges;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lblLegendModified;
        private System.Windows.Forms.Label lblLegendFinished;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.ToolStripMenuItem tsbOnline;
        private System.Windows.Forms.ToolStripMenuItem tsbExport;
        private System.Windows.Forms.ToolStripMenuItem tsbDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem tsbPrint;
        private System.Windows.Forms.ToolStripMenuItem tsbOpen;
        private System.Windows.Forms.ToolStripMenuItem tsbDownload;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.Label lblLegendError;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Label lblLegendUploaded;
        private System.Windows.Forms.PictureBox pictureBox5;
        /// <summary>
        /// The grid's context menu; its items share handlers with the explorer bar, and OnLoad
        /// localizes it.
        /// </summary>
        public System.Windows.Forms.ContextMenuStrip CtxGrid;
        private System.Windows.Forms.ToolStripMenuItem tsbExportFolder;
        private System.Windows.Forms.ToolStripMenuItem tsbExportZip;
        /// <summary>
        /// Bound in RefreshView to a fresh list of storage items on each refresh.
        /// </summary>
        private Ecert.Onsite.UI.Controls.ECUltraGrid grdInspectionOrders;
        private Infragistics.Win.UltraWinDock.UltraDockManager DockMgr;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea3;
        private Ecert.Onsite.UI.Controls.ECExplorerBar LegendExplorerBar;
        private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarContainerControl ultraExplorerBarContainerControl2;
        private System.Windows.Forms.Panel panel3;
        public Infragistics.Win.UltraWinDock.AutoHideControl _OfflineFormBaseAutoHideControl;
        public Infragistics.Win.UltraWinDock.UnpinnedTabArea _OfflineFormBaseUnpinnedTabAreaBottom;
        public Infragistics.Win.UltraWinDock.UnpinnedTabArea _OfflineFormBaseUnpinnedTabAreaTop;
        public Infragistics.Win.UltraWinDock.UnpinnedTabArea _OfflineFormBaseUnpinnedTabAreaRight;
        public Infragistics.Win.UltraWinDock.UnpinnedTabArea _OfflineFormBaseUnpinnedTabAreaLeft;
        public Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
        public Infragistics.Win.UltraWinDock.DockableWindow dockableWindow2;
        private System.Windows.Forms.Label lblLegendVersionConflict;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem tsbUpgrade;
        private System.Windows.Forms.Label lblLegendUploading;
        private System.Windows.Forms.PictureBox pictureBox7;
        /// <summary>
        /// Decides whether Uploaded orders are shown; stored in user settings.
        /// </summary>
        private Ecert.Onsite.UI.Controls.MidetecCheckBox chkIncludeUploadedOrders;
        private System.Windows.Forms.ImageList imageList3;
        /// <summary>
        /// Provides the Priority icons for keys 0 to Count-1 by index.
        /// </summary>
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.ToolStripMenuItem tsbPersonData;
        /// <summary>
        /// Hidden in OnLoad when the CheckoutAllowedBySeveralUsers setting is not exactly "false".
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem tsbPrintOnline;
    }
}
