using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Midetec.Core;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Convert = System.Convert;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
	/// <summary>
	/// UserControl with Numbers from the Inspectionorder.
	/// </summary>
	public class NumberPage : InspectionPageBase
	{
        /// <summary>
        /// Set in ValidateEdit and read in AfterEdit. Guid.Empty means the row had no known type
        /// before the edit.
        /// </summary>
        private Guid numberTypeBeforeChange;

        #region Winforms Component Creator Code
        /// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ECFlexGrid grdNummer;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="NumberPage"/> class.
        /// </summary>
        public NumberPage()
		{
			InitializeComponent();
        }
        #endregion

        #region Databind & Validate Method
        /// <summary>
        /// Databind the data to the grid.
        /// </summary>
        ///<param name="inspectionOrder">Inspection object</param>
        internal override void DataBind(Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            base.DataBind(inspectionOrder);
            // bind the numbers to the grid
            var numbers = DataRowContainerBindingList<Number>.CreateBindinglist<Number>(inspectionOrder.Storage.Dt_Nummern);
            grdNummer.DataSource = numbers;
            grdNummer.SetKeyColsVisible(false);
            grdNummer.SetColsVisible(false, new[] { "EditableInKoWF", "__RowStyle", "FK_STChangeType", "isReadOnly" });
            // Specifies whether grid can delete 
            // Specifies whether grid is enabled for editing
            // Specifies whether rows can be added by the user
            grdNummer.AllowDelete = true;
            grdNummer.AllowEditing = true;
            grdNummer.AllowAddNew = true;
            // Puts the type column first after the fixed column, before the values that depend on
            // it.
            grdNummer.Cols["FK_NummerArt"].Move(1);
            // for every FK_NRArt an data map to the DisplayValue
            OrderedHashtable _ht = new OrderedHashtable();
            foreach (var number in inspectionOrder.GetNumberTypes())
            {
                _ht.Add(number.PK_Nummerart, number.Bezeichnung);
            }

            // The DataMap shows each type's Bezeichnung while the cell keeps the PK_Nummerart key.
            grdNummer.Cols["FK_NummerArt"].DataMap = _ht;
            grdNummer.Cols["FK_NummerArt"].Visible = true;
            grdNummer.Cols["VorspPlusNumm"].Visible = false;

            // for every FK_Client an data map to the DisplayValue
            _ht = new OrderedHashtable();
            foreach (var client in inspectionOrder.GetClients())
            {
                _ht.Add(client.PK_Client, client.Name);
            }

            grdNummer.Cols["FK_Mandant"].DataMap = _ht;
            grdNummer.Cols["FK_Mandant"].Visible = true;

            grdNummer.ApplyRowStyles(false);
        }

        /// <summary>
        /// Validate the data.
        /// </summary>
        ///<returns>Valid? </returns>
        internal override bool ValidateData()
        {
            var grd = grdNummer;
            // Starts at 1, because GetCellEnabled never treats row 0 as editable.
            for (int i = 1; i < grd.Rows.Count; i++)
            {
                DataRow dr = GetNummerArtRow(ConvertEx.GuidFromValue(grd.GetData(i, "FK_NummerArt")));
                ILocalizationService ls = ServiceManager.Current.GetService<ILocalizationService>();
                // This reads the combo editor's current selection, not row i, so it gives the same
                // result on every pass. It rejects the whole page without a message.
                var ptFK_NummerArt = ConvertEx.GuidFromValue(grd.ComboBoxEditor.SelectedKey);
                var editedRow = GetNummerArtRow(ptFK_NummerArt);
                if (editedRow != null)
                { 
                    if (!(bool)editedRow["EditableInKoWF"] || (bool)editedRow["MehrfachZuordnungJeMandant"])  
                    {
                        return false;
                    }
                }

                // Rows without a known type skip the prefix and length checks.
                if (dr == null)
                    continue;

                // A lone tab counts as an empty prefix. It is normalized before the mandatory
                // check.
                if (grdNummer.Rows[i]["Vorspann"].ToString() == "\t")
                {
                    grdNummer.Rows[i]["Vorspann"] = "";
                }

                // The prefix is only mandatory where the cell is editable, so a locked row with an
                // empty prefix passes.
                if (grdNummer.Rows[i]["Vorspann"].ToString() == "" && Convert.ToBoolean(dr["VorspannNotw"])
                    && GetCellEnabled(i, grdNummer.Cols["Vorspann"].Index))
                {
                    MessageBox.Show(
                        $"{string.Format(ls.GetText("StatusTexte", "Pflichtfeld", "Field {0} is mandatory!"), grdNummer.Cols["Vorspann"].Caption)}",
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // Example: with FeldlaengeMin 5, "1234" fails. Only checked when the Nummer cell
                // is editable for this row, so locked rows pass.
                if (grdNummer.Rows[i]["Nummer"].ToString().Length < (int)dr["FeldlaengeMin"]
                    && GetCellEnabled(i, grdNummer.Cols["Nummer"].Index))
                {
                    MessageBox.Show(
                        $"{string.Format(ls.GetText("StatusTexte", "FieldMinForNumber", "Nummer {0} zu kurz! Minimale länge ist {1}."), dr["Bezeichnung"], dr["FeldlaengeMin"])}",
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // A FeldlaengeMax of 0 or less means no upper limit. With max 8, a 9-character
                // number fails; with max 0, any length passes.
                if ((int)dr["FeldlaengeMax"] > 0 && grdNummer.Rows[i]["Nummer"].ToString().Length > (int)dr["FeldlaengeMax"]
                    && GetCellEnabled(i, grdNummer.Cols["Nummer"].Index))
                {
                    MessageBox.Show(
                        $"{string.Format(ls.GetText("StatusTexte", "FieldMaxForNumber", "Nummer {0} zu lang! Maximale länge ist {1}."), dr["Bezeichnung"], dr["FeldlaengeMax"])}",
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

            }

            return true;
        }
        #endregion

        /// <summary>
        /// Localize the control.
        /// </summary>
        public override void Localize()
        {
            base.Localize();
            ILocalizationService ls = ServiceManager.Current.GetService<ILocalizationService>();
            LocalizationHelper.Localize(this, ls.GetObject("NummerWF"));
        }

        #region Eventhandler

        private void grdNummer_Nummer_AfterRowColChange(object sender, RangeEventArgs e)
        {
            // AllowEditing is set per column, so it is recomputed on every cursor move to match
            // the new row's rules.
            grdNummer.Cols[e.NewRange.c1].AllowEditing = GetCellEnabled(e.NewRange.r1, e.NewRange.c1);
        }

        private void grdNummer_BeforeEdit(object sender, RowColEventArgs e)
        {
            // Also cancels edits started without a cursor move, such as typing straight into a
            // cell.
            e.Cancel = !GetCellEnabled(e.Row, e.Col);
        }

        private void grdNummer_Nummer_AfterEdit(object sender, RowColEventArgs e)
        {
            var grd = (C1FlexGrid)sender;
            if (grd.Cols[e.Col].Name == "FK_NummerArt")
            {
                // A new row gets its key the first time a type is chosen.
                if (CompareEx.IsNull(grd.Rows[e.Row]["PK_Nummer"]))
                {
                    grd[e.Row, "PK_Nummer"] = Guid.NewGuid();
                }
                else
                {
                    // Changing the type of an existing row clears values that were entered under
                    // the old type's rules.
                    grd[e.Row, "Nummer"] = "";
                    grd[e.Row, "Vorspann"] = "";
                    grd[e.Row, "VorspPlusNumm"] = "";
                }

                var fk_nummerArt = ConvertEx.GuidFromValue(grd.GetData(e.Row, "FK_NummerArt"));

                // Bug ENH150553. Try to restore the selected FK_NummerArt from before cell exit for later retrieval. This bug could occur if NummerPage has lost focus before validation had been executed
                if (fk_nummerArt == Guid.Empty && numberTypeBeforeChange != Guid.Empty)
                {
                    fk_nummerArt = numberTypeBeforeChange;
                    grd[e.Row, "FK_NummerArt"] = fk_nummerArt;
                }

                var nummerRow = GetNummerArtRow(fk_nummerArt);
                // Types with an automatic value, a uniqueness check or multiple assignment per
                // client cannot be created here. An existing row goes back to its previous type,
                // and a new row (no previous type) is removed.
                if (nummerRow != null
                    && (Convert.ToBoolean(nummerRow["AutoWert"]) 
                    || Convert.ToBoolean(nummerRow["AufEindeutigkPruefen"])
                    || Convert.ToBoolean(nummerRow["MehrfachZuordnungJeMandant"])))
                {
                    if (numberTypeBeforeChange != Guid.Empty)
                    {
                        //Restore the type of number one step before. Fixes #75639
                        fk_nummerArt = numberTypeBeforeChange;
                        grd[e.Row, "FK_NummerArt"] = fk_nummerArt;
                    }
                    else
                    {
                        //delete the created row
                        grd.Rows.Remove(e.Row);
                        // This assumes the row just added by the grid is the last row of
                        // Dt_Nummern, so the grid row and its data row are removed together.
                        InspectionOrder.Storage.Dt_Nummern.Rows.Remove(InspectionOrder.Storage.Dt_Nummern.Rows[InspectionOrder.Storage.Dt_Nummern.Rows.Count - 1]);
                    }
                    MessageBox.Show(
                        string.Format(ServiceManager.Current.GetService<ILocalizationService>().GetText("StatusTexte", "InvalidNumberType",
                            "Nummerntyp ist in der Onsite nicht editierbar und kann daher nicht in der Onsite angelegt werden.")),
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (nummerRow != null)
                {
                    // GetCellEnabled locks a row whose FK_Mandant is anything other than -1, so -1
                    // keeps the new type's cells editable.
                    grd[e.Row, "FK_Mandant"] = -1;
                    grd.Rows[e.Row]["EditableInKoWF"] = nummerRow["EditableInKoWF"];
                    grd[e.Row, "Nummer"] = "";
                }
            }

            // Every committed edit, in any column, marks the row with this change type.
            grd.Rows[e.Row]["FK_STChangeType"] = 3142110;
        }

        private void grdNummer_Nummer_ValidateEdit(object sender, ValidateEditEventArgs e)
        {
            var grd = (C1FlexGrid)sender;
            var dr = GetNummerArtRow(ConvertEx.GuidFromValue(grd.GetData(e.Row, "FK_NummerArt")));

            if (dr != null)
            {
                // ValidateEdit runs before AfterEdit commits the value, so this records the row's
                // type before the change for AfterEdit to restore. It is recorded on every column
                // edit, and is Guid.Empty when the row has no known type.
                numberTypeBeforeChange = dr.Field<Guid>("PK_NummerArt");
            }
            else
            {
                numberTypeBeforeChange = Guid.Empty;
            }

            ILocalizationService localizationService = ServiceManager.Current.GetService<ILocalizationService>();
            if (grd.Cols[e.Col].Name == "FK_NummerArt")
            {
                //Only the editable Nummerntyp raised by KO can by any avalaiable to onsite-Nummerntyp
                var ptFK_NummerArt = ConvertEx.GuidFromValue(grd.ComboBoxEditor.SelectedKey);
                var editedRow = GetNummerArtRow(ptFK_NummerArt);

                if (editedRow != null)
                {
                    // Cancels choosing a type that is not editable here or allows multiple
                    // assignment per client. No message is shown.
                    if (!(bool)editedRow["EditableInKoWF"] || (bool)editedRow["MehrfachZuordnungJeMandant"])
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
            else
            {
                if (dr == null)
                    return;

                switch (grd.Cols[e.Col].Name)
                {
                    case "Vorspann":
                        if (((C1FlexGrid)grdNummer).Editor.Text == "\t")
                        {
                            ((C1FlexGrid)grdNummer).Editor.Text = "";
                        }

                        if (((C1FlexGrid)grdNummer).Editor.Text == "" && Convert.ToBoolean(dr["VorspannNotw"]))
                        {
                            MessageBox.Show(
                                $"{
                                    string.Format(
                                        localizationService.GetText("StatusTexte", "Pflichtfeld", "Field {0} is mandatory!"),
                                        grdNummer.Cols["VorspannNotw"].Caption)
                                }",
                                Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            e.Cancel = true;
                            return;
                        }
                        break;
                    case "Nummer":
                        // These length checks only warn and the edit is still accepted.
                        // ValidateData blocks saving if the length is still out of range.
                        if (((C1FlexGrid)grdNummer).Editor.Text.Length < (int)dr["FeldlaengeMin"])
                        {
                            MessageBox.Show(
                                $"{
                                string.Format(
                                    localizationService.GetText("StatusTexte", "FieldMin", "Feld zu kurz!"),
                                    dr["FeldlaengeMin"])
                                }",Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        if ((int)dr["FeldlaengeMax"] > 0 && ((C1FlexGrid)grdNummer).Editor.Text.Length > (int)dr["FeldlaengeMax"])
                        {
                            MessageBox.Show(
                                $"{
                                string.Format(
                                    localizationService.GetText("StatusTexte", "FieldMax", "Feld zu lang!"),
                                    dr["FeldlaengeMax"])
                                }",Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        break;
                    case "FK_Client":
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the Nummerart DataRow
        /// </summary>
        private DataRow GetNummerArtRow(Guid pk_NrArt)
        {
            return InspectionOrder.Storage.Dt_Nummerart.Rows.Find(pk_NrArt);
        }

        /// <summary>
        /// Determines whether the cell is enabled
        /// </summary>
        private bool GetCellEnabled(int row, int col)
        {
            var grd = grdNummer;
            if (row < 1)
            {
                return false;
            }

            var dr = GetNummerArtRow(ConvertEx.GuidFromValue(grd.GetData(row, "FK_NummerArt")));
            var ptFK_NummerArt = CompareEx.IsNotNull(grd.Rows[row]["FK_NummerArt"]) && dr != null;
            var ptFK_Mandant = ConvertEx.ToInt32(grd.Rows[row]["FK_Mandant"]);

            if (ptFK_NummerArt)
            {
                // A type with an automatic value, a uniqueness check or multiple assignment per
                // client, or a row with a client other than -1, locks every cell, including the
                // type column.
                if (Convert.ToBoolean(dr["AutoWert"]) 
                    || Convert.ToBoolean(dr["AufEindeutigkPruefen"]) 
                    || Convert.ToBoolean(dr["MehrfachZuordnungJeMandant"])
                    || ptFK_Mandant != -1)
                {
                    return false;
                }
                if (!Convert.ToBoolean(dr["EditableInKoWF"]))
                {
                    return false;
                }
            }

            // Without a known type, only the type column can be edited. Past this point dr is not
            // null for any other column.
            if (!ptFK_NummerArt && grd.Cols[col].Name != "FK_NummerArt")
            {
                return false;
            }

            switch (grd.Cols[col].Name)
            {
                case "FK_NummerArt":
                    {
                        if (dr != null && dr.Field<bool>("ReadOnly"))
                        {
                            return false;
                        }
                        break;
                    }
                case "Vorspann":
                    {
                        // The prefix is editable when the type allows or requires one.
                        if (!(bool)dr["VorspannMoegl"] && !(bool)dr["VorspannNotw"])
                        {
                            return false;
                        }
                        break;
                    }
                case "Nummer":
                    {
                        // AutoWert is already false here, so only FK_NrKreis decides: a type with
                        // a number range set leaves Nummer locked.
                        if (!Convert.ToBoolean(dr["AutoWert"]) && !string.Equals(Convert.ToString(dr["FK_NrKreis"]), Guid.Empty.ToString()))
                        {
                            return false;
                        }
                        break;
                    }
                case "FK_Mandant":
                    {
                        if (!(bool)dr["MehrfachZuordnungJeMandant"])
                        {
                            return false;
                        }
                        break;
                    }
            }
            // A column that passes the type rules can still be disabled by the "Nummer"
            // localization object.
            return ServiceManager.Current.GetService<ILocalizationService>().GetObject("Nummer")
                .GetEnabled(grd.Cols[col].Name);
        }

        /// <summary>
        /// Disable deletion of already invoiced or read-only Nums.
        /// </summary>
        private void grdNummer_BeforeDeleteRow(object sender, RowColEventArgs e)
        { 
            var nummberArt = GetNummerArtRow(ConvertEx.GuidFromValue(grdNummer.GetData(e.Row, "FK_NummerArt")));
            // Rows with no known type can always be deleted.
            if (nummberArt != null)
            {
                var readOnly = nummberArt.Field<bool>("ReadOnly");
                var editableInKoWF = nummberArt.Field<bool>("EditableInKoWF");
                if (readOnly || !editableInKoWF)
                {
                    e.Cancel = true;
                }
            }
        }

        private void grdNummer_SetupEditor(object sender, RowColEventArgs e)
        {           
            if (e.Col == grdNummer.Cols["FK_NummerArt"].Index)
            {
                var combo = grdNummer.ComboBoxEditor;
                var numberTypeDataTable = InspectionOrder.Storage.Dt_Nummerart;
                var popp = new List<string>();
                var numberList = (DataRowContainerBindingList<Number>)grdNummer.DataSource;
                // Combo items are display texts, so each is matched to its type by Bezeichnung.
                // Items without a match stay in the list.
                foreach (string comboBoxItem in combo.Items)
                {
                    if (comboBoxItem == "---")
                    {
                        continue;
                    }
                    // Single quotes are doubled so the caption is a valid DataTable.Select string
                    // literal.
                    var escapedForSqlIQuote = comboBoxItem.Replace("'", "''");
                    var row = numberTypeDataTable
                        .Select("Bezeichnung = '" + escapedForSqlIQuote + "'")
                        .FirstOrDefault();
                    if (row != null)
                    {
                        if (!(bool)row["EditableInKoWF"] 
                            || (bool)row["MehrfachZuordnungJeMandant"])
                        {
                            popp.Add(comboBoxItem);
                            continue;
                        }
                        // A type already used by any row is removed, including the type of the row
                        // being edited.
                        foreach (Number number in numberList)
                        {
                            if (number.FK_NummerArt == (Guid)row["PK_Nummerart"])
                            {
                                popp.Add(comboBoxItem);
                                break;
                            }
                        }
                    }
                }

                // Items are removed after the loop because changing Items while enumerating it
                // would throw.
                foreach (var popped in popp)
                {
                    combo.Items.Remove(popped);
                }
            }
        }
        #endregion

        /// <summary>
        /// Bereinigen aller verwendeter Ressourcen.
        /// </summary>
        /// <param name="disposing">true, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NumberPage));
            this.grdNummer = new Ecert.Onsite.UI.Controls.ECFlexGrid();
            ((System.ComponentModel.ISupportInitialize)(this.grdNummer)).BeginInit();
            this.SuspendLayout();
            // 
            // grdNummer
            // 
            this.grdNummer.AllowFiltering = true;
            this.grdNummer.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.grdNummer.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.grdNummer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdNummer.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdNummer.Location = new System.Drawing.Point(0, 0);
            this.grdNummer.Name = "grdNummer";
            this.grdNummer.Rows.DefaultSize = 17;
            this.grdNummer.Size = new System.Drawing.Size(797, 603);
            this.grdNummer.StyleInfo = resources.GetString("grdNummer.StyleInfo");
            this.grdNummer.TabIndex = 3;
            this.grdNummer.AfterRowColChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.grdNummer_Nummer_AfterRowColChange);
            this.grdNummer.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdNummer_BeforeEdit);
            this.grdNummer.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdNummer_Nummer_AfterEdit);
            this.grdNummer.SetupEditor += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdNummer_SetupEditor);
            this.grdNummer.ValidateEdit += new C1.Win.C1FlexGrid.ValidateEditEventHandler(this.grdNummer_Nummer_ValidateEdit);
            this.grdNummer.BeforeDeleteRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdNummer_BeforeDeleteRow);
            // 
            // NumberPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grdNummer);
            this.Name = "NumberPage";
            this.Size = new System.Drawing.Size(797, 603);
            ((System.ComponentModel.ISupportInitialize)(this.grdNummer)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
