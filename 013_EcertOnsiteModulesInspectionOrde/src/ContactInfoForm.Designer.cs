namespace Ecert.Onsite.Modules.InspectionOrder
{
  using Ecert.Onsite.UI.Controls;

  public partial class ContactInfoForm
  {
    #region Designer generated code

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.FlowLayoutPanel pnlButtons;
    private System.Windows.Forms.Button btnKontaktInfo_Cancel;
    private System.Windows.Forms.Button btnKontaktInfo_OK;
    private System.Windows.Forms.SplitContainer spcMain;
    private System.Windows.Forms.GroupBox grpKontaktInfo_Person;
    private System.Windows.Forms.GroupBox grpKontaktPersonInfo_Person;
    private MidetecTextBox txtKontaktInfo_Gemeinde;
    private System.Windows.Forms.Label lblKontaktInfo_Gemeinde;
    private MidetecTextBox txtKontaktInfo_Ort;
    private System.Windows.Forms.Label lblKontaktInfo_Ort;
    private MidetecTextBox txtKontaktInfo_PLZ;
    private System.Windows.Forms.Label lblKontaktInfo_PLZ;
    private MidetecTextBox txtKontaktInfo_Strasse;
    private System.Windows.Forms.Label lblKontaktInfo_Strasse;
    private MidetecTextBox txtKontaktInfo_Nr2;
    private System.Windows.Forms.Label lblKontaktInfo_Nr2;
    private MidetecTextBox txtKontaktInfo_Nr1;
    private System.Windows.Forms.Label lblKontaktInfo_Nr1;
    private System.Windows.Forms.Panel panel1;
    private ECFlexGrid grdKontaktDaten;
    private ECFlexGrid grdKontaktPersonDaten;
    private System.Windows.Forms.Panel panel2;
    private MidetecTextBox txtKontaktInfo_Bundesland;
    private System.Windows.Forms.Label lblKontaktInfo_Bundesland;
    private MidetecTextBox txtKontaktInfo_Bezirk;
    private System.Windows.Forms.Label lblKontaktInfo_Bezirk;
    private System.Windows.Forms.Label lblKontaktInfo_Land;
    private MidetecTextBox txtKontaktInfo_Land;
    private MidetecTextBox txtKontaktPersonInfo_Bundesland;
    private MidetecTextBox txtKontaktPersonInfo_Nr1;
    private MidetecTextBox txtKontaktPersonInfo_Gemeinde;
    private System.Windows.Forms.Label lblKontaktPersonInfo_Nr1;
    private System.Windows.Forms.Label lblKontaktPersonInfo_Bundesland;
    private System.Windows.Forms.Label lblKontaktPersonInfo_Nr2;
    private System.Windows.Forms.Label lblKontaktPersonInfo_Gemeinde;
    private MidetecTextBox txtKontaktPersonInfo_Ort;
    private MidetecTextBox txtKontaktPersonInfo_Bezirk;
    private MidetecTextBox txtKontaktPersonInfo_Nr2;
    private MidetecTextBox txtKontaktPersonInfo_PLZ;
    private MidetecTextBox txtKontaktPersonInfo_Land;
    private System.Windows.Forms.Label lblKontaktPersonInfo_Bezirk;
    private System.Windows.Forms.Label lblKontaktPersonInfo_Strasse;
    private System.Windows.Forms.Label lblKontaktPersonInfo_PLZ;
    private System.Windows.Forms.Label lblKontaktPersonInfo_Ort;
    private System.Windows.Forms.Label lblKontaktPersonInfo_Land;
    private MidetecTextBox txtKontaktPersonInfo_Strasse;
    private MidetecTextBox txtKontaktInfo_Name;
    private System.Windows.Forms.Label lblKontaktInfo_Name;
    private MidetecTextBox txtKontaktPersonInfo_Name;
    private System.Windows.Forms.Label lblKontaktPersonInfo_Name;
    private MidetecTextBox txtKontaktInfo_Strasse2;
    private System.Windows.Forms.Label lblKontaktInfo_Strasse2;
    private System.Windows.Forms.Label lblKontaktPersonInfo_Strasse2;
    private MidetecTextBox txtKontaktPersonInfo_Strasse2;

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContactInfoForm));
      this.pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
      this.btnKontaktInfo_Cancel = new System.Windows.Forms.Button();
      this.btnKontaktInfo_OK = new System.Windows.Forms.Button();
      this.spcMain = new System.Windows.Forms.SplitContainer();
      this.grpKontaktInfo_Person = new System.Windows.Forms.GroupBox();
      this.grdKontaktDaten = new Ecert.Onsite.UI.Controls.ECFlexGrid();
      this.panel1 = new System.Windows.Forms.Panel();
      this.txtKontaktInfo_Bundesland = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.txtKontaktInfo_Gemeinde = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.lblKontaktInfo_Bundesland = new System.Windows.Forms.Label();
      this.lblKontaktInfo_Gemeinde = new System.Windows.Forms.Label();
      this.txtKontaktInfo_Bezirk = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.txtKontaktInfo_PLZ = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.lblKontaktInfo_Bezirk = new System.Windows.Forms.Label();
      this.lblKontaktInfo_PLZ = new System.Windows.Forms.Label();
      this.lblKontaktInfo_Land = new System.Windows.Forms.Label();
      this.txtKontaktInfo_Strasse2 = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.txtKontaktInfo_Strasse = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.lblKontaktInfo_Strasse2 = new System.Windows.Forms.Label();
      this.lblKontaktInfo_Ort = new System.Windows.Forms.Label();
      this.lblKontaktInfo_Strasse = new System.Windows.Forms.Label();
      this.txtKontaktInfo_Land = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.txtKontaktInfo_Nr2 = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.txtKontaktInfo_Ort = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.lblKontaktInfo_Nr2 = new System.Windows.Forms.Label();
      this.txtKontaktInfo_Name = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.txtKontaktInfo_Nr1 = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.lblKontaktInfo_Name = new System.Windows.Forms.Label();
      this.lblKontaktInfo_Nr1 = new System.Windows.Forms.Label();
      this.grpKontaktPersonInfo_Person = new System.Windows.Forms.GroupBox();
      this.grdKontaktPersonDaten = new Ecert.Onsite.UI.Controls.ECFlexGrid();
      this.panel2 = new System.Windows.Forms.Panel();
      this.txtKontaktPersonInfo_Bundesland = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.txtKontaktPersonInfo_Name = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.txtKontaktPersonInfo_Nr1 = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.txtKontaktPersonInfo_Gemeinde = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.lblKontaktPersonInfo_Name = new System.Windows.Forms.Label();
      this.lblKontaktPersonInfo_Nr1 = new System.Windows.Forms.Label();
      this.lblKontaktPersonInfo_Bundesland = new System.Windows.Forms.Label();
      this.lblKontaktPersonInfo_Nr2 = new System.Windows.Forms.Label();
      this.lblKontaktPersonInfo_Gemeinde = new System.Windows.Forms.Label();
      this.txtKontaktPersonInfo_Ort = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.txtKontaktPersonInfo_Bezirk = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.txtKontaktPersonInfo_Nr2 = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.txtKontaktPersonInfo_PLZ = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.txtKontaktPersonInfo_Land = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.lblKontaktPersonInfo_Bezirk = new System.Windows.Forms.Label();
      this.lblKontaktPersonInfo_Strasse2 = new System.Windows.Forms.Label();
      this.lblKontaktPersonInfo_Strasse = new System.Windows.Forms.Label();
      this.lblKontaktPersonInfo_PLZ = new System.Windows.Forms.Label();
      this.lblKontaktPersonInfo_Ort = new System.Windows.Forms.Label();
      this.txtKontaktPersonInfo_Strasse2 = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.lblKontaktPersonInfo_Land = new System.Windows.Forms.Label();
      this.txtKontaktPersonInfo_Strasse = new Ecert.Onsite.UI.Controls.MidetecTextBox();
      this.pnlButtons.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.spcMain)).BeginInit();
      this.spcMain.Panel1.SuspendLayout();
      this.spcMain.Panel2.SuspendLayout();
      this.spcMain.SuspendLayout();
      this.grpKontaktInfo_Person.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.grdKontaktDaten)).BeginInit();
      this.panel1.SuspendLayout();
      this.grpKontaktPersonInfo_Person.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.grdKontaktPersonDaten)).BeginInit();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnlButtons
      // 
      this.pnlButtons.Controls.Add(this.btnKontaktInfo_Cancel);
      this.pnlButtons.Controls.Add(this.btnKontaktInfo_OK);
      this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.pnlButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
      this.pnlButtons.Location = new System.Drawing.Point(0, 470);
      this.pnlButtons.Name = "pnlButtons";
      this.pnlButtons.Size = new System.Drawing.Size(711, 30);
      this.pnlButtons.TabIndex = 9;
      // 
      // btnKontaktInfo_Cancel
      // 
      this.btnKontaktInfo_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnKontaktInfo_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnKontaktInfo_Cancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.btnKontaktInfo_Cancel.Location = new System.Drawing.Point(604, 3);
      this.btnKontaktInfo_Cancel.Name = "btnKontaktInfo_Cancel";
      this.btnKontaktInfo_Cancel.Size = new System.Drawing.Size(104, 23);
      this.btnKontaktInfo_Cancel.TabIndex = 3;
      this.btnKontaktInfo_Cancel.Text = "Cancel";
      this.btnKontaktInfo_Cancel.Click += new System.EventHandler(this.btnKontaktInfo_Cancel_Click);
      // 
      // btnKontaktInfo_OK
      // 
      this.btnKontaktInfo_OK.AllowDrop = true;
      this.btnKontaktInfo_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnKontaktInfo_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnKontaktInfo_OK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.btnKontaktInfo_OK.Location = new System.Drawing.Point(494, 3);
      this.btnKontaktInfo_OK.Name = "btnKontaktInfo_OK";
      this.btnKontaktInfo_OK.Size = new System.Drawing.Size(104, 23);
      this.btnKontaktInfo_OK.TabIndex = 2;
      this.btnKontaktInfo_OK.Text = "OK";
      this.btnKontaktInfo_OK.Visible = false;
      this.btnKontaktInfo_OK.Click += new System.EventHandler(this.btnKontaktInfo_OK_Click);
      // 
      // spcMain
      // 
      this.spcMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.spcMain.Dock = System.Windows.Forms.DockStyle.Fill;
      this.spcMain.Location = new System.Drawing.Point(0, 0);
      this.spcMain.Name = "spcMain";
      // 
      // spcMain.Panel1
      // 
      this.spcMain.Panel1.Controls.Add(this.grpKontaktInfo_Person);
      // 
      // spcMain.Panel2
      // 
      this.spcMain.Panel2.Controls.Add(this.grpKontaktPersonInfo_Person);
      this.spcMain.Size = new System.Drawing.Size(711, 470);
      this.spcMain.SplitterDistance = 339;
      this.spcMain.TabIndex = 10;
      // 
      // grpKontaktInfo_Person
      // 
      this.grpKontaktInfo_Person.Controls.Add(this.grdKontaktDaten);
      this.grpKontaktInfo_Person.Controls.Add(this.panel1);
      this.grpKontaktInfo_Person.Dock = System.Windows.Forms.DockStyle.Fill;
      this.grpKontaktInfo_Person.Location = new System.Drawing.Point(0, 0);
      this.grpKontaktInfo_Person.Name = "grpKontaktInfo_Person";
      this.grpKontaktInfo_Person.Size = new System.Drawing.Size(335, 466);
      this.grpKontaktInfo_Person.TabIndex = 0;
      this.grpKontaktInfo_Person.TabStop = false;
      this.grpKontaktInfo_Person.Text = "Person";
      // 
      // grdKontaktDaten
      // 
      this.grdKontaktDaten.AllowFiltering = true;
      this.grdKontaktDaten.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
      this.grdKontaktDaten.ColumnInfo = "10,1,0,0,0,85,Columns:";
      this.grdKontaktDaten.Dock = System.Windows.Forms.DockStyle.Fill;
      this.grdKontaktDaten.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
      this.grdKontaktDaten.Location = new System.Drawing.Point(3, 287);
      this.grdKontaktDaten.Name = "grdKontaktDaten";
      this.grdKontaktDaten.Rows.DefaultSize = 17;
      this.grdKontaktDaten.Size = new System.Drawing.Size(329, 176);
      this.grdKontaktDaten.TabIndex = 8;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.txtKontaktInfo_Bundesland);
      this.panel1.Controls.Add(this.txtKontaktInfo_Gemeinde);
      this.panel1.Controls.Add(this.lblKontaktInfo_Bundesland);
      this.panel1.Controls.Add(this.lblKontaktInfo_Gemeinde);
      this.panel1.Controls.Add(this.txtKontaktInfo_Bezirk);
      this.panel1.Controls.Add(this.txtKontaktInfo_PLZ);
      this.panel1.Controls.Add(this.lblKontaktInfo_Bezirk);
      this.panel1.Controls.Add(this.lblKontaktInfo_PLZ);
      this.panel1.Controls.Add(this.lblKontaktInfo_Land);
      this.panel1.Controls.Add(this.txtKontaktInfo_Strasse2);
      this.panel1.Controls.Add(this.txtKontaktInfo_Strasse);
      this.panel1.Controls.Add(this.lblKontaktInfo_Strasse2);
      this.panel1.Controls.Add(this.lblKontaktInfo_Ort);
      this.panel1.Controls.Add(this.lblKontaktInfo_Strasse);
      this.panel1.Controls.Add(this.txtKontaktInfo_Land);
      this.panel1.Controls.Add(this.txtKontaktInfo_Nr2);
      this.panel1.Controls.Add(this.txtKontaktInfo_Ort);
      this.panel1.Controls.Add(this.lblKontaktInfo_Nr2);
      this.panel1.Controls.Add(this.txtKontaktInfo_Name);
      this.panel1.Controls.Add(this.txtKontaktInfo_Nr1);
      this.panel1.Controls.Add(this.lblKontaktInfo_Name);
      this.panel1.Controls.Add(this.lblKontaktInfo_Nr1);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel1.Location = new System.Drawing.Point(3, 16);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(329, 271);
      this.panel1.TabIndex = 9;
      // 
      // txtKontaktInfo_Bundesland
      // 
      this.txtKontaktInfo_Bundesland.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktInfo_Bundesland.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktInfo_Bundesland.Location = new System.Drawing.Point(121, 244);
      this.txtKontaktInfo_Bundesland.Name = "txtKontaktInfo_Bundesland";
      this.txtKontaktInfo_Bundesland.ReadOnly = true;
      this.txtKontaktInfo_Bundesland.Size = new System.Drawing.Size(194, 20);
      this.txtKontaktInfo_Bundesland.TabIndex = 1;
      // 
      // txtKontaktInfo_Gemeinde
      // 
      this.txtKontaktInfo_Gemeinde.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktInfo_Gemeinde.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktInfo_Gemeinde.Location = new System.Drawing.Point(121, 193);
      this.txtKontaktInfo_Gemeinde.Name = "txtKontaktInfo_Gemeinde";
      this.txtKontaktInfo_Gemeinde.ReadOnly = true;
      this.txtKontaktInfo_Gemeinde.Size = new System.Drawing.Size(194, 20);
      this.txtKontaktInfo_Gemeinde.TabIndex = 1;
      // 
      // lblKontaktInfo_Bundesland
      // 
      this.lblKontaktInfo_Bundesland.AutoSize = true;
      this.lblKontaktInfo_Bundesland.Location = new System.Drawing.Point(7, 246);
      this.lblKontaktInfo_Bundesland.Name = "lblKontaktInfo_Bundesland";
      this.lblKontaktInfo_Bundesland.Size = new System.Drawing.Size(63, 13);
      this.lblKontaktInfo_Bundesland.TabIndex = 0;
      this.lblKontaktInfo_Bundesland.Text = "Bundesland";
      // 
      // lblKontaktInfo_Gemeinde
      // 
      this.lblKontaktInfo_Gemeinde.AutoSize = true;
      this.lblKontaktInfo_Gemeinde.Location = new System.Drawing.Point(7, 195);
      this.lblKontaktInfo_Gemeinde.Name = "lblKontaktInfo_Gemeinde";
      this.lblKontaktInfo_Gemeinde.Size = new System.Drawing.Size(55, 13);
      this.lblKontaktInfo_Gemeinde.TabIndex = 0;
      this.lblKontaktInfo_Gemeinde.Text = "Gemeinde";
      // 
      // txtKontaktInfo_Bezirk
      // 
      this.txtKontaktInfo_Bezirk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktInfo_Bezirk.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktInfo_Bezirk.Location = new System.Drawing.Point(121, 218);
      this.txtKontaktInfo_Bezirk.Name = "txtKontaktInfo_Bezirk";
      this.txtKontaktInfo_Bezirk.ReadOnly = true;
      this.txtKontaktInfo_Bezirk.Size = new System.Drawing.Size(194, 20);
      this.txtKontaktInfo_Bezirk.TabIndex = 1;
      // 
      // txtKontaktInfo_PLZ
      // 
      this.txtKontaktInfo_PLZ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktInfo_PLZ.Location = new System.Drawing.Point(121, 140);
      this.txtKontaktInfo_PLZ.Name = "txtKontaktInfo_PLZ";
      this.txtKontaktInfo_PLZ.ReadOnly = true;
      this.txtKontaktInfo_PLZ.Size = new System.Drawing.Size(68, 20);
      this.txtKontaktInfo_PLZ.TabIndex = 1;
      // 
      // lblKontaktInfo_Bezirk
      // 
      this.lblKontaktInfo_Bezirk.AutoSize = true;
      this.lblKontaktInfo_Bezirk.Location = new System.Drawing.Point(7, 220);
      this.lblKontaktInfo_Bezirk.Name = "lblKontaktInfo_Bezirk";
      this.lblKontaktInfo_Bezirk.Size = new System.Drawing.Size(36, 13);
      this.lblKontaktInfo_Bezirk.TabIndex = 0;
      this.lblKontaktInfo_Bezirk.Text = "Bezirk";
      // 
      // lblKontaktInfo_PLZ
      // 
      this.lblKontaktInfo_PLZ.AutoSize = true;
      this.lblKontaktInfo_PLZ.Location = new System.Drawing.Point(7, 142);
      this.lblKontaktInfo_PLZ.Name = "lblKontaktInfo_PLZ";
      this.lblKontaktInfo_PLZ.Size = new System.Drawing.Size(27, 13);
      this.lblKontaktInfo_PLZ.TabIndex = 0;
      this.lblKontaktInfo_PLZ.Text = "PLZ";
      // 
      // lblKontaktInfo_Land
      // 
      this.lblKontaktInfo_Land.AutoSize = true;
      this.lblKontaktInfo_Land.Location = new System.Drawing.Point(195, 142);
      this.lblKontaktInfo_Land.Name = "lblKontaktInfo_Land";
      this.lblKontaktInfo_Land.Size = new System.Drawing.Size(31, 13);
      this.lblKontaktInfo_Land.TabIndex = 0;
      this.lblKontaktInfo_Land.Text = "Land";
      // 
      // txtKontaktInfo_Strasse2
      // 
      this.txtKontaktInfo_Strasse2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktInfo_Strasse2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktInfo_Strasse2.Location = new System.Drawing.Point(121, 112);
      this.txtKontaktInfo_Strasse2.Name = "txtKontaktInfo_Strasse2";
      this.txtKontaktInfo_Strasse2.ReadOnly = true;
      this.txtKontaktInfo_Strasse2.Size = new System.Drawing.Size(194, 20);
      this.txtKontaktInfo_Strasse2.TabIndex = 1;
      // 
      // txtKontaktInfo_Strasse
      // 
      this.txtKontaktInfo_Strasse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktInfo_Strasse.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktInfo_Strasse.Location = new System.Drawing.Point(121, 85);
      this.txtKontaktInfo_Strasse.Name = "txtKontaktInfo_Strasse";
      this.txtKontaktInfo_Strasse.ReadOnly = true;
      this.txtKontaktInfo_Strasse.Size = new System.Drawing.Size(194, 20);
      this.txtKontaktInfo_Strasse.TabIndex = 1;
      // 
      // lblKontaktInfo_Strasse2
      // 
      this.lblKontaktInfo_Strasse2.AutoSize = true;
      this.lblKontaktInfo_Strasse2.Location = new System.Drawing.Point(7, 115);
      this.lblKontaktInfo_Strasse2.Name = "lblKontaktInfo_Strasse2";
      this.lblKontaktInfo_Strasse2.Size = new System.Drawing.Size(42, 13);
      this.lblKontaktInfo_Strasse2.TabIndex = 0;
      this.lblKontaktInfo_Strasse2.Text = "Strasse";
      // 
      // lblKontaktInfo_Ort
      // 
      this.lblKontaktInfo_Ort.AutoSize = true;
      this.lblKontaktInfo_Ort.Location = new System.Drawing.Point(7, 170);
      this.lblKontaktInfo_Ort.Name = "lblKontaktInfo_Ort";
      this.lblKontaktInfo_Ort.Size = new System.Drawing.Size(21, 13);
      this.lblKontaktInfo_Ort.TabIndex = 0;
      this.lblKontaktInfo_Ort.Text = "Ort";
      // 
      // lblKontaktInfo_Strasse
      // 
      this.lblKontaktInfo_Strasse.AutoSize = true;
      this.lblKontaktInfo_Strasse.Location = new System.Drawing.Point(7, 88);
      this.lblKontaktInfo_Strasse.Name = "lblKontaktInfo_Strasse";
      this.lblKontaktInfo_Strasse.Size = new System.Drawing.Size(42, 13);
      this.lblKontaktInfo_Strasse.TabIndex = 0;
      this.lblKontaktInfo_Strasse.Text = "Strasse";
      // 
      // txtKontaktInfo_Land
      // 
      this.txtKontaktInfo_Land.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktInfo_Land.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktInfo_Land.Location = new System.Drawing.Point(274, 140);
      this.txtKontaktInfo_Land.Name = "txtKontaktInfo_Land";
      this.txtKontaktInfo_Land.ReadOnly = true;
      this.txtKontaktInfo_Land.Size = new System.Drawing.Size(41, 20);
      this.txtKontaktInfo_Land.TabIndex = 1;
      // 
      // txtKontaktInfo_Nr2
      // 
      this.txtKontaktInfo_Nr2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktInfo_Nr2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktInfo_Nr2.Location = new System.Drawing.Point(121, 59);
      this.txtKontaktInfo_Nr2.Name = "txtKontaktInfo_Nr2";
      this.txtKontaktInfo_Nr2.ReadOnly = true;
      this.txtKontaktInfo_Nr2.Size = new System.Drawing.Size(194, 20);
      this.txtKontaktInfo_Nr2.TabIndex = 1;
      // 
      // txtKontaktInfo_Ort
      // 
      this.txtKontaktInfo_Ort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktInfo_Ort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktInfo_Ort.Location = new System.Drawing.Point(121, 168);
      this.txtKontaktInfo_Ort.Name = "txtKontaktInfo_Ort";
      this.txtKontaktInfo_Ort.ReadOnly = true;
      this.txtKontaktInfo_Ort.Size = new System.Drawing.Size(194, 20);
      this.txtKontaktInfo_Ort.TabIndex = 1;
      // 
      // lblKontaktInfo_Nr2
      // 
      this.lblKontaktInfo_Nr2.AutoSize = true;
      this.lblKontaktInfo_Nr2.Location = new System.Drawing.Point(7, 62);
      this.lblKontaktInfo_Nr2.Name = "lblKontaktInfo_Nr2";
      this.lblKontaktInfo_Nr2.Size = new System.Drawing.Size(27, 13);
      this.lblKontaktInfo_Nr2.TabIndex = 0;
      this.lblKontaktInfo_Nr2.Text = "Nr 2";
      // 
      // txtKontaktInfo_Name
      // 
      this.txtKontaktInfo_Name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktInfo_Name.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktInfo_Name.Location = new System.Drawing.Point(121, 8);
      this.txtKontaktInfo_Name.Name = "txtKontaktInfo_Name";
      this.txtKontaktInfo_Name.ReadOnly = true;
      this.txtKontaktInfo_Name.Size = new System.Drawing.Size(194, 20);
      this.txtKontaktInfo_Name.TabIndex = 1;
      // 
      // txtKontaktInfo_Nr1
      // 
      this.txtKontaktInfo_Nr1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktInfo_Nr1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktInfo_Nr1.Location = new System.Drawing.Point(121, 33);
      this.txtKontaktInfo_Nr1.Name = "txtKontaktInfo_Nr1";
      this.txtKontaktInfo_Nr1.ReadOnly = true;
      this.txtKontaktInfo_Nr1.Size = new System.Drawing.Size(194, 20);
      this.txtKontaktInfo_Nr1.TabIndex = 1;
      // 
      // lblKontaktInfo_Name
      // 
      this.lblKontaktInfo_Name.AutoSize = true;
      this.lblKontaktInfo_Name.Location = new System.Drawing.Point(7, 10);
      this.lblKontaktInfo_Name.Name = "lblKontaktInfo_Name";
      this.lblKontaktInfo_Name.Size = new System.Drawing.Size(35, 13);
      this.lblKontaktInfo_Name.TabIndex = 0;
      this.lblKontaktInfo_Name.Text = "Name";
      // 
      // lblKontaktInfo_Nr1
      // 
      this.lblKontaktInfo_Nr1.AutoSize = true;
      this.lblKontaktInfo_Nr1.Location = new System.Drawing.Point(7, 36);
      this.lblKontaktInfo_Nr1.Name = "lblKontaktInfo_Nr1";
      this.lblKontaktInfo_Nr1.Size = new System.Drawing.Size(27, 13);
      this.lblKontaktInfo_Nr1.TabIndex = 0;
      this.lblKontaktInfo_Nr1.Text = "Nr 1";
      // 
      // grpKontaktPersonInfo_Person
      // 
      this.grpKontaktPersonInfo_Person.Controls.Add(this.grdKontaktPersonDaten);
      this.grpKontaktPersonInfo_Person.Controls.Add(this.panel2);
      this.grpKontaktPersonInfo_Person.Dock = System.Windows.Forms.DockStyle.Fill;
      this.grpKontaktPersonInfo_Person.Location = new System.Drawing.Point(0, 0);
      this.grpKontaktPersonInfo_Person.Name = "grpKontaktPersonInfo_Person";
      this.grpKontaktPersonInfo_Person.Size = new System.Drawing.Size(364, 466);
      this.grpKontaktPersonInfo_Person.TabIndex = 0;
      this.grpKontaktPersonInfo_Person.TabStop = false;
      this.grpKontaktPersonInfo_Person.Text = "KontaktPerson";
      // 
      // grdKontaktPersonDaten
      // 
      this.grdKontaktPersonDaten.AllowFiltering = true;
      this.grdKontaktPersonDaten.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
      this.grdKontaktPersonDaten.ColumnInfo = "10,1,0,0,0,85,Columns:";
      this.grdKontaktPersonDaten.Dock = System.Windows.Forms.DockStyle.Fill;
      this.grdKontaktPersonDaten.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
      this.grdKontaktPersonDaten.Location = new System.Drawing.Point(3, 287);
      this.grdKontaktPersonDaten.Name = "grdKontaktPersonDaten";
      this.grdKontaktPersonDaten.Rows.DefaultSize = 17;
      this.grdKontaktPersonDaten.Size = new System.Drawing.Size(358, 176);
      this.grdKontaktPersonDaten.TabIndex = 9;
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.txtKontaktPersonInfo_Bundesland);
      this.panel2.Controls.Add(this.txtKontaktPersonInfo_Name);
      this.panel2.Controls.Add(this.txtKontaktPersonInfo_Nr1);
      this.panel2.Controls.Add(this.txtKontaktPersonInfo_Gemeinde);
      this.panel2.Controls.Add(this.lblKontaktPersonInfo_Name);
      this.panel2.Controls.Add(this.lblKontaktPersonInfo_Nr1);
      this.panel2.Controls.Add(this.lblKontaktPersonInfo_Bundesland);
      this.panel2.Controls.Add(this.lblKontaktPersonInfo_Nr2);
      this.panel2.Controls.Add(this.lblKontaktPersonInfo_Gemeinde);
      this.panel2.Controls.Add(this.txtKontaktPersonInfo_Ort);
      this.panel2.Controls.Add(this.txtKontaktPersonInfo_Bezirk);
      this.panel2.Controls.Add(this.txtKontaktPersonInfo_Nr2);
      this.panel2.Controls.Add(this.txtKontaktPersonInfo_PLZ);
      this.panel2.Controls.Add(this.txtKontaktPersonInfo_Land);
      this.panel2.Controls.Add(this.lblKontaktPersonInfo_Bezirk);
      this.panel2.Controls.Add(this.lblKontaktPersonInfo_Strasse2);
      this.panel2.Controls.Add(this.lblKontaktPersonInfo_Strasse);
      this.panel2.Controls.Add(this.lblKontaktPersonInfo_PLZ);
      this.panel2.Controls.Add(this.lblKontaktPersonInfo_Ort);
      this.panel2.Controls.Add(this.txtKontaktPersonInfo_Strasse2);
      this.panel2.Controls.Add(this.lblKontaktPersonInfo_Land);
      this.panel2.Controls.Add(this.txtKontaktPersonInfo_Strasse);
      this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel2.Location = new System.Drawing.Point(3, 16);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(358, 271);
      this.panel2.TabIndex = 10;
      // 
      // txtKontaktPersonInfo_Bundesland
      // 
      this.txtKontaktPersonInfo_Bundesland.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktPersonInfo_Bundesland.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktPersonInfo_Bundesland.Location = new System.Drawing.Point(131, 244);
      this.txtKontaktPersonInfo_Bundesland.Name = "txtKontaktPersonInfo_Bundesland";
      this.txtKontaktPersonInfo_Bundesland.ReadOnly = true;
      this.txtKontaktPersonInfo_Bundesland.Size = new System.Drawing.Size(220, 20);
      this.txtKontaktPersonInfo_Bundesland.TabIndex = 1;
      // 
      // txtKontaktPersonInfo_Name
      // 
      this.txtKontaktPersonInfo_Name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktPersonInfo_Name.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktPersonInfo_Name.Location = new System.Drawing.Point(131, 7);
      this.txtKontaktPersonInfo_Name.Name = "txtKontaktPersonInfo_Name";
      this.txtKontaktPersonInfo_Name.ReadOnly = true;
      this.txtKontaktPersonInfo_Name.Size = new System.Drawing.Size(220, 20);
      this.txtKontaktPersonInfo_Name.TabIndex = 1;
      // 
      // txtKontaktPersonInfo_Nr1
      // 
      this.txtKontaktPersonInfo_Nr1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktPersonInfo_Nr1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktPersonInfo_Nr1.Location = new System.Drawing.Point(131, 33);
      this.txtKontaktPersonInfo_Nr1.Name = "txtKontaktPersonInfo_Nr1";
      this.txtKontaktPersonInfo_Nr1.ReadOnly = true;
      this.txtKontaktPersonInfo_Nr1.Size = new System.Drawing.Size(220, 20);
      this.txtKontaktPersonInfo_Nr1.TabIndex = 1;
      // 
      // txtKontaktPersonInfo_Gemeinde
      // 
      this.txtKontaktPersonInfo_Gemeinde.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktPersonInfo_Gemeinde.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktPersonInfo_Gemeinde.Location = new System.Drawing.Point(131, 193);
      this.txtKontaktPersonInfo_Gemeinde.Name = "txtKontaktPersonInfo_Gemeinde";
      this.txtKontaktPersonInfo_Gemeinde.ReadOnly = true;
      this.txtKontaktPersonInfo_Gemeinde.Size = new System.Drawing.Size(220, 20);
      this.txtKontaktPersonInfo_Gemeinde.TabIndex = 1;
      // 
      // lblKontaktPersonInfo_Name
      // 
      this.lblKontaktPersonInfo_Name.AutoSize = true;
      this.lblKontaktPersonInfo_Name.Location = new System.Drawing.Point(12, 10);
      this.lblKontaktPersonInfo_Name.Name = "lblKontaktPersonInfo_Name";
      this.lblKontaktPersonInfo_Name.Size = new System.Drawing.Size(35, 13);
      this.lblKontaktPersonInfo_Name.TabIndex = 0;
      this.lblKontaktPersonInfo_Name.Text = "Name";
      // 
      // lblKontaktPersonInfo_Nr1
      // 
      this.lblKontaktPersonInfo_Nr1.AutoSize = true;
      this.lblKontaktPersonInfo_Nr1.Location = new System.Drawing.Point(12, 36);
      this.lblKontaktPersonInfo_Nr1.Name = "lblKontaktPersonInfo_Nr1";
      this.lblKontaktPersonInfo_Nr1.Size = new System.Drawing.Size(27, 13);
      this.lblKontaktPersonInfo_Nr1.TabIndex = 0;
      this.lblKontaktPersonInfo_Nr1.Text = "Nr 1";
      // 
      // lblKontaktPersonInfo_Bundesland
      // 
      this.lblKontaktPersonInfo_Bundesland.AutoSize = true;
      this.lblKontaktPersonInfo_Bundesland.Location = new System.Drawing.Point(12, 246);
      this.lblKontaktPersonInfo_Bundesland.Name = "lblKontaktPersonInfo_Bundesland";
      this.lblKontaktPersonInfo_Bundesland.Size = new System.Drawing.Size(63, 13);
      this.lblKontaktPersonInfo_Bundesland.TabIndex = 0;
      this.lblKontaktPersonInfo_Bundesland.Text = "Bundesland";
      // 
      // lblKontaktPersonInfo_Nr2
      // 
      this.lblKontaktPersonInfo_Nr2.AutoSize = true;
      this.lblKontaktPersonInfo_Nr2.Location = new System.Drawing.Point(12, 62);
      this.lblKontaktPersonInfo_Nr2.Name = "lblKontaktPersonInfo_Nr2";
      this.lblKontaktPersonInfo_Nr2.Size = new System.Drawing.Size(27, 13);
      this.lblKontaktPersonInfo_Nr2.TabIndex = 0;
      this.lblKontaktPersonInfo_Nr2.Text = "Nr 2";
      // 
      // lblKontaktPersonInfo_Gemeinde
      // 
      this.lblKontaktPersonInfo_Gemeinde.AutoSize = true;
      this.lblKontaktPersonInfo_Gemeinde.Location = new System.Drawing.Point(12, 195);
      this.lblKontaktPersonInfo_Gemeinde.Name = "lblKontaktPersonInfo_Gemeinde";
      this.lblKontaktPersonInfo_Gemeinde.Size = new System.Drawing.Size(55, 13);
      this.lblKontaktPersonInfo_Gemeinde.TabIndex = 0;
      this.lblKontaktPersonInfo_Gemeinde.Text = "Gemeinde";
      // 
      // txtKontaktPersonInfo_Ort
      // 
      this.txtKontaktPersonInfo_Ort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktPersonInfo_Ort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktPersonInfo_Ort.Location = new System.Drawing.Point(131, 168);
      this.txtKontaktPersonInfo_Ort.Name = "txtKontaktPersonInfo_Ort";
      this.txtKontaktPersonInfo_Ort.ReadOnly = true;
      this.txtKontaktPersonInfo_Ort.Size = new System.Drawing.Size(220, 20);
      this.txtKontaktPersonInfo_Ort.TabIndex = 1;
      // 
      // txtKontaktPersonInfo_Bezirk
      // 
      this.txtKontaktPersonInfo_Bezirk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktPersonInfo_Bezirk.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktPersonInfo_Bezirk.Location = new System.Drawing.Point(131, 218);
      this.txtKontaktPersonInfo_Bezirk.Name = "txtKontaktPersonInfo_Bezirk";
      this.txtKontaktPersonInfo_Bezirk.ReadOnly = true;
      this.txtKontaktPersonInfo_Bezirk.Size = new System.Drawing.Size(220, 20);
      this.txtKontaktPersonInfo_Bezirk.TabIndex = 1;
      // 
      // txtKontaktPersonInfo_Nr2
      // 
      this.txtKontaktPersonInfo_Nr2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktPersonInfo_Nr2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktPersonInfo_Nr2.Location = new System.Drawing.Point(131, 59);
      this.txtKontaktPersonInfo_Nr2.Name = "txtKontaktPersonInfo_Nr2";
      this.txtKontaktPersonInfo_Nr2.ReadOnly = true;
      this.txtKontaktPersonInfo_Nr2.Size = new System.Drawing.Size(220, 20);
      this.txtKontaktPersonInfo_Nr2.TabIndex = 1;
      // 
      // txtKontaktPersonInfo_PLZ
      // 
      this.txtKontaktPersonInfo_PLZ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktPersonInfo_PLZ.Location = new System.Drawing.Point(131, 140);
      this.txtKontaktPersonInfo_PLZ.Name = "txtKontaktPersonInfo_PLZ";
      this.txtKontaktPersonInfo_PLZ.ReadOnly = true;
      this.txtKontaktPersonInfo_PLZ.Size = new System.Drawing.Size(68, 20);
      this.txtKontaktPersonInfo_PLZ.TabIndex = 1;
      // 
      // txtKontaktPersonInfo_Land
      // 
      this.txtKontaktPersonInfo_Land.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktPersonInfo_Land.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktPersonInfo_Land.Location = new System.Drawing.Point(288, 140);
      this.txtKontaktPersonInfo_Land.Name = "txtKontaktPersonInfo_Land";
      this.txtKontaktPersonInfo_Land.ReadOnly = true;
      this.txtKontaktPersonInfo_Land.Size = new System.Drawing.Size(63, 20);
      this.txtKontaktPersonInfo_Land.TabIndex = 1;
      // 
      // lblKontaktPersonInfo_Bezirk
      // 
      this.lblKontaktPersonInfo_Bezirk.AutoSize = true;
      this.lblKontaktPersonInfo_Bezirk.Location = new System.Drawing.Point(12, 220);
      this.lblKontaktPersonInfo_Bezirk.Name = "lblKontaktPersonInfo_Bezirk";
      this.lblKontaktPersonInfo_Bezirk.Size = new System.Drawing.Size(36, 13);
      this.lblKontaktPersonInfo_Bezirk.TabIndex = 0;
      this.lblKontaktPersonInfo_Bezirk.Text = "Bezirk";
      // 
      // lblKontaktPersonInfo_Strasse2
      // 
      this.lblKontaktPersonInfo_Strasse2.AutoSize = true;
      this.lblKontaktPersonInfo_Strasse2.Location = new System.Drawing.Point(12, 115);
      this.lblKontaktPersonInfo_Strasse2.Name = "lblKontaktPersonInfo_Strasse2";
      this.lblKontaktPersonInfo_Strasse2.Size = new System.Drawing.Size(42, 13);
      this.lblKontaktPersonInfo_Strasse2.TabIndex = 0;
      this.lblKontaktPersonInfo_Strasse2.Text = "Strasse";
      // 
      // lblKontaktPersonInfo_Strasse
      // 
      this.lblKontaktPersonInfo_Strasse.AutoSize = true;
      this.lblKontaktPersonInfo_Strasse.Location = new System.Drawing.Point(12, 88);
      this.lblKontaktPersonInfo_Strasse.Name = "lblKontaktPersonInfo_Strasse";
      this.lblKontaktPersonInfo_Strasse.Size = new System.Drawing.Size(42, 13);
      this.lblKontaktPersonInfo_Strasse.TabIndex = 0;
      this.lblKontaktPersonInfo_Strasse.Text = "Strasse";
      // 
      // lblKontaktPersonInfo_PLZ
      // 
      this.lblKontaktPersonInfo_PLZ.AutoSize = true;
      this.lblKontaktPersonInfo_PLZ.Location = new System.Drawing.Point(12, 142);
      this.lblKontaktPersonInfo_PLZ.Name = "lblKontaktPersonInfo_PLZ";
      this.lblKontaktPersonInfo_PLZ.Size = new System.Drawing.Size(27, 13);
      this.lblKontaktPersonInfo_PLZ.TabIndex = 0;
      this.lblKontaktPersonInfo_PLZ.Text = "PLZ";
      // 
      // lblKontaktPersonInfo_Ort
      // 
      this.lblKontaktPersonInfo_Ort.AutoSize = true;
      this.lblKontaktPersonInfo_Ort.Location = new System.Drawing.Point(12, 170);
      this.lblKontaktPersonInfo_Ort.Name = "lblKontaktPersonInfo_Ort";
      this.lblKontaktPersonInfo_Ort.Size = new System.Drawing.Size(21, 13);
      this.lblKontaktPersonInfo_Ort.TabIndex = 0;
      this.lblKontaktPersonInfo_Ort.Text = "Ort";
      // 
      // txtKontaktPersonInfo_Strasse2
      // 
      this.txtKontaktPersonInfo_Strasse2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktPersonInfo_Strasse2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktPersonInfo_Strasse2.Location = new System.Drawing.Point(131, 112);
      this.txtKontaktPersonInfo_Strasse2.Name = "txtKontaktPersonInfo_Strasse2";
      this.txtKontaktPersonInfo_Strasse2.ReadOnly = true;
      this.txtKontaktPersonInfo_Strasse2.Size = new System.Drawing.Size(220, 20);
      this.txtKontaktPersonInfo_Strasse2.TabIndex = 1;
      // 
      // lblKontaktPersonInfo_Land
      // 
      this.lblKontaktPersonInfo_Land.AutoSize = true;
      this.lblKontaktPersonInfo_Land.Location = new System.Drawing.Point(205, 142);
      this.lblKontaktPersonInfo_Land.Name = "lblKontaktPersonInfo_Land";
      this.lblKontaktPersonInfo_Land.Size = new System.Drawing.Size(31, 13);
      this.lblKontaktPersonInfo_Land.TabIndex = 0;
      this.lblKontaktPersonInfo_Land.Text = "Land";
      // 
      // txtKontaktPersonInfo_Strasse
      // 
      this.txtKontaktPersonInfo_Strasse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKontaktPersonInfo_Strasse.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtKontaktPersonInfo_Strasse.Location = new System.Drawing.Point(131, 85);
      this.txtKontaktPersonInfo_Strasse.Name = "txtKontaktPersonInfo_Strasse";
      this.txtKontaktPersonInfo_Strasse.ReadOnly = true;
      this.txtKontaktPersonInfo_Strasse.Size = new System.Drawing.Size(220, 20);
      this.txtKontaktPersonInfo_Strasse.TabIndex = 1;
      // 
      // ContactInfoForm
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.CancelButton = this.btnKontaktInfo_Cancel;
      this.ClientSize = new System.Drawing.Size(711, 500);
      this.Controls.Add(this.spcMain);
      this.Controls.Add(this.pnlButtons);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Location = new System.Drawing.Point(0, 0);
      this.Name = "ContactInfoForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "KontaktInfo";
      this.pnlButtons.ResumeLayout(false);
      this.spcMain.Panel1.ResumeLayout(false);
      this.spcMain.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.spcMain)).EndInit();
      this.spcMain.ResumeLayout(false);
      this.grpKontaktInfo_Person.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.grdKontaktDaten)).EndInit();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.grpKontaktPersonInfo_Person.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.grdKontaktPersonDaten)).EndInit();
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
