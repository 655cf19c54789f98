namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
	partial class AZPage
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

		#region Komponenten-Designer generierter Code

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AZPage));
            this.monthCalendar = new System.Windows.Forms.MonthCalendar();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.SplitLeft = new System.Windows.Forms.SplitContainer();
            this.grdAZKontrolleDatum = new Ecert.Onsite.UI.Controls.ECFlexGrid();
            this.panel2 = new System.Windows.Forms.Panel();
            this.grpAZKontrolle_General = new System.Windows.Forms.GroupBox();
            this.lblAZKontrolle_PersonMAValue = new System.Windows.Forms.Label();
            this.lblAZKontrolle_AuftragNrValue = new System.Windows.Forms.Label();
            this.lblAZKontrolle_PersonMA = new System.Windows.Forms.Label();
            this.lblAZKontrolle_AuftragNr = new System.Windows.Forms.Label();
            this.tooAZKontrolleDatum = new System.Windows.Forms.ToolStrip();
            this.tbbAZKontrolleDatum_New = new System.Windows.Forms.ToolStripButton();
            this.tbbAZKontrolleDatum_Reset = new System.Windows.Forms.ToolStripButton();
            this.tbbAZKontrolleDatum_Delete = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtAZKontrolle_SpesenGesamt = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblAZKontrolle_SpesenGesamt = new System.Windows.Forms.Label();
            this.pnlAZKontrolle_SpesenTag = new System.Windows.Forms.Panel();
            this.txtAZKontrolleDatum_SpesenTag = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblAZKontrolle_SpesenTag = new System.Windows.Forms.Label();
            this.pnlAZKontrolle_ZeitGesamt = new System.Windows.Forms.Panel();
            this.txtAZKontrolle_ZeitGesamt = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblAZKontrolle_ZeitGesamt = new System.Windows.Forms.Label();
            this.pnlAZKontrolle_ZeitTag = new System.Windows.Forms.Panel();
            this.txtAZKontrolleDatum_ZeitTag = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblAZKontrolle_ZeitTag = new System.Windows.Forms.Label();
            this.tabAZKontrolle_TabControlMain = new System.Windows.Forms.TabControl();
            this.tabAZKontrolle_AZ = new System.Windows.Forms.TabPage();
            this.grdAZKontrolleAZ = new Ecert.Onsite.UI.Controls.ECFlexGrid();
            this.tooAZKontrolleAZ = new System.Windows.Forms.ToolStrip();
            this.tbbAZKontrolleAZ_New = new System.Windows.Forms.ToolStripButton();
            this.tbbAZKontrolleAZ_Reset = new System.Windows.Forms.ToolStripButton();
            this.tbbAZKontrolleAZ_Delete = new System.Windows.Forms.ToolStripButton();
            this.tabAZKontrolle_Spesen = new System.Windows.Forms.TabPage();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SplitLeft)).BeginInit();
            this.SplitLeft.Panel1.SuspendLayout();
            this.SplitLeft.Panel2.SuspendLayout();
            this.SplitLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdAZKontrolleDatum)).BeginInit();
            this.panel2.SuspendLayout();
            this.grpAZKontrolle_General.SuspendLayout();
            this.tooAZKontrolleDatum.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlAZKontrolle_SpesenTag.SuspendLayout();
            this.pnlAZKontrolle_ZeitGesamt.SuspendLayout();
            this.pnlAZKontrolle_ZeitTag.SuspendLayout();
            this.tabAZKontrolle_TabControlMain.SuspendLayout();
            this.tabAZKontrolle_AZ.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdAZKontrolleAZ)).BeginInit();
            this.tooAZKontrolleAZ.SuspendLayout();
            this.SuspendLayout();
            // 
            // monthCalendar
            // 
            this.monthCalendar.Location = new System.Drawing.Point(11, 103);
            this.monthCalendar.Name = "monthCalendar";
            this.monthCalendar.TabIndex = 33;
            this.monthCalendar.Visible = false;
            this.monthCalendar.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.monthCalendar_DateSelected);
            this.monthCalendar.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.monthCalendar_KeyPress);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.SplitLeft);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tabAZKontrolle_TabControlMain);
            this.splitContainer1.Size = new System.Drawing.Size(1031, 849);
            this.splitContainer1.SplitterDistance = 343;
            this.splitContainer1.TabIndex = 35;
            // 
            // SplitLeft
            // 
            this.SplitLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitLeft.Location = new System.Drawing.Point(0, 0);
            this.SplitLeft.Name = "SplitLeft";
            this.SplitLeft.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // SplitLeft.Panel1
            // 
            this.SplitLeft.Panel1.Controls.Add(this.monthCalendar);
            this.SplitLeft.Panel1.Controls.Add(this.grdAZKontrolleDatum);
            this.SplitLeft.Panel1.Controls.Add(this.tooAZKontrolleDatum);
            this.SplitLeft.Panel1.Controls.Add(this.panel2);
            // 
            // SplitLeft.Panel2
            // 
            this.SplitLeft.Panel2.Controls.Add(this.panel1);
            this.SplitLeft.Panel2.Controls.Add(this.pnlAZKontrolle_SpesenTag);
            this.SplitLeft.Panel2.Controls.Add(this.pnlAZKontrolle_ZeitGesamt);
            this.SplitLeft.Panel2.Controls.Add(this.pnlAZKontrolle_ZeitTag);
            this.SplitLeft.Size = new System.Drawing.Size(343, 849);
            this.SplitLeft.SplitterDistance = 717;
            this.SplitLeft.TabIndex = 36;
            // 
            // grdAZKontrolleDatum
            // 
            this.grdAZKontrolleDatum.AllowFiltering = true;
            this.grdAZKontrolleDatum.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.grdAZKontrolleDatum.ColumnInfo = "10,1,0,0,0,95,Columns:";
            this.grdAZKontrolleDatum.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdAZKontrolleDatum.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdAZKontrolleDatum.ExtendLastCol = true;
            this.grdAZKontrolleDatum.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.grdAZKontrolleDatum.Location = new System.Drawing.Point(0, 102);
            this.grdAZKontrolleDatum.Name = "grdAZKontrolleDatum";
            this.grdAZKontrolleDatum.Rows.DefaultSize = 19;
            this.grdAZKontrolleDatum.ShowSortPosition = C1.Win.C1FlexGrid.ShowSortPositionEnum.Both;
            this.grdAZKontrolleDatum.Size = new System.Drawing.Size(343, 615);
            this.grdAZKontrolleDatum.TabIndex = 34;
            this.grdAZKontrolleDatum.AfterRowColChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.grdAZKontrolleDatum_AfterRowColChange);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.grpAZKontrolle_General);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(343, 77);
            this.panel2.TabIndex = 37;
            // 
            // grpAZKontrolle_General
            // 
            this.grpAZKontrolle_General.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.grpAZKontrolle_General.Controls.Add(this.lblAZKontrolle_PersonMAValue);
            this.grpAZKontrolle_General.Controls.Add(this.lblAZKontrolle_AuftragNrValue);
            this.grpAZKontrolle_General.Controls.Add(this.lblAZKontrolle_PersonMA);
            this.grpAZKontrolle_General.Controls.Add(this.lblAZKontrolle_AuftragNr);
            this.grpAZKontrolle_General.Location = new System.Drawing.Point(1, 0);
            this.grpAZKontrolle_General.Margin = new System.Windows.Forms.Padding(13, 13, 13, 13);
            this.grpAZKontrolle_General.Name = "grpAZKontrolle_General";
            this.grpAZKontrolle_General.Padding = new System.Windows.Forms.Padding(8, 8, 8, 8);
            this.grpAZKontrolle_General.Size = new System.Drawing.Size(340, 69);
            this.grpAZKontrolle_General.TabIndex = 36;
            this.grpAZKontrolle_General.TabStop = false;
            this.grpAZKontrolle_General.Text = "General";
            // 
            // lblAZKontrolle_PersonMAValue
            // 
            this.lblAZKontrolle_PersonMAValue.AutoSize = true;
            this.lblAZKontrolle_PersonMAValue.Location = new System.Drawing.Point(128, 44);
            this.lblAZKontrolle_PersonMAValue.Name = "lblAZKontrolle_PersonMAValue";
            this.lblAZKontrolle_PersonMAValue.Size = new System.Drawing.Size(64, 13);
            this.lblAZKontrolle_PersonMAValue.TabIndex = 3;
            this.lblAZKontrolle_PersonMAValue.Text = "<employee>";
            // 
            // lblAZKontrolle_AuftragNrValue
            // 
            this.lblAZKontrolle_AuftragNrValue.AutoSize = true;
            this.lblAZKontrolle_AuftragNrValue.Location = new System.Drawing.Point(128, 21);
            this.lblAZKontrolle_AuftragNrValue.Name = "lblAZKontrolle_AuftragNrValue";
            this.lblAZKontrolle_AuftragNrValue.Size = new System.Drawing.Size(91, 13);
            this.lblAZKontrolle_AuftragNrValue.TabIndex = 2;
            this.lblAZKontrolle_AuftragNrValue.Text = "<work time order>";
            // 
            // lblAZKontrolle_PersonMA
            // 
            this.lblAZKontrolle_PersonMA.AutoSize = true;
            this.lblAZKontrolle_PersonMA.Location = new System.Drawing.Point(5, 44);
            this.lblAZKontrolle_PersonMA.Name = "lblAZKontrolle_PersonMA";
            this.lblAZKontrolle_PersonMA.Size = new System.Drawing.Size(56, 13);
            this.lblAZKontrolle_PersonMA.TabIndex = 1;
            this.lblAZKontrolle_PersonMA.Text = "Employee:";
            // 
            // lblAZKontrolle_AuftragNr
            // 
            this.lblAZKontrolle_AuftragNr.AutoSize = true;
            this.lblAZKontrolle_AuftragNr.Location = new System.Drawing.Point(5, 21);
            this.lblAZKontrolle_AuftragNr.Name = "lblAZKontrolle_AuftragNr";
            this.lblAZKontrolle_AuftragNr.Size = new System.Drawing.Size(85, 13);
            this.lblAZKontrolle_AuftragNr.TabIndex = 0;
            this.lblAZKontrolle_AuftragNr.Text = "Work time order:";
            // 
            // tooAZKontrolleDatum
            // 
            this.tooAZKontrolleDatum.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbbAZKontrolleDatum_New,
            this.tbbAZKontrolleDatum_Reset,
            this.tbbAZKontrolleDatum_Delete});
            this.tooAZKontrolleDatum.Location = new System.Drawing.Point(0, 77);
            this.tooAZKontrolleDatum.Name = "tooAZKontrolleDatum";
            this.tooAZKontrolleDatum.Size = new System.Drawing.Size(343, 25);
            this.tooAZKontrolleDatum.TabIndex = 35;
            this.tooAZKontrolleDatum.Text = "toolStrip1";
            this.tooAZKontrolleDatum.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tooAZKontrolleDatum_ItemClicked);
            // 
            // tbbAZKontrolleDatum_New
            // 
            this.tbbAZKontrolleDatum_New.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbAZKontrolleDatum_New.Image = ((System.Drawing.Image)(resources.GetObject("tbbAZKontrolleDatum_New.Image")));
            this.tbbAZKontrolleDatum_New.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAZKontrolleDatum_New.Name = "tbbAZKontrolleDatum_New";
            this.tbbAZKontrolleDatum_New.Size = new System.Drawing.Size(23, 22);
            this.tbbAZKontrolleDatum_New.Text = "toolStripButton1";
            // 
            // tbbAZKontrolleDatum_Reset
            // 
            this.tbbAZKontrolleDatum_Reset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbAZKontrolleDatum_Reset.Image = ((System.Drawing.Image)(resources.GetObject("tbbAZKontrolleDatum_Reset.Image")));
            this.tbbAZKontrolleDatum_Reset.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAZKontrolleDatum_Reset.Name = "tbbAZKontrolleDatum_Reset";
            this.tbbAZKontrolleDatum_Reset.Size = new System.Drawing.Size(23, 22);
            this.tbbAZKontrolleDatum_Reset.Text = "toolStripButton2";
            // 
            // tbbAZKontrolleDatum_Delete
            // 
            this.tbbAZKontrolleDatum_Delete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbAZKontrolleDatum_Delete.Image = ((System.Drawing.Image)(resources.GetObject("tbbAZKontrolleDatum_Delete.Image")));
            this.tbbAZKontrolleDatum_Delete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAZKontrolleDatum_Delete.Name = "tbbAZKontrolleDatum_Delete";
            this.tbbAZKontrolleDatum_Delete.Size = new System.Drawing.Size(23, 22);
            this.tbbAZKontrolleDatum_Delete.Text = "toolStripButton3";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.txtAZKontrolle_SpesenGesamt);
            this.panel1.Controls.Add(this.lblAZKontrolle_SpesenGesamt);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 90);
            this.panel1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(343, 30);
            this.panel1.TabIndex = 38;
            // 
            // txtAZKontrolle_SpesenGesamt
            // 
            this.txtAZKontrolle_SpesenGesamt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAZKontrolle_SpesenGesamt.Location = new System.Drawing.Point(240, 1);
            this.txtAZKontrolle_SpesenGesamt.Name = "txtAZKontrolle_SpesenGesamt";
            this.txtAZKontrolle_SpesenGesamt.ReadOnly = true;
            this.txtAZKontrolle_SpesenGesamt.Size = new System.Drawing.Size(97, 20);
            this.txtAZKontrolle_SpesenGesamt.TabIndex = 26;
            // 
            // lblAZKontrolle_SpesenGesamt
            // 
            this.lblAZKontrolle_SpesenGesamt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.lblAZKontrolle_SpesenGesamt.Location = new System.Drawing.Point(5, -7);
            this.lblAZKontrolle_SpesenGesamt.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.lblAZKontrolle_SpesenGesamt.Name = "lblAZKontrolle_SpesenGesamt";
            this.lblAZKontrolle_SpesenGesamt.Size = new System.Drawing.Size(230, 30);
            this.lblAZKontrolle_SpesenGesamt.TabIndex = 25;
            this.lblAZKontrolle_SpesenGesamt.Text = "SpesenGesamt(current employees)";
            this.lblAZKontrolle_SpesenGesamt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlAZKontrolle_SpesenTag
            // 
            this.pnlAZKontrolle_SpesenTag.Controls.Add(this.txtAZKontrolleDatum_SpesenTag);
            this.pnlAZKontrolle_SpesenTag.Controls.Add(this.lblAZKontrolle_SpesenTag);
            this.pnlAZKontrolle_SpesenTag.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAZKontrolle_SpesenTag.Location = new System.Drawing.Point(0, 60);
            this.pnlAZKontrolle_SpesenTag.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.pnlAZKontrolle_SpesenTag.Name = "pnlAZKontrolle_SpesenTag";
            this.pnlAZKontrolle_SpesenTag.Size = new System.Drawing.Size(343, 30);
            this.pnlAZKontrolle_SpesenTag.TabIndex = 35;
            // 
            // txtAZKontrolleDatum_SpesenTag
            // 
            this.txtAZKontrolleDatum_SpesenTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAZKontrolleDatum_SpesenTag.Location = new System.Drawing.Point(240, 1);
            this.txtAZKontrolleDatum_SpesenTag.Name = "txtAZKontrolleDatum_SpesenTag";
            this.txtAZKontrolleDatum_SpesenTag.ReadOnly = true;
            this.txtAZKontrolleDatum_SpesenTag.Size = new System.Drawing.Size(97, 20);
            this.txtAZKontrolleDatum_SpesenTag.TabIndex = 26;
            // 
            // lblAZKontrolle_SpesenTag
            // 
            this.lblAZKontrolle_SpesenTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.lblAZKontrolle_SpesenTag.Location = new System.Drawing.Point(5, -7);
            this.lblAZKontrolle_SpesenTag.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.lblAZKontrolle_SpesenTag.Name = "lblAZKontrolle_SpesenTag";
            this.lblAZKontrolle_SpesenTag.Size = new System.Drawing.Size(230, 30);
            this.lblAZKontrolle_SpesenTag.TabIndex = 25;
            this.lblAZKontrolle_SpesenTag.Text = "SpesenTag(current employees)";
            this.lblAZKontrolle_SpesenTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlAZKontrolle_ZeitGesamt
            // 
            this.pnlAZKontrolle_ZeitGesamt.Controls.Add(this.txtAZKontrolle_ZeitGesamt);
            this.pnlAZKontrolle_ZeitGesamt.Controls.Add(this.lblAZKontrolle_ZeitGesamt);
            this.pnlAZKontrolle_ZeitGesamt.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAZKontrolle_ZeitGesamt.Location = new System.Drawing.Point(0, 30);
            this.pnlAZKontrolle_ZeitGesamt.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.pnlAZKontrolle_ZeitGesamt.Name = "pnlAZKontrolle_ZeitGesamt";
            this.pnlAZKontrolle_ZeitGesamt.Size = new System.Drawing.Size(343, 30);
            this.pnlAZKontrolle_ZeitGesamt.TabIndex = 37;
            // 
            // txtAZKontrolle_ZeitGesamt
            // 
            this.txtAZKontrolle_ZeitGesamt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAZKontrolle_ZeitGesamt.Location = new System.Drawing.Point(240, 1);
            this.txtAZKontrolle_ZeitGesamt.Name = "txtAZKontrolle_ZeitGesamt";
            this.txtAZKontrolle_ZeitGesamt.ReadOnly = true;
            this.txtAZKontrolle_ZeitGesamt.Size = new System.Drawing.Size(97, 20);
            this.txtAZKontrolle_ZeitGesamt.TabIndex = 25;
            // 
            // lblAZKontrolle_ZeitGesamt
            // 
            this.lblAZKontrolle_ZeitGesamt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.lblAZKontrolle_ZeitGesamt.Location = new System.Drawing.Point(5, -7);
            this.lblAZKontrolle_ZeitGesamt.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.lblAZKontrolle_ZeitGesamt.Name = "lblAZKontrolle_ZeitGesamt";
            this.lblAZKontrolle_ZeitGesamt.Size = new System.Drawing.Size(230, 30);
            this.lblAZKontrolle_ZeitGesamt.TabIndex = 24;
            this.lblAZKontrolle_ZeitGesamt.Text = "ZeitGesamt(current employees)";
            this.lblAZKontrolle_ZeitGesamt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlAZKontrolle_ZeitTag
            // 
            this.pnlAZKontrolle_ZeitTag.Controls.Add(this.txtAZKontrolleDatum_ZeitTag);
            this.pnlAZKontrolle_ZeitTag.Controls.Add(this.lblAZKontrolle_ZeitTag);
            this.pnlAZKontrolle_ZeitTag.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAZKontrolle_ZeitTag.Location = new System.Drawing.Point(0, 0);
            this.pnlAZKontrolle_ZeitTag.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.pnlAZKontrolle_ZeitTag.Name = "pnlAZKontrolle_ZeitTag";
            this.pnlAZKontrolle_ZeitTag.Size = new System.Drawing.Size(343, 30);
            this.pnlAZKontrolle_ZeitTag.TabIndex = 36;
            // 
            // txtAZKontrolleDatum_ZeitTag
            // 
            this.txtAZKontrolleDatum_ZeitTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAZKontrolleDatum_ZeitTag.Location = new System.Drawing.Point(240, 1);
            this.txtAZKontrolleDatum_ZeitTag.Name = "txtAZKontrolleDatum_ZeitTag";
            this.txtAZKontrolleDatum_ZeitTag.ReadOnly = true;
            this.txtAZKontrolleDatum_ZeitTag.Size = new System.Drawing.Size(97, 20);
            this.txtAZKontrolleDatum_ZeitTag.TabIndex = 26;
            // 
            // lblAZKontrolle_ZeitTag
            // 
            this.lblAZKontrolle_ZeitTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.lblAZKontrolle_ZeitTag.Location = new System.Drawing.Point(5, -7);
            this.lblAZKontrolle_ZeitTag.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.lblAZKontrolle_ZeitTag.Name = "lblAZKontrolle_ZeitTag";
            this.lblAZKontrolle_ZeitTag.Size = new System.Drawing.Size(230, 30);
            this.lblAZKontrolle_ZeitTag.TabIndex = 22;
            this.lblAZKontrolle_ZeitTag.Text = "ZeitTag(current employees)";
            this.lblAZKontrolle_ZeitTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabAZKontrolle_TabControlMain
            // 
            this.tabAZKontrolle_TabControlMain.Controls.Add(this.tabAZKontrolle_AZ);
            this.tabAZKontrolle_TabControlMain.Controls.Add(this.tabAZKontrolle_Spesen);
            this.tabAZKontrolle_TabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabAZKontrolle_TabControlMain.Location = new System.Drawing.Point(0, 0);
            this.tabAZKontrolle_TabControlMain.Name = "tabAZKontrolle_TabControlMain";
            this.tabAZKontrolle_TabControlMain.SelectedIndex = 0;
            this.tabAZKontrolle_TabControlMain.Size = new System.Drawing.Size(684, 849);
            this.tabAZKontrolle_TabControlMain.TabIndex = 0;
            // 
            // tabAZKontrolle_AZ
            // 
            this.tabAZKontrolle_AZ.Controls.Add(this.grdAZKontrolleAZ);
            this.tabAZKontrolle_AZ.Controls.Add(this.tooAZKontrolleAZ);
            this.tabAZKontrolle_AZ.Location = new System.Drawing.Point(4, 22);
            this.tabAZKontrolle_AZ.Name = "tabAZKontrolle_AZ";
            this.tabAZKontrolle_AZ.Padding = new System.Windows.Forms.Padding(3);
            this.tabAZKontrolle_AZ.Size = new System.Drawing.Size(676, 823);
            this.tabAZKontrolle_AZ.TabIndex = 0;
            this.tabAZKontrolle_AZ.Text = "AZ";
            this.tabAZKontrolle_AZ.UseVisualStyleBackColor = true;
            // 
            // grdAZKontrolleAZ
            // 
            this.grdAZKontrolleAZ.AllowFiltering = true;
            this.grdAZKontrolleAZ.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.grdAZKontrolleAZ.ColumnInfo = "10,1,0,0,0,95,Columns:";
            this.grdAZKontrolleAZ.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdAZKontrolleAZ.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdAZKontrolleAZ.ExtendLastCol = true;
            this.grdAZKontrolleAZ.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.grdAZKontrolleAZ.Location = new System.Drawing.Point(3, 28);
            this.grdAZKontrolleAZ.Name = "grdAZKontrolleAZ";
            this.grdAZKontrolleAZ.Rows.DefaultSize = 19;
            this.grdAZKontrolleAZ.ShowSortPosition = C1.Win.C1FlexGrid.ShowSortPositionEnum.Both;
            this.grdAZKontrolleAZ.Size = new System.Drawing.Size(670, 792);
            this.grdAZKontrolleAZ.TabIndex = 37;
            // 
            // tooAZKontrolleAZ
            // 
            this.tooAZKontrolleAZ.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbbAZKontrolleAZ_New,
            this.tbbAZKontrolleAZ_Reset,
            this.tbbAZKontrolleAZ_Delete});
            this.tooAZKontrolleAZ.Location = new System.Drawing.Point(3, 3);
            this.tooAZKontrolleAZ.Name = "tooAZKontrolleAZ";
            this.tooAZKontrolleAZ.Size = new System.Drawing.Size(670, 25);
            this.tooAZKontrolleAZ.TabIndex = 36;
            this.tooAZKontrolleAZ.Text = "toolStrip2";
            this.tooAZKontrolleAZ.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tooAZKontrolleAZ_ItemClicked);
            // 
            // tbbAZKontrolleAZ_New
            // 
            this.tbbAZKontrolleAZ_New.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbAZKontrolleAZ_New.Image = ((System.Drawing.Image)(resources.GetObject("tbbAZKontrolleAZ_New.Image")));
            this.tbbAZKontrolleAZ_New.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAZKontrolleAZ_New.Name = "tbbAZKontrolleAZ_New";
            this.tbbAZKontrolleAZ_New.Size = new System.Drawing.Size(23, 22);
            this.tbbAZKontrolleAZ_New.Text = "toolStripButton1";
            // 
            // tbbAZKontrolleAZ_Reset
            // 
            this.tbbAZKontrolleAZ_Reset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbAZKontrolleAZ_Reset.Image = ((System.Drawing.Image)(resources.GetObject("tbbAZKontrolleAZ_Reset.Image")));
            this.tbbAZKontrolleAZ_Reset.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAZKontrolleAZ_Reset.Name = "tbbAZKontrolleAZ_Reset";
            this.tbbAZKontrolleAZ_Reset.Size = new System.Drawing.Size(23, 22);
            this.tbbAZKontrolleAZ_Reset.Text = "toolStripButton2";
            // 
            // tbbAZKontrolleAZ_Delete
            // 
            this.tbbAZKontrolleAZ_Delete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbAZKontrolleAZ_Delete.Image = ((System.Drawing.Image)(resources.GetObject("tbbAZKontrolleAZ_Delete.Image")));
            this.tbbAZKontrolleAZ_Delete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAZKontrolleAZ_Delete.Name = "tbbAZKontrolleAZ_Delete";
            this.tbbAZKontrolleAZ_Delete.Size = new System.Drawing.Size(23, 22);
            this.tbbAZKontrolleAZ_Delete.Text = "toolStripButton3";
            // 
            // tabAZKontrolle_Spesen
            // 
            this.tabAZKontrolle_Spesen.Location = new System.Drawing.Point(4, 22);
            this.tabAZKontrolle_Spesen.Name = "tabAZKontrolle_Spesen";
            this.tabAZKontrolle_Spesen.Padding = new System.Windows.Forms.Padding(3);
            this.tabAZKontrolle_Spesen.Size = new System.Drawing.Size(676, 823);
            this.tabAZKontrolle_Spesen.TabIndex = 1;
            this.tabAZKontrolle_Spesen.Text = "Spesen";
            this.tabAZKontrolle_Spesen.UseVisualStyleBackColor = true;
            // 
            // AZPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "AZPage";
            this.Size = new System.Drawing.Size(1031, 849);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.SplitLeft.Panel1.ResumeLayout(false);
            this.SplitLeft.Panel1.PerformLayout();
            this.SplitLeft.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitLeft)).EndInit();
            this.SplitLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdAZKontrolleDatum)).EndInit();
            this.panel2.ResumeLayout(false);
            this.grpAZKontrolle_General.ResumeLayout(false);
            this.grpAZKontrolle_General.PerformLayout();
            this.tooAZKontrolleDatum.ResumeLayout(false);
            this.tooAZKontrolleDatum.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlAZKontrolle_SpesenTag.ResumeLayout(false);
            this.pnlAZKontrolle_SpesenTag.PerformLayout();
            this.pnlAZKontrolle_ZeitGesamt.ResumeLayout(false);
            this.pnlAZKontrolle_ZeitGesamt.PerformLayout();
            this.pnlAZKontrolle_ZeitTag.ResumeLayout(false);
            this.pnlAZKontrolle_ZeitTag.PerformLayout();
            this.tabAZKontrolle_TabControlMain.ResumeLayout(false);
            this.tabAZKontrolle_AZ.ResumeLayout(false);
            this.tabAZKontrolle_AZ.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdAZKontrolleAZ)).EndInit();
            this.tooAZKontrolleAZ.ResumeLayout(false);
            this.tooAZKontrolleAZ.PerformLayout();
            this.ResumeLayout(false);
		}

		#endregion

        private System.Windows.Forms.MonthCalendar monthCalendar;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer SplitLeft;
        private Ecert.Onsite.UI.Controls.ECFlexGrid grdAZKontrolleDatum;
        private System.Windows.Forms.TabControl tabAZKontrolle_TabControlMain;
        private System.Windows.Forms.TabPage tabAZKontrolle_AZ;
        private System.Windows.Forms.TabPage tabAZKontrolle_Spesen;
        private Ecert.Onsite.UI.Controls.ECFlexGrid grdAZKontrolleAZ;
        private System.Windows.Forms.ToolStrip tooAZKontrolleDatum;
        private System.Windows.Forms.ToolStripButton tbbAZKontrolleDatum_New;
        private System.Windows.Forms.ToolStripButton tbbAZKontrolleDatum_Reset;
        private System.Windows.Forms.ToolStripButton tbbAZKontrolleDatum_Delete;
        private System.Windows.Forms.ToolStrip tooAZKontrolleAZ;
        private System.Windows.Forms.ToolStripButton tbbAZKontrolleAZ_New;
        private System.Windows.Forms.ToolStripButton tbbAZKontrolleAZ_Reset;
        private System.Windows.Forms.ToolStripButton tbbAZKontrolleAZ_Delete;
        private System.Windows.Forms.Panel pnlAZKontrolle_ZeitTag;
        private UI.Controls.MidetecTextBox txtAZKontrolleDatum_ZeitTag;
        private System.Windows.Forms.Label lblAZKontrolle_ZeitTag;
        private System.Windows.Forms.Panel pnlAZKontrolle_ZeitGesamt;
        private UI.Controls.MidetecTextBox txtAZKontrolle_ZeitGesamt;
        private System.Windows.Forms.Label lblAZKontrolle_ZeitGesamt;
        private System.Windows.Forms.GroupBox grpAZKontrolle_General;
        private System.Windows.Forms.Label lblAZKontrolle_PersonMAValue;
        private System.Windows.Forms.Label lblAZKontrolle_AuftragNrValue;
        private System.Windows.Forms.Label lblAZKontrolle_PersonMA;
        private System.Windows.Forms.Label lblAZKontrolle_AuftragNr;
        private System.Windows.Forms.Panel pnlAZKontrolle_SpesenTag;
        private UI.Controls.MidetecTextBox txtAZKontrolleDatum_SpesenTag;
        private System.Windows.Forms.Label lblAZKontrolle_SpesenTag;
        private System.Windows.Forms.Panel panel1;
        private UI.Controls.MidetecTextBox txtAZKontrolle_SpesenGesamt;
        private System.Windows.Forms.Label lblAZKontrolle_SpesenGesamt;
        private System.Windows.Forms.Panel panel2;
	}
}
