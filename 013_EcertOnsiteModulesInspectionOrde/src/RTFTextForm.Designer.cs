namespace Ecert.Onsite.Modules.InspectionOrder
{
    partial class RTFTextForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            this.ecSpellChecker1.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RTFTextForm));
            this.rtfContent = new System.Windows.Forms.RichTextBox();
            this.ecSpellChecker1 = new Ecert.Onsite.UI.Controls.ECSpellChecker();
            this.SuspendLayout();
            // 
            // rtfContent
            // 
            this.rtfContent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rtfContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtfContent.Location = new System.Drawing.Point(0, 0);
            this.rtfContent.Name = "rtfContent";
            this.rtfContent.Size = new System.Drawing.Size(367, 274);
            this.rtfContent.TabIndex = 0;
            this.rtfContent.Text = "";
            // 
            // RTFTextForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(367, 274);
            this.Controls.Add(this.rtfContent);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RTFTextForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RTFTextForm";
            this.Shown += new System.EventHandler(this.RTFTextForm_Shown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.RTFTextForm_KeyUp);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.RichTextBox rtfContent;
        private Ecert.Onsite.UI.Controls.ECSpellChecker ecSpellChecker1;
    }
}
