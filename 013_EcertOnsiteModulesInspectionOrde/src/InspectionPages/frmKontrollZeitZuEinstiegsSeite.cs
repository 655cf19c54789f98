/*
 * Lets the user edit the inspection time entries of an inspection order in one grid, and shows
 * which accompanying auditors belong to the selected entry in a second grid. The constructor wraps
 * the order's storage tables in a BL_KontrollZeitZuEinstiegsSeite object. DataBind binds both
 * grids to that object's tables, sets up the columns and hooks the grid events. Adding, deleting
 * or editing a row reruns recalculate, which refreshes the hour and minute labels and the Result
 * property. OK commits pending edits and passes the working table and the order's storage table to
 * WriteKontrollZeit before closing. Cancel closes without that call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using ValnoVio.Shared.Kontrolle;
using C1.Win.C1FlexGrid;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
	public class frmKontrollZeitZuEinstiegsSeite : OfflineFormBase
	{
		/// <summary>
		/// Order whose storage supplies the tables in the constructor and is the write target on
		/// OK.
		/// </summary>
		private Ecert.Onsite.Core.Data.Classes.InspectionOrder m_inspectionOrder;
		/// <summary>
		/// Holds the tables both grids bind to and the table the totals are computed from.
		/// </summary>
		private BL_KontrollZeitZuEinstiegsSeite objZeit;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button btnKontrollZeitZuEinstiegsSeite_OK;
		private System.Windows.Forms.Button btnKontrollZeitZuEinstiegsSeite_Cancel;
		private Ecert.Onsite.UI.Controls.ECFlexGrid grdKontrollZeitZuEinstiegsSeite;
		private System.Windows.Forms.Panel pnlKontrollZeitZuEinstiegsSeite;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.Label lblKontrollZeitZuEinstiegsSeite_DurationTotal;
		private System.Windows.Forms.Label lblKontrollZeitZuEinstiegsSeite_StundenTotal;
		private System.Windows.Forms.Label lblKontrollZeitZuEinstiegsSeite_HoursTotal;
		private System.Windows.Forms.Label lblKontrollZeitZuEinstiegsSeite_MinutenTotal;
		private System.Windows.Forms.Label lblKontrollZeitZuEinstiegsSeite_MinutesTotal;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Panel panel2;
		private Ecert.Onsite.UI.Controls.ECFlexGrid grdAuditplanAuditbegleitungPersonen;
		private System.Windows.Forms.Panel panel1;
		private Label lblKontrollZeitZuEinstiegsSeite_Auditors;

		/// <summary>
		/// Latest totals from Recalculate, set in Localize and in every recalculate call, so it is
		/// filled even if the dialog is cancelled.
		/// </summary>
		public BL_KontrollZeitZuEinstiegsSeite.CalulationResult Result { get; private set; }

		public frmKontrollZeitZuEinstiegsSeite(Core.Data.Classes.InspectionOrder inspectionOrder)
		{
			InitializeComponent();

			m_inspectionOrder = inspectionOrder;
			// The time table is handed to the logic object, and the auditor table is added to it
			// next; DataBind reads both through objZeit.
			objZeit = new BL_KontrollZeitZuEinstiegsSeite(inspectionOrder.Storage.Dt_KontrollZeitZuEinstiegsSeite);
			objZeit.SetAuditPersonen(inspectionOrder.Storage.Dt_AuditplanAuditbegleitungPersonen);
		}

		/// <summary>
		/// Setzen der Labels von buttons und Titel
		/// </summary>
		public override void Localize()
		{
			ILocalizationService ls = ServiceManager.Current.GetService<ILocalizationService>();
			LocalizedObject lo = ls.GetObject("KontrollZeitZuEinstiegsSeite");

			Text = lo.GetText("KontrollZeitZuEinstiegsSeite", "Inspection time");
			lblKontrollZeitZuEinstiegsSeite_DurationTotal.Text = lo.GetText("DurationTotal", "Duration:");
			lblKontrollZeitZuEinstiegsSeite_HoursTotal.Text = lo.GetText("HoursTotal", "hours");
			lblKontrollZeitZuEinstiegsSeite_MinutesTotal.Text = lo.GetText("MinutesTotal", "minutes");
			lblKontrollZeitZuEinstiegsSeite_Auditors.Text = lo.GetText("Auditors", "Auditor for selected Audit times");
			btnKontrollZeitZuEinstiegsSeite_OK.Text = lo.GetText("OK", "OK");
			btnKontrollZeitZuEinstiegsSeite_Cancel.Text = lo.GetText("Abbrechen", "Cancel");

			lo = ls.GetObject("KontrollZeitZuEinstiegsSeite");
			Dictionary<string, string> propertyMap = new Dictionary<string, string>();
			LocalizationHelper.Localize(grdKontrollZeitZuEinstiegsSeite, lo, propertyMap);

			// Computes the totals once here, so Result holds values before DataBind has run.
			Result = BL_KontrollZeitZuEinstiegsSeite.Recalculate(objZeit.DtKontrollZeitZuEinstiegsSeite);

			lo = ls.GetObject("AuditplanAuditbegleitungPersonen");
			LocalizationHelper.Localize(grdAuditplanAuditbegleitungPersonen, lo, propertyMap);

		}

		/// <summary>
		/// Übernahme der letzten Änderungen.
		/// </summary>
		private void EndEdit()
		{
			// FinishEditing commits the value still in the cell editor. Moving the cursor to row 0
			// leaves the data rows, so the recalculation sees the committed values.
			grdKontrollZeitZuEinstiegsSeite.FinishEditing();
			grdKontrollZeitZuEinstiegsSeite.Row = 0;
			this.recalculate();
		}

		/// <summary>
		/// Verknüpfung der Controls mit den Datenquellen
		/// </summary>
		public override void DataBind()
		{
			grdKontrollZeitZuEinstiegsSeite.DataSource = DataRowContainerBindingList<KontrollZeitZuEinstiegsSeite>.CreateBindinglist<KontrollZeitZuEinstiegsSeite>(objZeit.DtKontrollZeitZuEinstiegsSeite);

			ECFlexGrid grd = grdKontrollZeitZuEinstiegsSeite;

			// Only the description, date, time and duration columns stay visible. Other columns,
			// including Auditors, are hidden but can still be read by MarkAuditors.
			for (int i = 0; i < grd.Cols.Count; i++)
			{
				Column c = grd.Cols[i];
				switch (grd.Cols[i].Name)
				{
					case "Beschreibung":
						break;
					case "Datum":
						c.Width = 100;
						break;
					case "ZeitVon":
					case "ZeitBis":
						c.Width = 60;
						c.Format = "HH:mm";
						// The mask requires two digits on each side of the colon, for example
						// 08:30.
						c.EditMask = "00:00";
						break;
					case "Stunden":
					case "Minuten":
						// Hours and minutes are derived values, so they are read-only.
						c.AllowEditing = false;
						c.Width = 30;
						break;
					default:
						c.Visible = false;
						break;
				}
			}

			grd.SelectionMode = SelectionModeEnum.CellRange;
			// Handlers are attached on every DataBind call, so binding twice would run each
			// recalculation twice.
			grd.AfterEdit += _flex_AfterEdit;
			grd.AfterDeleteRow += _flex_AfterDeleteRow;
			grd.AfterAddRow += _flex_AfterAddRow;
			grd.AfterSelChange += grdKontrollZeitZuEinstiegsSeite_AfterSelChange;

			grd.ExtendLastCol = true;

			recalculate();

			grdAuditplanAuditbegleitungPersonen.DataSource = objZeit.DtAuditplanAuditbegleitungPersonen;

			ECFlexGrid grid = grdAuditplanAuditbegleitungPersonen;

			for (int i = 0; i < grid.Cols.Count; i++)
			{
				var c = grid.Cols[i];
				switch (grid.Cols[i].Name)
				{
					case "Select":
					case "BegleitungName":
						break;
					default:
						c.Visible = false;
						break;
				}
			}

			grid.AllowAddNew = false;
			grid.AllowDelete = false;
			grid.AllowEditing = false;
			grid.ExtendLastCol = true;

			// Marks the auditors for whatever row is selected right after binding.
			MarkAuditors(grdKontrollZeitZuEinstiegsSeite.RowSel);
		}

		private void _flex_AfterAddRow(object sender, RowColEventArgs e)
		{
			recalculate();
		}

		private void _flex_AfterDeleteRow(object sender, RowColEventArgs e)
		{
			recalculate();
		}

		private void _flex_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			ECFlexGrid grd = (ECFlexGrid) sender;

			// A row being added can still be Detached from its DataTable. EndNew commits it to the
			// list so the following recalculation includes it.
			KontrollZeitZuEinstiegsSeite dr = grd.Rows[e.Row].DataSource as KontrollZeitZuEinstiegsSeite;
			grd.GetData(e.Row, e.Col);

			DataRowContainerBindingList<KontrollZeitZuEinstiegsSeite> lst = (DataRowContainerBindingList<KontrollZeitZuEinstiegsSeite>) grd.DataSource;

			if (dr.Row.RowState == System.Data.DataRowState.Detached)
				lst.EndNew(lst.IndexOf(dr));

			recalculate();
		}

		private void recalculate()
		{
			BL_KontrollZeitZuEinstiegsSeite.CalulationResult result = BL_KontrollZeitZuEinstiegsSeite.Recalculate(objZeit.DtKontrollZeitZuEinstiegsSeite);
			// The labels are only updated while the form is alive, but Result is still refreshed.
			if (!this.IsDisposed && !this.Disposing)
			{
				this.lblKontrollZeitZuEinstiegsSeite_StundenTotal.Text = result.StundenTotal.ToString();
				this.lblKontrollZeitZuEinstiegsSeite_MinutenTotal.Text = result.MinutenTotal.ToString();
			}

			Result = result;
		}

		private void btnKontrollZeitZuEinstiegsSeite_OK_Click(object sender, System.EventArgs e)
		{
			this.EndEdit();
			this.recalculate();

			// The form's working table and the order's storage table are both handed over, and the
			// form then closes with OK.
			BL_KontrollZeitZuEinstiegsSeite.WriteKontrollZeit(objZeit.DtKontrollZeitZuEinstiegsSeite, m_inspectionOrder.Storage.Dt_KontrollZeitZuEinstiegsSeite);

			DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}

		private void btnKontrollZeitZuEinstiegsSeite_Cancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void grdKontrollZeitZuEinstiegsSeite_AfterSelChange(object sender, RangeEventArgs e)
		{
			MarkAuditors(grdKontrollZeitZuEinstiegsSeite.RowSel);
		}

		private void MarkAuditors(int selectedRow)
		{
			// A negative selection or an empty Auditors cell returns early and leaves the earlier
			// marks in place.
			if (selectedRow < 0 || grdKontrollZeitZuEinstiegsSeite.Rows[selectedRow]["Auditors"] == null)
				return;

			// The cell holds ids joined by '|'. For example, "12|15" becomes ["12", "15"].
			List<string> auditors = grdKontrollZeitZuEinstiegsSeite.Rows[selectedRow]["Auditors"].ToString().Split('|').ToList();

			foreach (Row row in grdAuditplanAuditbegleitungPersonen.Rows)
			{
				// Row 0 is skipped because it is not bound to a companion. Every other row is
				// marked if its key, as a string, exactly matches one of the ids, and is cleared
				// otherwise.
				if(row.Index != 0)
				{
					var id = row["PK_AuditbegleitungZuEinstiegsseite"];
					row["Select"] = auditors.Contains(id.ToString());
				}

			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal, and the base class then
			// cleans up the form.
			if( disposing )
			{
				if(components != null)
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.btnKontrollZeitZuEinstiegsSeite_OK = new System.Windows.Forms.Button();
            this.btnKontrollZeitZuEinstiegsSeite_Cancel = new System.Windows.Forms.Button();
            this.grdKontrollZeitZuEinstiegsSeite = new Ecert.Onsite.UI.Controls.ECFlexGrid();
            this.pnlKontrollZeitZuEinstiegsSeite = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblKontrollZeitZuEinstiegsSeite_StundenTotal = new System.Windows.Forms.Label();
            this.lblKontrollZeitZuEinstiegsSeite_HoursTotal = new System.Windows.Forms.Label();
            this.lblKontrollZeitZuEinstiegsSeite_MinutenTotal = new System.Windows.Forms.Label();
            this.lblKontrollZeitZuEinstiegsSeite_MinutesTotal = new System.Windows.Forms.Label();
            this.lblKontrollZeitZuEinstiegsSeite_DurationTotal = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.grdAuditplanAuditbegleitungPersonen = new Ecert.Onsite.UI.Controls.ECFlexGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblKontrollZeitZuEinstiegsSeite_Auditors = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grdKontrollZeitZuEinstiegsSeite)).BeginInit();
            this.pnlKontrollZeitZuEinstiegsSeite.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdAuditplanAuditbegleitungPersonen)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnKontrollZeitZuEinstiegsSeite_OK
            // 
            this.btnKontrollZeitZuEinstiegsSeite_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnKontrollZeitZuEinstiegsSeite_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnKontrollZeitZuEinstiegsSeite_OK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnKontrollZeitZuEinstiegsSeite_OK.Location = new System.Drawing.Point(551, 11);
            this.btnKontrollZeitZuEinstiegsSeite_OK.Name = "btnKontrollZeitZuEinstiegsSeite_OK";
            this.btnKontrollZeitZuEinstiegsSeite_OK.Size = new System.Drawing.Size(104, 23);
            this.btnKontrollZeitZuEinstiegsSeite_OK.TabIndex = 3;
            this.btnKontrollZeitZuEinstiegsSeite_OK.Text = "OK";
            this.btnKontrollZeitZuEinstiegsSeite_OK.Click += new System.EventHandler(this.btnKontrollZeitZuEinstiegsSeite_OK_Click);
            // 
            // btnKontrollZeitZuEinstiegsSeite_Cancel
            // 
            this.btnKontrollZeitZuEinstiegsSeite_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnKontrollZeitZuEinstiegsSeite_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnKontrollZeitZuEinstiegsSeite_Cancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnKontrollZeitZuEinstiegsSeite_Cancel.Location = new System.Drawing.Point(661, 11);
            this.btnKontrollZeitZuEinstiegsSeite_Cancel.Name = "btnKontrollZeitZuEinstiegsSeite_Cancel";
            this.btnKontrollZeitZuEinstiegsSeite_Cancel.Size = new System.Drawing.Size(104, 23);
            this.btnKontrollZeitZuEinstiegsSeite_Cancel.TabIndex = 4;
            this.btnKontrollZeitZuEinstiegsSeite_Cancel.Text = "Abbrechen";
            this.btnKontrollZeitZuEinstiegsSeite_Cancel.Click += new System.EventHandler(this.btnKontrollZeitZuEinstiegsSeite_Cancel_Click);
            // 
            // grdKontrollZeitZuEinstiegsSeite
            // 
            this.grdKontrollZeitZuEinstiegsSeite.AllowAddNew = true;
            this.grdKontrollZeitZuEinstiegsSeite.AllowDelete = true;
            this.grdKontrollZeitZuEinstiegsSeite.AllowFiltering = true;
            this.grdKontrollZeitZuEinstiegsSeite.AllowResizing = ((C1.Win.C1FlexGrid.AllowResizingEnum)((C1.Win.C1FlexGrid.AllowResizingEnum.Columns | C1.Win.C1FlexGrid.AllowResizingEnum.Rows)));
            this.grdKontrollZeitZuEinstiegsSeite.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdKontrollZeitZuEinstiegsSeite.ColumnInfo = "10,1,0,0,0,95,Columns:";
            this.grdKontrollZeitZuEinstiegsSeite.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdKontrollZeitZuEinstiegsSeite.ExtendLastCol = true;
            this.grdKontrollZeitZuEinstiegsSeite.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.grdKontrollZeitZuEinstiegsSeite.Location = new System.Drawing.Point(0, 0);
            this.grdKontrollZeitZuEinstiegsSeite.Name = "grdKontrollZeitZuEinstiegsSeite";
            this.grdKontrollZeitZuEinstiegsSeite.Rows.DefaultSize = 19;
            this.grdKontrollZeitZuEinstiegsSeite.ShowSortPosition = C1.Win.C1FlexGrid.ShowSortPositionEnum.UserClick;
            this.grdKontrollZeitZuEinstiegsSeite.Size = new System.Drawing.Size(1402, 185);
            this.grdKontrollZeitZuEinstiegsSeite.TabIndex = 1;
            this.grdKontrollZeitZuEinstiegsSeite.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.Office2010Blue;
            // 
            // pnlKontrollZeitZuEinstiegsSeite
            // 
            this.pnlKontrollZeitZuEinstiegsSeite.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlKontrollZeitZuEinstiegsSeite.Controls.Add(this.grdKontrollZeitZuEinstiegsSeite);
            this.pnlKontrollZeitZuEinstiegsSeite.Location = new System.Drawing.Point(3, 3);
            this.pnlKontrollZeitZuEinstiegsSeite.Name = "pnlKontrollZeitZuEinstiegsSeite";
            this.pnlKontrollZeitZuEinstiegsSeite.Size = new System.Drawing.Size(769, 182);
            this.pnlKontrollZeitZuEinstiegsSeite.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this.lblKontrollZeitZuEinstiegsSeite_StundenTotal);
            this.flowLayoutPanel1.Controls.Add(this.lblKontrollZeitZuEinstiegsSeite_HoursTotal);
            this.flowLayoutPanel1.Controls.Add(this.lblKontrollZeitZuEinstiegsSeite_MinutenTotal);
            this.flowLayoutPanel1.Controls.Add(this.lblKontrollZeitZuEinstiegsSeite_MinutesTotal);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(63, 16);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(482, 29);
            this.flowLayoutPanel1.TabIndex = 6;
            // 
            // lblKontrollZeitZuEinstiegsSeite_StundenTotal
            // 
            this.lblKontrollZeitZuEinstiegsSeite_StundenTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblKontrollZeitZuEinstiegsSeite_StundenTotal.AutoSize = true;
            this.lblKontrollZeitZuEinstiegsSeite_StundenTotal.Location = new System.Drawing.Point(2, 0);
            this.lblKontrollZeitZuEinstiegsSeite_StundenTotal.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblKontrollZeitZuEinstiegsSeite_StundenTotal.Name = "lblKontrollZeitZuEinstiegsSeite_StundenTotal";
            this.lblKontrollZeitZuEinstiegsSeite_StundenTotal.Size = new System.Drawing.Size(13, 13);
            this.lblKontrollZeitZuEinstiegsSeite_StundenTotal.TabIndex = 23;
            this.lblKontrollZeitZuEinstiegsSeite_StundenTotal.Text = "0";
            // 
            // lblKontrollZeitZuEinstiegsSeite_HoursTotal
            // 
            this.lblKontrollZeitZuEinstiegsSeite_HoursTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblKontrollZeitZuEinstiegsSeite_HoursTotal.AutoSize = true;
            this.lblKontrollZeitZuEinstiegsSeite_HoursTotal.Location = new System.Drawing.Point(19, 0);
            this.lblKontrollZeitZuEinstiegsSeite_HoursTotal.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblKontrollZeitZuEinstiegsSeite_HoursTotal.Name = "lblKontrollZeitZuEinstiegsSeite_HoursTotal";
            this.lblKontrollZeitZuEinstiegsSeite_HoursTotal.Size = new System.Drawing.Size(33, 13);
            this.lblKontrollZeitZuEinstiegsSeite_HoursTotal.TabIndex = 24;
            this.lblKontrollZeitZuEinstiegsSeite_HoursTotal.Text = "hours";
            // 
            // lblKontrollZeitZuEinstiegsSeite_MinutenTotal
            // 
            this.lblKontrollZeitZuEinstiegsSeite_MinutenTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblKontrollZeitZuEinstiegsSeite_MinutenTotal.AutoSize = true;
            this.lblKontrollZeitZuEinstiegsSeite_MinutenTotal.Location = new System.Drawing.Point(56, 0);
            this.lblKontrollZeitZuEinstiegsSeite_MinutenTotal.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblKontrollZeitZuEinstiegsSeite_MinutenTotal.Name = "lblKontrollZeitZuEinstiegsSeite_MinutenTotal";
            this.lblKontrollZeitZuEinstiegsSeite_MinutenTotal.Size = new System.Drawing.Size(13, 13);
            this.lblKontrollZeitZuEinstiegsSeite_MinutenTotal.TabIndex = 25;
            this.lblKontrollZeitZuEinstiegsSeite_MinutenTotal.Text = "0";
            // 
            // lblKontrollZeitZuEinstiegsSeite_MinutesTotal
            // 
            this.lblKontrollZeitZuEinstiegsSeite_MinutesTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblKontrollZeitZuEinstiegsSeite_MinutesTotal.AutoSize = true;
            this.lblKontrollZeitZuEinstiegsSeite_MinutesTotal.Location = new System.Drawing.Point(73, 0);
            this.lblKontrollZeitZuEinstiegsSeite_MinutesTotal.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblKontrollZeitZuEinstiegsSeite_MinutesTotal.Name = "lblKontrollZeitZuEinstiegsSeite_MinutesTotal";
            this.lblKontrollZeitZuEinstiegsSeite_MinutesTotal.Size = new System.Drawing.Size(43, 13);
            this.lblKontrollZeitZuEinstiegsSeite_MinutesTotal.TabIndex = 26;
            this.lblKontrollZeitZuEinstiegsSeite_MinutesTotal.Text = "minutes";
            // 
            // lblKontrollZeitZuEinstiegsSeite_DurationTotal
            // 
            this.lblKontrollZeitZuEinstiegsSeite_DurationTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblKontrollZeitZuEinstiegsSeite_DurationTotal.AutoSize = true;
            this.lblKontrollZeitZuEinstiegsSeite_DurationTotal.Location = new System.Drawing.Point(9, 16);
            this.lblKontrollZeitZuEinstiegsSeite_DurationTotal.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblKontrollZeitZuEinstiegsSeite_DurationTotal.Name = "lblKontrollZeitZuEinstiegsSeite_DurationTotal";
            this.lblKontrollZeitZuEinstiegsSeite_DurationTotal.Size = new System.Drawing.Size(47, 13);
            this.lblKontrollZeitZuEinstiegsSeite_DurationTotal.TabIndex = 22;
            this.lblKontrollZeitZuEinstiegsSeite_DurationTotal.Text = "Duration";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.pnlKontrollZeitZuEinstiegsSeite, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblKontrollZeitZuEinstiegsSeite_Auditors, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(775, 449);
            this.tableLayoutPanel1.TabIndex = 23;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.grdAuditplanAuditbegleitungPersonen);
            this.panel2.Location = new System.Drawing.Point(3, 216);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(769, 182);
            this.panel2.TabIndex = 6;
            // 
            // grdAuditplanAuditbegleitungPersonen
            // 
            this.grdAuditplanAuditbegleitungPersonen.AccessibleName = "";
            this.grdAuditplanAuditbegleitungPersonen.AllowAddNew = true;
            this.grdAuditplanAuditbegleitungPersonen.AllowDelete = true;
            this.grdAuditplanAuditbegleitungPersonen.AllowFiltering = true;
            this.grdAuditplanAuditbegleitungPersonen.AllowResizing = ((C1.Win.C1FlexGrid.AllowResizingEnum)((C1.Win.C1FlexGrid.AllowResizingEnum.Columns | C1.Win.C1FlexGrid.AllowResizingEnum.Rows)));
            this.grdAuditplanAuditbegleitungPersonen.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdAuditplanAuditbegleitungPersonen.ColumnInfo = "10,1,0,0,0,95,Columns:";
            this.grdAuditplanAuditbegleitungPersonen.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdAuditplanAuditbegleitungPersonen.ExtendLastCol = true;
            this.grdAuditplanAuditbegleitungPersonen.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.grdAuditplanAuditbegleitungPersonen.Location = new System.Drawing.Point(0, 0);
            this.grdAuditplanAuditbegleitungPersonen.Name = "grdKontrollZeitZuEinstiegsSeite";
            this.grdAuditplanAuditbegleitungPersonen.Rows.DefaultSize = 19;
            this.grdAuditplanAuditbegleitungPersonen.ShowSortPosition = C1.Win.C1FlexGrid.ShowSortPositionEnum.UserClick;
            this.grdAuditplanAuditbegleitungPersonen.Size = new System.Drawing.Size(1402, 185);
            this.grdAuditplanAuditbegleitungPersonen.TabIndex = 1;
            this.grdAuditplanAuditbegleitungPersonen.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.Office2010Blue;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.flowLayoutPanel1);
            this.panel1.Controls.Add(this.lblKontrollZeitZuEinstiegsSeite_DurationTotal);
            this.panel1.Controls.Add(this.btnKontrollZeitZuEinstiegsSeite_OK);
            this.panel1.Controls.Add(this.btnKontrollZeitZuEinstiegsSeite_Cancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 401);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(775, 48);
            this.panel1.TabIndex = 0;
            // 
            // lblKontrollZeitZuEinstiegsSeite_Auditors
            // 
            this.lblKontrollZeitZuEinstiegsSeite_Auditors.AutoSize = true;
            this.lblKontrollZeitZuEinstiegsSeite_Auditors.Location = new System.Drawing.Point(3, 194);
            this.lblKontrollZeitZuEinstiegsSeite_Auditors.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.lblKontrollZeitZuEinstiegsSeite_Auditors.Name = "lblKontrollZeitZuEinstiegsSeite_Auditors";
            this.lblKontrollZeitZuEinstiegsSeite_Auditors.Size = new System.Drawing.Size(156, 13);
            this.lblKontrollZeitZuEinstiegsSeite_Auditors.TabIndex = 7;
            this.lblKontrollZeitZuEinstiegsSeite_Auditors.Text = "Auditors for selected audit times";
            // 
            // frmKontrollZeitZuEinstiegsSeite
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnKontrollZeitZuEinstiegsSeite_Cancel;
            this.ClientSize = new System.Drawing.Size(775, 449);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "frmKontrollZeitZuEinstiegsSeite";
            this.Text = "KontrollZeiten";
            ((System.ComponentModel.ISupportInitialize)(this.grdKontrollZeitZuEinstiegsSeite)).EndInit();
            this.pnlKontrollZeitZuEinstiegsSeite.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdAuditplanAuditbegleitungPersonen)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion
	}
}
