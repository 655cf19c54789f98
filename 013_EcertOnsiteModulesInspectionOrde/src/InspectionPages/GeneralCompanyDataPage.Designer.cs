namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    partial class GeneralCompanyDataPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblAllgemeineBetriebsAngaben_Anforderungen;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtAllgemeineBetriebsAngaben_Code;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbSTAllgemeineBetriebsAngaben_Bezeichnung;
        private System.Windows.Forms.ImageList imlButtons;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnForwrd;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtAngabenText;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            cmbSTAllgemeineBetriebsAngaben_Bezeichnung.DrawItem -= cmbSTAllgemeineBetriebsAngaben_Bezeichnung_DrawItem;
            txtAngabenText.Leave -= this.txtAngabenText_Leave;
            txtAllgemeineBetriebsAngaben_Code.KeyUp -= txtAllgemeineBetriebsAngaben_Code_KeyUp;
            txtAllgemeineBetriebsAngaben_Code.Enter -= txtAllgemeineBetriebsAngaben_Code_Enter;
            txtAllgemeineBetriebsAngaben_Code.TextChanged -= txtAllgemeineBetriebsAngaben_Code_TextChanged;
            cmbSTAllgemeineBetriebsAngaben_Bezeichnung.SelectionChangeCommitted -= cmbSTAllgemeineBetriebsAngaben_Bezeichnung_SelectionChangeCommitted;
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralCompanyDataPage));
            this.lblAllgemeineBetriebsAngaben_Anforderungen = new System.Windows.Forms.Label();
            this.txtAllgemeineBetriebsAngaben_Code = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.cmbSTAllgemeineBetriebsAngaben_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.imlButtons = new System.Windows.Forms.ImageList(this.components);
            this.btnBack = new System.Windows.Forms.Button();
            this.btnForwrd = new System.Windows.Forms.Button();
            this.txtAngabenText = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.SuspendLayout();
            // 
            // lblAllgemeineBetriebsAngaben_Anforderungen
            // 
            this.lblAllgemeineBetriebsAngaben_Anforderungen.AutoSize = true;
            this.lblAllgemeineBetriebsAngaben_Anforderungen.Location = new System.Drawing.Point(3, 4);
            this.lblAllgemeineBetriebsAngaben_Anforderungen.Name = "lblAllgemeineBetriebsAngaben_Anforderungen";
            this.lblAllgemeineBetriebsAngaben_Anforderungen.Size = new System.Drawing.Size(77, 13);
            this.lblAllgemeineBetriebsAngaben_Anforderungen.TabIndex = 0;
            this.lblAllgemeineBetriebsAngaben_Anforderungen.Text = "Anforderungen";
            // 
            // txtAllgemeineBetriebsAngaben_Code
            // 
            this.txtAllgemeineBetriebsAngaben_Code.Location = new System.Drawing.Point(6, 20);
            this.txtAllgemeineBetriebsAngaben_Code.Name = "txtAllgemeineBetriebsAngaben_Code";
            this.txtAllgemeineBetriebsAngaben_Code.Size = new System.Drawing.Size(74, 20);
            this.txtAllgemeineBetriebsAngaben_Code.TabIndex = 1;
            // 
            // cmbSTAllgemeineBetriebsAngaben_Bezeichnung
            // 
            this.cmbSTAllgemeineBetriebsAngaben_Bezeichnung.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSTAllgemeineBetriebsAngaben_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSTAllgemeineBetriebsAngaben_Bezeichnung.FormattingEnabled = true;
            this.cmbSTAllgemeineBetriebsAngaben_Bezeichnung.Location = new System.Drawing.Point(86, 20);
            this.cmbSTAllgemeineBetriebsAngaben_Bezeichnung.Name = "cmbSTAllgemeineBetriebsAngaben_Bezeichnung";
            this.cmbSTAllgemeineBetriebsAngaben_Bezeichnung.Size = new System.Drawing.Size(538, 21);
            this.cmbSTAllgemeineBetriebsAngaben_Bezeichnung.TabIndex = 2;
            this.cmbSTAllgemeineBetriebsAngaben_Bezeichnung.UseDelFlagAdapter = false;
            // 
            // imlButtons
            // 
            this.imlButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlButtons.ImageStream")));
            this.imlButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.imlButtons.Images.SetKeyName(0, "arrow_right_blue.png");
            this.imlButtons.Images.SetKeyName(1, "arrow_left_blue.png");
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.ImageIndex = 1;
            this.btnBack.ImageList = this.imlButtons;
            this.btnBack.Location = new System.Drawing.Point(644, 18);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(80, 23);
            this.btnBack.TabIndex = 3;
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnForwrd
            // 
            this.btnForwrd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnForwrd.ImageIndex = 0;
            this.btnForwrd.ImageList = this.imlButtons;
            this.btnForwrd.Location = new System.Drawing.Point(730, 18);
            this.btnForwrd.Name = "btnForwrd";
            this.btnForwrd.Size = new System.Drawing.Size(80, 23);
            this.btnForwrd.TabIndex = 4;
            this.btnForwrd.UseVisualStyleBackColor = true;
            this.btnForwrd.Click += new System.EventHandler(this.btnForwrd_Click);
            // 
            // txtAngabenText
            // 
            this.txtAngabenText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAngabenText.Location = new System.Drawing.Point(6, 46);
            this.txtAngabenText.Multiline = true;
            this.txtAngabenText.Name = "txtAngabenText";
            this.txtAngabenText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtAngabenText.Size = new System.Drawing.Size(804, 545);
            this.txtAngabenText.TabIndex = 5;
            // 
            // GeneralCompanyDataPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtAngabenText);
            this.Controls.Add(this.btnForwrd);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.cmbSTAllgemeineBetriebsAngaben_Bezeichnung);
            this.Controls.Add(this.txtAllgemeineBetriebsAngaben_Code);
            this.Controls.Add(this.lblAllgemeineBetriebsAngaben_Anforderungen);
            this.Name = "GeneralCompanyDataPage";
            this.Size = new System.Drawing.Size(826, 594);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GeneralCompanyDataPage_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
