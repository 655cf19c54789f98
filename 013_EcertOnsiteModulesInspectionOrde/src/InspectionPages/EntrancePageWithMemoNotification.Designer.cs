namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
	partial class EntrancePageWithMemoNotification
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
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntrancePageWithMemoNotification));
            this.entrancePage1 = new Ecert.Onsite.Modules.InspectionOrder.InspectionPages.EntrancePage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlEinstiegsseite_Memos = new Infragistics.Win.Misc.UltraPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.lblEinstiegsseite_ActiveMemos = new System.Windows.Forms.Label();
            this.btnEinstiegsseite_OpenMemos = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlEinstiegsseite_Memos.ClientArea.SuspendLayout();
            this.pnlEinstiegsseite_Memos.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // entrancePage1
            // 
            this.entrancePage1.AutoScroll = true;
            this.entrancePage1.AutoScrollMinSize = new System.Drawing.Size(0, 663);
            this.entrancePage1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.entrancePage1.Location = new System.Drawing.Point(3, 49);
            this.entrancePage1.Name = "entrancePage1";
            this.entrancePage1.Size = new System.Drawing.Size(1034, 530);
            this.entrancePage1.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.entrancePage1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.pnlEinstiegsseite_Memos, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1040, 582);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // pnlEinstiegsseite_Memos
            // 
            appearance1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(237)))), ((int)(((byte)(247)))));
            appearance1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(96)))), ((int)(((byte)(122)))));
            this.pnlEinstiegsseite_Memos.Appearance = appearance1;
            this.pnlEinstiegsseite_Memos.AutoSize = true;
            this.pnlEinstiegsseite_Memos.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            // 
            // pnlEinstiegsseite_Memos.ClientArea
            // 
            this.pnlEinstiegsseite_Memos.ClientArea.Controls.Add(this.tableLayoutPanel2);
            this.pnlEinstiegsseite_Memos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlEinstiegsseite_Memos.Location = new System.Drawing.Point(3, 3);
            this.pnlEinstiegsseite_Memos.MinimumSize = new System.Drawing.Size(0, 40);
            this.pnlEinstiegsseite_Memos.Name = "pnlEinstiegsseite_Memos";
            this.pnlEinstiegsseite_Memos.Size = new System.Drawing.Size(1034, 40);
            this.pnlEinstiegsseite_Memos.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.lblEinstiegsseite_ActiveMemos, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnEinstiegsseite_OpenMemos, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.pictureBox1, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(1032, 38);
            this.tableLayoutPanel2.TabIndex = 4;
            // 
            // lblEinstiegsseite_ActiveMemos
            // 
            this.lblEinstiegsseite_ActiveMemos.AutoSize = true;
            this.lblEinstiegsseite_ActiveMemos.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEinstiegsseite_ActiveMemos.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(93)))), ((int)(((byte)(138)))));
            this.lblEinstiegsseite_ActiveMemos.Location = new System.Drawing.Point(41, 13);
            this.lblEinstiegsseite_ActiveMemos.Margin = new System.Windows.Forms.Padding(3, 13, 3, 0);
            this.lblEinstiegsseite_ActiveMemos.Name = "lblEinstiegsseite_ActiveMemos";
            this.lblEinstiegsseite_ActiveMemos.Size = new System.Drawing.Size(160, 13);
            this.lblEinstiegsseite_ActiveMemos.TabIndex = 1;
            this.lblEinstiegsseite_ActiveMemos.Text = "{0} active memos available";
            // 
            // btnEinstiegsseite_OpenMemos
            // 
            this.btnEinstiegsseite_OpenMemos.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnEinstiegsseite_OpenMemos.AutoSize = true;
            this.btnEinstiegsseite_OpenMemos.BackColor = System.Drawing.Color.Transparent;
            this.btnEinstiegsseite_OpenMemos.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnEinstiegsseite_OpenMemos.Location = new System.Drawing.Point(207, 8);
            this.btnEinstiegsseite_OpenMemos.Name = "btnEinstiegsseite_OpenMemos";
            this.btnEinstiegsseite_OpenMemos.Size = new System.Drawing.Size(80, 23);
            this.btnEinstiegsseite_OpenMemos.TabIndex = 0;
            this.btnEinstiegsseite_OpenMemos.Text = "Open Memos";
            this.btnEinstiegsseite_OpenMemos.UseVisualStyleBackColor = false;
            this.btnEinstiegsseite_OpenMemos.Click += new System.EventHandler(this.button1_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 31);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // EntrancePageWithMemoNotification
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "EntrancePageWithMemoNotification";
            this.Size = new System.Drawing.Size(1040, 582);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.pnlEinstiegsseite_Memos.ClientArea.ResumeLayout(false);
            this.pnlEinstiegsseite_Memos.ClientArea.PerformLayout();
            this.pnlEinstiegsseite_Memos.ResumeLayout(false);
            this.pnlEinstiegsseite_Memos.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

		private EntrancePage entrancePage1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private Infragistics.Win.Misc.UltraPanel pnlEinstiegsseite_Memos;
		private System.Windows.Forms.Button btnEinstiegsseite_OpenMemos;
		private System.Windows.Forms.Label lblEinstiegsseite_ActiveMemos;
		private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    }
}
