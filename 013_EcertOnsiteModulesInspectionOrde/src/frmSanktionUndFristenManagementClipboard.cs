/*
 * Shows the in-memory sanction and deadline clipboard in a grid and lets the user remove selected
 * entries from it. The grid is bound directly to the default view of the first table in the
 * clipboard data set, so removals made here change the shared clipboard itself. FormatGrid trims
 * the grid to a fixed set of columns and leaves only the Selected column editable.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;

namespace Ecert.Onsite.Modules.InspectionOrder
{
    public class frmSanktionUndFristenManagementClipboard : OfflineFormBase
    {       
        private System.ComponentModel.IContainer components;
        private Panel pnlSanktionUndFristenManagement_Bottom;
        private Button btnSanktionUndFristenManagementClipboard_OK;
        private Button btnSanktionUndFristenManagementClipboard_Cancel;
		private ECUltraGrid grdSanktionUndFristenManagementClipboard;
		private ImageList imlVerknuepft;
		private ToolStrip tooSanktionUndFristenManagementClipboard;
		private ToolStripButton tbbSanktionUndFristenManagementClipboard_Remove;

		public frmSanktionUndFristenManagementClipboard()
        {
            InitializeComponent();            
			// The data source must be set before FormatGrid, which walks the band's columns and
			// finds them only once a data source has supplied them.
			grdSanktionUndFristenManagementClipboard.DataSource = Classes.InMemoryClipboard.SanktionUndFristenManagementClipboard.ClipboardDataSet.Tables[0].DefaultView;              
            Localize();
            FormatGrid();
        }                                 
        
        public override void Localize()
        {
            base.Localize();
            var lobject = ServiceManager.Current.GetService<ILocalizationService>().GetObject("SanktionUndFristenManagementClipboard");            
			LocalizationHelper.Localize(this, lobject);
        }        

		public void FormatGrid()
		{                             
			var grid = grdSanktionUndFristenManagementClipboard;
			grid.SetModes(ECUltraGrid.GridModes.InspectionOrderView | ECUltraGrid.GridModes.EditDetailsView);
			// Keys are lower-cased here and again when compared, so column names match regardless
			// of case.
			var colKeep = new System.Collections.Generic.List<string> { "Selected", "NrFrist", "AbweichungText", "MassnahmeText", "Kunde", "Nr1", "Sanktionsstufe", "Sanktionsmodell"}.Select(s => s.ToLower()).ToList();
			foreach (var v in grid.DisplayLayout.Bands[0].Columns)
			{
				if (!colKeep.Contains(v.Key.ToLower()))
				{
					grid.SystemHiddenColumns.Add(v.Key);
				}
                // Every column except Selected is disabled, which leaves its checkbox as the only
                // cell the user can change.
                if (v.Key.ToLower() != "selected")
                {
                    v.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
                }
			}
			grid.AutoHideColumns();
			// Moves Selected to the first visible position once the other columns have been
			// hidden.
			grid.DisplayLayout.Bands[0].Columns["Selected"].Header.VisiblePosition = 0;
		}

		private void btnSanktionUndFristenManagementClipboard_Clear_Click(object sender, EventArgs e)
        {
			Classes.InMemoryClipboard.SanktionUndFristenManagementClipboard.Clear();
		}

		private void tooSanktionUndFristenManagementClipboard_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			var name = e.ClickedItem.Name;
			switch (name)
			{
				case nameof(tbbSanktionUndFristenManagementClipboard_Remove):
					foreach (var row in grdSanktionUndFristenManagementClipboard.GetSelectedDataRows())
					{
						// Delete only marks each row as deleted; the row stays in the table until
						// the following AcceptChanges.
						row.Delete();
					}
					// Committing removes the deleted rows from the shared table and also marks any
					// other pending edits in that data set as unchanged.
					Classes.InMemoryClipboard.SanktionUndFristenManagementClipboard.ClipboardDataSet.AcceptChanges();
					break;
			}				
		}

		#region Designer Code
		protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }        

        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSanktionUndFristenManagementClipboard));
			this.pnlSanktionUndFristenManagement_Bottom = new System.Windows.Forms.Panel();
			this.btnSanktionUndFristenManagementClipboard_OK = new System.Windows.Forms.Button();
			this.btnSanktionUndFristenManagementClipboard_Cancel = new System.Windows.Forms.Button();
			this.grdSanktionUndFristenManagementClipboard = new Ecert.Onsite.UI.Controls.ECUltraGrid();
			this.imlVerknuepft = new System.Windows.Forms.ImageList(this.components);
			this.tooSanktionUndFristenManagementClipboard = new System.Windows.Forms.ToolStrip();
			this.tbbSanktionUndFristenManagementClipboard_Remove = new System.Windows.Forms.ToolStripButton();
			this.pnlSanktionUndFristenManagement_Bottom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdSanktionUndFristenManagementClipboard)).BeginInit();
			this.tooSanktionUndFristenManagementClipboard.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlSanktionUndFristenManagement_Bottom
			// 
			this.pnlSanktionUndFristenManagement_Bottom.Controls.Add(this.btnSanktionUndFristenManagementClipboard_OK);
			this.pnlSanktionUndFristenManagement_Bottom.Controls.Add(this.btnSanktionUndFristenManagementClipboard_Cancel);
			this.pnlSanktionUndFristenManagement_Bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlSanktionUndFristenManagement_Bottom.Location = new System.Drawing.Point(0, 376);
			this.pnlSanktionUndFristenManagement_Bottom.Name = "pnlSanktionUndFristenManagement_Bottom";
			this.pnlSanktionUndFristenManagement_Bottom.Size = new System.Drawing.Size(648, 32);
			this.pnlSanktionUndFristenManagement_Bottom.TabIndex = 3;
			// 
			// btnSanktionUndFristenManagementClipboard_OK
			// 
			this.btnSanktionUndFristenManagementClipboard_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSanktionUndFristenManagementClipboard_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnSanktionUndFristenManagementClipboard_OK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSanktionUndFristenManagementClipboard_OK.Location = new System.Drawing.Point(423, 3);
			this.btnSanktionUndFristenManagementClipboard_OK.Name = "btnSanktionUndFristenManagementClipboard_OK";
			this.btnSanktionUndFristenManagementClipboard_OK.Size = new System.Drawing.Size(104, 23);
			this.btnSanktionUndFristenManagementClipboard_OK.TabIndex = 1;
			this.btnSanktionUndFristenManagementClipboard_OK.Text = "OK";
			// 
			// btnSanktionUndFristenManagementClipboard_Cancel
			// 
			this.btnSanktionUndFristenManagementClipboard_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSanktionUndFristenManagementClipboard_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnSanktionUndFristenManagementClipboard_Cancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSanktionUndFristenManagementClipboard_Cancel.Location = new System.Drawing.Point(532, 3);
			this.btnSanktionUndFristenManagementClipboard_Cancel.Name = "btnSanktionUndFristenManagementClipboard_Cancel";
			this.btnSanktionUndFristenManagementClipboard_Cancel.Size = new System.Drawing.Size(104, 23);
			this.btnSanktionUndFristenManagementClipboard_Cancel.TabIndex = 2;
			this.btnSanktionUndFristenManagementClipboard_Cancel.Text = "Abbrechen";
			// 
			// grdSanktionUndFristenManagementClipboard
			// 
			this.grdSanktionUndFristenManagementClipboard.DisplayLayout.MaxColScrollRegions = 1;
			this.grdSanktionUndFristenManagementClipboard.DisplayLayout.MaxRowScrollRegions = 1;
			this.grdSanktionUndFristenManagementClipboard.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this.grdSanktionUndFristenManagementClipboard.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.grdSanktionUndFristenManagementClipboard.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.grdSanktionUndFristenManagementClipboard.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.grdSanktionUndFristenManagementClipboard.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
			this.grdSanktionUndFristenManagementClipboard.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grdSanktionUndFristenManagementClipboard.Location = new System.Drawing.Point(0, 25);
			this.grdSanktionUndFristenManagementClipboard.Name = "grdSanktionUndFristenManagementClipboard";
			this.grdSanktionUndFristenManagementClipboard.Size = new System.Drawing.Size(648, 351);
			this.grdSanktionUndFristenManagementClipboard.TabIndex = 4;
			this.grdSanktionUndFristenManagementClipboard.UpdateMode = Infragistics.Win.UltraWinGrid.UpdateMode.OnUpdate;
			this.grdSanktionUndFristenManagementClipboard.UseAppStyling = false;
			this.grdSanktionUndFristenManagementClipboard.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
			// 
			// imlVerknuepft
			// 
			this.imlVerknuepft.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlVerknuepft.ImageStream")));
			this.imlVerknuepft.TransparentColor = System.Drawing.Color.Transparent;
			this.imlVerknuepft.Images.SetKeyName(0, "link.png");
			this.imlVerknuepft.Images.SetKeyName(1, "link_PfeilTrans.png");
			// 
			// tooSanktionUndFristenManagementClipboard
			// 
			this.tooSanktionUndFristenManagementClipboard.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbbSanktionUndFristenManagementClipboard_Remove});
			this.tooSanktionUndFristenManagementClipboard.Location = new System.Drawing.Point(0, 0);
			this.tooSanktionUndFristenManagementClipboard.Name = "tooSanktionUndFristenManagementClipboard";
			this.tooSanktionUndFristenManagementClipboard.Size = new System.Drawing.Size(648, 25);
			this.tooSanktionUndFristenManagementClipboard.TabIndex = 5;
			this.tooSanktionUndFristenManagementClipboard.Text = "toolStrip1";
			this.tooSanktionUndFristenManagementClipboard.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tooSanktionUndFristenManagementClipboard_ItemClicked);
			// 
			// tbbSanktionUndFristenManagementClipboard_Remove
			// 
			this.tbbSanktionUndFristenManagementClipboard_Remove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbbSanktionUndFristenManagementClipboard_Remove.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbbSanktionUndFristenManagementClipboard_Remove.Name = "tbbSanktionUndFristenManagementClipboard_Remove";
			this.tbbSanktionUndFristenManagementClipboard_Remove.Size = new System.Drawing.Size(23, 22);
			this.tbbSanktionUndFristenManagementClipboard_Remove.Text = "toolStripButton1";
			// 
			// frmSanktionUndFristenManagementClipboard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(648, 408);
			this.Controls.Add(this.grdSanktionUndFristenManagementClipboard);
			this.Controls.Add(this.tooSanktionUndFristenManagementClipboard);
			this.Controls.Add(this.pnlSanktionUndFristenManagement_Bottom);
			this.Name = "frmSanktionUndFristenManagementClipboard";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "frmSanktionUndFristenManagementClipboard";
			this.pnlSanktionUndFristenManagement_Bottom.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grdSanktionUndFristenManagementClipboard)).EndInit();
			this.tooSanktionUndFristenManagementClipboard.ResumeLayout(false);
			this.tooSanktionUndFristenManagementClipboard.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion	   
    }
}
