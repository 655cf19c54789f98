namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    partial class CustomFieldPage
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
            this.customFieldGroupEditControl1 = new ValnoVio.eCWinForms.CustomFields.CustomFieldGroupEditControl();
            this.SuspendLayout();
            // 
            // customFieldGroupEditControl1
            // 
            this.customFieldGroupEditControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customFieldGroupEditControl1.FK_Objekt = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.customFieldGroupEditControl1.Location = new System.Drawing.Point(0, 0);
            this.customFieldGroupEditControl1.Name = "customFieldGroupEditControl1";
            this.customFieldGroupEditControl1.Size = new System.Drawing.Size(894, 581);
            this.customFieldGroupEditControl1.TabIndex = 0;
            // 
            // CustomFieldPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.customFieldGroupEditControl1);
            this.Name = "CustomFieldPage";
            this.Size = new System.Drawing.Size(894, 581);
            this.ResumeLayout(false);

        }

        #endregion

        private ValnoVio.eCWinForms.CustomFields.CustomFieldGroupEditControl customFieldGroupEditControl1;

    }
}
