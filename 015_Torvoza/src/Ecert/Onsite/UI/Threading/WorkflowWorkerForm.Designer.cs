namespace Ecert.Onsite.UI.Threading
{
    partial class WorkflowWorkerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkflowWorkerForm));
            this.grdOperations = new Ecert.Onsite.UI.Controls.ECUltraGrid();
            this.btClose = new System.Windows.Forms.Button();
            this.btStart = new System.Windows.Forms.Button();
            this.ProgressPic = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.grdOperations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProgressPic)).BeginInit();
            this.SuspendLayout();
            // 
            // grdOperations
            // 
            this.grdOperations.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grdOperations.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            this.grdOperations.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.grdOperations.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.grdOperations.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            appearance1.ImageVAlign = Infragistics.Win.VAlign.Middle;
            appearance1.TextHAlignAsString = "Left";
            appearance1.TextVAlignAsString = "Middle";
            this.grdOperations.DisplayLayout.Override.CellAppearance = appearance1;
            this.grdOperations.DisplayLayout.Override.MinRowHeight = 30;
            this.grdOperations.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.grdOperations.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.grdOperations.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.grdOperations.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.grdOperations.Location = new System.Drawing.Point(0, 0);
            this.grdOperations.Name = "grdOperations";
            this.grdOperations.Size = new System.Drawing.Size(650, 444);
            this.grdOperations.TabIndex = 0;
            // 
            // btClose 
            // 
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.Location = new System.Drawing.Point(562, 421);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(75, 23);
            this.btClose.TabIndex = 1;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // btStart
            // 
            this.btStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btStart.Location = new System.Drawing.Point(481, 421);
            this.btStart.Name = "btStart";
            this.btStart.Size = new System.Drawing.Size(75, 23);
            this.btStart.TabIndex = 2;
            this.btStart.Text = "Start";
            this.btStart.UseVisualStyleBackColor = true;
            this.btStart.Click += new System.EventHandler(this.btStart_Click);
            // 
            // ProgressPic
            // 
            this.ProgressPic.Image = ((System.Drawing.Image)(resources.GetObject("ProgressPic.Image")));
            this.ProgressPic.Location = new System.Drawing.Point(12, 421);
            this.ProgressPic.Name = "ProgressPic";
            this.ProgressPic.Size = new System.Drawing.Size(16, 16);
            this.ProgressPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ProgressPic.TabIndex = 3;
            this.ProgressPic.TabStop = false;
            this.ProgressPic.Visible = false;
            // 
            // WorkflowWorkerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(649, 456);
            this.ControlBox = false;
            this.Controls.Add(this.ProgressPic);
            this.Controls.Add(this.btStart);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.grdOperations);
            this.Name = "WorkflowWorkerForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BulkOperationForm";
            this.Shown += new System.EventHandler(this.WorkflowWorkerForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.grdOperations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProgressPic)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Ecert.Onsite.UI.Controls.ECUltraGrid grdOperations;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Button btStart;
        private System.Windows.Forms.PictureBox ProgressPic;
    }
}
