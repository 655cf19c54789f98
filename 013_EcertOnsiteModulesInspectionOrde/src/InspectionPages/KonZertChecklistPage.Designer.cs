namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    using Ecert.Onsite.UI.Controls;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;
    using ValnoVio.Shared;
    using System.Data.Common;

    partial class KonZertChecklistPage
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KonZertChecklistPage));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedBottom, new System.Guid("ff8e4fb3-ba40-4f14-96b7-903aed142a75"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("6a119b8b-2633-45a0-b84f-0df3423f9430"), new System.Guid("8ac79791-73af-49a6-8500-bc9dc6ce6ece"), -1, new System.Guid("ff8e4fb3-ba40-4f14-96b7-903aed142a75"), 0);
            Infragistics.Win.UltraWinDock.DockableGroupPane dockableGroupPane2 = new Infragistics.Win.UltraWinDock.DockableGroupPane(new System.Guid("924a473a-e235-467b-939c-b9abdd0552fb"), new System.Guid("f97afcc9-e8aa-4e61-b26b-ac384424fb1b"), -1, new System.Guid("ff8e4fb3-ba40-4f14-96b7-903aed142a75"), -1);
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane3 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("5e20c3c2-f94e-4aa5-b481-780cdcb3f583"), new System.Guid("8f4e3627-9363-4617-8069-d7efe331a827"), -1, new System.Guid("924a473a-e235-467b-939c-b9abdd0552fb"), 2);
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane4 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("608ee368-4c93-4918-8597-03a8eafa26b0"), new System.Guid("4277f4e4-2903-4a40-97e6-a99ca4337667"), -1, new System.Guid("924a473a-e235-467b-939c-b9abdd0552fb"), 3);
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane6 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("990f5108-c2ea-4605-9389-371326641997"), new System.Guid("62d767b5-dc82-439e-a0c8-947d34b891fd"), -1, new System.Guid("924a473a-e235-467b-939c-b9abdd0552fb"), 2);
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane8 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("579d906b-e96b-44d3-b2b9-80b022a0b527"), new System.Guid("fff1887c-561c-42b0-9285-80fb0dee20f3"), -1, new System.Guid("924a473a-e235-467b-939c-b9abdd0552fb"), 2);
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane9 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("866b575c-529d-4bb5-b1ff-4b1db30f710e"), new System.Guid("f97afcc9-e8aa-4e61-b26b-ac384424fb1b"), -1, new System.Guid("924a473a-e235-467b-939c-b9abdd0552fb"), 0);
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane2 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("fff1887c-561c-42b0-9285-80fb0dee20f3"));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane5 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("62d767b5-dc82-439e-a0c8-947d34b891fd"));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane6 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("4277f4e4-2903-4a40-97e6-a99ca4337667"));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane9 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("8f4e3627-9363-4617-8069-d7efe331a827"));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane11 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("8ac79791-73af-49a6-8500-bc9dc6ce6ece"));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane12 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("f97afcc9-e8aa-4e61-b26b-ac384424fb1b"));
            this.pnlAbweichungMassnahme = new System.Windows.Forms.Panel();
            this.grdAbweichungMassnahme = new AbwMergeFlexGrid();
            this.tooKontrolleChecklisteFristen = new System.Windows.Forms.ToolStrip();
            this.tbbKontrolleChecklisteFristen_NewFrist = new System.Windows.Forms.ToolStripButton();
            this.tbbKontrolleChecklisteFristen_EditFrist = new System.Windows.Forms.ToolStripButton();
            this.tbbKontrolleChecklisteFristen_DeleteFrist = new System.Windows.Forms.ToolStripButton();
            this.tbbKontrolleChecklisteFristen_PasteFrist = new System.Windows.Forms.ToolStripButton();
            this.PnlMassnahmenDetail = new System.Windows.Forms.Panel();
            this.pnlMassnahmeTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung = new System.Windows.Forms.Button();
            this.btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM = new System.Windows.Forms.Button();
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum = new System.Windows.Forms.Button();
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Frist = new System.Windows.Forms.Button();
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Funktion = new System.Windows.Forms.Button();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung = new System.Windows.Forms.Panel();
            this.chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung = new System.Windows.Forms.CheckBox();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell = new System.Windows.Forms.Panel();
            this.cmbSanktionsstufenModell_ModellLocOrig = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.lblKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell = new System.Windows.Forms.Label();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe = new System.Windows.Forms.Panel();
            this.cmbSanktionsStufe_Stufe = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Stufe = new System.Windows.Forms.Label();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist = new System.Windows.Forms.Panel();
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Frist = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Frist = new System.Windows.Forms.Label();
            this.cmbZeitEinheit_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum = new System.Windows.Forms.Panel();
            this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum = new Ecert.Onsite.UI.Controls.NullableDateTimePicker();
            this.lblKontrolleCheckListeZuAbweichungMassnahme_MaxDatum = new System.Windows.Forms.Label();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion = new System.Windows.Forms.Panel();
            this.cmbKontrollbegleitung_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Funktion = new System.Windows.Forms.Label();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM = new System.Windows.Forms.Panel();
            this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe = new System.Windows.Forms.Button();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte = new System.Windows.Forms.Panel();
            this.txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Punkte = new System.Windows.Forms.Label();
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Punkte = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell = new System.Windows.Forms.Button();
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Punkte = new System.Windows.Forms.Button();
            this.PnlMassnahmenBeschreibung = new System.Windows.Forms.Panel();
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.pnlBeschreibung_Diff = new System.Windows.Forms.Panel();
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung = new System.Windows.Forms.Button();
            this.PnlMassnahmenBegruendung = new System.Windows.Forms.Panel();
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.PnlMassnahmenDokumente = new System.Windows.Forms.Panel();
            this.PnlErfuellungsmethode = new System.Windows.Forms.Panel();
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.pnlErfuellungsmethode_Diff = new System.Windows.Forms.Panel();
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this._ChecklistPageAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.DockMgr1 = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._KonZertChecklistPageUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._KonZertChecklistPageUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._KonZertChecklistPageUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._KonZertChecklistPageUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._KonZertChecklistPageAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.pnlKontrolleCheckliste = new System.Windows.Forms.Panel();
            this.grdKontrolleCheckliste = new Ecert.Onsite.UI.Controls.ECFlexGrid();
            this.PnlNav = new System.Windows.Forms.Panel();
            this.grdDatePicker = new Ecert.Onsite.UI.Controls.MidetecDateTimePicker();
            this.PanelNavButtons = new System.Windows.Forms.Panel();
            this.btnNavStart = new System.Windows.Forms.Button();
            this.btnNavEnd = new System.Windows.Forms.Button();
            this.btnNavBack = new System.Windows.Forms.Button();
            this.btnNavNext = new System.Windows.Forms.Button();
            this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow4 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow2 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow5 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow6 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow3 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this._ChecklistPageUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._ChecklistPageUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._ChecklistPageUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._ChecklistPageUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this.windowDockingArea4 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea3 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea2 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea6 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea5 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea7 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.pnlAbweichungMassnahme.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdAbweichungMassnahme)).BeginInit();
            this.tooKontrolleChecklisteFristen.SuspendLayout();
            this.PnlMassnahmenDetail.SuspendLayout();
            this.pnlMassnahmeTableLayout.SuspendLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.SuspendLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.SuspendLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.SuspendLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist.SuspendLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.SuspendLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion.SuspendLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.SuspendLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte.SuspendLayout();
            this.PnlMassnahmenBeschreibung.SuspendLayout();
            this.pnlBeschreibung_Diff.SuspendLayout();
            this.PnlMassnahmenBegruendung.SuspendLayout();
            this.PnlErfuellungsmethode.SuspendLayout();
            this.pnlErfuellungsmethode_Diff.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DockMgr1)).BeginInit();
            this.pnlKontrolleCheckliste.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdKontrolleCheckliste)).BeginInit();
            this.PnlNav.SuspendLayout();
            this.PanelNavButtons.SuspendLayout();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow4.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow5.SuspendLayout();
            this.dockableWindow6.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlAbweichungMassnahme
            // 
            this.pnlAbweichungMassnahme.Controls.Add(this.grdAbweichungMassnahme);
            this.pnlAbweichungMassnahme.Controls.Add(this.tooKontrolleChecklisteFristen);
            this.pnlAbweichungMassnahme.Location = new System.Drawing.Point(0, 20);
            this.pnlAbweichungMassnahme.Name = "pnlAbweichungMassnahme";
            this.pnlAbweichungMassnahme.Size = new System.Drawing.Size(752, 295);
            this.pnlAbweichungMassnahme.TabIndex = 1;
            // 
            // grdAbweichungMassnahme
            // 
            this.grdAbweichungMassnahme.AllowFiltering = true;
            this.grdAbweichungMassnahme.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.grdAbweichungMassnahme.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.grdAbweichungMassnahme.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdAbweichungMassnahme.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdAbweichungMassnahme.Location = new System.Drawing.Point(0, 25);
            this.grdAbweichungMassnahme.Name = "grdAbweichungMassnahme";
            this.grdAbweichungMassnahme.Rows.DefaultSize = 17;
            this.grdAbweichungMassnahme.Size = new System.Drawing.Size(752, 270);
            this.grdAbweichungMassnahme.StyleInfo = resources.GetString("grdAbweichungMassnahme.StyleInfo");
            this.grdAbweichungMassnahme.TabIndex = 0;
            this.grdAbweichungMassnahme.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.Office2007Blue;
            // 
            // tooKontrolleChecklisteFristen
            // 
            this.tooKontrolleChecklisteFristen.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbbKontrolleChecklisteFristen_NewFrist,
            this.tbbKontrolleChecklisteFristen_EditFrist,
            this.tbbKontrolleChecklisteFristen_PasteFrist,
            this.tbbKontrolleChecklisteFristen_DeleteFrist});
            this.tooKontrolleChecklisteFristen.Location = new System.Drawing.Point(0, 0);
            this.tooKontrolleChecklisteFristen.Name = "tooKontrolleChecklisteFristen";
            this.tooKontrolleChecklisteFristen.Size = new System.Drawing.Size(752, 25);
            this.tooKontrolleChecklisteFristen.TabIndex = 1;
            this.tooKontrolleChecklisteFristen.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tooKontrolleChecklisteFristen_ItemClicked);
            // 
            // tbbKontrolleChecklisteFristen_NewFrist
            // 
            this.tbbKontrolleChecklisteFristen_NewFrist.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbKontrolleChecklisteFristen_NewFrist.Image = ((System.Drawing.Image)(resources.GetObject("tbbKontrolleChecklisteFristen_NewFrist.Image")));
            this.tbbKontrolleChecklisteFristen_NewFrist.Name = "tbbKontrolleChecklisteFristen_NewFrist";
            this.tbbKontrolleChecklisteFristen_NewFrist.Size = new System.Drawing.Size(23, 22);
            this.tbbKontrolleChecklisteFristen_NewFrist.Text = "toolStripButton1";
            // 
            // tbbKontrolleChecklisteFristen_EditFrist
            // 
            this.tbbKontrolleChecklisteFristen_EditFrist.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbKontrolleChecklisteFristen_EditFrist.Image = ((System.Drawing.Image)(resources.GetObject("tbbKontrolleChecklisteFristen_EditFrist.Image")));
            this.tbbKontrolleChecklisteFristen_EditFrist.Name = "tbbKontrolleChecklisteFristen_EditFrist";
            this.tbbKontrolleChecklisteFristen_EditFrist.Size = new System.Drawing.Size(23, 22);
            // 
            // tbbKontrolleChecklisteFristen_PasteFrist
            // 
            this.tbbKontrolleChecklisteFristen_PasteFrist.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbKontrolleChecklisteFristen_PasteFrist.Image = ((System.Drawing.Image)(resources.GetObject("tbbKontrolleChecklisteFristen_PasteFrist.Image")));
            this.tbbKontrolleChecklisteFristen_PasteFrist.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbKontrolleChecklisteFristen_PasteFrist.Name = "tbbKontrolleChecklisteFristen_PasteFrist";
            this.tbbKontrolleChecklisteFristen_PasteFrist.Size = new System.Drawing.Size(23, 22);
            this.tbbKontrolleChecklisteFristen_PasteFrist.Text = "toolStripButton1";
            // 
            // PnlMassnahmenDetail
            // 
            this.PnlMassnahmenDetail.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.PnlMassnahmenDetail.Controls.Add(this.pnlMassnahmeTableLayout);
            this.PnlMassnahmenDetail.Location = new System.Drawing.Point(0, 20);
            this.PnlMassnahmenDetail.Name = "PnlMassnahmenDetail";
            this.PnlMassnahmenDetail.Size = new System.Drawing.Size(363, 269);
            this.PnlMassnahmenDetail.TabIndex = 0;
            // 
            // pnlMassnahmeTableLayout
            // 
            this.pnlMassnahmeTableLayout.ColumnCount = 2;
            this.pnlMassnahmeTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.pnlMassnahmeTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlMassnahmeTableLayout.Controls.Add(this.btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung, 0, 0);
            this.pnlMassnahmeTableLayout.Controls.Add(this.btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM, 0, 7);
            this.pnlMassnahmeTableLayout.Controls.Add(this.btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum, 0, 5);
            this.pnlMassnahmeTableLayout.Controls.Add(this.btnKontrolleCheckListeZuAbweichungMassnahme_Frist, 0, 4);
            this.pnlMassnahmeTableLayout.Controls.Add(this.btnKontrolleCheckListeZuAbweichungMassnahme_Funktion, 0, 6);
            this.pnlMassnahmeTableLayout.Controls.Add(this.pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung, 1, 0);
            this.pnlMassnahmeTableLayout.Controls.Add(this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell, 1, 1);
            this.pnlMassnahmeTableLayout.Controls.Add(this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe, 1, 2);
            this.pnlMassnahmeTableLayout.Controls.Add(this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist, 1, 4);
            this.pnlMassnahmeTableLayout.Controls.Add(this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum, 1, 5);
            this.pnlMassnahmeTableLayout.Controls.Add(this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion, 1, 6);
            this.pnlMassnahmeTableLayout.Controls.Add(this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM, 1, 7);
            this.pnlMassnahmeTableLayout.Controls.Add(this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe, 0, 2);
            this.pnlMassnahmeTableLayout.Controls.Add(this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte, 1, 3);
            this.pnlMassnahmeTableLayout.Controls.Add(this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell, 0, 1);
            this.pnlMassnahmeTableLayout.Controls.Add(this.btnKontrolleCheckListeZuAbweichungMassnahme_Punkte, 0, 3);
            this.pnlMassnahmeTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMassnahmeTableLayout.Location = new System.Drawing.Point(0, 0);
            this.pnlMassnahmeTableLayout.Name = "pnlMassnahmeTableLayout";
            this.pnlMassnahmeTableLayout.RowCount = 8;
            this.pnlMassnahmeTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlMassnahmeTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlMassnahmeTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlMassnahmeTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlMassnahmeTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlMassnahmeTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlMassnahmeTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlMassnahmeTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlMassnahmeTableLayout.Size = new System.Drawing.Size(363, 269);
            this.pnlMassnahmeTableLayout.TabIndex = 46;
            // 
            // btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung
            // 
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.FlatAppearance.BorderSize = 0;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Image = ((System.Drawing.Image)(resources.GetObject("btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Image")));
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Location = new System.Drawing.Point(3, 3);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Name = "btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung";
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Size = new System.Drawing.Size(18, 17);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.TabIndex = 0;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            // 
            // btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM
            // 
            this.btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.FlatAppearance.BorderSize = 0;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Image = ((System.Drawing.Image)(resources.GetObject("btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Image")));
            this.btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Location = new System.Drawing.Point(3, 180);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Name = "btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM";
            this.btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Size = new System.Drawing.Size(18, 17);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.TabIndex = 1;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            // 
            // btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum
            // 
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.FlatAppearance.BorderSize = 0;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Image = ((System.Drawing.Image)(resources.GetObject("btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Image")));
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Location = new System.Drawing.Point(3, 129);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Name = "btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum";
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Size = new System.Drawing.Size(18, 17);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.TabIndex = 1;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            // 
            // btnKontrolleCheckListeZuAbweichungMassnahme_Frist
            // 
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Frist.FlatAppearance.BorderSize = 0;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Frist.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Frist.Image = ((System.Drawing.Image)(resources.GetObject("btnKontrolleCheckListeZuAbweichungMassnahme_Frist.Image")));
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Frist.Location = new System.Drawing.Point(3, 103);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Frist.Name = "btnKontrolleCheckListeZuAbweichungMassnahme_Frist";
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Frist.Size = new System.Drawing.Size(18, 17);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Frist.TabIndex = 1;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Frist.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            // 
            // btnKontrolleCheckListeZuAbweichungMassnahme_Funktion
            // 
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Funktion.FlatAppearance.BorderSize = 0;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Funktion.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Funktion.Image = ((System.Drawing.Image)(resources.GetObject("btnKontrolleCheckListeZuAbweichungMassnahme_Funktion.Image")));
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Funktion.Location = new System.Drawing.Point(3, 154);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Funktion.Name = "btnKontrolleCheckListeZuAbweichungMassnahme_Funktion";
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Funktion.Size = new System.Drawing.Size(18, 17);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Funktion.TabIndex = 1;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Funktion.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            // 
            // pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung
            // 
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.AutoSize = true;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Controls.Add(this.chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Location = new System.Drawing.Point(24, 0);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Margin = new System.Windows.Forms.Padding(0);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Name = "pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung";
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Size = new System.Drawing.Size(339, 24);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.TabIndex = 2;
            // 
            // chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung
            // 
            this.chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.AutoSize = true;
            this.chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Location = new System.Drawing.Point(6, 4);
            this.chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Name = "chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung";
            this.chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Size = new System.Drawing.Size(92, 17);
            this.chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.TabIndex = 34;
            this.chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Text = "Wiederholung";
            // 
            // pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell
            // 
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.AutoSize = true;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Controls.Add(this.cmbSanktionsstufenModell_ModellLocOrig);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Controls.Add(this.lblKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Location = new System.Drawing.Point(24, 24);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Margin = new System.Windows.Forms.Padding(0);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Name = "pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell";
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Size = new System.Drawing.Size(339, 25);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.TabIndex = 2;
            // 
            // cmbSanktionsstufenModell_ModellLocOrig
            // 
            this.cmbSanktionsstufenModell_ModellLocOrig.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSanktionsstufenModell_ModellLocOrig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSanktionsstufenModell_ModellLocOrig.Location = new System.Drawing.Point(130, 1);
            this.cmbSanktionsstufenModell_ModellLocOrig.Name = "cmbSanktionsstufenModell_ModellLocOrig";
            this.cmbSanktionsstufenModell_ModellLocOrig.Size = new System.Drawing.Size(205, 21);
            this.cmbSanktionsstufenModell_ModellLocOrig.TabIndex = 35;
            this.cmbSanktionsstufenModell_ModellLocOrig.Tag = "KontrolleCheckListeZuAbweichungMassnahme_FK_SanktionsstufenModell";
            this.cmbSanktionsstufenModell_ModellLocOrig.UseDelFlagAdapter = false;
            // 
            // lblKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell
            // 
            this.lblKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.AutoSize = true;
            this.lblKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Location = new System.Drawing.Point(3, 4);
            this.lblKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Name = "lblKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell";
            this.lblKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Size = new System.Drawing.Size(38, 13);
            this.lblKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.TabIndex = 38;
            this.lblKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Text = "Modell";
            this.lblKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe
            // 
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.AutoSize = true;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Controls.Add(this.cmbSanktionsStufe_Stufe);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Controls.Add(this.lblKontrolleCheckListeZuAbweichungMassnahme_Stufe);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Location = new System.Drawing.Point(24, 49);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Margin = new System.Windows.Forms.Padding(0);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Name = "pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe";
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Size = new System.Drawing.Size(339, 26);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.TabIndex = 2;
            // 
            // cmbSanktionsStufe_Stufe
            // 
            this.cmbSanktionsStufe_Stufe.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSanktionsStufe_Stufe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSanktionsStufe_Stufe.Location = new System.Drawing.Point(130, 2);
            this.cmbSanktionsStufe_Stufe.Name = "cmbSanktionsStufe_Stufe";
            this.cmbSanktionsStufe_Stufe.Size = new System.Drawing.Size(205, 21);
            this.cmbSanktionsStufe_Stufe.TabIndex = 35;
            this.cmbSanktionsStufe_Stufe.Tag = "KontrolleCheckListeZuAbweichungMassnahme_FK_Sanktionsstufe";
            this.cmbSanktionsStufe_Stufe.UseDelFlagAdapter = false;
            // 
            // lblKontrolleCheckListeZuAbweichungMassnahme_Stufe
            // 
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Stufe.AutoSize = true;
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Stufe.Location = new System.Drawing.Point(3, 5);
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Stufe.Name = "lblKontrolleCheckListeZuAbweichungMassnahme_Stufe";
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Stufe.Size = new System.Drawing.Size(32, 13);
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Stufe.TabIndex = 38;
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Stufe.Text = "Stufe";
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Stufe.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlKontrolleCheckListeZuAbweichungMassnahme_Frist
            // 
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist.AutoSize = true;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist.Controls.Add(this.txtKontrolleCheckListeZuAbweichungMassnahme_Frist);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist.Controls.Add(this.lblKontrolleCheckListeZuAbweichungMassnahme_Frist);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist.Controls.Add(this.cmbZeitEinheit_Bezeichnung);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist.Location = new System.Drawing.Point(24, 100);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist.Margin = new System.Windows.Forms.Padding(0);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist.Name = "pnlKontrolleCheckListeZuAbweichungMassnahme_Frist";
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist.Size = new System.Drawing.Size(339, 26);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist.TabIndex = 2;
            // 
            // txtKontrolleCheckListeZuAbweichungMassnahme_Frist
            // 
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Frist.Location = new System.Drawing.Point(130, 2);
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Frist.MaxLength = 3;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Frist.Name = "txtKontrolleCheckListeZuAbweichungMassnahme_Frist";
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Frist.Size = new System.Drawing.Size(72, 20);
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Frist.TabIndex = 39;
            // 
            // lblKontrolleCheckListeZuAbweichungMassnahme_Frist
            // 
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Frist.AutoSize = true;
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Frist.Location = new System.Drawing.Point(3, 5);
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Frist.Name = "lblKontrolleCheckListeZuAbweichungMassnahme_Frist";
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Frist.Size = new System.Drawing.Size(26, 13);
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Frist.TabIndex = 38;
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Frist.Text = "Frist";
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Frist.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbZeitEinheit_Bezeichnung
            // 
            this.cmbZeitEinheit_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbZeitEinheit_Bezeichnung.Location = new System.Drawing.Point(208, 2);
            this.cmbZeitEinheit_Bezeichnung.Name = "cmbZeitEinheit_Bezeichnung";
            this.cmbZeitEinheit_Bezeichnung.Size = new System.Drawing.Size(112, 21);
            this.cmbZeitEinheit_Bezeichnung.TabIndex = 40;
            this.cmbZeitEinheit_Bezeichnung.Tag = "KontrolleCheckListeZuAbweichungMassnahme_Zeiteinheit";
            this.cmbZeitEinheit_Bezeichnung.UseDelFlagAdapter = false;
            // 
            // pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum
            // 
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.AutoSize = true;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Controls.Add(this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Controls.Add(this.lblKontrolleCheckListeZuAbweichungMassnahme_MaxDatum);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Location = new System.Drawing.Point(24, 126);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Margin = new System.Windows.Forms.Padding(0);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Name = "pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum";
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Size = new System.Drawing.Size(339, 25);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.TabIndex = 2;
            // 
            // dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum
            // 
            this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Location = new System.Drawing.Point(130, 2);
            this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Name = "dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum";
            this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.ShowCheckBox = true;
            this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Size = new System.Drawing.Size(118, 20);
            this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.TabIndex = 42;
            this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Value = new System.DateTime(2015, 6, 2, 17, 41, 18, 990);
            this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.ValueOrNull = new System.DateTime(2015, 6, 2, 17, 41, 18, 990);
            // 
            // lblKontrolleCheckListeZuAbweichungMassnahme_MaxDatum
            // 
            this.lblKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.AutoSize = true;
            this.lblKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Location = new System.Drawing.Point(3, 5);
            this.lblKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Name = "lblKontrolleCheckListeZuAbweichungMassnahme_MaxDatum";
            this.lblKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Size = new System.Drawing.Size(58, 13);
            this.lblKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.TabIndex = 43;
            this.lblKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Text = "MaxDatum";
            this.lblKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion
            // 
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion.AutoSize = true;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion.Controls.Add(this.cmbKontrollbegleitung_Bezeichnung);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion.Controls.Add(this.lblKontrolleCheckListeZuAbweichungMassnahme_Funktion);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion.Location = new System.Drawing.Point(24, 151);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion.Margin = new System.Windows.Forms.Padding(0);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion.Name = "pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion";
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion.Size = new System.Drawing.Size(339, 26);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion.TabIndex = 2;
            // 
            // cmbKontrollbegleitung_Bezeichnung
            // 
            this.cmbKontrollbegleitung_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbKontrollbegleitung_Bezeichnung.Location = new System.Drawing.Point(130, 2);
            this.cmbKontrollbegleitung_Bezeichnung.Name = "cmbKontrollbegleitung_Bezeichnung";
            this.cmbKontrollbegleitung_Bezeichnung.Size = new System.Drawing.Size(192, 21);
            this.cmbKontrollbegleitung_Bezeichnung.TabIndex = 44;
            this.cmbKontrollbegleitung_Bezeichnung.Tag = "KontrolleCheckListeZuAbweichungMassnahme_FK_Funktion";
            this.cmbKontrollbegleitung_Bezeichnung.UseDelFlagAdapter = false;
            // 
            // lblKontrolleCheckListeZuAbweichungMassnahme_Funktion
            // 
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Funktion.AutoSize = true;
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Funktion.Location = new System.Drawing.Point(3, 5);
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Funktion.Name = "lblKontrolleCheckListeZuAbweichungMassnahme_Funktion";
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Funktion.Size = new System.Drawing.Size(48, 13);
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Funktion.TabIndex = 38;
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Funktion.Text = "Funktion";
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Funktion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM
            // 
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.AutoSize = true;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Controls.Add(this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Location = new System.Drawing.Point(24, 177);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Margin = new System.Windows.Forms.Padding(0);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Name = "pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM";
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Padding = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Size = new System.Drawing.Size(339, 92);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.TabIndex = 2;
            // 
            // txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM
            // 
            this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.AcceptsReturn = true;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Location = new System.Drawing.Point(6, 3);
            this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Multiline = true;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Name = "txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM";
            this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Size = new System.Drawing.Size(330, 86);
            this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.TabIndex = 12;
            // 
            // btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe
            // 
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.FlatAppearance.BorderSize = 0;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Image = ((System.Drawing.Image)(resources.GetObject("btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Image")));
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Location = new System.Drawing.Point(3, 52);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Name = "btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe";
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Size = new System.Drawing.Size(18, 17);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.TabIndex = 1;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            // 
            // pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte
            // 
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte.AutoSize = true;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte.Controls.Add(this.txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte.Controls.Add(this.lblKontrolleCheckListeZuAbweichungMassnahme_Punkte);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte.Controls.Add(this.txtKontrolleCheckListeZuAbweichungMassnahme_Punkte);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte.Location = new System.Drawing.Point(24, 75);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte.Margin = new System.Windows.Forms.Padding(0);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte.Name = "pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte";
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte.Size = new System.Drawing.Size(339, 25);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte.TabIndex = 2;
            // 
            // txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon
            // 
            this.txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon.Enabled = false;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon.Location = new System.Drawing.Point(208, 2);
            this.txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon.Name = "txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon";
            this.txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon.Size = new System.Drawing.Size(112, 20);
            this.txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon.TabIndex = 37;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon.TabStop = false;
            // 
            // lblKontrolleCheckListeZuAbweichungMassnahme_Punkte
            // 
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Punkte.AutoSize = true;
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Punkte.Location = new System.Drawing.Point(3, 5);
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Punkte.Name = "lblKontrolleCheckListeZuAbweichungMassnahme_Punkte";
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Punkte.Size = new System.Drawing.Size(41, 13);
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Punkte.TabIndex = 41;
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Punkte.Text = "Punkte";
            this.lblKontrolleCheckListeZuAbweichungMassnahme_Punkte.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtKontrolleCheckListeZuAbweichungMassnahme_Punkte
            // 
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.Location = new System.Drawing.Point(130, 2);
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.Name = "txtKontrolleCheckListeZuAbweichungMassnahme_Punkte";
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.Size = new System.Drawing.Size(72, 20);
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.TabIndex = 36;
            // 
            // btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell
            // 
            this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.FlatAppearance.BorderSize = 0;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Image = ((System.Drawing.Image)(resources.GetObject("btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Image")));
            this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Location = new System.Drawing.Point(3, 27);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Name = "btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell";
            this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Size = new System.Drawing.Size(18, 14);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.TabIndex = 1;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            // 
            // btnKontrolleCheckListeZuAbweichungMassnahme_Punkte
            // 
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Punkte.FlatAppearance.BorderSize = 0;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Punkte.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Punkte.Image = ((System.Drawing.Image)(resources.GetObject("btnKontrolleCheckListeZuAbweichungMassnahme_Punkte.Image")));
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Punkte.Location = new System.Drawing.Point(3, 78);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Punkte.Name = "btnKontrolleCheckListeZuAbweichungMassnahme_Punkte";
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Punkte.Size = new System.Drawing.Size(18, 17);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Punkte.TabIndex = 1;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Punkte.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            // 
            // PnlMassnahmenBeschreibung
            // 
            this.PnlMassnahmenBeschreibung.Controls.Add(this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung);
            this.PnlMassnahmenBeschreibung.Controls.Add(this.pnlBeschreibung_Diff);
            this.PnlMassnahmenBeschreibung.Location = new System.Drawing.Point(0, 20);
            this.PnlMassnahmenBeschreibung.Name = "PnlMassnahmenBeschreibung";
            this.PnlMassnahmenBeschreibung.Size = new System.Drawing.Size(363, 269);
            this.PnlMassnahmenBeschreibung.TabIndex = 0;
            // 
            // txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung
            // 
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.AcceptsReturn = true;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Location = new System.Drawing.Point(21, 0);
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Multiline = true;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Name = "txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung";
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Size = new System.Drawing.Size(342, 269);
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.TabIndex = 21;
            // 
            // pnlBeschreibung_Diff
            // 
            this.pnlBeschreibung_Diff.Controls.Add(this.btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung);
            this.pnlBeschreibung_Diff.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlBeschreibung_Diff.Location = new System.Drawing.Point(0, 0);
            this.pnlBeschreibung_Diff.Name = "pnlBeschreibung_Diff";
            this.pnlBeschreibung_Diff.Size = new System.Drawing.Size(21, 269);
            this.pnlBeschreibung_Diff.TabIndex = 22;
            this.pnlBeschreibung_Diff.Visible = false;
            // 
            // btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung
            // 
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.FlatAppearance.BorderSize = 0;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Image = ((System.Drawing.Image)(resources.GetObject("btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Image")));
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Location = new System.Drawing.Point(0, 3);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Name = "btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung";
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Size = new System.Drawing.Size(18, 17);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.TabIndex = 0;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            // 
            // PnlMassnahmenBegruendung
            // 
            this.PnlMassnahmenBegruendung.Controls.Add(this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung);
            this.PnlMassnahmenBegruendung.Location = new System.Drawing.Point(0, 20);
            this.PnlMassnahmenBegruendung.Name = "PnlMassnahmenBegruendung";
            this.PnlMassnahmenBegruendung.Size = new System.Drawing.Size(363, 269);
            this.PnlMassnahmenBegruendung.TabIndex = 0;
            // 
            // txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung
            // 
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.AcceptsReturn = true;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.Location = new System.Drawing.Point(0, 0);
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.Multiline = true;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.Name = "txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung";
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.Size = new System.Drawing.Size(363, 269);
            this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.TabIndex = 20;
            // 
            // PnlMassnahmenDokumente
            // 
            this.PnlMassnahmenDokumente.Location = new System.Drawing.Point(0, 20);
            this.PnlMassnahmenDokumente.Name = "PnlMassnahmenDokumente";
            this.PnlMassnahmenDokumente.Size = new System.Drawing.Size(752, 329);
            this.PnlMassnahmenDokumente.TabIndex = 0;
            this.PnlMassnahmenDokumente.Visible = false;
            // 
            // PnlErfuellungsmethode
            // 
            this.PnlErfuellungsmethode.Controls.Add(this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode);
            this.PnlErfuellungsmethode.Controls.Add(this.pnlErfuellungsmethode_Diff);
            this.PnlErfuellungsmethode.Location = new System.Drawing.Point(0, 20);
            this.PnlErfuellungsmethode.Name = "PnlErfuellungsmethode";
            this.PnlErfuellungsmethode.Size = new System.Drawing.Size(363, 269);
            this.PnlErfuellungsmethode.TabIndex = 0;
            // 
            // txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode
            // 
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.AcceptsReturn = true;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Location = new System.Drawing.Point(21, 0);
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Multiline = true;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Name = "txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode";
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Size = new System.Drawing.Size(342, 269);
            this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.TabIndex = 20;
            // 
            // pnlErfuellungsmethode_Diff
            // 
            this.pnlErfuellungsmethode_Diff.Controls.Add(this.btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode);
            this.pnlErfuellungsmethode_Diff.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlErfuellungsmethode_Diff.Location = new System.Drawing.Point(0, 0);
            this.pnlErfuellungsmethode_Diff.Name = "pnlErfuellungsmethode_Diff";
            this.pnlErfuellungsmethode_Diff.Size = new System.Drawing.Size(21, 269);
            this.pnlErfuellungsmethode_Diff.TabIndex = 19;
            this.pnlErfuellungsmethode_Diff.Visible = false;
            // 
            // btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode
            // 
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.FlatAppearance.BorderSize = 0;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Image = ((System.Drawing.Image)(resources.GetObject("btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Image")));
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Location = new System.Drawing.Point(0, 3);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Name = "btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode";
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Size = new System.Drawing.Size(18, 17);
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.TabIndex = 0;
            this.btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "0");
            this.imageList1.Images.SetKeyName(1, "1");
            this.imageList1.Images.SetKeyName(2, "2");
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "0");
            this.imageList2.Images.SetKeyName(1, "1");
            this.imageList2.Images.SetKeyName(2, "2");
            // 
            // _ChecklistPageAutoHideControl
            // 
            this._ChecklistPageAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._ChecklistPageAutoHideControl.Location = new System.Drawing.Point(0, 0);
            this._ChecklistPageAutoHideControl.Name = "_ChecklistPageAutoHideControl";
            this._ChecklistPageAutoHideControl.Owner = this.DockMgr1;
            this._ChecklistPageAutoHideControl.Size = new System.Drawing.Size(0, 0);
            this._ChecklistPageAutoHideControl.TabIndex = 5;
            // 
            // DockMgr1
            // 
            this.DockMgr1.AnimationSpeed = Infragistics.Win.UltraWinDock.AnimationSpeed.Fastest;
            dockAreaPane1.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.HorizontalSplit;
            dockAreaPane1.DockedBefore = new System.Guid("fff1887c-561c-42b0-9285-80fb0dee20f3");
            dockableControlPane1.Control = this.pnlAbweichungMassnahme;
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(0, 300, 645, 245);
            dockableControlPane1.Size = new System.Drawing.Size(91, 100);
            dockableControlPane1.Text = "Massnahmen";
            dockableGroupPane2.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
            dockableControlPane3.Control = this.PnlMassnahmenDetail;
            dockableControlPane3.OriginalControlBounds = new System.Drawing.Rectangle(0, 20, 345, 227);
            dockableControlPane3.Size = new System.Drawing.Size(100, 100);
            dockableControlPane3.Text = "Details";
            dockableControlPane4.Control = this.PnlMassnahmenBeschreibung;
            dockableControlPane4.OriginalControlBounds = new System.Drawing.Rectangle(0, 20, 345, 227);
            dockableControlPane4.Size = new System.Drawing.Size(100, 100);
            dockableControlPane4.Text = "Beschreibung";
            dockableControlPane6.Control = this.PnlMassnahmenBegruendung;
            dockableControlPane6.OriginalControlBounds = new System.Drawing.Rectangle(0, 20, 345, 227);
            dockableControlPane6.Size = new System.Drawing.Size(100, 100);
            dockableControlPane6.Text = "Begruendung";
            dockableControlPane8.Control = this.PnlMassnahmenDokumente;
            dockableControlPane8.OriginalControlBounds = new System.Drawing.Rectangle(0, 20, 345, 227);
            dockableControlPane8.Size = new System.Drawing.Size(100, 100);
            dockableControlPane8.Text = "Dokumente";
            dockableControlPane9.Control = this.PnlErfuellungsmethode;
            dockableControlPane9.OriginalControlBounds = new System.Drawing.Rectangle(531, 195, 363, 269);
            dockableControlPane9.Size = new System.Drawing.Size(100, 100);
            dockableControlPane9.Text = "Erfüllungsmethode";
            dockableGroupPane2.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane3,
            dockableControlPane4,
            dockableControlPane6,
            dockableControlPane8,
            dockableControlPane9});
            dockableGroupPane2.SelectedTabIndex = 1;
            dockableGroupPane2.Size = new System.Drawing.Size(44, 100);
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1,
            dockableGroupPane2});
            dockAreaPane1.Size = new System.Drawing.Size(1120, 315);
            dockAreaPane2.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
            dockAreaPane2.DockedBefore = new System.Guid("62d767b5-dc82-439e-a0c8-947d34b891fd");
            dockAreaPane2.FloatingLocation = new System.Drawing.Point(755, 406);
            dockAreaPane2.Size = new System.Drawing.Size(406, 249);
            dockAreaPane5.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
            dockAreaPane5.DockedBefore = new System.Guid("4277f4e4-2903-4a40-97e6-a99ca4337667");
            dockAreaPane5.FloatingLocation = new System.Drawing.Point(764, 334);
            dockAreaPane5.Size = new System.Drawing.Size(406, 249);
            dockAreaPane6.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
            dockAreaPane6.DockedBefore = new System.Guid("8f4e3627-9363-4617-8069-d7efe331a827");
            dockAreaPane6.FloatingLocation = new System.Drawing.Point(754, 410);
            dockAreaPane6.Size = new System.Drawing.Size(406, 249);
            dockAreaPane9.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
            dockAreaPane9.DockedBefore = new System.Guid("8ac79791-73af-49a6-8500-bc9dc6ce6ece");
            dockAreaPane9.FloatingLocation = new System.Drawing.Point(758, 349);
            dockAreaPane9.Size = new System.Drawing.Size(406, 249);
            dockAreaPane11.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.HorizontalSplit;
            dockAreaPane11.DockedBefore = new System.Guid("f97afcc9-e8aa-4e61-b26b-ac384424fb1b");
            dockAreaPane11.FloatingLocation = new System.Drawing.Point(283, 513);
            dockAreaPane11.Size = new System.Drawing.Size(611, 273);
            dockAreaPane12.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
            dockAreaPane12.FloatingLocation = new System.Drawing.Point(1161, 436);
            dockAreaPane12.Size = new System.Drawing.Size(95, 407);
            this.DockMgr1.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1,
            dockAreaPane2,
            dockAreaPane5,
            dockAreaPane6,
            dockAreaPane9,
            dockAreaPane11,
            dockAreaPane12});
            this.DockMgr1.DragIndicatorStyle = Infragistics.Win.UltraWinDock.DragIndicatorStyle.VisualStudio2008;
            this.DockMgr1.DragWindowStyle = Infragistics.Win.UltraWinDock.DragWindowStyle.LayeredWindowWithIndicators;
            this.DockMgr1.HostControl = this;
            this.DockMgr1.SaveSettingsFormat = Infragistics.Win.SaveSettingsFormat.Xml;
            this.DockMgr1.SettingsKey = "ChecklistPage.DockMgr";
            this.DockMgr1.WindowStyle = Infragistics.Win.UltraWinDock.WindowStyle.Office2003;
            // 
            // _KonZertChecklistPageUnpinnedTabAreaLeft
            // 
            this._KonZertChecklistPageUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._KonZertChecklistPageUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._KonZertChecklistPageUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
            this._KonZertChecklistPageUnpinnedTabAreaLeft.Name = "_KonZertChecklistPageUnpinnedTabAreaLeft";
            this._KonZertChecklistPageUnpinnedTabAreaLeft.Owner = this.DockMgr1;
            this._KonZertChecklistPageUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 727);
            this._KonZertChecklistPageUnpinnedTabAreaLeft.TabIndex = 0;
            // 
            // _KonZertChecklistPageUnpinnedTabAreaRight
            // 
            this._KonZertChecklistPageUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._KonZertChecklistPageUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._KonZertChecklistPageUnpinnedTabAreaRight.Location = new System.Drawing.Point(1120, 0);
            this._KonZertChecklistPageUnpinnedTabAreaRight.Name = "_KonZertChecklistPageUnpinnedTabAreaRight";
            this._KonZertChecklistPageUnpinnedTabAreaRight.Owner = this.DockMgr1;
            this._KonZertChecklistPageUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 727);
            this._KonZertChecklistPageUnpinnedTabAreaRight.TabIndex = 1;
            // 
            // _KonZertChecklistPageUnpinnedTabAreaTop
            // 
            this._KonZertChecklistPageUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._KonZertChecklistPageUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._KonZertChecklistPageUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
            this._KonZertChecklistPageUnpinnedTabAreaTop.Name = "_KonZertChecklistPageUnpinnedTabAreaTop";
            this._KonZertChecklistPageUnpinnedTabAreaTop.Owner = this.DockMgr1;
            this._KonZertChecklistPageUnpinnedTabAreaTop.Size = new System.Drawing.Size(1120, 0);
            this._KonZertChecklistPageUnpinnedTabAreaTop.TabIndex = 2;
            // 
            // _KonZertChecklistPageUnpinnedTabAreaBottom
            // 
            this._KonZertChecklistPageUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._KonZertChecklistPageUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._KonZertChecklistPageUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 727);
            this._KonZertChecklistPageUnpinnedTabAreaBottom.Name = "_KonZertChecklistPageUnpinnedTabAreaBottom";
            this._KonZertChecklistPageUnpinnedTabAreaBottom.Owner = this.DockMgr1;
            this._KonZertChecklistPageUnpinnedTabAreaBottom.Size = new System.Drawing.Size(1120, 0);
            this._KonZertChecklistPageUnpinnedTabAreaBottom.TabIndex = 3;
            // 
            // _KonZertChecklistPageAutoHideControl
            // 
            this._KonZertChecklistPageAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._KonZertChecklistPageAutoHideControl.Location = new System.Drawing.Point(0, 0);
            this._KonZertChecklistPageAutoHideControl.Name = "_KonZertChecklistPageAutoHideControl";
            this._KonZertChecklistPageAutoHideControl.Owner = this.DockMgr1;
            this._KonZertChecklistPageAutoHideControl.Size = new System.Drawing.Size(0, 0);
            this._KonZertChecklistPageAutoHideControl.TabIndex = 4;
            // 
            // pnlKontrolleCheckliste
            // 
            this.pnlKontrolleCheckliste.Controls.Add(this.grdKontrolleCheckliste);
            this.pnlKontrolleCheckliste.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlKontrolleCheckliste.Location = new System.Drawing.Point(0, 61);
            this.pnlKontrolleCheckliste.Name = "pnlKontrolleCheckliste";
            this.pnlKontrolleCheckliste.Size = new System.Drawing.Size(1120, 346);
            this.pnlKontrolleCheckliste.TabIndex = 7;
            // 
            // grdKontrolleCheckliste
            // 
            this.grdKontrolleCheckliste.AllowFiltering = true;
            this.grdKontrolleCheckliste.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.grdKontrolleCheckliste.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            this.grdKontrolleCheckliste.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.grdKontrolleCheckliste.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdKontrolleCheckliste.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdKontrolleCheckliste.ExtendLastCol = true;
            this.grdKontrolleCheckliste.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.Solid;
            this.grdKontrolleCheckliste.HighLight = C1.Win.C1FlexGrid.HighLightEnum.Never;
            this.grdKontrolleCheckliste.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.None;
            this.grdKontrolleCheckliste.Location = new System.Drawing.Point(0, 0);
            this.grdKontrolleCheckliste.Name = "grdKontrolleCheckliste";
            this.grdKontrolleCheckliste.Rows.DefaultSize = 17;
            this.grdKontrolleCheckliste.Size = new System.Drawing.Size(1120, 346);
            this.grdKontrolleCheckliste.StyleInfo = resources.GetString("grdKontrolleCheckliste.StyleInfo");
            this.grdKontrolleCheckliste.TabIndex = 0;
            this.grdKontrolleCheckliste.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.Office2007Blue;
            // 
            // PnlNav
            // 
            this.PnlNav.Controls.Add(this.grdDatePicker);
            this.PnlNav.Controls.Add(this.PanelNavButtons);
            this.PnlNav.Dock = System.Windows.Forms.DockStyle.Top;
            this.PnlNav.Location = new System.Drawing.Point(0, 0);
            this.PnlNav.Name = "PnlNav";
            this.PnlNav.Size = new System.Drawing.Size(1120, 61);
            this.PnlNav.TabIndex = 2;
            // 
            // grdDatePicker
            // 
            this.grdDatePicker.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grdDatePicker.Checked = true;
            this.grdDatePicker.FlatStyle = true;
            this.grdDatePicker.Location = new System.Drawing.Point(10, 4);
            this.grdDatePicker.Margin = new System.Windows.Forms.Padding(0);
            this.grdDatePicker.MaxDate = new System.DateTime(9998, 12, 31, 0, 0, 0, 0);
            this.grdDatePicker.MinDate = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.grdDatePicker.Name = "grdDatePicker";
            this.grdDatePicker.Size = new System.Drawing.Size(104, 21);
            this.grdDatePicker.TabIndex = 7;
            this.grdDatePicker.Value = new System.DateTime(2015, 6, 2, 0, 0, 0, 0);
            this.grdDatePicker.Visible = false;
            // 
            // PanelNavButtons
            // 
            this.PanelNavButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PanelNavButtons.Controls.Add(this.btnNavStart);
            this.PanelNavButtons.Controls.Add(this.btnNavEnd);
            this.PanelNavButtons.Controls.Add(this.btnNavBack);
            this.PanelNavButtons.Controls.Add(this.btnNavNext);
            this.PanelNavButtons.Location = new System.Drawing.Point(474, 3);
            this.PanelNavButtons.Name = "PanelNavButtons";
            this.PanelNavButtons.Size = new System.Drawing.Size(646, 53);
            this.PanelNavButtons.TabIndex = 5;
            // 
            // btnNavStart
            // 
            this.btnNavStart.Image = ((System.Drawing.Image)(resources.GetObject("btnNavStart.Image")));
            this.btnNavStart.Location = new System.Drawing.Point(163, 1);
            this.btnNavStart.Name = "btnNavStart";
            this.btnNavStart.Size = new System.Drawing.Size(110, 52);
            this.btnNavStart.TabIndex = 1;
            this.btnNavStart.UseVisualStyleBackColor = true;
            this.btnNavStart.Click += new System.EventHandler(this.btnNavStart_Click);
            // 
            // btnNavEnd
            // 
            this.btnNavEnd.Image = ((System.Drawing.Image)(resources.GetObject("btnNavEnd.Image")));
            this.btnNavEnd.Location = new System.Drawing.Point(532, 1);
            this.btnNavEnd.Name = "btnNavEnd";
            this.btnNavEnd.Size = new System.Drawing.Size(110, 52);
            this.btnNavEnd.TabIndex = 3;
            this.btnNavEnd.UseVisualStyleBackColor = true;
            this.btnNavEnd.Click += new System.EventHandler(this.btnNavEnd_Click);
            // 
            // btnNavBack
            // 
            this.btnNavBack.Image = ((System.Drawing.Image)(resources.GetObject("btnNavBack.Image")));
            this.btnNavBack.Location = new System.Drawing.Point(279, 1);
            this.btnNavBack.Name = "btnNavBack";
            this.btnNavBack.Size = new System.Drawing.Size(110, 52);
            this.btnNavBack.TabIndex = 0;
            this.btnNavBack.UseVisualStyleBackColor = true;
            this.btnNavBack.Click += new System.EventHandler(this.btnNavBack_Click);
            // 
            // btnNavNext
            // 
            this.btnNavNext.Image = ((System.Drawing.Image)(resources.GetObject("btnNavNext.Image")));
            this.btnNavNext.Location = new System.Drawing.Point(416, 1);
            this.btnNavNext.Name = "btnNavNext";
            this.btnNavNext.Size = new System.Drawing.Size(110, 52);
            this.btnNavNext.TabIndex = 2;
            this.btnNavNext.UseVisualStyleBackColor = true;
            this.btnNavNext.Click += new System.EventHandler(this.btnNavNext_Click);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Controls.Add(this.dockableWindow4);
            this.windowDockingArea1.Controls.Add(this.dockableWindow1);
            this.windowDockingArea1.Controls.Add(this.dockableWindow2);
            this.windowDockingArea1.Controls.Add(this.dockableWindow5);
            this.windowDockingArea1.Controls.Add(this.dockableWindow6);
            this.windowDockingArea1.Controls.Add(this.dockableWindow3);
            this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.windowDockingArea1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea1.Location = new System.Drawing.Point(0, 407);
            this.windowDockingArea1.Name = "windowDockingArea1";
            this.windowDockingArea1.Owner = this.DockMgr1;
            this.windowDockingArea1.Size = new System.Drawing.Size(1120, 320);
            this.windowDockingArea1.TabIndex = 8;
            // 
            // dockableWindow4
            // 
            this.dockableWindow4.Controls.Add(this.pnlAbweichungMassnahme);
            this.dockableWindow4.Location = new System.Drawing.Point(0, 5);
            this.dockableWindow4.Name = "dockableWindow4";
            this.dockableWindow4.Owner = this.DockMgr1;
            this.dockableWindow4.Size = new System.Drawing.Size(752, 315);
            this.dockableWindow4.TabIndex = 9;
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Controls.Add(this.PnlMassnahmenDetail);
            this.dockableWindow1.Location = new System.Drawing.Point(-10000, 5);
            this.dockableWindow1.Name = "dockableWindow1";
            this.dockableWindow1.Owner = this.DockMgr1;
            this.dockableWindow1.Size = new System.Drawing.Size(363, 291);
            this.dockableWindow1.TabIndex = 10;
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Controls.Add(this.PnlMassnahmenBeschreibung);
            this.dockableWindow2.Location = new System.Drawing.Point(757, 5);
            this.dockableWindow2.Name = "dockableWindow2";
            this.dockableWindow2.Owner = this.DockMgr1;
            this.dockableWindow2.Size = new System.Drawing.Size(363, 291);
            this.dockableWindow2.TabIndex = 11;
            // 
            // dockableWindow5
            // 
            this.dockableWindow5.Controls.Add(this.PnlMassnahmenBegruendung);
            this.dockableWindow5.Location = new System.Drawing.Point(-10000, 5);
            this.dockableWindow5.Name = "dockableWindow5";
            this.dockableWindow5.Owner = this.DockMgr1;
            this.dockableWindow5.Size = new System.Drawing.Size(363, 291);
            this.dockableWindow5.TabIndex = 12;
            // 
            // dockableWindow6
            // 
            this.dockableWindow6.Controls.Add(this.PnlMassnahmenDokumente);
            this.dockableWindow6.Location = new System.Drawing.Point(-10000, 5);
            this.dockableWindow6.Name = "dockableWindow6";
            this.dockableWindow6.Owner = this.DockMgr1;
            this.dockableWindow6.Size = new System.Drawing.Size(752, 351);
            this.dockableWindow6.TabIndex = 13;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Controls.Add(this.PnlErfuellungsmethode);
            this.dockableWindow3.Location = new System.Drawing.Point(-10000, 5);
            this.dockableWindow3.Name = "dockableWindow3";
            this.dockableWindow3.Owner = this.DockMgr1;
            this.dockableWindow3.Size = new System.Drawing.Size(363, 291);
            this.dockableWindow3.TabIndex = 14;
            // 
            // _ChecklistPageUnpinnedTabAreaBottom
            // 
            this._ChecklistPageUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._ChecklistPageUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._ChecklistPageUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 727);
            this._ChecklistPageUnpinnedTabAreaBottom.Name = "_ChecklistPageUnpinnedTabAreaBottom";
            this._ChecklistPageUnpinnedTabAreaBottom.Owner = this.DockMgr1;
            this._ChecklistPageUnpinnedTabAreaBottom.Size = new System.Drawing.Size(1120, 0);
            this._ChecklistPageUnpinnedTabAreaBottom.TabIndex = 4;
            // 
            // _ChecklistPageUnpinnedTabAreaTop
            // 
            this._ChecklistPageUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._ChecklistPageUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._ChecklistPageUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
            this._ChecklistPageUnpinnedTabAreaTop.Name = "_ChecklistPageUnpinnedTabAreaTop";
            this._ChecklistPageUnpinnedTabAreaTop.Owner = this.DockMgr1;
            this._ChecklistPageUnpinnedTabAreaTop.Size = new System.Drawing.Size(1120, 0);
            this._ChecklistPageUnpinnedTabAreaTop.TabIndex = 3;
            // 
            // _ChecklistPageUnpinnedTabAreaRight
            // 
            this._ChecklistPageUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._ChecklistPageUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._ChecklistPageUnpinnedTabAreaRight.Location = new System.Drawing.Point(1120, 0);
            this._ChecklistPageUnpinnedTabAreaRight.Name = "_ChecklistPageUnpinnedTabAreaRight";
            this._ChecklistPageUnpinnedTabAreaRight.Owner = this.DockMgr1;
            this._ChecklistPageUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 727);
            this._ChecklistPageUnpinnedTabAreaRight.TabIndex = 2;
            // 
            // _ChecklistPageUnpinnedTabAreaLeft
            // 
            this._ChecklistPageUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._ChecklistPageUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._ChecklistPageUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
            this._ChecklistPageUnpinnedTabAreaLeft.Name = "_ChecklistPageUnpinnedTabAreaLeft";
            this._ChecklistPageUnpinnedTabAreaLeft.Owner = this.DockMgr1;
            this._ChecklistPageUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 727);
            this._ChecklistPageUnpinnedTabAreaLeft.TabIndex = 1;
            // 
            // windowDockingArea4
            // 
            this.windowDockingArea4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.windowDockingArea4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea4.Location = new System.Drawing.Point(4, 4);
            this.windowDockingArea4.Name = "windowDockingArea4";
            this.windowDockingArea4.Owner = this.DockMgr1;
            this.windowDockingArea4.Size = new System.Drawing.Size(406, 249);
            this.windowDockingArea4.TabIndex = 0;
            // 
            // windowDockingArea3
            // 
            this.windowDockingArea3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.windowDockingArea3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea3.Location = new System.Drawing.Point(4, 4);
            this.windowDockingArea3.Name = "windowDockingArea3";
            this.windowDockingArea3.Owner = this.DockMgr1;
            this.windowDockingArea3.Size = new System.Drawing.Size(406, 249);
            this.windowDockingArea3.TabIndex = 0;
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.windowDockingArea2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea2.Location = new System.Drawing.Point(4, 4);
            this.windowDockingArea2.Name = "windowDockingArea2";
            this.windowDockingArea2.Owner = this.DockMgr1;
            this.windowDockingArea2.Size = new System.Drawing.Size(406, 249);
            this.windowDockingArea2.TabIndex = 0;
            // 
            // windowDockingArea6
            // 
            this.windowDockingArea6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.windowDockingArea6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea6.Location = new System.Drawing.Point(4, 4);
            this.windowDockingArea6.Name = "windowDockingArea6";
            this.windowDockingArea6.Owner = this.DockMgr1;
            this.windowDockingArea6.Size = new System.Drawing.Size(406, 249);
            this.windowDockingArea6.TabIndex = 0;
            // 
            // windowDockingArea5
            // 
            this.windowDockingArea5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.windowDockingArea5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea5.Location = new System.Drawing.Point(4, 4);
            this.windowDockingArea5.Name = "windowDockingArea5";
            this.windowDockingArea5.Owner = this.DockMgr1;
            this.windowDockingArea5.Size = new System.Drawing.Size(611, 273);
            this.windowDockingArea5.TabIndex = 0;
            // 
            // windowDockingArea7
            // 
            this.windowDockingArea7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.windowDockingArea7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea7.Location = new System.Drawing.Point(4, 4);
            this.windowDockingArea7.Name = "windowDockingArea7";
            this.windowDockingArea7.Owner = this.DockMgr1;
            this.windowDockingArea7.Size = new System.Drawing.Size(95, 407);
            this.windowDockingArea7.TabIndex = 0;
            // 
            // tbbKontrolleChecklisteFristen_DeleteFrist
            // 
            this.tbbKontrolleChecklisteFristen_DeleteFrist.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbKontrolleChecklisteFristen_DeleteFrist.Image = ((System.Drawing.Image)(resources.GetObject("tbbKontrolleChecklisteFristen_DeleteFrist.Image")));
            this.tbbKontrolleChecklisteFristen_DeleteFrist.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbKontrolleChecklisteFristen_DeleteFrist.Name = "tbbKontrolleChecklisteFristen_DeleteFrist";
            this.tbbKontrolleChecklisteFristen_DeleteFrist.Size = new System.Drawing.Size(23, 22);
            this.tbbKontrolleChecklisteFristen_DeleteFrist.Text = "Delete Frist";
            // 
            // KonZertChecklistPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ChecklistPageAutoHideControl);
            this.Controls.Add(this._KonZertChecklistPageAutoHideControl);
            this.Controls.Add(this.pnlKontrolleCheckliste);
            this.Controls.Add(this.PnlNav);
            this.Controls.Add(this.windowDockingArea1);
            this.Controls.Add(this._KonZertChecklistPageUnpinnedTabAreaTop);
            this.Controls.Add(this._KonZertChecklistPageUnpinnedTabAreaBottom);
            this.Controls.Add(this._ChecklistPageUnpinnedTabAreaBottom);
            this.Controls.Add(this._ChecklistPageUnpinnedTabAreaTop);
            this.Controls.Add(this._KonZertChecklistPageUnpinnedTabAreaLeft);
            this.Controls.Add(this._KonZertChecklistPageUnpinnedTabAreaRight);
            this.Controls.Add(this._ChecklistPageUnpinnedTabAreaRight);
            this.Controls.Add(this._ChecklistPageUnpinnedTabAreaLeft);
            this.Name = "KonZertChecklistPage";
            this.Size = new System.Drawing.Size(1120, 727);
            this.pnlAbweichungMassnahme.ResumeLayout(false);
            this.pnlAbweichungMassnahme.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdAbweichungMassnahme)).EndInit();
            this.tooKontrolleChecklisteFristen.ResumeLayout(false);
            this.tooKontrolleChecklisteFristen.PerformLayout();
            this.PnlMassnahmenDetail.ResumeLayout(false);
            this.pnlMassnahmeTableLayout.ResumeLayout(false);
            this.pnlMassnahmeTableLayout.PerformLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.ResumeLayout(false);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.PerformLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.ResumeLayout(false);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.PerformLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.ResumeLayout(false);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.PerformLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist.ResumeLayout(false);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Frist.PerformLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.ResumeLayout(false);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.PerformLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion.ResumeLayout(false);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion.PerformLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.ResumeLayout(false);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.PerformLayout();
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte.ResumeLayout(false);
            this.pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte.PerformLayout();
            this.PnlMassnahmenBeschreibung.ResumeLayout(false);
            this.PnlMassnahmenBeschreibung.PerformLayout();
            this.pnlBeschreibung_Diff.ResumeLayout(false);
            this.PnlMassnahmenBegruendung.ResumeLayout(false);
            this.PnlMassnahmenBegruendung.PerformLayout();
            this.PnlErfuellungsmethode.ResumeLayout(false);
            this.PnlErfuellungsmethode.PerformLayout();
            this.pnlErfuellungsmethode_Diff.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DockMgr1)).EndInit();
            this.pnlKontrolleCheckliste.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdKontrolleCheckliste)).EndInit();
            this.PnlNav.ResumeLayout(false);
            this.PanelNavButtons.ResumeLayout(false);
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow4.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.dockableWindow5.ResumeLayout(false);
            this.dockableWindow6.ResumeLayout(false);
            this.dockableWindow3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
