/*
 * Shows an inspection order's checks in a tree grid so the inspector can set each check's result,
 * remark, reason and risk rating, then closes the order through a workflow action and status.
 * DataBind fills the grid by hand from the order's Kontrollen, with an extra "---" row whose edits
 * are copied to every check row. AfterEdit writes each cell change back to the Kontrolle stored in
 * that row's UserData. Activate pulls result changes made elsewhere back into the grid, and
 * EndEdit commits a pending edit before the risk rating is refreshed. The Finish button validates
 * the order, asks for confirmation, calls FinishOrder and raises OrderClosed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Midetec.Core;
using ValnoVio.Shared;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public class FinishPage : InspectionPageBase
    {
        #region Private Fields

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Tree grid with one row per Kontrolle; each such row keeps its Kontrolle in UserData,
        /// which is how edits find their data object.
        /// </summary>
        private ECFlexGrid grdFinish;
        private Panel PnlBottom;
        private Button btnFinish;
        /// <summary>
        /// Has a checkbox; its Checked state is passed to FinishOrder with the date, so the date
        /// can be left unset.
        /// </summary>
        private DateTimePicker dtpFinishDate;
        private MidetecComboBox cbxStatus;
        private Label lblAction;
        private MidetecComboBox cbxAction;

        #endregion

        #region Protected Properties

        /// <summary>
        /// When several users may check out the order, this page is read-only, and EndEdit then
        /// skips the risk rating refresh.
        /// </summary>
        protected override bool CanEdit
        {
            get
            {
                if (InspectionOrder.CheckoutAllowedBySeveralUsers)
                {
                    return false;
                }

                return base.CanEdit;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Registers the grey "AllRow" style that bindGrid applies to the "---" row, which
        /// separates it from the check rows.
        /// </summary>
        public FinishPage()
        {
            InitializeComponent();

            CellStyle style = grdFinish.Styles.Add("AllRow");
            style.BackColor = System.Drawing.Color.LightGray;
            style.Font = new System.Drawing.Font(grdFinish.Font, System.Drawing.FontStyle.Regular);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Re-reads each check's result from its Kontrolle when the page is shown again, so changes
        /// made on other pages appear here. Rows with an empty ID, such as the "---" row, are
        /// skipped. A result that is null on the Kontrolle leaves the grid cell as it is, and a
        /// cell is only written when its value differs.
        /// </summary>
        internal override void Activate()
        {
            base.Activate();

            for (int rowIndex = 0; rowIndex < grdFinish.Rows.Count; rowIndex++)
            {
                Row row = grdFinish.Rows[rowIndex];
                Guid id = ConvertEx.GuidFromValue(row["ID"]);
                if (id != Guid.Empty)
                {
                    foreach (Kontrolle kontrolle in InspectionOrder.Kontrollen)
                    {
                        if (id == kontrolle.ID)
                        {
                            if (!kontrolle.Row.IsNull("FK_STKontrollorErgebniss"))
                            {
                                if (ConvertEx.ToInt32(row["FK_STKontrollorErgebnis"]) != kontrolle.FK_STKontrollorErgebnis)
                                {
                                    row["FK_STKontrollorErgebnis"] = kontrolle.FK_STKontrollorErgebnis;
                                }
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Commits a cell still being edited first, so AfterEdit has copied the value into its
        /// Kontrolle before the risk rating is recalculated.
        /// </summary>
        internal override void EndEdit()
        {
            grdFinish.FinishEditing();

            if (CanEdit)
            {
                InspectionOrder.RefreshRiskRating();
            }
        }

        /// <summary>
        /// The action and status combo boxes must be filled here, because btnFinish_Click casts
        /// their selected items to WorkflowAktion and WorkflowStatus.
        /// </summary>
        internal override void DataBind(Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            base.DataBind(inspectionOrder);

            cbxAction.DataSource = inspectionOrder.GetWorkflowAktion();
            cbxStatus.DataSource = inspectionOrder.GetWorkflowStatus();
            bindGrid(inspectionOrder);

        }

        /// <summary>
        /// Rebuilds the grid from scratch: it drops the data binding, cuts the rows back to the
        /// fixed rows, then adds the "---" row and one row per Kontrolle in list order. The columns
        /// looked up by name further down must already exist in the grid.
        /// </summary>
        private void bindGrid(Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            grdFinish.DataSource = inspectionOrder.Kontrollen;
            grdFinish.DataSource = null;
            grdFinish.Rows.Count = grdFinish.Rows.Fixed;
            grdFinish.Cols.Fixed = 0;
            grdFinish.Tree.Column = 0;

            // Maps each result ID to its KontrolleErgebnis object for the result column.
            // grdFinish_SetupEditor casts the combo items back to KontrolleErgebnis, so the values
            // must stay of that type.
            OrderedHashtable vb = new OrderedHashtable();
            foreach (Kontrolle kontrolle in inspectionOrder.Kontrollen)
            {
                foreach (KontrolleErgebnis kontrolleErgebnis in kontrolle.KontrollErgebnisse)
                {
                    vb.Add(kontrolleErgebnis.IDKontrollErgebnis, kontrolleErgebnis);
                }
            }

            grdFinish.Cols["KontrollorFertig"].AllowEditing = false;
            grdFinish.Cols["FK_STKontrollorErgebnis"].DataMap = vb;

            // Key 0 shows "---", which matches the 0 that the "---" row stores in this column.
            OrderedHashtable vc = new OrderedHashtable();
            vc.Add(0, "---");
            foreach (Begruendung begruendung in inspectionOrder.GetBegruendungen())
            {
                vc.Add(begruendung.ID, begruendung.Name);
            }
            grdFinish.Cols["FK_Begruendung"].DataMap = vc;

            OrderedHashtable vd = new OrderedHashtable();
            vd.Add(0, "---");
            foreach (STInspectionRiskRating inspectionRiskRating in inspectionOrder.GetInspectionRiskRatings())
            {
                vd.Add(inspectionRiskRating.ID, inspectionRiskRating.Name);
            }
            grdFinish.Cols["FK_InspectionRiskRating"].DataMap = vd;
            
            // Sets the display order of the columns. Each name also becomes its caption until
            // Localize replaces it.
            List<string> columns = new List<string>(new string[] {
                    "Level",
                    "Fullname",
                    "KontrollArt",
                    "KontrollorFertig",
                    "KontrollorFertigDatum",
                    "FK_STKontrollorErgebnis",
                    "NichtKontrolliert",
                    "Anmerkung",
                    "FK_Begruendung",
                    "FK_InspectionRiskRating",
                });

            // Moves each listed column to its index in the list. For example, "Fullname" is moved
            // to position 1, and any column that sat there shifts right.
            for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
            {
                Column column = grdFinish.Cols[columns[columnIndex]];
                grdFinish.Cols.Move(column.Index, columnIndex);
                column.Caption = columns[columnIndex];
            }

            // Hides every column not in the list, including "ID", which still carries each row's
            // Kontrolle ID for Activate.
            foreach (Column include in grdFinish.Cols)
            {
                include.Visible = columns.Contains(include.Name);
            }

            // The "---" row has no ID and no UserData. Edits to it are not stored on any
            // Kontrolle; AfterEdit copies them to the check rows instead.
            Row zeroRow = grdFinish.Rows.Add();
            zeroRow["Fullname"] = "---";
            zeroRow["KontrollorFertig"] = false;
            zeroRow["NichtKontrolliert"] = false;
            zeroRow["Anmerkung"] = "";
            zeroRow["FK_Begruendung"] = 0;
            zeroRow["FK_InspectionRiskRating"] = 0;
            zeroRow.IsNode = true;
            zeroRow.Node.Level = 0;
            zeroRow.Style = grdFinish.Styles["AllRow"];


            foreach (Kontrolle kontrolle in inspectionOrder.Kontrollen)
            {
                Row row = grdFinish.Rows.Add();
                row["ID"] = kontrolle.ID;

                row["Fullname"] = kontrolle.Fullname;
                row["Kontrollart"] = kontrolle.KontrollArt;
                row["KontrollorFertig"] = kontrolle.KontrollorFertig;
                row["KontrollorFertigDatum"] = kontrolle.KontrollorFertigDatum;

                // A null result in the data row leaves the cell empty instead of filling it with
                // the typed property's value.
                if (!kontrolle.Row.IsNull("FK_STKontrollorErgebniss"))
                {
                    row["FK_STKontrollorErgebnis"] = kontrolle.FK_STKontrollorErgebnis;
                }

                row["NichtKontrolliert"] = kontrolle.NichtKontrolliert;
                row["Anmerkung"] = kontrolle.Anmerkung;
                row["FK_Begruendung"] = kontrolle.FK_Begruendung;
                row["FK_InspectionRiskRating"] = kontrolle.FK_InspectionRiskRating;

                row.IsNode = true;
                row.UserData = kontrolle;
                // Tree level: the row at index 1 gets level 1 and every other check row gets level
                // 2, below the level 0 "---" row.
                row.Node.Level = row.Index == 1 ? 1 : 2;
            }
        }

        #endregion

        #region private Methods

        /// <summary>
        /// Lässt in der Combobox nur daten zu die der Kontrolle anhängen
        /// </summary>
        private void grdFinish_SetupEditor(object sender, RowColEventArgs e)
        {
            // Header rows have no editor to restrict.
            if (e.Row < grdFinish.Rows.Fixed)
            {
                return;
            }

            // Narrows the result drop-down to results that suit the row. It starts from the union
            // of result IDs over all checks' KontrollErgebnisse, then drops any ID missing from
            // the KontrollErgebnisseKDL of the row's Kontrolle. For the "---" row, which has no
            // Kontrolle, the filter runs once per check, so only the intersection is left.
            // Example: A's KDL is {1,2} and B's is {2,3}; on A's row {1,2} remain, on the "---"
            // row only {2}.
            if (e.Col == grdFinish.Cols["FK_STKontrollorErgebnis"].Index)
            {
                List<int> allowedResults = new List<int>();

                foreach (Kontrolle kontrolle in InspectionOrder.Kontrollen)
                {
                    foreach (KontrolleErgebnis kontrolleErgebnis in kontrolle.KontrollErgebnisse)
                    {
                        if (!allowedResults.Contains(kontrolleErgebnis.IDKontrollErgebnis))
                        {
                            allowedResults.Add(kontrolleErgebnis.IDKontrollErgebnis);
                        }
                    }
                }

                Kontrolle currentKontrolle = (Kontrolle)grdFinish.Rows[e.Row].UserData;
                foreach (Kontrolle kontrolle in InspectionOrder.Kontrollen)
                {
                    if (currentKontrolle == null || kontrolle == currentKontrolle)
                    {
                        // Loops over a copy of the list because allowedResults is changed inside
                        // the loop.
                        foreach (int ergebnisID in allowedResults.ToArray())
                        {
                            bool kontrolleContainsID = false;

                            foreach (KontrolleErgebnis kontrolleErgebnis in kontrolle.KontrollErgebnisseKDL)
                            {
                                if (kontrolleErgebnis.IDKontrollErgebnis == ergebnisID)
                                {
                                    kontrolleContainsID = true;
                                    break;
                                }
                            }

                            if (!kontrolleContainsID)
                            {
                                allowedResults.Remove(ergebnisID);
                            }
                        }
                    }
                }

                // Each pass removes the first combo item whose ID is not allowed, then the index
                // scan starts again. Passes continue until the item count equals the allowed
                // count.
                while (grdFinish.ComboBoxEditor.Items.Count != allowedResults.Count)
                {
                    for (int i = 0; i < grdFinish.ComboBoxEditor.Items.Count; i++)
                    {
                        if (!allowedResults.Contains(((KontrolleErgebnis)grdFinish.ComboBoxEditor.Items[i]).IDKontrollErgebnis))
                        {
                            grdFinish.ComboBoxEditor.Items.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        private void grdFinish_ComboDropDown(object sender, RowColEventArgs e)
        {

        }

        private void grdFinish_AfterEdit(object sender, RowColEventArgs e)
        {
            // bei Edit auf die erste Zeile, soll sich das ändern auf alle Zeilen übertragen

            if (e.Row == 1)
            {
                switch (grdFinish.Cols[e.Col].Name)
                {
                    case "NichtKontrolliert":
                    case "Anmerkung":
                    case "KontrollorFertigDatum":
                    case "FK_Begruendung":
                    case "KontrollorFertig":
                    case "FK_STKontrollorErgebnis":
                    case "FK_InspectionRiskRating":
                        {
                            object newValue = grdFinish[e.Row, e.Col];
                            foreach (Row row in grdFinish.Rows)
                            {
                                if (row.Index == 0 || row.Index == 1)
                                {
                                    continue;
                                }

                                grdFinish[row.Index, e.Col] = newValue;
                                grdFinish_AfterEdit(sender, new RowColEventArgs(row.Index, e.Col));
                            }
                        }

                        break;
                }
            }
            else
            {
                Row row2 = grdFinish.Rows[e.Row];
                // Header rows have no Kontrolle in UserData and so change nothing.
                if (row2.UserData != null && row2.UserData is Kontrolle)
                {
                    Kontrolle kontrolle = row2.UserData as Kontrolle;

                    if (e.Col == grdFinish.Cols["KontrollorFertig"].Index)
                    {
                        kontrolle.KontrollorFertig = (bool)grdFinish[e.Row, e.Col];
                    }

                    if (e.Col == grdFinish.Cols["KontrollorFertigDatum"].Index)
                    {
                        kontrolle.KontrollorFertigDatum = (DateTime)grdFinish[e.Row, e.Col];
                    }

                    if (e.Col == grdFinish.Cols["FK_STKontrollorErgebnis"].Index)
                    {
                        // A cleared cell, such as one cleared by Delete in grdFinish_KeyDown,
                        // resets the result through SetErgebnisNull instead of casting.
                        if (grdFinish[e.Row, e.Col] != null && grdFinish[e.Row, e.Col] != DBNull.Value)
                        {
                            kontrolle.FK_STKontrollorErgebnis = (int)grdFinish[e.Row, e.Col];

                            // Also stores the ID of the matching KontrolleErgebnis entry in
                            // FK_KontrollorErgebnis. If no entry has that result ID, the previous
                            // value stays.
                            foreach (KontrolleErgebnis kontrolleErgebnis in kontrolle.KontrollErgebnisse)
                            {
                                if (kontrolleErgebnis.IDKontrollErgebnis == kontrolle.FK_STKontrollorErgebnis)
                                {
                                    kontrolle.FK_KontrollorErgebnis = kontrolleErgebnis.ID;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            kontrolle.SetErgebnisNull();
                        }
                    }

                    if (e.Col == grdFinish.Cols["Anmerkung"].Index)
                    {
                        kontrolle.Anmerkung = (string)grdFinish[e.Row, e.Col];
                    }

                    if (e.Col == grdFinish.Cols["NichtKontrolliert"].Index)
                    {
                        kontrolle.NichtKontrolliert = (bool)grdFinish[e.Row, e.Col];
                    }

                    if (e.Col == grdFinish.Cols["FK_Begruendung"].Index)
                    {
                        kontrolle.FK_Begruendung = (int)grdFinish[e.Row, e.Col];
                    }

                    if (e.Col == grdFinish.Cols["FK_InspectionRiskRating"].Index)
                    {
                        kontrolle.FK_InspectionRiskRating = (int)grdFinish[e.Row, e.Col];
                    }

                }
            }
        }


        private void btnFinish_Click(object sender, EventArgs e)
        {
            // Required validation issues stop the close and switch to the validation view.
            // Optional issues only change the confirmation text. Both No and Cancel abort.
            ValidationResult validationResult = Validators.ValidateOrder(InspectionOrder);

            LocalizedObject msg = ServiceManager.Current.GetService<ILocalizationService>().GetObject("StatusTexte");
            if (validationResult.CountNonOptional == 0)
            {
                OrderForm.SelectValidation();

                if (validationResult.CountOptional > 0)
                {
                    DialogResult result = Core.Utils.ShowWarn(msg.GetText("KontrolleValidierungHatEintraege", "There are still open issues under validation, do you really want to close the inspection order?"), MessageBoxButtons.YesNoCancel);
                    if (result != DialogResult.Yes)
                    {
                        return;
                    }
                }
                else
                {
                    DialogResult result = Core.Utils.ShowWarn(msg.GetText("KontrolleEntgueltigAbschliessen", "Do you really want to close the inspection order?"), MessageBoxButtons.YesNoCancel);
                    if (result != DialogResult.Yes)
                    {
                        return;
                    }
                }
            }
            else
            {
                OrderForm.SelectValidation();
                return;
            }

            // Uses whatever action and status are selected in the bottom combo boxes.
            Guid actionID = (cbxAction.SelectedItem as WorkflowAktion).ID;
            Guid statusID = (cbxStatus.SelectedItem as WorkflowStatus).ID;

            // The date is passed with its checkbox state, so FinishOrder can tell whether a finish
            // date was chosen.
            InspectionOrder.FinishOrder(actionID, statusID, dtpFinishDate.Checked, dtpFinishDate.Value);

            // Lets the host react after the order has been closed.
            if (OrderClosed != null)
            {
                OrderClosed(this, EventArgs.Empty);
            }
        }

        #endregion

        #region public Events

        public event EventHandler OrderClosed;

        #endregion

        #region public Override

        /// <summary>
        /// Sets the controls' texts from the workflow text group, mapping grid column names to the
        /// text keys they use. The Level column caption is cleared again afterwards so the tree
        /// column has no header.
        /// </summary>
        public override void Localize()
        {
            LocalizedObject locFinish = ServiceManager.Current.GetService<ILocalizationService>().GetObject("KonZertAuftragStatusWorkFlow");
            Dictionary<string, string> mapping = new Dictionary<string, string>();

            mapping.Add("FK_STKontrollorErgebnis", "KontrollorErgebniss");
            mapping.Add("KOAbgeschlossen", "KontrollorFertig");
            mapping.Add("Level", "");
            mapping.Add("Fullname", "Bezeichnung");
            LocalizationHelper.Localize(this, locFinish, mapping);

            grdFinish.Cols["Level"].Caption = "";
        }

        #endregion

        /// <summary>
        /// Delete only affects editable cells. In the result column it clears the value and runs
        /// AfterEdit, which resets the Kontrolle's result; on the "---" row it clears the result of
        /// every check. In other editable columns the key is marked handled without changing
        /// anything.
        /// </summary>
        private void grdFinish_KeyDown(object sender, KeyEventArgs e)
        {
            if (grdFinish.AllowEditing && grdFinish.Cols[grdFinish.Col].AllowEditing)
            {
                if (e.KeyCode == Keys.Delete)
                {
                    int colIndex = grdFinish.Col;
                    int rowIndex = grdFinish.Row;
                    string fieldName = grdFinish.Cols[grdFinish.Col].Name;

                    if (fieldName == "FK_STKontrollorErgebnis")
                    {
                        grdFinish[rowIndex, colIndex] = null;
                        grdFinish_AfterEdit(grdFinish, new RowColEventArgs(rowIndex, colIndex));
                    }

                    e.Handled = true;
                }
            }
        }

        #region Designer

        /// <summary>
        /// Disposes the designer component container along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the grid fills the page and a bottom panel holds the action and status
        /// combo boxes, the Finish button and the finish date picker. The grid's edit, editor setup
        /// and key events are wired up here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FinishPage));
            this.grdFinish = new ECFlexGrid();
            this.PnlBottom = new Panel();
            this.cbxStatus = new MidetecComboBox();
            this.lblAction = new Label();
            this.cbxAction = new MidetecComboBox();
            this.btnFinish = new Button();
            this.dtpFinishDate = new DateTimePicker();
            ((System.ComponentModel.ISupportInitialize)(this.grdFinish)).BeginInit();
            this.PnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdFinish
            // 
            this.grdFinish.AllowFiltering = true;
            this.grdFinish.AllowResizing = AllowResizingEnum.Both;
            this.grdFinish.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            this.grdFinish.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.grdFinish.Dock = DockStyle.Fill;
            this.grdFinish.DrawMode = DrawModeEnum.OwnerDraw;
            this.grdFinish.ExtendLastCol = true;
            this.grdFinish.FocusRect = FocusRectEnum.Solid;
            this.grdFinish.HighLight = HighLightEnum.Never;
            this.grdFinish.KeyActionEnter = KeyActionEnum.None;
            this.grdFinish.Location = new System.Drawing.Point(0, 0);
            this.grdFinish.Name = "grdFinish";
            this.grdFinish.Rows.DefaultSize = 17;
            this.grdFinish.SelectionMode = SelectionModeEnum.Row;
            this.grdFinish.Size = new System.Drawing.Size(860, 513);
            this.grdFinish.StyleInfo = resources.GetString("grdFinish.StyleInfo");
            this.grdFinish.TabIndex = 0;
            this.grdFinish.VisualStyle = VisualStyle.Office2007Blue;
            this.grdFinish.AfterEdit += new RowColEventHandler(this.grdFinish_AfterEdit);
            this.grdFinish.SetupEditor += new RowColEventHandler(this.grdFinish_SetupEditor);
            this.grdFinish.ComboDropDown += new RowColEventHandler(this.grdFinish_ComboDropDown);
            this.grdFinish.KeyDown += new KeyEventHandler(this.grdFinish_KeyDown);
            // 
            // PnlBottom
            // 
            this.PnlBottom.Controls.Add(this.cbxStatus);
            this.PnlBottom.Controls.Add(this.lblAction);
            this.PnlBottom.Controls.Add(this.cbxAction);
            this.PnlBottom.Controls.Add(this.btnFinish);
            this.PnlBottom.Controls.Add(this.dtpFinishDate);
            this.PnlBottom.Dock = DockStyle.Bottom;
            this.PnlBottom.Location = new System.Drawing.Point(0, 451);
            this.PnlBottom.Name = "PnlBottom";
            this.PnlBottom.Size = new System.Drawing.Size(860, 62);
            this.PnlBottom.TabIndex = 1;
            // 
            // cbxStatus
            // 
            this.cbxStatus.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cbxStatus.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxStatus.FormattingEnabled = true;
            this.cbxStatus.Location = new System.Drawing.Point(218, 5);
            this.cbxStatus.Name = "cbxStatus";
            this.cbxStatus.Size = new System.Drawing.Size(163, 21);
            this.cbxStatus.TabIndex = 5;
            this.cbxStatus.UseDelFlagAdapter = false;
            // 
            // lblAction
            // 
            this.lblAction.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblAction.AutoSize = true;
            this.lblAction.Location = new System.Drawing.Point(3, 8);
            this.lblAction.Name = "lblAction";
            this.lblAction.Size = new System.Drawing.Size(40, 13);
            this.lblAction.TabIndex = 4;
            this.lblAction.Text = "Action:";
            // 
            // cbxAction
            // 
            this.cbxAction.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cbxAction.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxAction.FormattingEnabled = true;
            this.cbxAction.Location = new System.Drawing.Point(49, 5);
            this.cbxAction.Name = "cbxAction";
            this.cbxAction.Size = new System.Drawing.Size(163, 21);
            this.cbxAction.TabIndex = 2;
            this.cbxAction.UseDelFlagAdapter = false;
            // 
            // btnFinish
            // 
            this.btnFinish.AutoSize = true;
            this.btnFinish.Location = new System.Drawing.Point(387, 3);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(75, 23);
            this.btnFinish.TabIndex = 0;
            this.btnFinish.Text = "Finish";
            this.btnFinish.UseVisualStyleBackColor = true;
            this.btnFinish.Click += new EventHandler(this.btnFinish_Click);
            // 
            // dtpFinishDate
            // 
            this.dtpFinishDate.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.dtpFinishDate.Format = DateTimePickerFormat.Short;
            this.dtpFinishDate.Location = new System.Drawing.Point(755, 5);
            this.dtpFinishDate.Name = "dtpFinishDate";
            this.dtpFinishDate.ShowCheckBox = true;
            this.dtpFinishDate.Size = new System.Drawing.Size(102, 20);
            this.dtpFinishDate.TabIndex = 1;
            // 
            // FinishPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.PnlBottom);
            this.Controls.Add(this.grdFinish);
            this.Name = "FinishPage";
            this.Size = new System.Drawing.Size(860, 513);
            ((System.ComponentModel.ISupportInitialize)(this.grdFinish)).EndInit();
            this.PnlBottom.ResumeLayout(false);
            this.PnlBottom.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
