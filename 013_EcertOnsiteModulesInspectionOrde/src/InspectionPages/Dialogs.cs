using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.UI;
using ValnoVio.Shared.CustomFields;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    /// <summary>
    /// Base of the page dialogs: a content area above OK and Cancel.
    /// </summary>
    public class PageDialogBase : OfflineFormBase
    {
        protected readonly Panel content = new Panel();
        protected readonly Button btnOk = new Button();
        protected readonly Button btnCancel = new Button();

        protected PageDialogBase()
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            btnOk.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);
            content.Dock = DockStyle.Fill;
            this.Controls.Add(content);
            this.Controls.Add(buttons);
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Size = new Size(520, 400);
        }
    }

    /// <summary>
    /// Chooses the expense types (table SpesenartSelect of the order) to add as expense lines.
    /// </summary>
    public class ExpenseTypeSelectForm : PageDialogBase
    {
        readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        readonly DataRow[] rows;

        public ExpenseTypeSelectForm(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            DataTable types = inspectionOrder.m_DataStorage.Data.Tables["SpesenartSelect"];
            rows = types == null ? new DataRow[0] : types.Select();
            foreach (DataRow row in rows)
                list.Items.Add(string.Format("{0} {1}", row["Nummer"], row["Bezeichnung"]).Trim());
            content.Controls.Add(list);
        }

        /// <summary>
        /// The checked expense types, in the list's order.
        /// </summary>
        public IList<DataRow> SelectedRows
        {
            get { return list.CheckedIndices.Cast<int>().Select(i => rows[i]).ToList(); }
        }

        /// <summary>
        /// Checks the expense type at the list position.
        /// </summary>
        public void Select(int index)
        {
            list.SetItemChecked(index, true);
        }
    }

    /// <summary>
    /// Edits the result values of a custom field set; read-only shows them only.
    /// </summary>
    public class frmFieldSetEditor : PageDialogBase
    {
        readonly PropertyGrid properties = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };

        public frmFieldSetEditor()
        {
            content.Controls.Add(properties);
        }

        public bool ReadOnly { get; set; }

        public CustomFieldSet FieldSet { get; private set; }

        public void LoadFieldSet(CustomFieldSet fieldSet, string uiCulture, string systemCulture)
        {
            this.FieldSet = fieldSet;
            this.Text = fieldSet.Name;
            properties.SelectedObject = fieldSet.GetResultSet();
            properties.Enabled = !this.ReadOnly;
            btnOk.Enabled = !this.ReadOnly;
        }
    }

    /// <summary>
    /// The multiplier items of one checkpoint of an inspection: listed, their texts editable, and
    /// a number of items generated from a text template ("#" is the item number).
    /// </summary>
    public class frmKonzertChecklisteMultiplierItem : PageDialogBase
    {
        readonly Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder;
        readonly DataView items;
        readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false };
        readonly NumericUpDown count = new NumericUpDown { Minimum = 1, Maximum = 999, Value = 1, Width = 60 };
        readonly TextBox template = new TextBox { Text = "#", Width = 160 };
        readonly CheckBox replace = new CheckBox { Text = "Replace", AutoSize = true };
        readonly Button generate = new Button { Text = "Generate", AutoSize = true };

        public frmKonzertChecklisteMultiplierItem(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder, Guid FK_Kontrolle, Guid ID_Checkliste)
        {
            this.inspectionOrder = inspectionOrder;
            DataTable table = inspectionOrder.m_DataStorage.DT_KontrolleChecklisteMultiplierItem;
            // New items belong to this checkpoint: the key columns default to it, so the view's
            // filter takes them in.
            List<string> filter = new List<string>();
            if (table.Columns.Contains("FK_Kontrolle"))
            {
                table.Columns["FK_Kontrolle"].DefaultValue = FK_Kontrolle;
                filter.Add(string.Format("FK_Kontrolle = '{0}'", FK_Kontrolle));
            }
            if (table.Columns.Contains("FK_Checkliste"))
            {
                table.Columns["FK_Checkliste"].DefaultValue = ID_Checkliste;
                filter.Add(string.Format("FK_Checkliste = '{0}'", ID_Checkliste));
            }
            items = new DataView(table, string.Join(" AND ", filter), "", DataViewRowState.CurrentRows);
            grid.DataSource = items;
            FlowLayoutPanel tools = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            tools.Controls.AddRange(new Control[] { count, template, replace, generate });
            generate.Click += (s, e) => Generate((int)count.Value, template.Text, replace.Checked);
            content.Controls.Add(grid);
            content.Controls.Add(tools);
        }

        /// <summary>
        /// The checkpoint's items.
        /// </summary>
        public DataView Items
        {
            get { return items; }
        }

        public void Generate(int number, string textTemplate, bool replaceExisting)
        {
            inspectionOrder.RecalcMultiplierItems(items, number, textTemplate, replaceExisting);
        }
    }
}

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionForms
{
    /// <summary>
    /// Shows the scored checkpoints of a service one after the other (code, text, manual
    /// fulfilment degree), starting at the one the user opened it from.
    /// </summary>
    public class frmChecklistScoringDetail : InspectionPages.PageDialogBase
    {
        /// <summary>
        /// One checkpoint shown by the dialog.
        /// </summary>
        public class ChecklistScoringDetailLoad
        {
            public Guid FK_Kontrolle { get; set; }
            public Guid FK_KontrolleCheckliste { get; set; }
            public string KontrollPunktCode { get; set; }
            public string KontrollPunktText { get; set; }
            public string ErfGradManuell { get; set; }
            public bool IsInitItem { get; set; }
        }

        readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };

        public frmChecklistScoringDetail(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder, List<ChecklistScoringDetailLoad> items)
        {
            this.Items = items;
            grid.DataSource = items;
            content.Controls.Add(grid);
            this.Load += (s, e) =>
            {
                int start = items.FindIndex(i => i.IsInitItem);
                if (start >= 0 && start < grid.Rows.Count)
                    grid.CurrentCell = grid.Rows[start].Cells[0];
            };
        }

        public List<ChecklistScoringDetailLoad> Items { get; private set; }
    }
}
