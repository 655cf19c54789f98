namespace Ecert.Onsite.Modules.InspectionOrder
{
	partial class frmFlexGridEdit
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
			this.btnFlexGridEdit_Apply = new System.Windows.Forms.Button();
			this.btnFlexGridEdit_Cancel = new System.Windows.Forms.Button();
			this.btnFlexGridEdit_OK = new System.Windows.Forms.Button();
			this.grdFlexGridEdit = new Ecert.Onsite.UI.Controls.ECFlexGrid();
			this.pnlMain = new System.Windows.Forms.Panel();
			this.pnlButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdFlexGridEdit)).BeginInit();
			this.pnlMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlButtons
			// 
			this.pnlButtons.AutoSize = true;
			this.pnlButtons.Controls.Add(this.btnFlexGridEdit_Apply);
			this.pnlButtons.Controls.Add(this.btnFlexGridEdit_Cancel);
			this.pnlButtons.Controls.Add(this.btnFlexGridEdit_OK);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.pnlButtons.Location = new System.Drawing.Point(0, 436);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Padding = new System.Windows.Forms.Padding(0, 3, 12, 3);
			this.pnlButtons.Size = new System.Drawing.Size(937, 37);
			this.pnlButtons.TabIndex = 3;
			// 
			// btnFlexGridEdit_Apply
			// 
			this.btnFlexGridEdit_Apply.AllowDrop = true;
			this.btnFlexGridEdit_Apply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFlexGridEdit_Apply.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnFlexGridEdit_Apply.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnFlexGridEdit_Apply.Location = new System.Drawing.Point(818, 6);
			this.btnFlexGridEdit_Apply.Name = "btnFlexGridEdit_Apply";
			this.btnFlexGridEdit_Apply.Size = new System.Drawing.Size(104, 25);
			this.btnFlexGridEdit_Apply.TabIndex = 2;
			this.btnFlexGridEdit_Apply.Text = "Apply";
			this.btnFlexGridEdit_Apply.Click += new System.EventHandler(this.btnFlexGridEdit_Apply_Click);
			// 
			// btnFlexGridEdit_Cancel
			// 
			this.btnFlexGridEdit_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFlexGridEdit_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnFlexGridEdit_Cancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnFlexGridEdit_Cancel.Location = new System.Drawing.Point(708, 6);
			this.btnFlexGridEdit_Cancel.Name = "btnFlexGridEdit_Cancel";
			this.btnFlexGridEdit_Cancel.Size = new System.Drawing.Size(104, 25);
			this.btnFlexGridEdit_Cancel.TabIndex = 1;
			this.btnFlexGridEdit_Cancel.Text = "Cancel";
			this.btnFlexGridEdit_Cancel.Click += new System.EventHandler(this.btnFlexGridEdit_Cancel_Click);
			// 
			// btnFlexGridEdit_OK
			// 
			this.btnFlexGridEdit_OK.AllowDrop = true;
			this.btnFlexGridEdit_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFlexGridEdit_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnFlexGridEdit_OK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnFlexGridEdit_OK.Location = new System.Drawing.Point(598, 6);
			this.btnFlexGridEdit_OK.Name = "btnFlexGridEdit_OK";
			this.btnFlexGridEdit_OK.Size = new System.Drawing.Size(104, 25);
			this.btnFlexGridEdit_OK.TabIndex = 0;
			this.btnFlexGridEdit_OK.Text = "OK";
			this.btnFlexGridEdit_OK.Click += new System.EventHandler(this.btnFlexGridEdit_OK_Click);
			// 
			// grdFlexGridEdit
			// 
			this.grdFlexGridEdit.AllowFiltering = true;
			this.grdFlexGridEdit.ColumnInfo = "10,1,0,0,0,85,Columns:";
			this.grdFlexGridEdit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grdFlexGridEdit.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
			this.grdFlexGridEdit.Location = new System.Drawing.Point(12, 3);
			this.grdFlexGridEdit.Name = "grdFlexGridEdit";
			this.grdFlexGridEdit.Rows.DefaultSize = 17;
			this.grdFlexGridEdit.Size = new System.Drawing.Size(913, 430);
			this.grdFlexGridEdit.TabIndex = 0;
			this.grdFlexGridEdit.DoubleClick += new System.EventHandler(this.grdFlexGridEdit_DoubleClick);
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.Add(this.grdFlexGridEdit);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.Location = new System.Drawing.Point(0, 0);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Padding = new System.Windows.Forms.Padding(12, 3, 12, 3);
			this.pnlMain.Size = new System.Drawing.Size(937, 436);
			this.pnlMain.TabIndex = 2;
			// 
			// frmFlexGridEdit
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnFlexGridEdit_Cancel;
			this.ClientSize = new System.Drawing.Size(937, 473);
			this.Controls.Add(this.pnlMain);
			this.Controls.Add(this.pnlButtons);
			this.Name = "frmFlexGridEdit";
			this.Text = "frmFlexGridEdit";
			this.pnlButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grdFlexGridEdit)).EndInit();
			this.pnlMain.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.FlowLayoutPanel pnlButtons;
		private System.Windows.Forms.Button btnFlexGridEdit_Cancel;
		private System.Windows.Forms.Button btnFlexGridEdit_OK;
		private Ecert.Onsite.UI.Controls.ECFlexGrid grdFlexGridEdit;
		private System.Windows.Forms.Button btnFlexGridEdit_Apply;
		private System.Windows.Forms.Panel pnlMain;
	}
}
