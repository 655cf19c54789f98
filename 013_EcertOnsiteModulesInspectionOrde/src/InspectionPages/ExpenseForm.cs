/*
 * Shows and edits, in a C1 flex grid, the rows of the Spesen table for one PK_AZ record of an
 * inspection order. The constructor binds the grid to the table from AZ_GetOrCreateSpesenTable.
 * Localize then calls FormatGrid, which sets column formats, lookup maps and visibility by
 * working-time mode, and attaches the grid event handlers. Cell edits pass a per-row gate in
 * BeforeEdit and a check plus optional recalculation in AfterEdit. Toolbar clicks add, clone,
 * reset or delete rows or attach files, and CheckToolbar then recomputes which buttons are
 * enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;
using Midetec.Core;

using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public class ExpenseForm : OfflineFormBase
    {
        /// <summary>
        /// Set only by the three-argument constructor. It supplies the storage DataSet, CanEdit,
        /// SpesenAufAuftrag and every AZ_ operation that the handlers call.
        /// </summary>
        Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder;

        /// <summary>
        /// Key of the record whose rows are shown. It is stamped into FK_AZ of new rows and passed
        /// to AZ_CalculateSpesen.
        /// </summary>
        Guid PK_AZ;

        private IContainer components;
        private Panel panel1;
        private Button btnAZKontrolleSpesen_OK;
        private Button btnAZKontrolleSpesen_Cancel;
        private ToolStrip tooAZKontrolleSpesen;
        private ToolStripButton tbbAZKontrolleSpesen_Clone;
        private ToolStripButton tbbAZKontrolleSpesen_New;
        private ToolStripButton tbbAZKontrolleSpesen_Reset;
        private ToolStripButton tbbAZKontrolleSpesen_Delete;
        private ToolStripButton tbbAZKontrolleSpesen_AddFiles;
        private ECFlexGrid grdAZKontrolleSpesen;

        public ExpenseForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When showFooter is false, the panel holding the OK and Cancel buttons is hidden.
        /// </summary>
        public ExpenseForm(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder, Guid PK_AZ, bool showFooter)
        {
            InitializeComponent();
            this.inspectionOrder = inspectionOrder;

            this.PK_AZ = PK_AZ;

            // The grid must be bound before Localize runs, because FormatGrid looks columns up by
            // name.
            grdAZKontrolleSpesen.DataSource = inspectionOrder.AZ_GetOrCreateSpesenTable(PK_AZ);
            if (!showFooter)
            {
                this.panel1.Visible = false;
            }
        }

        /// <summary>
        /// FormatGrid runs on every Localize call, which is why it detaches its handlers before
        /// attaching them again.
        /// </summary>
        public override void Localize()
        {
            // Localize Form
            LocalizedObject localized = ServiceManager.Current.GetService<ILocalizationService>().GetObject("AZKontrolleSpesen");
            Dictionary<string, string> texts = new Dictionary<string, string>();
            LocalizationHelper.Localize(this, localized, texts);

            FormatGrid();
        }

        /// <summary>
        /// Defaults to true. CheckToolbar uses it to gate every toolbar button, but BeforeEdit does
        /// not consult it for cell edits.
        /// </summary>
        public bool AllowEditSpesen { get; set; } = true;

        void FormatGrid()
        {
            // Generelle Formatierung 
            grdAZKontrolleSpesen.SetKeyColsVisible(false);

            // Rows can be added or removed only through the toolbar handlers, not through the grid
            // itself.
            grdAZKontrolleSpesen.AllowAddNew = false;
            grdAZKontrolleSpesen.AllowDelete = false;

            LocalizedObject localizedObject = ServiceManager.Current.GetService<ILocalizationService>().GetObject("AZKontrolleSpesen");

            //Editierbarkeit der Felder generell (allgemein)
            List<string> readOnlyCols = new List<string>(){"Einheiten", "PreisProEinheit", "FK_Waehrung", "TransitionRate", "ClusteredAudit","ClusteredAoNumbers", "Percentage", "EinheitenVer", "PreisProEinheitVer", "Anmerkung", "FK_PaymentMethod"};
            // BeforeEdit further restricts some of these columns row by row: the cluster columns,
            // the price columns and TransitionRate.
            grdAZKontrolleSpesen.SetAllowEdititOfAllColums(readOnlyCols, false );

            //Formatierung bestimmter Spalten 
            grdAZKontrolleSpesen.Cols["Einheiten"].Format            = "0.00";
            // Shows two decimals, so a value of 2.5 is displayed as 2.50.
            grdAZKontrolleSpesen.Cols["EinheitenVer"].Format         = "0.00";
            grdAZKontrolleSpesen.Cols["Gesamt"].Format               = "0.00";
            grdAZKontrolleSpesen.Cols["GesamtVer"].Format            = "0.00";

            //Spalten die nicht mehr angezeigt werden sollen....
            grdAZKontrolleSpesen.SetColsVisible(false, new string[] { "PreisProEinheitOrig", "PreisProEinheitVerOrig", "Sort", "PriceEditable", "PreisProEinheitEditable", "PreisProEinheitVerEditable" });

            // Key 0 maps to "---", so a row whose FK_PaymentMethod is 0 displays that placeholder
            // instead of a method name.
            OrderedHashtable ohPaymentMethod = new OrderedHashtable();
            ohPaymentMethod.Add(0, "---");
            foreach (PaymentMethod paymentMethod in this.inspectionOrder.GetPaymentMethods())
            {
                ohPaymentMethod.Add(paymentMethod.ID, paymentMethod.Name);
            }
            grdAZKontrolleSpesen.Cols["FK_PaymentMethod"].DataMap = ohPaymentMethod;
            // Visibility comes from the localization object, so the column can be hidden even when
            // the map has entries.
            grdAZKontrolleSpesen.Cols["FK_PaymentMethod"].Visible = localizedObject.GetVisible("FK_PaymentMethod");

            // The else-if below tests the exact opposite condition, so in Projektspesen mode that
            // branch always runs.
            if (inspectionOrder.WorkingTimeMode != Ecert.Onsite.Core.Data.Classes.InspectionOrder.WorkingTimeModeEnum.Projektspesen)
            {
                grdAZKontrolleSpesen.SetColsVisible(false, new string[] { "FK_Waehrung", "TransitionRate", "TotalCurrency", "ClusteredAudit", "ClusteredAoNumbers",  "Percentage",  "Total", "FilesExists" });
            }

            else if (inspectionOrder.WorkingTimeMode == Ecert.Onsite.Core.Data.Classes.InspectionOrder.WorkingTimeModeEnum.Projektspesen)
            {
                // As with payment methods, key 0 maps to "---", followed by each currency ID
                // mapped to its ISO name.
                OrderedHashtable ohWaehungen = new OrderedHashtable();
                ohWaehungen.Add(0, "---");

                foreach (Ecert.Onsite.Core.Data.Classes.Waehrung waehrung in inspectionOrder.GetWaehrungen())
                {
                    ohWaehungen.Add(waehrung.ID, waehrung.NameISO);
                }
                grdAZKontrolleSpesen.Cols["FK_Waehrung"].DataMap = ohWaehungen;
                grdAZKontrolleSpesen.Cols["FK_Waehrung"].Visible = localizedObject.GetVisible("FK_Waehrung");
                // Shows thousands separators and four decimal places.
                grdAZKontrolleSpesen.Cols["TransitionRate"].Format = "#,##0.###0";

                // Percentage is stored as a fraction. New rows get 1, which is displayed as
                // 100.00%.
                grdAZKontrolleSpesen.Cols["Percentage"].Format = "0.00%";
                // Prefixes the caption with the ISO name of the first currency row whose BuchKurs
                // is 1. If the name is X and the caption is Y, the header becomes "X Y". Indexing
                // [0] throws if no row matches.
                grdAZKontrolleSpesen.Cols["TotalCurrency"].Caption = this.inspectionOrder.Storage.Data.Tables["Waehrungen"].Select("BuchKurs = 1")[0]["Bezeichnung_Iso"].ToString() + " " + grdAZKontrolleSpesen.Cols["TotalCurrency"].Caption;

                Hashtable hTabelleImage = new Hashtable();
                hTabelleImage.Add(0, Midetec.ImageLib.Correspondence.addattachment_16x16); 
                grdAZKontrolleSpesen.Cols["FilesExists"].ImageMap = hTabelleImage;
                // The column shows only the mapped image, never the raw value.
                grdAZKontrolleSpesen.Cols["FilesExists"].ImageAndText = false;
                grdAZKontrolleSpesen.Cols["FilesExists"].ImageAlign = ImageAlignEnum.CenterCenter;
            }

            // Events erneuern
            grdAZKontrolleSpesen.AfterEdit -= grdAZKontrolleSpesen_AfterEdit;
            grdAZKontrolleSpesen.AfterRowColChange -= grdAZKontrolleSpesen_AfterRowColChange;
            grdAZKontrolleSpesen.BeforeEdit -= grdAZKontrolleSpesen_BeforeEdit;

            grdAZKontrolleSpesen.AfterEdit += grdAZKontrolleSpesen_AfterEdit;
            grdAZKontrolleSpesen.AfterRowColChange += grdAZKontrolleSpesen_AfterRowColChange;
            grdAZKontrolleSpesen.BeforeEdit += grdAZKontrolleSpesen_BeforeEdit;
        }

        /// <summary>
        /// Passes the row key and the edited column name to AZ_CheckEingabeSpesen. It recalculates
        /// for the whole PK_AZ only when SpesenAufAuftrag is set.
        /// </summary>
        void grdAZKontrolleSpesen_AfterEdit(object sender, RowColEventArgs e)
        {
            inspectionOrder.AZ_CheckEingabeSpesen((Guid)grdAZKontrolleSpesen.Rows[e.Row]["PK_AZZuSpesenart"], grdAZKontrolleSpesen.Cols[e.Col].Name);

            if (inspectionOrder.SpesenAufAuftrag)
            {
                inspectionOrder.AZ_CalculateSpesen(PK_AZ);
            }
        }

        /// <summary>
        /// Moving the cursor changes the selected row key, so the button states are recomputed.
        /// </summary>
        void grdAZKontrolleSpesen_AfterRowColChange(object sender, RangeEventArgs e)
        {
          CheckToolbar();
        }

        void grdAZKontrolleSpesen_BeforeEdit(object sender, RowColEventArgs e)
        {
            // Row 0 is the header row, so the handler returns and leaves that edit to the grid.
            if (e.Row <= 0) { return; }
            if (!inspectionOrder.CanEdit) { e.Cancel = true; return; }

            // Columns not listed here stay editable as long as the order can be edited.
            switch (grdAZKontrolleSpesen.Cols[e.Col].Name)
            {
                case "ClusteredAoNumbers":
                case "Percentage":
                   // ClusteredAoNumbers and Percentage can be edited only on rows where
                   // ClusteredAudit is true.
                   e.Cancel = !Convert.ToBoolean(grdAZKontrolleSpesen[e.Row, "ClusteredAudit"]);
                    break;

                case "PreisProEinheit":
                case "PreisProEinheitVer":
                    // Price columns are locked unless the row's PriceEditable flag, copied from
                    // the selected type when the row was created, is true.
                    e.Cancel = !Convert.ToBoolean(grdAZKontrolleSpesen.Rows[e.Row]["PriceEditable"]);
                    break;

                case "TransitionRate":
                    // Rows.Find needs a primary key on the Waehrungen table.
                    DataRow drWaehrung = inspectionOrder.Storage.Data.Tables["Waehrungen"].Rows.Find(grdAZKontrolleSpesen.Rows[e.Row]["FK_Waehrung"]);
                    // The rate is locked when the row's currency has BuchKurs 1, the currency new
                    // rows default to. If no currency is found, the rate stays editable.
                    e.Cancel = drWaehrung != null && Convert.ToDecimal(drWaehrung["BuchKurs"]) == 1;
                    break;
            }

        }

        /// <summary>
        /// PK_AZZuSpesenart stays Guid.Empty when no data row is selected or the key column is
        /// absent. That disables every row-bound button, while New needs no selection.
        /// </summary>
        void CheckToolbar()
        {
            Guid PK_AZZuSpesenart = Guid.Empty;

            bool canEdit = inspectionOrder.CanEdit;

            LocalizedObject loc = ServiceManager.Current.GetService<ILocalizationService>().GetObject("AZKontrolleSpesen");

            if (grdAZKontrolleSpesen.Row > 0)
            {
                if (grdAZKontrolleSpesen.Cols.Contains("PK_AZZuSpesenart"))
                {
                    PK_AZZuSpesenart = (Guid)grdAZKontrolleSpesen.Rows[grdAZKontrolleSpesen.Row]["PK_AZZuSpesenart"];
                }
            }

            // Because && short-circuits, AZ_CheckDeleteSpesen is only called with a real key.
            tbbAZKontrolleSpesen_Delete.Enabled = canEdit && PK_AZZuSpesenart != Guid.Empty && AllowEditSpesen && loc.GetEnabled("Delete") && inspectionOrder.AZ_CheckDeleteSpesen(PK_AZZuSpesenart);
            tbbAZKontrolleSpesen_New.Enabled = canEdit && AllowEditSpesen && loc.GetEnabled("New");
            tbbAZKontrolleSpesen_Clone.Enabled = canEdit && PK_AZZuSpesenart != Guid.Empty && AllowEditSpesen &&  loc.GetEnabled("Clone");
            tbbAZKontrolleSpesen_Reset.Enabled = canEdit && PK_AZZuSpesenart != Guid.Empty && AllowEditSpesen && loc.GetEnabled("Reset");
            // Units are converted with Convert.ToInt32, which rounds to even. So 0.5 becomes 0 and
            // does not enable the button, while 0.6 becomes 1 and does. Existing files enable the
            // button regardless of units. The Guid.Empty test short-circuits before Rows[Row] is
            // read when no row is selected.
            tbbAZKontrolleSpesen_AddFiles.Enabled = canEdit && PK_AZZuSpesenart != Guid.Empty && AllowEditSpesen && ((CompareEx.IsNotNull(grdAZKontrolleSpesen.Rows[grdAZKontrolleSpesen.Row]["Einheiten"]) && Convert.ToInt32(grdAZKontrolleSpesen.Rows[grdAZKontrolleSpesen.Row]["Einheiten"]) > 0) || Convert.ToBoolean(grdAZKontrolleSpesen.Rows[grdAZKontrolleSpesen.Row]["FilesExists"])) && loc.GetEnabled("AddFiles");
        }

        void tooAZKontrolleSpesen_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == tbbAZKontrolleSpesen_New)
            {
                // Each row picked in the type dialog becomes one new row in Dt_AZKontrolleSpesen.
                // If the dialog is cancelled, nothing is added.
                using (ExpenseTypeSelectForm form = new ExpenseTypeSelectForm(inspectionOrder))
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        foreach (DataRow drNew in form.SelectedRows)
                        {
                            DataRow dr = inspectionOrder.Storage.Dt_AZKontrolleSpesen.NewRow();
                            // Both keys get the same new Guid, so AddFiles attaches documents
                            // under the row's own key.
                            dr["PK_AZZuSpesenart"] = dr["ID_AZZuSpesenart"]  = Guid.NewGuid();
                            dr["FK_Spesenart"] = drNew["PK_Spesenart"];
                            dr["FK_AZ"] = PK_AZ;
                            // Reads the first row of Dt_AZKontrolle, so that table must not be
                            // empty.
                            dr["FK_Auftrag"] = inspectionOrder.Storage.Dt_AZKontrolle.Rows[0]["PK_Auftrag"];
                            dr["FK_Person"] = inspectionOrder.PK_PersonMa;
                            dr["Nummer"] = drNew["Nummer"];
                            dr["Bezeichnung"] = drNew["Bezeichnung"];

                            dr["PreisProEinheit"] = drNew["PreisProEinheit"];
                            // Defaults to the BuchKurs = 1 currency with a rate of 1. BeforeEdit
                            // then keeps TransitionRate locked for this row.
                            dr["FK_Waehrung"] = this.inspectionOrder.Storage.Data.Tables["Waehrungen"].Select("BuchKurs = 1")[0]["PK_Waehrung"];
                            dr["TransitionRate"] = 1;
                            dr["Modus"] = 0;
                            dr["Einheit"] = drNew["Einheit"];

                            dr["Percentage"] = 1;

                            // The second price starts equal to the type's unit price.
                            dr["PreisProEinheitVer"] = drNew["PreisProEinheit"];
 
                            dr["PriceEditable"] = drNew["PriceEditable"];

                            dr["FilesExists"] = 0;
                            dr["ClusteredAudit"] = false;
                            dr["ModusDaten"] = false;

                            inspectionOrder.Storage.Dt_AZKontrolleSpesen.Rows.Add(dr);
                        }
                    }
                }
            }

            else
            {
                // Without a selected data row, the handler returns before the final CheckToolbar
                // call.
                if (grdAZKontrolleSpesen.Row <= 0) { return; }

                Guid PK_AZZuSpesenart = (Guid)grdAZKontrolleSpesen.Rows[grdAZKontrolleSpesen.Row]["PK_AZZuSpesenart"];
                if (PK_AZZuSpesenart == Guid.Empty) { return; }

                if (e.ClickedItem == tbbAZKontrolleSpesen_Clone)
                {
                    inspectionOrder.AZ_CloneSpesen(PK_AZZuSpesenart);
                }

                else if (e.ClickedItem == tbbAZKontrolleSpesen_Reset)
                {
                    // The reset values feed into the recalculation, so the reset must run first.
                    inspectionOrder.AZ_ResetSpesen(PK_AZZuSpesenart);
                    if (inspectionOrder.SpesenAufAuftrag)
                    {
                        inspectionOrder.AZ_CalculateSpesen(PK_AZ);
                    }
                }

                else if (e.ClickedItem == tbbAZKontrolleSpesen_Delete)
                {
                    // Shows a localized Yes/No question, with an English fallback text. Only Yes
                    // deletes the row.
                    if (Utils.ShowWarn(ServiceManager.Current.GetService<ILocalizationService>().GetText("StatusTexte", "DataDelQue01", "Do you want to delete the data set?"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        inspectionOrder.AZ_DeleteSpesen(PK_AZZuSpesenart);
                        // Refreshes the buttons right after deletion, because the selected row has
                        // changed. The call at the end of the method repeats this.
                        CheckToolbar();
                        if (inspectionOrder.SpesenAufAuftrag)
                        {
                            inspectionOrder.AZ_CalculateSpesen(PK_AZ);
                        }
                    }
                }

                else if (e.ClickedItem == tbbAZKontrolleSpesen_AddFiles)
                {
                    // Prefers ID_AZZuSpesenart and falls back to the primary key when the ID
                    // yields Guid.Empty.
                    Guid ID_Spesen = ConvertEx.GuidFromValue(grdAZKontrolleSpesen.Rows[grdAZKontrolleSpesen.Row]["ID_AZZuSpesenart"]);
                    if (ID_Spesen == Guid.Empty)
                        ID_Spesen = (Guid)grdAZKontrolleSpesen.Rows[grdAZKontrolleSpesen.Row]["PK_AZZuSpesenart"];

                    int documentType = 136;

                    using (Documents.frmSourceSafe dialogXS = new Documents.frmSourceSafe(inspectionOrder, ID_Spesen, inspectionOrder.IDPerson, Documents.DocumentMode.Standard, documentType))
                    {
                        dialogXS.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                        try
                        {
                            dialogXS.ShowDialog();

                            // After the dialog closes, whatever its result, the storage row's
                            // FilesExists is set from the dialog's file count. The row is located
                            // again by its primary key.
                            object rowKey = grdAZKontrolleSpesen.Rows[grdAZKontrolleSpesen.Row]["PK_AZZuSpesenart"];
                            DataRow drSpesen = inspectionOrder.Storage.Dt_AZKontrolleSpesen.Rows.Find(rowKey);
                            if (drSpesen != null)
                            {
                                drSpesen["FilesExists"] = dialogXS.Files.Count > 0;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors from the document dialog are reported instead of propagated,
                            // and the finally block restores the default cursor.
                            Exceptions.Handle(ex, "Error editing files");
                        }
                        finally
                        {
                            this.Cursor = System.Windows.Forms.Cursors.Default;
                        }
                    }

                }
            }

            // Runs after every branch that did not return early, so the buttons reflect any added,
            // cloned, reset or removed rows.
            CheckToolbar();
        }

        void btnAZKontrolleSpesen_OK_Click(object sender, EventArgs e)
        {
            // Commits a pending cell edit so that AfterEdit and its recalculation run before the
            // form closes.
            grdAZKontrolleSpesen.FinishEditing();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the toolbar, the grid filling the client area and the bottom panel. OK is the
        /// AcceptButton and Cancel, whose DialogResult is Cancel, is the CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExpenseForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnAZKontrolleSpesen_OK = new System.Windows.Forms.Button();
            this.btnAZKontrolleSpesen_Cancel = new System.Windows.Forms.Button();
            this.tooAZKontrolleSpesen = new System.Windows.Forms.ToolStrip();
            this.tbbAZKontrolleSpesen_Clone = new System.Windows.Forms.ToolStripButton();
            this.tbbAZKontrolleSpesen_New = new System.Windows.Forms.ToolStripButton();
            this.tbbAZKontrolleSpesen_Reset = new System.Windows.Forms.ToolStripButton();
            this.tbbAZKontrolleSpesen_Delete = new System.Windows.Forms.ToolStripButton();
            this.tbbAZKontrolleSpesen_AddFiles = new System.Windows.Forms.ToolStripButton();
            this.grdAZKontrolleSpesen = new Ecert.Onsite.UI.Controls.ECFlexGrid();
            this.panel1.SuspendLayout();
            this.tooAZKontrolleSpesen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdAZKontrolleSpesen)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnAZKontrolleSpesen_OK);
            this.panel1.Controls.Add(this.btnAZKontrolleSpesen_Cancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 462);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(789, 40);
            this.panel1.TabIndex = 2;
            // 
            // btnAZKontrolleSpesen_OK
            // 
            this.btnAZKontrolleSpesen_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAZKontrolleSpesen_OK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAZKontrolleSpesen_OK.Location = new System.Drawing.Point(561, 5);
            this.btnAZKontrolleSpesen_OK.Name = "btnAZKontrolleSpesen_OK";
            this.btnAZKontrolleSpesen_OK.Size = new System.Drawing.Size(104, 23);
            this.btnAZKontrolleSpesen_OK.TabIndex = 65;
            this.btnAZKontrolleSpesen_OK.Text = "Ok";
            this.btnAZKontrolleSpesen_OK.Click += new System.EventHandler(this.btnAZKontrolleSpesen_OK_Click);
            // 
            // btnAZKontrolleSpesen_Cancel
            // 
            this.btnAZKontrolleSpesen_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAZKontrolleSpesen_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAZKontrolleSpesen_Cancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAZKontrolleSpesen_Cancel.Location = new System.Drawing.Point(673, 5);
            this.btnAZKontrolleSpesen_Cancel.Name = "btnAZKontrolleSpesen_Cancel";
            this.btnAZKontrolleSpesen_Cancel.Size = new System.Drawing.Size(104, 23);
            this.btnAZKontrolleSpesen_Cancel.TabIndex = 64;
            this.btnAZKontrolleSpesen_Cancel.Text = "Abbruch";
            // 
            // tooAZKontrolleSpesen
            // 
            this.tooAZKontrolleSpesen.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbbAZKontrolleSpesen_Clone,
            this.tbbAZKontrolleSpesen_New,
            this.tbbAZKontrolleSpesen_Reset,
            this.tbbAZKontrolleSpesen_Delete,
            this.tbbAZKontrolleSpesen_AddFiles});
            this.tooAZKontrolleSpesen.Location = new System.Drawing.Point(0, 0);
            this.tooAZKontrolleSpesen.Name = "tooAZKontrolleSpesen";
            this.tooAZKontrolleSpesen.Size = new System.Drawing.Size(789, 25);
            this.tooAZKontrolleSpesen.TabIndex = 22;
            this.tooAZKontrolleSpesen.Text = "toolStrip2";
            this.tooAZKontrolleSpesen.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tooAZKontrolleSpesen_ItemClicked);
            // 
            // tbbAZKontrolleSpesen_Clone
            // 
            this.tbbAZKontrolleSpesen_Clone.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbAZKontrolleSpesen_Clone.Image = ((System.Drawing.Image)(resources.GetObject("tbbAZKontrolleSpesen_Clone.Image")));
            this.tbbAZKontrolleSpesen_Clone.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAZKontrolleSpesen_Clone.Name = "tbbAZKontrolleSpesen_Clone";
            this.tbbAZKontrolleSpesen_Clone.Size = new System.Drawing.Size(23, 22);
            this.tbbAZKontrolleSpesen_Clone.Text = "Zeile Duplizieren";
            // 
            // tbbAZKontrolleSpesen_New
            // 
            this.tbbAZKontrolleSpesen_New.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbAZKontrolleSpesen_New.Image = ((System.Drawing.Image)(resources.GetObject("tbbAZKontrolleSpesen_New.Image")));
            this.tbbAZKontrolleSpesen_New.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAZKontrolleSpesen_New.Name = "tbbAZKontrolleSpesen_New";
            this.tbbAZKontrolleSpesen_New.Size = new System.Drawing.Size(23, 22);
            this.tbbAZKontrolleSpesen_New.Text = "Neue Zeile";
            // 
            // tbbAZKontrolleSpesen_Reset
            // 
            this.tbbAZKontrolleSpesen_Reset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbAZKontrolleSpesen_Reset.Image = ((System.Drawing.Image)(resources.GetObject("tbbAZKontrolleSpesen_Reset.Image")));
            this.tbbAZKontrolleSpesen_Reset.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAZKontrolleSpesen_Reset.Name = "tbbAZKontrolleSpesen_Reset";
            this.tbbAZKontrolleSpesen_Reset.Size = new System.Drawing.Size(23, 22);
            this.tbbAZKontrolleSpesen_Reset.Text = "Zeile zurücksetzen";
            // 
            // tbbAZKontrolleSpesen_Delete
            // 
            this.tbbAZKontrolleSpesen_Delete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbAZKontrolleSpesen_Delete.Image = ((System.Drawing.Image)(resources.GetObject("tbbAZKontrolleSpesen_Delete.Image")));
            this.tbbAZKontrolleSpesen_Delete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAZKontrolleSpesen_Delete.Name = "tbbAZKontrolleSpesen_Delete";
            this.tbbAZKontrolleSpesen_Delete.Size = new System.Drawing.Size(23, 22);
            this.tbbAZKontrolleSpesen_Delete.Text = "zeile entfernen";
            // 
            // tbbAZKontrolleSpesen_AddFiles
            // 
            this.tbbAZKontrolleSpesen_AddFiles.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbAZKontrolleSpesen_AddFiles.Image = ((System.Drawing.Image)(resources.GetObject("tbbAZKontrolleSpesen_AddFiles.Image")));
            this.tbbAZKontrolleSpesen_AddFiles.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAZKontrolleSpesen_AddFiles.Name = "tbbAZKontrolleSpesen_AddFiles";
            this.tbbAZKontrolleSpesen_AddFiles.Size = new System.Drawing.Size(23, 22);
            this.tbbAZKontrolleSpesen_AddFiles.Text = "toolStripButton1";
            // 
            // grdAZKontrolleSpesen
            // 
            this.grdAZKontrolleSpesen.AllowFiltering = true;
            this.grdAZKontrolleSpesen.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.grdAZKontrolleSpesen.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.grdAZKontrolleSpesen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdAZKontrolleSpesen.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdAZKontrolleSpesen.Location = new System.Drawing.Point(0, 25);
            this.grdAZKontrolleSpesen.Name = "grdAZKontrolleSpesen";
            this.grdAZKontrolleSpesen.Rows.DefaultSize = 17;
            this.grdAZKontrolleSpesen.Size = new System.Drawing.Size(789, 437);
            this.grdAZKontrolleSpesen.TabIndex = 20;
            // 
            // ExpenseForm
            // 
            this.AcceptButton = this.btnAZKontrolleSpesen_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnAZKontrolleSpesen_Cancel;
            this.ClientSize = new System.Drawing.Size(789, 502);
            this.Controls.Add(this.grdAZKontrolleSpesen);
            this.Controls.Add(this.tooAZKontrolleSpesen);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "ExpenseForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ExpenseForm";
            this.panel1.ResumeLayout(false);
            this.tooAZKontrolleSpesen.ResumeLayout(false);
            this.tooAZKontrolleSpesen.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdAZKontrolleSpesen)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
