namespace ValnoVio.eCWinForms.CustomFields {
    partial class CustomFieldGroupEditItemControl {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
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
            this.PreviewControl = new ValnoVio.Shared.Controls.CustomFields.CustomFieldPreviewControl();
            this.SuspendLayout();
            // 
            // PreviewControl
            // 
            this.PreviewControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreviewControl.FieldSet = null;
            this.PreviewControl.Language = null;
            this.PreviewControl.Location = new System.Drawing.Point(0, 0);
            this.PreviewControl.Name = "PreviewControl";
            this.PreviewControl.ReadOnly = false;
            this.PreviewControl.Size = new System.Drawing.Size(597, 559);
            this.PreviewControl.TabIndex = 0;
            // 
            // CustomFieldGroupEditItemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PreviewControl);
            this.Name = "CustomFieldGroupEditItemControl";
            this.Size = new System.Drawing.Size(597, 559);
            this.ResumeLayout(false);

        }


        #endregion 

        internal ValnoVio.Shared.Controls.CustomFields.CustomFieldPreviewControl PreviewControl;
    }
}
