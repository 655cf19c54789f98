namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    partial class CustomerInspectionTimesPage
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grdKontrollZeitZuKunde = new Ecert.Onsite.UI.Controls.ECFlexGrid();
            ((System.ComponentModel.ISupportInitialize)(this.grdKontrollZeitZuKunde)).BeginInit();
            this.SuspendLayout();
            // 
            // grdKontrollZeitZuKunde
            // 
            this.grdKontrollZeitZuKunde.AllowAddNew = true;
            this.grdKontrollZeitZuKunde.AllowDelete = true;
            this.grdKontrollZeitZuKunde.AllowFiltering = true;
            this.grdKontrollZeitZuKunde.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.grdKontrollZeitZuKunde.ColumnInfo = "10,1,0,0,0,95,Columns:";
            this.grdKontrollZeitZuKunde.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdKontrollZeitZuKunde.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdKontrollZeitZuKunde.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.grdKontrollZeitZuKunde.Location = new System.Drawing.Point(0, 0);
            this.grdKontrollZeitZuKunde.Name = "grdKontrollZeitZuKunde";
            this.grdKontrollZeitZuKunde.Rows.DefaultSize = 19;
            this.grdKontrollZeitZuKunde.Size = new System.Drawing.Size(705, 426);
            this.grdKontrollZeitZuKunde.TabIndex = 2;
            this.grdKontrollZeitZuKunde.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.Office2010Blue;
            this.grdKontrollZeitZuKunde.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdKontrollZeitZuKunde_AfterEdit);
            // 
            // CustomerInspectionTimesPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grdKontrollZeitZuKunde);
            this.Name = "CustomerInspectionTimesPage";
            this.Size = new System.Drawing.Size(705, 426);
            ((System.ComponentModel.ISupportInitialize)(this.grdKontrollZeitZuKunde)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private UI.Controls.ECFlexGrid grdKontrollZeitZuKunde;
    }
}
