namespace Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline
{
    partial class SanctionDeadlineDetailPage
    {

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SanctionDeadlineDetailPage));
            this.tabSanktionUndFristenManagement_SanktionUndFristenManagement = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.utpSanktionUndFristenManagement_Textfelder = new Infragistics.Win.Misc.UltraTilePanel();
            this.utlAbweichungText = new Infragistics.Win.Misc.UltraTile();
            this.pnlSanktionUndFristenManagement_Abweichung = new System.Windows.Forms.Panel();
            this.txtSanktionUndFristenManagement_AbweichungText = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.utlMassnahmeText = new Infragistics.Win.Misc.UltraTile();
            this.pnlSanktionUndFristenManagement_Massnahme = new System.Windows.Forms.Panel();
            this.txtSanktionUndFristenManagement_MassnahmeText = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.pnlSanktionUndFristenManagement__MassnahmeResponsible = new System.Windows.Forms.Panel();
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible = new System.Windows.Forms.TableLayoutPanel();
            this.lblSanktionUndFristenManagement_MassnStatus = new System.Windows.Forms.Label();
            this.cmbMassnahmenStatus_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.lblSanktionUndFristenManagement_MassnResponsible = new System.Windows.Forms.Label();
            this.txtSanktionUndFristenManagement_MassnahmeResponsible = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.utlAnmerkung = new Infragistics.Win.Misc.UltraTile();
            this.pnlSanktionUndFristenManagement_BottomFrist = new System.Windows.Forms.Panel();
            this.txtSanktionUndFristenManagement_Anmerkung = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.btnSanktionUndFristenManagement_Delete = new System.Windows.Forms.Button();
            this.utlErfuellungsmethode = new Infragistics.Win.Misc.UltraTile();
            this.pnlSanktionUndFristenManagement_ErfuellungsnachweisStatus = new System.Windows.Forms.Panel();
            this.pnlSanktionUndFristenManagement_Erfuellungsmethode = new System.Windows.Forms.Panel();
            this.txtSanktionUndFristenManagement_Erfuellungsmethode = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblSanktionUndFristenManagement_ErfuellStatus = new System.Windows.Forms.Label();
            this.cmbErfuellungsnachweisStatus_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.utlKommunikation = new Infragistics.Win.Misc.UltraTile();
            this.utlQuestion = new Infragistics.Win.Misc.UltraTile();
            this.pnlSanktionUndFristenManagement_Question = new System.Windows.Forms.Panel();
            this.txtSanktionUndFristenManagement_KontrollPunktText = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.pnlSanktionUndFristenManagement_QuestionCode = new System.Windows.Forms.FlowLayoutPanel();
            this.lblSanktionUndFristenManagement_QuestionCode = new System.Windows.Forms.Label();
            this.txtSanktionUndFristenManagement_QuestionCode = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.utlAnmerkungKCL = new Infragistics.Win.Misc.UltraTile();
            this.txtSanktionUndFristenManagement_AnmerkungKCL = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.utlMassnahmeBeschreibung = new Infragistics.Win.Misc.UltraTile();
            this.txtSanktionUndFristenManagement_MassnahmeBeschreibung = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.utlRootCauseAnalysis = new Infragistics.Win.Misc.UltraTile();
            this.txtSanktionUndFristenManagement_RootCauseAnalysis = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.utlExtendAnalysis = new Infragistics.Win.Misc.UltraTile();
            this.pnlSanktionUndFristenManagement_ExtendAnalysis = new System.Windows.Forms.Panel();
            this.txtSanktionUndFristenManagement_ExtendAnalysis = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible = new System.Windows.Forms.Panel();
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible = new System.Windows.Forms.TableLayoutPanel();
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseResponsible = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseFrist = new System.Windows.Forms.Label();
            this.txtSanktionUndFristenManagement_ExtendedAnalysisResponsible = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.dtpSanktionUndFristenManagement_ExtendedAnalysisDeadline = new Ecert.Onsite.UI.Controls.NullableDateTimePicker();
            this.utlImplementationCheck = new Infragistics.Win.Misc.UltraTile();
            this.pnlSanktionUndFristenManagement_ImplementationCheck = new System.Windows.Forms.Panel();
            this.txtSanktionUndFristenManagement_ImplementationCheck = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.pnlSanktionUndFristenManagement_ImplementationCheckFrist = new System.Windows.Forms.Panel();
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist = new System.Windows.Forms.TableLayoutPanel();
            this.dtpSanktionUndFristenManagement_ImplementationCheckDeadline = new Ecert.Onsite.UI.Controls.NullableDateTimePicker();
            this.lblSanktionUndFristenManagement_ImplementationCheckFrist = new System.Windows.Forms.Label();
            this.pnlSanktionUndFristenManagement_Top = new System.Windows.Forms.Panel();
            this.pnlSanktionUndFristenManagement_Datum = new System.Windows.Forms.Panel();
            this.lblSanktionUndFristenManagement_InspectionNumberCheckedOut = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_PersonCheckedOut = new System.Windows.Forms.Label();
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtSanktionUndFristenManagement_PersonCheckedOut = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.chkSanktionUndFristenManagement_Wiederholung = new System.Windows.Forms.CheckBox();
            this.dtpSanktionUndFristenManagement_ErledigtAm = new Ecert.Onsite.UI.Controls.NullableDateTimePicker();
            this.dtpSanktionUndFristenManagement_NaechsteErinnerung = new Ecert.Onsite.UI.Controls.NullableDateTimePicker();
            this.dtpSanktionUndFristenManagement_FaelligAm = new Ecert.Onsite.UI.Controls.NullableDateTimePicker();
            this.dtpSanktionUndFristenManagement_MaxDatum = new Ecert.Onsite.UI.Controls.NullableDateTimePicker();
            this.dtpSanktionUndFristenManagement_FristVonDatum = new Ecert.Onsite.UI.Controls.NullableDateTimePicker();
            this.cmbZeitEinheit_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.cmbFristBezugZeitpunktCmb_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.lblSanktionUndFristenManagement_Punkte = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_FristVonDatum = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_Saison = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_FristTage = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_MaxDatum = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_FaelligAm = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_ErledigtAm = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_NaechsteErinnerung = new System.Windows.Forms.Label();
            this.txtSanktionUndFristenManagement_Punkte = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtSanktionUndFristenManagement_Frist = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtSanktionUndFristenManagement_Saison = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.pnlSanktionUndFristenManagement_TopLeft = new System.Windows.Forms.Panel();
            this.txtSanktionUndFristenManagement_Nr2 = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.cmbAbweichungKategorie_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.lblSanktionUndFristenManagement_AbweichungKategorie = new System.Windows.Forms.Label();
            this.chkSanktionUndFristenManagement_RelevantFolgeAudit = new Ecert.Onsite.UI.Controls.MidetecCheckBox();
            this.cmbSanktionsstufe_Stufe = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.cmbFMInfo3_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.cmbFMInfo2_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.cmbFMInfo1_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.cmbVerantwortlichkeit_Verantwortlichkeit = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.cmbSanktionsstufenModell_Modell = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.cmbFristart_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.cmbFristStatus_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.cmbKontrollArten_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.cmbKDLZuFristenManagement_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtSanktionUndFristenManagement_Kunde = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtSanktionUndFristenManagement_PersonVerantwortlich = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtSanktionUndFristenManagement_NrFrist = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtSanktionUndFristenManagement_Nr1 = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblSanktionUndFristenManagement_Info3 = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_Info2 = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_Info1 = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_NrFrist = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_FristStatus = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_Kunde = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_FristArt = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_Sanktionsstufe = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_Verantwortlichkeit = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_KDLZuFristenManagement = new System.Windows.Forms.Label();
            this.lblSanktionUndFristenManagement_AnsprechPerson = new System.Windows.Forms.Label();
            this.tabSanktionUndFristenManagement_Main = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.tooSanktionUndFristenManagementDetail_Navi = new System.Windows.Forms.ToolStrip();
            this.tbbNaviPrevious = new System.Windows.Forms.ToolStripButton();
            this.tbblblNaviPosition = new System.Windows.Forms.ToolStripLabel();
            this.tbbNaviNext = new System.Windows.Forms.ToolStripButton();
            this.tbbLocked = new System.Windows.Forms.ToolStripLabel();
            this.pnlSanktionUndFristenManagement_Bottom = new System.Windows.Forms.Panel();
            this.btnSanktionUndFristenManagement_Apply = new System.Windows.Forms.Button();
            this.btnSanktionUndFristenManagement_OK = new System.Windows.Forms.Button();
            this.btnSanktionUndFristenManagement_Cancel = new System.Windows.Forms.Button();
            this.tabSanktionUndFristenManagement_SanktionUndFristenManagement.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.utpSanktionUndFristenManagement_Textfelder)).BeginInit();
            this.utpSanktionUndFristenManagement_Textfelder.SuspendLayout();
            this.utlAbweichungText.SuspendLayout();
            this.pnlSanktionUndFristenManagement_Abweichung.SuspendLayout();
            this.utlMassnahmeText.SuspendLayout();
            this.pnlSanktionUndFristenManagement_Massnahme.SuspendLayout();
            this.pnlSanktionUndFristenManagement__MassnahmeResponsible.SuspendLayout();
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.SuspendLayout();
            this.utlAnmerkung.SuspendLayout();
            this.pnlSanktionUndFristenManagement_BottomFrist.SuspendLayout();
            this.utlErfuellungsmethode.SuspendLayout();
            this.pnlSanktionUndFristenManagement_ErfuellungsnachweisStatus.SuspendLayout();
            this.pnlSanktionUndFristenManagement_Erfuellungsmethode.SuspendLayout();
            this.panel1.SuspendLayout();
            this.utlQuestion.SuspendLayout();
            this.pnlSanktionUndFristenManagement_Question.SuspendLayout();
            this.pnlSanktionUndFristenManagement_QuestionCode.SuspendLayout();
            this.utlAnmerkungKCL.SuspendLayout();
            this.utlMassnahmeBeschreibung.SuspendLayout();
            this.utlRootCauseAnalysis.SuspendLayout();
            this.utlExtendAnalysis.SuspendLayout();
            this.pnlSanktionUndFristenManagement_ExtendAnalysis.SuspendLayout();
            this.pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible.SuspendLayout();
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.SuspendLayout();
            this.utlImplementationCheck.SuspendLayout();
            this.pnlSanktionUndFristenManagement_ImplementationCheck.SuspendLayout();
            this.pnlSanktionUndFristenManagement_ImplementationCheckFrist.SuspendLayout();
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.SuspendLayout();
            this.pnlSanktionUndFristenManagement_Top.SuspendLayout();
            this.pnlSanktionUndFristenManagement_Datum.SuspendLayout();
            this.pnlSanktionUndFristenManagement_TopLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabSanktionUndFristenManagement_Main)).BeginInit();
            this.tabSanktionUndFristenManagement_Main.SuspendLayout();
            this.tooSanktionUndFristenManagementDetail_Navi.SuspendLayout();
            this.pnlSanktionUndFristenManagement_Bottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabSanktionUndFristenManagement_SanktionUndFristenManagement
            // 
            this.tabSanktionUndFristenManagement_SanktionUndFristenManagement.Controls.Add(this.utpSanktionUndFristenManagement_Textfelder);
            this.tabSanktionUndFristenManagement_SanktionUndFristenManagement.Controls.Add(this.pnlSanktionUndFristenManagement_Top);
            this.tabSanktionUndFristenManagement_SanktionUndFristenManagement.Location = new System.Drawing.Point(1, 23);
            this.tabSanktionUndFristenManagement_SanktionUndFristenManagement.Name = "tabSanktionUndFristenManagement_SanktionUndFristenManagement";
            this.tabSanktionUndFristenManagement_SanktionUndFristenManagement.Size = new System.Drawing.Size(979, 646);
            // 
            // utpSanktionUndFristenManagement_Textfelder
            // 
            this.utpSanktionUndFristenManagement_Textfelder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.utpSanktionUndFristenManagement_Textfelder.LargeTilePosition = Infragistics.Win.Misc.LargeTilePosition.Right;
            this.utpSanktionUndFristenManagement_Textfelder.Location = new System.Drawing.Point(0, 312);
            this.utpSanktionUndFristenManagement_Textfelder.Name = "utpSanktionUndFristenManagement_Textfelder";
            this.utpSanktionUndFristenManagement_Textfelder.NormalModeDimensions = new System.Drawing.Size(4, 3);
            this.utpSanktionUndFristenManagement_Textfelder.Size = new System.Drawing.Size(979, 334);
            this.utpSanktionUndFristenManagement_Textfelder.TabIndex = 1;
            this.utpSanktionUndFristenManagement_Textfelder.Tiles.Add(this.utlAbweichungText);
            this.utpSanktionUndFristenManagement_Textfelder.Tiles.Add(this.utlMassnahmeText);
            this.utpSanktionUndFristenManagement_Textfelder.Tiles.Add(this.utlAnmerkung);
            this.utpSanktionUndFristenManagement_Textfelder.Tiles.Add(this.utlErfuellungsmethode);
            this.utpSanktionUndFristenManagement_Textfelder.Tiles.Add(this.utlKommunikation);
            this.utpSanktionUndFristenManagement_Textfelder.Tiles.Add(this.utlQuestion);
            this.utpSanktionUndFristenManagement_Textfelder.Tiles.Add(this.utlAnmerkungKCL);
            this.utpSanktionUndFristenManagement_Textfelder.Tiles.Add(this.utlMassnahmeBeschreibung);
            this.utpSanktionUndFristenManagement_Textfelder.Tiles.Add(this.utlRootCauseAnalysis);
            this.utpSanktionUndFristenManagement_Textfelder.Tiles.Add(this.utlExtendAnalysis);
            this.utpSanktionUndFristenManagement_Textfelder.Tiles.Add(this.utlImplementationCheck);
            appearance1.TextTrimming = (Infragistics.Win.TextTrimming)9;
            this.utpSanktionUndFristenManagement_Textfelder.TileSettings.HeaderAppearance = appearance1;
            // 
            // utlAbweichungText
            // 
            this.utlAbweichungText.Caption = "AbweichungText";
            this.utlAbweichungText.Control = this.pnlSanktionUndFristenManagement_Abweichung;
            this.utlAbweichungText.Controls.Add(this.pnlSanktionUndFristenManagement_Abweichung);
            this.utlAbweichungText.Name = "utlAbweichungText";
            this.utlAbweichungText.PositionInNormalMode = new System.Drawing.Point(0, 0);
            this.utlAbweichungText.TabIndex = 0;
            // 
            // pnlSanktionUndFristenManagement_Abweichung
            // 
            this.pnlSanktionUndFristenManagement_Abweichung.Controls.Add(this.txtSanktionUndFristenManagement_AbweichungText);
            this.pnlSanktionUndFristenManagement_Abweichung.Location = new System.Drawing.Point(0, 18);
            this.pnlSanktionUndFristenManagement_Abweichung.Name = "pnlSanktionUndFristenManagement_Abweichung";
            this.pnlSanktionUndFristenManagement_Abweichung.Size = new System.Drawing.Size(228, 82);
            this.pnlSanktionUndFristenManagement_Abweichung.TabIndex = 0;
            // 
            // txtSanktionUndFristenManagement_AbweichungText
            // 
            this.txtSanktionUndFristenManagement_AbweichungText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_AbweichungText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSanktionUndFristenManagement_AbweichungText.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_AbweichungText.Location = new System.Drawing.Point(0, 0);
            this.txtSanktionUndFristenManagement_AbweichungText.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_AbweichungText.Multiline = true;
            this.txtSanktionUndFristenManagement_AbweichungText.Name = "txtSanktionUndFristenManagement_AbweichungText";
            this.txtSanktionUndFristenManagement_AbweichungText.ObjektProperties.Attribut = "AbweichungText";
            this.txtSanktionUndFristenManagement_AbweichungText.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_AbweichungText.Size = new System.Drawing.Size(228, 82);
            this.txtSanktionUndFristenManagement_AbweichungText.TabIndex = 0;
            this.txtSanktionUndFristenManagement_AbweichungText.TabStop = false;
            // 
            // utlMassnahmeText
            // 
            this.utlMassnahmeText.Caption = "MassnahmeText";
            this.utlMassnahmeText.Control = this.pnlSanktionUndFristenManagement_Massnahme;
            this.utlMassnahmeText.Controls.Add(this.pnlSanktionUndFristenManagement_Massnahme);
            this.utlMassnahmeText.Name = "utlMassnahmeText";
            this.utlMassnahmeText.PositionInNormalMode = new System.Drawing.Point(1, 0);
            this.utlMassnahmeText.TabIndex = 1;
            // 
            // pnlSanktionUndFristenManagement_Massnahme
            // 
            this.pnlSanktionUndFristenManagement_Massnahme.Controls.Add(this.txtSanktionUndFristenManagement_MassnahmeText);
            this.pnlSanktionUndFristenManagement_Massnahme.Controls.Add(this.pnlSanktionUndFristenManagement__MassnahmeResponsible);
            this.pnlSanktionUndFristenManagement_Massnahme.Location = new System.Drawing.Point(0, 18);
            this.pnlSanktionUndFristenManagement_Massnahme.Name = "pnlSanktionUndFristenManagement_Massnahme";
            this.pnlSanktionUndFristenManagement_Massnahme.Size = new System.Drawing.Size(228, 82);
            this.pnlSanktionUndFristenManagement_Massnahme.TabIndex = 0;
            // 
            // txtSanktionUndFristenManagement_MassnahmeText
            // 
            this.txtSanktionUndFristenManagement_MassnahmeText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_MassnahmeText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSanktionUndFristenManagement_MassnahmeText.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_MassnahmeText.Location = new System.Drawing.Point(0, 51);
            this.txtSanktionUndFristenManagement_MassnahmeText.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_MassnahmeText.Multiline = true;
            this.txtSanktionUndFristenManagement_MassnahmeText.Name = "txtSanktionUndFristenManagement_MassnahmeText";
            this.txtSanktionUndFristenManagement_MassnahmeText.ObjektProperties.Attribut = "MassnahmeText";
            this.txtSanktionUndFristenManagement_MassnahmeText.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_MassnahmeText.Size = new System.Drawing.Size(228, 31);
            this.txtSanktionUndFristenManagement_MassnahmeText.TabIndex = 1;
            this.txtSanktionUndFristenManagement_MassnahmeText.TabStop = false;
            // 
            // pnlSanktionUndFristenManagement__MassnahmeResponsible
            // 
            this.pnlSanktionUndFristenManagement__MassnahmeResponsible.AutoSize = true;
            this.pnlSanktionUndFristenManagement__MassnahmeResponsible.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlSanktionUndFristenManagement__MassnahmeResponsible.Controls.Add(this.tlpSanktionUndFristenManagement_MassnahmeResponsible);
            this.pnlSanktionUndFristenManagement__MassnahmeResponsible.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSanktionUndFristenManagement__MassnahmeResponsible.Location = new System.Drawing.Point(0, 0);
            this.pnlSanktionUndFristenManagement__MassnahmeResponsible.Name = "pnlSanktionUndFristenManagement__MassnahmeResponsible";
            this.pnlSanktionUndFristenManagement__MassnahmeResponsible.Size = new System.Drawing.Size(228, 51);
            this.pnlSanktionUndFristenManagement__MassnahmeResponsible.TabIndex = 0;
            // 
            // tlpSanktionUndFristenManagement_MassnahmeResponsible
            // 
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.AutoSize = true;
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.ColumnCount = 2;
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.Controls.Add(this.lblSanktionUndFristenManagement_MassnStatus, 0, 0);
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.Controls.Add(this.cmbMassnahmenStatus_Bezeichnung, 1, 0);
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.Controls.Add(this.lblSanktionUndFristenManagement_MassnResponsible, 0, 1);
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.Controls.Add(this.txtSanktionUndFristenManagement_MassnahmeResponsible, 1, 1);
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.Location = new System.Drawing.Point(0, 0);
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.Name = "tlpSanktionUndFristenManagement_MassnahmeResponsible";
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.RowCount = 2;
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.Size = new System.Drawing.Size(228, 51);
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.TabIndex = 2;
            // 
            // lblSanktionUndFristenManagement_MassnStatus
            // 
            this.lblSanktionUndFristenManagement_MassnStatus.AutoSize = true;
            this.lblSanktionUndFristenManagement_MassnStatus.Location = new System.Drawing.Point(3, 6);
            this.lblSanktionUndFristenManagement_MassnStatus.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.lblSanktionUndFristenManagement_MassnStatus.Name = "lblSanktionUndFristenManagement_MassnStatus";
            this.lblSanktionUndFristenManagement_MassnStatus.Size = new System.Drawing.Size(37, 13);
            this.lblSanktionUndFristenManagement_MassnStatus.TabIndex = 0;
            this.lblSanktionUndFristenManagement_MassnStatus.Text = "Status";
            // 
            // cmbMassnahmenStatus_Bezeichnung
            // 
            this.cmbMassnahmenStatus_Bezeichnung.DataItemMember = "STMassnahmenstatus";
            this.cmbMassnahmenStatus_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbMassnahmenStatus_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMassnahmenStatus_Bezeichnung.Location = new System.Drawing.Point(82, 2);
            this.cmbMassnahmenStatus_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbMassnahmenStatus_Bezeichnung.Name = "cmbMassnahmenStatus_Bezeichnung";
            this.cmbMassnahmenStatus_Bezeichnung.ObjektProperties.Attribut = "FK_MassnahmenStatus";
            this.cmbMassnahmenStatus_Bezeichnung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbMassnahmenStatus_Bezeichnung.Size = new System.Drawing.Size(144, 21);
            this.cmbMassnahmenStatus_Bezeichnung.TabIndex = 1;
            this.cmbMassnahmenStatus_Bezeichnung.Tag = "SanktionUndFristenManagement_FK_MassnahmenStatus";
            this.cmbMassnahmenStatus_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbMassnahmenStatus_Bezeichnung.ValueMember = "PK_ST";
            // 
            // lblSanktionUndFristenManagement_MassnResponsible
            // 
            this.lblSanktionUndFristenManagement_MassnResponsible.AutoSize = true;
            this.lblSanktionUndFristenManagement_MassnResponsible.Location = new System.Drawing.Point(3, 31);
            this.lblSanktionUndFristenManagement_MassnResponsible.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.lblSanktionUndFristenManagement_MassnResponsible.Name = "lblSanktionUndFristenManagement_MassnResponsible";
            this.lblSanktionUndFristenManagement_MassnResponsible.Size = new System.Drawing.Size(74, 13);
            this.lblSanktionUndFristenManagement_MassnResponsible.TabIndex = 2;
            this.lblSanktionUndFristenManagement_MassnResponsible.Text = "Verantwortlich";
            // 
            // txtSanktionUndFristenManagement_MassnahmeResponsible
            // 
            this.txtSanktionUndFristenManagement_MassnahmeResponsible.Location = new System.Drawing.Point(83, 28);
            this.txtSanktionUndFristenManagement_MassnahmeResponsible.Name = "txtSanktionUndFristenManagement_MassnahmeResponsible";
            this.txtSanktionUndFristenManagement_MassnahmeResponsible.Size = new System.Drawing.Size(142, 20);
            this.txtSanktionUndFristenManagement_MassnahmeResponsible.TabIndex = 3;
            // 
            // utlAnmerkung
            // 
            this.utlAnmerkung.Caption = "Anmerkung";
            this.utlAnmerkung.Control = this.pnlSanktionUndFristenManagement_BottomFrist;
            this.utlAnmerkung.Controls.Add(this.pnlSanktionUndFristenManagement_BottomFrist);
            this.utlAnmerkung.Name = "utlAnmerkung";
            this.utlAnmerkung.PositionInNormalMode = new System.Drawing.Point(2, 1);
            this.utlAnmerkung.TabIndex = 2;
            // 
            // pnlSanktionUndFristenManagement_BottomFrist
            // 
            this.pnlSanktionUndFristenManagement_BottomFrist.Controls.Add(this.txtSanktionUndFristenManagement_Anmerkung);
            this.pnlSanktionUndFristenManagement_BottomFrist.Controls.Add(this.btnSanktionUndFristenManagement_Delete);
            this.pnlSanktionUndFristenManagement_BottomFrist.Location = new System.Drawing.Point(0, 18);
            this.pnlSanktionUndFristenManagement_BottomFrist.Name = "pnlSanktionUndFristenManagement_BottomFrist";
            this.pnlSanktionUndFristenManagement_BottomFrist.Size = new System.Drawing.Size(228, 82);
            this.pnlSanktionUndFristenManagement_BottomFrist.TabIndex = 0;
            // 
            // txtSanktionUndFristenManagement_Anmerkung
            // 
            this.txtSanktionUndFristenManagement_Anmerkung.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_Anmerkung.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSanktionUndFristenManagement_Anmerkung.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_Anmerkung.Location = new System.Drawing.Point(0, 0);
            this.txtSanktionUndFristenManagement_Anmerkung.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_Anmerkung.Multiline = true;
            this.txtSanktionUndFristenManagement_Anmerkung.Name = "txtSanktionUndFristenManagement_Anmerkung";
            this.txtSanktionUndFristenManagement_Anmerkung.ObjektProperties.Attribut = "Anmerkung";
            this.txtSanktionUndFristenManagement_Anmerkung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_Anmerkung.Size = new System.Drawing.Size(228, 82);
            this.txtSanktionUndFristenManagement_Anmerkung.TabIndex = 0;
            this.txtSanktionUndFristenManagement_Anmerkung.TabStop = false;
            // 
            // btnSanktionUndFristenManagement_Delete
            // 
            this.btnSanktionUndFristenManagement_Delete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSanktionUndFristenManagement_Delete.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSanktionUndFristenManagement_Delete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSanktionUndFristenManagement_Delete.Location = new System.Drawing.Point(-2, 54);
            this.btnSanktionUndFristenManagement_Delete.Name = "btnSanktionUndFristenManagement_Delete";
            this.btnSanktionUndFristenManagement_Delete.Size = new System.Drawing.Size(104, 23);
            this.btnSanktionUndFristenManagement_Delete.TabIndex = 1;
            this.btnSanktionUndFristenManagement_Delete.Text = "Löschen";
            // 
            // utlErfuellungsmethode
            // 
            this.utlErfuellungsmethode.Caption = "Erfuellungsmethode";
            this.utlErfuellungsmethode.Control = this.pnlSanktionUndFristenManagement_ErfuellungsnachweisStatus;
            this.utlErfuellungsmethode.Controls.Add(this.pnlSanktionUndFristenManagement_ErfuellungsnachweisStatus);
            this.utlErfuellungsmethode.Name = "utlErfuellungsmethode";
            this.utlErfuellungsmethode.PositionInNormalMode = new System.Drawing.Point(2, 0);
            this.utlErfuellungsmethode.TabIndex = 3;
            // 
            // pnlSanktionUndFristenManagement_ErfuellungsnachweisStatus
            // 
            this.pnlSanktionUndFristenManagement_ErfuellungsnachweisStatus.Controls.Add(this.pnlSanktionUndFristenManagement_Erfuellungsmethode);
            this.pnlSanktionUndFristenManagement_ErfuellungsnachweisStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSanktionUndFristenManagement_ErfuellungsnachweisStatus.Location = new System.Drawing.Point(0, 18);
            this.pnlSanktionUndFristenManagement_ErfuellungsnachweisStatus.Name = "pnlSanktionUndFristenManagement_ErfuellungsnachweisStatus";
            this.pnlSanktionUndFristenManagement_ErfuellungsnachweisStatus.Size = new System.Drawing.Size(228, 82);
            this.pnlSanktionUndFristenManagement_ErfuellungsnachweisStatus.TabIndex = 0;
            // 
            // pnlSanktionUndFristenManagement_Erfuellungsmethode
            // 
            this.pnlSanktionUndFristenManagement_Erfuellungsmethode.Controls.Add(this.txtSanktionUndFristenManagement_Erfuellungsmethode);
            this.pnlSanktionUndFristenManagement_Erfuellungsmethode.Controls.Add(this.panel1);
            this.pnlSanktionUndFristenManagement_Erfuellungsmethode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSanktionUndFristenManagement_Erfuellungsmethode.Location = new System.Drawing.Point(0, 0);
            this.pnlSanktionUndFristenManagement_Erfuellungsmethode.Name = "pnlSanktionUndFristenManagement_Erfuellungsmethode";
            this.pnlSanktionUndFristenManagement_Erfuellungsmethode.Size = new System.Drawing.Size(228, 82);
            this.pnlSanktionUndFristenManagement_Erfuellungsmethode.TabIndex = 0;
            // 
            // txtSanktionUndFristenManagement_Erfuellungsmethode
            // 
            this.txtSanktionUndFristenManagement_Erfuellungsmethode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_Erfuellungsmethode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSanktionUndFristenManagement_Erfuellungsmethode.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_Erfuellungsmethode.Location = new System.Drawing.Point(0, 26);
            this.txtSanktionUndFristenManagement_Erfuellungsmethode.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_Erfuellungsmethode.Multiline = true;
            this.txtSanktionUndFristenManagement_Erfuellungsmethode.Name = "txtSanktionUndFristenManagement_Erfuellungsmethode";
            this.txtSanktionUndFristenManagement_Erfuellungsmethode.ObjektProperties.Attribut = "Erfuellungsmethode";
            this.txtSanktionUndFristenManagement_Erfuellungsmethode.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_Erfuellungsmethode.Size = new System.Drawing.Size(228, 56);
            this.txtSanktionUndFristenManagement_Erfuellungsmethode.TabIndex = 1;
            this.txtSanktionUndFristenManagement_Erfuellungsmethode.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.lblSanktionUndFristenManagement_ErfuellStatus);
            this.panel1.Controls.Add(this.cmbErfuellungsnachweisStatus_Bezeichnung);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(228, 26);
            this.panel1.TabIndex = 0;
            // 
            // lblSanktionUndFristenManagement_ErfuellStatus
            // 
            this.lblSanktionUndFristenManagement_ErfuellStatus.AutoSize = true;
            this.lblSanktionUndFristenManagement_ErfuellStatus.Location = new System.Drawing.Point(3, 6);
            this.lblSanktionUndFristenManagement_ErfuellStatus.Name = "lblSanktionUndFristenManagement_ErfuellStatus";
            this.lblSanktionUndFristenManagement_ErfuellStatus.Size = new System.Drawing.Size(40, 13);
            this.lblSanktionUndFristenManagement_ErfuellStatus.TabIndex = 0;
            this.lblSanktionUndFristenManagement_ErfuellStatus.Text = "Status:";
            this.lblSanktionUndFristenManagement_ErfuellStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbErfuellungsnachweisStatus_Bezeichnung
            // 
            this.cmbErfuellungsnachweisStatus_Bezeichnung.DataItemMember = "STErfuellungsnachweisStatus";
            this.cmbErfuellungsnachweisStatus_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbErfuellungsnachweisStatus_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbErfuellungsnachweisStatus_Bezeichnung.Location = new System.Drawing.Point(70, 3);
            this.cmbErfuellungsnachweisStatus_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbErfuellungsnachweisStatus_Bezeichnung.Name = "cmbErfuellungsnachweisStatus_Bezeichnung";
            this.cmbErfuellungsnachweisStatus_Bezeichnung.ObjektProperties.Attribut = "FK_ErfuellungsnachweisStatus";
            this.cmbErfuellungsnachweisStatus_Bezeichnung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbErfuellungsnachweisStatus_Bezeichnung.Size = new System.Drawing.Size(100, 21);
            this.cmbErfuellungsnachweisStatus_Bezeichnung.TabIndex = 1;
            this.cmbErfuellungsnachweisStatus_Bezeichnung.Tag = "SanktionUndFristenManagement_FK_ErfuellungsnachweisStatus";
            this.cmbErfuellungsnachweisStatus_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbErfuellungsnachweisStatus_Bezeichnung.ValueMember = "PK_ST";
            // 
            // utlKommunikation
            // 
            this.utlKommunikation.Caption = "Kommunikation";
            this.utlKommunikation.Name = "utlKommunikation";
            this.utlKommunikation.PositionInNormalMode = new System.Drawing.Point(0, 1);
            this.utlKommunikation.TabIndex = 4;
            this.utlKommunikation.Visible = false;
            // 
            // utlQuestion
            // 
            this.utlQuestion.Caption = "Question";
            this.utlQuestion.Control = this.pnlSanktionUndFristenManagement_Question;
            this.utlQuestion.Controls.Add(this.pnlSanktionUndFristenManagement_Question);
            this.utlQuestion.Name = "utlQuestion";
            this.utlQuestion.PositionInNormalMode = new System.Drawing.Point(3, 0);
            this.utlQuestion.TabIndex = 0;
            // 
            // pnlSanktionUndFristenManagement_Question
            // 
            this.pnlSanktionUndFristenManagement_Question.Controls.Add(this.txtSanktionUndFristenManagement_KontrollPunktText);
            this.pnlSanktionUndFristenManagement_Question.Controls.Add(this.pnlSanktionUndFristenManagement_QuestionCode);
            this.pnlSanktionUndFristenManagement_Question.Location = new System.Drawing.Point(0, 18);
            this.pnlSanktionUndFristenManagement_Question.Name = "pnlSanktionUndFristenManagement_Question";
            this.pnlSanktionUndFristenManagement_Question.Size = new System.Drawing.Size(228, 82);
            this.pnlSanktionUndFristenManagement_Question.TabIndex = 0;
            // 
            // txtSanktionUndFristenManagement_KontrollPunktText
            // 
            this.txtSanktionUndFristenManagement_KontrollPunktText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_KontrollPunktText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSanktionUndFristenManagement_KontrollPunktText.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_KontrollPunktText.Location = new System.Drawing.Point(0, 24);
            this.txtSanktionUndFristenManagement_KontrollPunktText.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_KontrollPunktText.Multiline = true;
            this.txtSanktionUndFristenManagement_KontrollPunktText.Name = "txtSanktionUndFristenManagement_KontrollPunktText";
            this.txtSanktionUndFristenManagement_KontrollPunktText.ObjektProperties.Attribut = "KontrollPunktText";
            this.txtSanktionUndFristenManagement_KontrollPunktText.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_KontrollPunktText.Size = new System.Drawing.Size(228, 58);
            this.txtSanktionUndFristenManagement_KontrollPunktText.TabIndex = 1;
            this.txtSanktionUndFristenManagement_KontrollPunktText.TabStop = false;
            // 
            // pnlSanktionUndFristenManagement_QuestionCode
            // 
            this.pnlSanktionUndFristenManagement_QuestionCode.AutoSize = true;
            this.pnlSanktionUndFristenManagement_QuestionCode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlSanktionUndFristenManagement_QuestionCode.Controls.Add(this.lblSanktionUndFristenManagement_QuestionCode);
            this.pnlSanktionUndFristenManagement_QuestionCode.Controls.Add(this.txtSanktionUndFristenManagement_QuestionCode);
            this.pnlSanktionUndFristenManagement_QuestionCode.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSanktionUndFristenManagement_QuestionCode.Location = new System.Drawing.Point(0, 0);
            this.pnlSanktionUndFristenManagement_QuestionCode.Name = "pnlSanktionUndFristenManagement_QuestionCode";
            this.pnlSanktionUndFristenManagement_QuestionCode.Size = new System.Drawing.Size(228, 24);
            this.pnlSanktionUndFristenManagement_QuestionCode.TabIndex = 0;
            // 
            // lblSanktionUndFristenManagement_QuestionCode
            // 
            this.lblSanktionUndFristenManagement_QuestionCode.AutoSize = true;
            this.lblSanktionUndFristenManagement_QuestionCode.Location = new System.Drawing.Point(3, 0);
            this.lblSanktionUndFristenManagement_QuestionCode.Name = "lblSanktionUndFristenManagement_QuestionCode";
            this.lblSanktionUndFristenManagement_QuestionCode.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.lblSanktionUndFristenManagement_QuestionCode.Size = new System.Drawing.Size(35, 17);
            this.lblSanktionUndFristenManagement_QuestionCode.TabIndex = 0;
            this.lblSanktionUndFristenManagement_QuestionCode.Text = "Code:";
            // 
            // txtSanktionUndFristenManagement_QuestionCode
            // 
            this.txtSanktionUndFristenManagement_QuestionCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_QuestionCode.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_QuestionCode.Location = new System.Drawing.Point(43, 2);
            this.txtSanktionUndFristenManagement_QuestionCode.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_QuestionCode.Name = "txtSanktionUndFristenManagement_QuestionCode";
            this.txtSanktionUndFristenManagement_QuestionCode.ObjektProperties.Attribut = "CodeCheckliste";
            this.txtSanktionUndFristenManagement_QuestionCode.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_QuestionCode.Size = new System.Drawing.Size(100, 20);
            this.txtSanktionUndFristenManagement_QuestionCode.TabIndex = 1;
            // 
            // utlAnmerkungKCL
            // 
            this.utlAnmerkungKCL.Caption = "Anmerkung (Checkliste)";
            this.utlAnmerkungKCL.Control = this.txtSanktionUndFristenManagement_AnmerkungKCL;
            this.utlAnmerkungKCL.Controls.Add(this.txtSanktionUndFristenManagement_AnmerkungKCL);
            this.utlAnmerkungKCL.Name = "utlAnmerkungKCL";
            this.utlAnmerkungKCL.PositionInNormalMode = new System.Drawing.Point(3, 1);
            this.utlAnmerkungKCL.TabIndex = 6;
            // 
            // txtSanktionUndFristenManagement_AnmerkungKCL
            // 
            this.txtSanktionUndFristenManagement_AnmerkungKCL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_AnmerkungKCL.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSanktionUndFristenManagement_AnmerkungKCL.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_AnmerkungKCL.Location = new System.Drawing.Point(0, 18);
            this.txtSanktionUndFristenManagement_AnmerkungKCL.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_AnmerkungKCL.Multiline = true;
            this.txtSanktionUndFristenManagement_AnmerkungKCL.Name = "txtSanktionUndFristenManagement_AnmerkungKCL";
            this.txtSanktionUndFristenManagement_AnmerkungKCL.ObjektProperties.Attribut = "AnmerkungKCL";
            this.txtSanktionUndFristenManagement_AnmerkungKCL.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_AnmerkungKCL.ReadOnly = true;
            this.txtSanktionUndFristenManagement_AnmerkungKCL.Size = new System.Drawing.Size(228, 82);
            this.txtSanktionUndFristenManagement_AnmerkungKCL.TabIndex = 1;
            this.txtSanktionUndFristenManagement_AnmerkungKCL.TabStop = false;
            // 
            // utlMassnahmeBeschreibung
            // 
            this.utlMassnahmeBeschreibung.Caption = "MassnahmeBeschreibung";
            this.utlMassnahmeBeschreibung.Control = this.txtSanktionUndFristenManagement_MassnahmeBeschreibung;
            this.utlMassnahmeBeschreibung.Controls.Add(this.txtSanktionUndFristenManagement_MassnahmeBeschreibung);
            this.utlMassnahmeBeschreibung.Name = "utlMassnahmeBeschreibung";
            this.utlMassnahmeBeschreibung.PositionInNormalMode = new System.Drawing.Point(1, 1);
            this.utlMassnahmeBeschreibung.TabIndex = 5;
            // 
            // txtSanktionUndFristenManagement_MassnahmeBeschreibung
            // 
            this.txtSanktionUndFristenManagement_MassnahmeBeschreibung.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_MassnahmeBeschreibung.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSanktionUndFristenManagement_MassnahmeBeschreibung.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_MassnahmeBeschreibung.Location = new System.Drawing.Point(0, 18);
            this.txtSanktionUndFristenManagement_MassnahmeBeschreibung.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_MassnahmeBeschreibung.Multiline = true;
            this.txtSanktionUndFristenManagement_MassnahmeBeschreibung.Name = "txtSanktionUndFristenManagement_MassnahmeBeschreibung";
            this.txtSanktionUndFristenManagement_MassnahmeBeschreibung.ObjektProperties.Attribut = "MassnahmeBeschreibung";
            this.txtSanktionUndFristenManagement_MassnahmeBeschreibung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_MassnahmeBeschreibung.Size = new System.Drawing.Size(228, 82);
            this.txtSanktionUndFristenManagement_MassnahmeBeschreibung.TabIndex = 0;
            this.txtSanktionUndFristenManagement_MassnahmeBeschreibung.TabStop = false;
            // 
            // utlRootCauseAnalysis
            // 
            this.utlRootCauseAnalysis.Caption = "RootCauseAnalysis";
            this.utlRootCauseAnalysis.Control = this.txtSanktionUndFristenManagement_RootCauseAnalysis;
            this.utlRootCauseAnalysis.Controls.Add(this.txtSanktionUndFristenManagement_RootCauseAnalysis);
            this.utlRootCauseAnalysis.Name = "utlRootCauseAnalysis";
            this.utlRootCauseAnalysis.PositionInNormalMode = new System.Drawing.Point(0, 2);
            this.utlRootCauseAnalysis.TabIndex = 7;
            // 
            // txtSanktionUndFristenManagement_RootCauseAnalysis
            // 
            this.txtSanktionUndFristenManagement_RootCauseAnalysis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_RootCauseAnalysis.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSanktionUndFristenManagement_RootCauseAnalysis.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_RootCauseAnalysis.Location = new System.Drawing.Point(0, 18);
            this.txtSanktionUndFristenManagement_RootCauseAnalysis.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_RootCauseAnalysis.Multiline = true;
            this.txtSanktionUndFristenManagement_RootCauseAnalysis.Name = "txtSanktionUndFristenManagement_RootCauseAnalysis";
            this.txtSanktionUndFristenManagement_RootCauseAnalysis.ObjektProperties.Attribut = "RootCauseAnalysis";
            this.txtSanktionUndFristenManagement_RootCauseAnalysis.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_RootCauseAnalysis.Size = new System.Drawing.Size(228, 82);
            this.txtSanktionUndFristenManagement_RootCauseAnalysis.TabIndex = 1;
            this.txtSanktionUndFristenManagement_RootCauseAnalysis.TabStop = false;
            // 
            // utlExtendAnalysis
            // 
            this.utlExtendAnalysis.Caption = "ExtendAnalysis";
            this.utlExtendAnalysis.Control = this.pnlSanktionUndFristenManagement_ExtendAnalysis;
            this.utlExtendAnalysis.Controls.Add(this.pnlSanktionUndFristenManagement_ExtendAnalysis);
            this.utlExtendAnalysis.Name = "utlExtendAnalysis";
            this.utlExtendAnalysis.PositionInNormalMode = new System.Drawing.Point(1, 2);
            this.utlExtendAnalysis.TabIndex = 8;
            // 
            // pnlSanktionUndFristenManagement_ExtendAnalysis
            // 
            this.pnlSanktionUndFristenManagement_ExtendAnalysis.Controls.Add(this.txtSanktionUndFristenManagement_ExtendAnalysis);
            this.pnlSanktionUndFristenManagement_ExtendAnalysis.Controls.Add(this.pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible);
            this.pnlSanktionUndFristenManagement_ExtendAnalysis.Location = new System.Drawing.Point(0, 18);
            this.pnlSanktionUndFristenManagement_ExtendAnalysis.Name = "pnlSanktionUndFristenManagement_ExtendAnalysis";
            this.pnlSanktionUndFristenManagement_ExtendAnalysis.Size = new System.Drawing.Size(228, 82);
            this.pnlSanktionUndFristenManagement_ExtendAnalysis.TabIndex = 2;
            // 
            // txtSanktionUndFristenManagement_ExtendAnalysis
            // 
            this.txtSanktionUndFristenManagement_ExtendAnalysis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_ExtendAnalysis.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSanktionUndFristenManagement_ExtendAnalysis.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_ExtendAnalysis.Location = new System.Drawing.Point(0, 52);
            this.txtSanktionUndFristenManagement_ExtendAnalysis.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_ExtendAnalysis.Multiline = true;
            this.txtSanktionUndFristenManagement_ExtendAnalysis.Name = "txtSanktionUndFristenManagement_ExtendAnalysis";
            this.txtSanktionUndFristenManagement_ExtendAnalysis.ObjektProperties.Attribut = "ExtendAnalysis";
            this.txtSanktionUndFristenManagement_ExtendAnalysis.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_ExtendAnalysis.Size = new System.Drawing.Size(228, 30);
            this.txtSanktionUndFristenManagement_ExtendAnalysis.TabIndex = 1;
            this.txtSanktionUndFristenManagement_ExtendAnalysis.TabStop = false;
            // 
            // pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible
            // 
            this.pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible.AutoSize = true;
            this.pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible.Controls.Add(this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible);
            this.pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible.Location = new System.Drawing.Point(0, 0);
            this.pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible.Name = "pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible";
            this.pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible.Size = new System.Drawing.Size(228, 52);
            this.pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible.TabIndex = 3;
            // 
            // tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible
            // 
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.AutoSize = true;
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.ColumnCount = 2;
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.Controls.Add(this.lblSanktionUndFristenManagement_AuswirkungsAnalyseResponsible, 0, 0);
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.Controls.Add(this.lblSanktionUndFristenManagement_AuswirkungsAnalyseFrist, 0, 1);
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.Controls.Add(this.txtSanktionUndFristenManagement_ExtendedAnalysisResponsible, 1, 0);
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.Controls.Add(this.dtpSanktionUndFristenManagement_ExtendedAnalysisDeadline, 1, 1);
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.Location = new System.Drawing.Point(0, 0);
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.Name = "tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible";
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.RowCount = 2;
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.Size = new System.Drawing.Size(228, 52);
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.TabIndex = 0;
            // 
            // lblSanktionUndFristenManagement_AuswirkungsAnalyseResponsible
            // 
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.AutoSize = true;
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.Location = new System.Drawing.Point(3, 6);
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.Name = "lblSanktionUndFristenManagement_AuswirkungsAnalyseResponsible";
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.Size = new System.Drawing.Size(74, 13);
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.TabIndex = 0;
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.Text = "Verantwortlich";
            // 
            // lblSanktionUndFristenManagement_AuswirkungsAnalyseFrist
            // 
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseFrist.AutoSize = true;
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseFrist.Location = new System.Drawing.Point(3, 32);
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseFrist.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseFrist.Name = "lblSanktionUndFristenManagement_AuswirkungsAnalyseFrist";
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseFrist.Size = new System.Drawing.Size(26, 13);
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseFrist.TabIndex = 1;
            this.lblSanktionUndFristenManagement_AuswirkungsAnalyseFrist.Text = "Frist";
            // 
            // txtSanktionUndFristenManagement_ExtendedAnalysisResponsible
            // 
            this.txtSanktionUndFristenManagement_ExtendedAnalysisResponsible.Location = new System.Drawing.Point(83, 3);
            this.txtSanktionUndFristenManagement_ExtendedAnalysisResponsible.Name = "txtSanktionUndFristenManagement_ExtendedAnalysisResponsible";
            this.txtSanktionUndFristenManagement_ExtendedAnalysisResponsible.Size = new System.Drawing.Size(142, 20);
            this.txtSanktionUndFristenManagement_ExtendedAnalysisResponsible.TabIndex = 3;
            // 
            // dtpSanktionUndFristenManagement_ExtendedAnalysisDeadline
            // 
            this.dtpSanktionUndFristenManagement_ExtendedAnalysisDeadline.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpSanktionUndFristenManagement_ExtendedAnalysisDeadline.Location = new System.Drawing.Point(83, 29);
            this.dtpSanktionUndFristenManagement_ExtendedAnalysisDeadline.Name = "dtpSanktionUndFristenManagement_ExtendedAnalysisDeadline";
            this.dtpSanktionUndFristenManagement_ExtendedAnalysisDeadline.ShowCheckBox = true;
            this.dtpSanktionUndFristenManagement_ExtendedAnalysisDeadline.Size = new System.Drawing.Size(142, 20);
            this.dtpSanktionUndFristenManagement_ExtendedAnalysisDeadline.TabIndex = 4;
            this.dtpSanktionUndFristenManagement_ExtendedAnalysisDeadline.Value = new System.DateTime(2017, 12, 5, 9, 24, 17, 948);
            this.dtpSanktionUndFristenManagement_ExtendedAnalysisDeadline.ValueOrNull = new System.DateTime(2017, 12, 5, 9, 24, 17, 948);
            // 
            // utlImplementationCheck
            // 
            this.utlImplementationCheck.Caption = "ImplementationCheck";
            this.utlImplementationCheck.Control = this.pnlSanktionUndFristenManagement_ImplementationCheck;
            this.utlImplementationCheck.Controls.Add(this.pnlSanktionUndFristenManagement_ImplementationCheck);
            this.utlImplementationCheck.Name = "utlImplementationCheck";
            this.utlImplementationCheck.PositionInNormalMode = new System.Drawing.Point(2, 2);
            this.utlImplementationCheck.TabIndex = 9;
            // 
            // pnlSanktionUndFristenManagement_ImplementationCheck
            // 
            this.pnlSanktionUndFristenManagement_ImplementationCheck.Controls.Add(this.txtSanktionUndFristenManagement_ImplementationCheck);
            this.pnlSanktionUndFristenManagement_ImplementationCheck.Controls.Add(this.pnlSanktionUndFristenManagement_ImplementationCheckFrist);
            this.pnlSanktionUndFristenManagement_ImplementationCheck.Location = new System.Drawing.Point(0, 18);
            this.pnlSanktionUndFristenManagement_ImplementationCheck.Name = "pnlSanktionUndFristenManagement_ImplementationCheck";
            this.pnlSanktionUndFristenManagement_ImplementationCheck.Size = new System.Drawing.Size(228, 82);
            this.pnlSanktionUndFristenManagement_ImplementationCheck.TabIndex = 2;
            // 
            // txtSanktionUndFristenManagement_ImplementationCheck
            // 
            this.txtSanktionUndFristenManagement_ImplementationCheck.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_ImplementationCheck.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSanktionUndFristenManagement_ImplementationCheck.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_ImplementationCheck.Location = new System.Drawing.Point(0, 26);
            this.txtSanktionUndFristenManagement_ImplementationCheck.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_ImplementationCheck.Multiline = true;
            this.txtSanktionUndFristenManagement_ImplementationCheck.Name = "txtSanktionUndFristenManagement_ImplementationCheck";
            this.txtSanktionUndFristenManagement_ImplementationCheck.ObjektProperties.Attribut = "ImplementationCheck";
            this.txtSanktionUndFristenManagement_ImplementationCheck.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_ImplementationCheck.Size = new System.Drawing.Size(228, 56);
            this.txtSanktionUndFristenManagement_ImplementationCheck.TabIndex = 1;
            this.txtSanktionUndFristenManagement_ImplementationCheck.TabStop = false;
            // 
            // pnlSanktionUndFristenManagement_ImplementationCheckFrist
            // 
            this.pnlSanktionUndFristenManagement_ImplementationCheckFrist.AutoSize = true;
            this.pnlSanktionUndFristenManagement_ImplementationCheckFrist.Controls.Add(this.tlpSanktionUndFristenManagement_ImplementationCheckFrist);
            this.pnlSanktionUndFristenManagement_ImplementationCheckFrist.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSanktionUndFristenManagement_ImplementationCheckFrist.Location = new System.Drawing.Point(0, 0);
            this.pnlSanktionUndFristenManagement_ImplementationCheckFrist.Name = "pnlSanktionUndFristenManagement_ImplementationCheckFrist";
            this.pnlSanktionUndFristenManagement_ImplementationCheckFrist.Size = new System.Drawing.Size(228, 26);
            this.pnlSanktionUndFristenManagement_ImplementationCheckFrist.TabIndex = 3;
            // 
            // tlpSanktionUndFristenManagement_ImplementationCheckFrist
            // 
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.AutoSize = true;
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.ColumnCount = 2;
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.Controls.Add(this.dtpSanktionUndFristenManagement_ImplementationCheckDeadline, 1, 0);
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.Controls.Add(this.lblSanktionUndFristenManagement_ImplementationCheckFrist, 0, 0);
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.Location = new System.Drawing.Point(0, 0);
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.Name = "tlpSanktionUndFristenManagement_ImplementationCheckFrist";
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.RowCount = 1;
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.Size = new System.Drawing.Size(228, 26);
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.TabIndex = 0;
            // 
            // dtpSanktionUndFristenManagement_ImplementationCheckDeadline
            // 
            this.dtpSanktionUndFristenManagement_ImplementationCheckDeadline.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpSanktionUndFristenManagement_ImplementationCheckDeadline.Location = new System.Drawing.Point(35, 3);
            this.dtpSanktionUndFristenManagement_ImplementationCheckDeadline.Name = "dtpSanktionUndFristenManagement_ImplementationCheckDeadline";
            this.dtpSanktionUndFristenManagement_ImplementationCheckDeadline.ShowCheckBox = true;
            this.dtpSanktionUndFristenManagement_ImplementationCheckDeadline.Size = new System.Drawing.Size(180, 20);
            this.dtpSanktionUndFristenManagement_ImplementationCheckDeadline.TabIndex = 5;
            this.dtpSanktionUndFristenManagement_ImplementationCheckDeadline.Value = new System.DateTime(2017, 12, 5, 9, 24, 17, 948);
            this.dtpSanktionUndFristenManagement_ImplementationCheckDeadline.ValueOrNull = new System.DateTime(2017, 12, 5, 9, 24, 17, 948);
            // 
            // lblSanktionUndFristenManagement_ImplementationCheckFrist
            // 
            this.lblSanktionUndFristenManagement_ImplementationCheckFrist.AutoSize = true;
            this.lblSanktionUndFristenManagement_ImplementationCheckFrist.Location = new System.Drawing.Point(3, 6);
            this.lblSanktionUndFristenManagement_ImplementationCheckFrist.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.lblSanktionUndFristenManagement_ImplementationCheckFrist.Name = "lblSanktionUndFristenManagement_ImplementationCheckFrist";
            this.lblSanktionUndFristenManagement_ImplementationCheckFrist.Size = new System.Drawing.Size(26, 13);
            this.lblSanktionUndFristenManagement_ImplementationCheckFrist.TabIndex = 0;
            this.lblSanktionUndFristenManagement_ImplementationCheckFrist.Text = "Frist";
            // 
            // pnlSanktionUndFristenManagement_Top
            // 
            this.pnlSanktionUndFristenManagement_Top.Controls.Add(this.pnlSanktionUndFristenManagement_Datum);
            this.pnlSanktionUndFristenManagement_Top.Controls.Add(this.pnlSanktionUndFristenManagement_TopLeft);
            this.pnlSanktionUndFristenManagement_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSanktionUndFristenManagement_Top.Location = new System.Drawing.Point(0, 0);
            this.pnlSanktionUndFristenManagement_Top.Name = "pnlSanktionUndFristenManagement_Top";
            this.pnlSanktionUndFristenManagement_Top.Size = new System.Drawing.Size(979, 312);
            this.pnlSanktionUndFristenManagement_Top.TabIndex = 0;
            // 
            // pnlSanktionUndFristenManagement_Datum
            // 
            this.pnlSanktionUndFristenManagement_Datum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.lblSanktionUndFristenManagement_InspectionNumberCheckedOut);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.lblSanktionUndFristenManagement_PersonCheckedOut);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.txtSanktionUndFristenManagement_PersonCheckedOut);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.chkSanktionUndFristenManagement_Wiederholung);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.dtpSanktionUndFristenManagement_ErledigtAm);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.dtpSanktionUndFristenManagement_NaechsteErinnerung);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.dtpSanktionUndFristenManagement_FaelligAm);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.dtpSanktionUndFristenManagement_MaxDatum);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.dtpSanktionUndFristenManagement_FristVonDatum);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.cmbZeitEinheit_Bezeichnung);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.cmbFristBezugZeitpunktCmb_Bezeichnung);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.lblSanktionUndFristenManagement_Punkte);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.lblSanktionUndFristenManagement_FristVonDatum);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.lblSanktionUndFristenManagement_Saison);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.lblSanktionUndFristenManagement_FristTage);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.lblSanktionUndFristenManagement_MaxDatum);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.lblSanktionUndFristenManagement_FaelligAm);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.lblSanktionUndFristenManagement_ErledigtAm);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.lblSanktionUndFristenManagement_NaechsteErinnerung);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.txtSanktionUndFristenManagement_Punkte);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.txtSanktionUndFristenManagement_Frist);
            this.pnlSanktionUndFristenManagement_Datum.Controls.Add(this.txtSanktionUndFristenManagement_Saison);
            this.pnlSanktionUndFristenManagement_Datum.Location = new System.Drawing.Point(500, 0);
            this.pnlSanktionUndFristenManagement_Datum.Name = "pnlSanktionUndFristenManagement_Datum";
            this.pnlSanktionUndFristenManagement_Datum.Size = new System.Drawing.Size(479, 290);
            this.pnlSanktionUndFristenManagement_Datum.TabIndex = 1;
            // 
            // lblSanktionUndFristenManagement_InspectionNumberCheckedOut
            // 
            this.lblSanktionUndFristenManagement_InspectionNumberCheckedOut.AutoSize = true;
            this.lblSanktionUndFristenManagement_InspectionNumberCheckedOut.Location = new System.Drawing.Point(10, 258);
            this.lblSanktionUndFristenManagement_InspectionNumberCheckedOut.Name = "lblSanktionUndFristenManagement_InspectionNumberCheckedOut";
            this.lblSanktionUndFristenManagement_InspectionNumberCheckedOut.Size = new System.Drawing.Size(131, 13);
            this.lblSanktionUndFristenManagement_InspectionNumberCheckedOut.TabIndex = 22;
            this.lblSanktionUndFristenManagement_InspectionNumberCheckedOut.Text = "Insp. number checked out";
            this.lblSanktionUndFristenManagement_InspectionNumberCheckedOut.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_PersonCheckedOut
            // 
            this.lblSanktionUndFristenManagement_PersonCheckedOut.AutoSize = true;
            this.lblSanktionUndFristenManagement_PersonCheckedOut.Location = new System.Drawing.Point(10, 232);
            this.lblSanktionUndFristenManagement_PersonCheckedOut.Name = "lblSanktionUndFristenManagement_PersonCheckedOut";
            this.lblSanktionUndFristenManagement_PersonCheckedOut.Size = new System.Drawing.Size(103, 13);
            this.lblSanktionUndFristenManagement_PersonCheckedOut.TabIndex = 21;
            this.lblSanktionUndFristenManagement_PersonCheckedOut.Text = "Person checked out";
            this.lblSanktionUndFristenManagement_PersonCheckedOut.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtSanktionUndFristenManagement_InspectionNumberCheckedOut
            // 
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut.BackColor = System.Drawing.Color.Gainsboro;
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut.Location = new System.Drawing.Point(147, 256);
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut.Name = "txtSanktionUndFristenManagement_InspectionNumberCheckedOut";
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut.ObjektProperties.Attribut = "InspectionNumberCheckedOut";
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut.ReadOnly = true;
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut.Size = new System.Drawing.Size(217, 20);
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut.TabIndex = 20;
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut.TabStop = false;
            this.txtSanktionUndFristenManagement_InspectionNumberCheckedOut.Tag = "";
            // 
            // txtSanktionUndFristenManagement_PersonCheckedOut
            // 
            this.txtSanktionUndFristenManagement_PersonCheckedOut.BackColor = System.Drawing.Color.Gainsboro;
            this.txtSanktionUndFristenManagement_PersonCheckedOut.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_PersonCheckedOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSanktionUndFristenManagement_PersonCheckedOut.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_PersonCheckedOut.Location = new System.Drawing.Point(147, 230);
            this.txtSanktionUndFristenManagement_PersonCheckedOut.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_PersonCheckedOut.Name = "txtSanktionUndFristenManagement_PersonCheckedOut";
            this.txtSanktionUndFristenManagement_PersonCheckedOut.ObjektProperties.Attribut = "PersonCheckedOut";
            this.txtSanktionUndFristenManagement_PersonCheckedOut.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_PersonCheckedOut.ReadOnly = true;
            this.txtSanktionUndFristenManagement_PersonCheckedOut.Size = new System.Drawing.Size(217, 20);
            this.txtSanktionUndFristenManagement_PersonCheckedOut.TabIndex = 19;
            this.txtSanktionUndFristenManagement_PersonCheckedOut.TabStop = false;
            this.txtSanktionUndFristenManagement_PersonCheckedOut.Tag = "";
            // 
            // chkSanktionUndFristenManagement_Wiederholung
            // 
            this.chkSanktionUndFristenManagement_Wiederholung.AutoCheck = false;
            this.chkSanktionUndFristenManagement_Wiederholung.CheckAlign = System.Drawing.ContentAlignment.TopRight;
            this.chkSanktionUndFristenManagement_Wiederholung.Location = new System.Drawing.Point(10, 159);
            this.chkSanktionUndFristenManagement_Wiederholung.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.chkSanktionUndFristenManagement_Wiederholung.Name = "chkSanktionUndFristenManagement_Wiederholung";
            this.chkSanktionUndFristenManagement_Wiederholung.Size = new System.Drawing.Size(151, 20);
            this.chkSanktionUndFristenManagement_Wiederholung.TabIndex = 18;
            this.chkSanktionUndFristenManagement_Wiederholung.Text = "Wiederholung:";
            this.chkSanktionUndFristenManagement_Wiederholung.UseVisualStyleBackColor = true;
            // 
            // dtpSanktionUndFristenManagement_ErledigtAm
            // 
            this.dtpSanktionUndFristenManagement_ErledigtAm.Checked = false;
            this.dtpSanktionUndFristenManagement_ErledigtAm.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpSanktionUndFristenManagement_ErledigtAm.Location = new System.Drawing.Point(147, 181);
            this.dtpSanktionUndFristenManagement_ErledigtAm.Name = "dtpSanktionUndFristenManagement_ErledigtAm";
            this.dtpSanktionUndFristenManagement_ErledigtAm.ObjektProperties.Attribut = "ErledigtAm";
            this.dtpSanktionUndFristenManagement_ErledigtAm.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.dtpSanktionUndFristenManagement_ErledigtAm.ShowCheckBox = true;
            this.dtpSanktionUndFristenManagement_ErledigtAm.Size = new System.Drawing.Size(108, 20);
            this.dtpSanktionUndFristenManagement_ErledigtAm.TabIndex = 15;
            this.dtpSanktionUndFristenManagement_ErledigtAm.ValueOrNull = null;
            this.dtpSanktionUndFristenManagement_ErledigtAm.ValueChanged += new System.EventHandler(this.dtpSanktionUndFristenManagement_ErledigtAm_ValueChanged);
            // 
            // dtpSanktionUndFristenManagement_NaechsteErinnerung
            // 
            this.dtpSanktionUndFristenManagement_NaechsteErinnerung.Checked = false;
            this.dtpSanktionUndFristenManagement_NaechsteErinnerung.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpSanktionUndFristenManagement_NaechsteErinnerung.Location = new System.Drawing.Point(147, 130);
            this.dtpSanktionUndFristenManagement_NaechsteErinnerung.Name = "dtpSanktionUndFristenManagement_NaechsteErinnerung";
            this.dtpSanktionUndFristenManagement_NaechsteErinnerung.ObjektProperties.Attribut = "NaechsteErinnerung";
            this.dtpSanktionUndFristenManagement_NaechsteErinnerung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.dtpSanktionUndFristenManagement_NaechsteErinnerung.ShowCheckBox = true;
            this.dtpSanktionUndFristenManagement_NaechsteErinnerung.Size = new System.Drawing.Size(108, 20);
            this.dtpSanktionUndFristenManagement_NaechsteErinnerung.TabIndex = 13;
            this.dtpSanktionUndFristenManagement_NaechsteErinnerung.ValueOrNull = null;
            // 
            // dtpSanktionUndFristenManagement_FaelligAm
            // 
            this.dtpSanktionUndFristenManagement_FaelligAm.Checked = false;
            this.dtpSanktionUndFristenManagement_FaelligAm.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpSanktionUndFristenManagement_FaelligAm.Location = new System.Drawing.Point(147, 105);
            this.dtpSanktionUndFristenManagement_FaelligAm.Name = "dtpSanktionUndFristenManagement_FaelligAm";
            this.dtpSanktionUndFristenManagement_FaelligAm.ObjektProperties.Attribut = "FaelligAm";
            this.dtpSanktionUndFristenManagement_FaelligAm.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.dtpSanktionUndFristenManagement_FaelligAm.ShowCheckBox = true;
            this.dtpSanktionUndFristenManagement_FaelligAm.Size = new System.Drawing.Size(108, 20);
            this.dtpSanktionUndFristenManagement_FaelligAm.TabIndex = 11;
            this.dtpSanktionUndFristenManagement_FaelligAm.ValueOrNull = null;
            this.dtpSanktionUndFristenManagement_FaelligAm.ValueChanged += new System.EventHandler(this.dtpSanktionUndFristenManagement_FaelligAm_ValueChanged);
            // 
            // dtpSanktionUndFristenManagement_MaxDatum
            // 
            this.dtpSanktionUndFristenManagement_MaxDatum.Checked = false;
            this.dtpSanktionUndFristenManagement_MaxDatum.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpSanktionUndFristenManagement_MaxDatum.Location = new System.Drawing.Point(147, 80);
            this.dtpSanktionUndFristenManagement_MaxDatum.Name = "dtpSanktionUndFristenManagement_MaxDatum";
            this.dtpSanktionUndFristenManagement_MaxDatum.ObjektProperties.Attribut = "MaxDatum";
            this.dtpSanktionUndFristenManagement_MaxDatum.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.dtpSanktionUndFristenManagement_MaxDatum.ShowCheckBox = true;
            this.dtpSanktionUndFristenManagement_MaxDatum.Size = new System.Drawing.Size(108, 20);
            this.dtpSanktionUndFristenManagement_MaxDatum.TabIndex = 9;
            this.dtpSanktionUndFristenManagement_MaxDatum.ValueOrNull = null;
            this.dtpSanktionUndFristenManagement_MaxDatum.ValueChanged += new System.EventHandler(this.dtpSanktionUndFristenManagement_MaxDatum_ValueChanged);
            // 
            // dtpSanktionUndFristenManagement_FristVonDatum
            // 
            this.dtpSanktionUndFristenManagement_FristVonDatum.Checked = false;
            this.dtpSanktionUndFristenManagement_FristVonDatum.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpSanktionUndFristenManagement_FristVonDatum.Location = new System.Drawing.Point(147, 55);
            this.dtpSanktionUndFristenManagement_FristVonDatum.Name = "dtpSanktionUndFristenManagement_FristVonDatum";
            this.dtpSanktionUndFristenManagement_FristVonDatum.ObjektProperties.Attribut = "FristVonDatum";
            this.dtpSanktionUndFristenManagement_FristVonDatum.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.dtpSanktionUndFristenManagement_FristVonDatum.ShowCheckBox = true;
            this.dtpSanktionUndFristenManagement_FristVonDatum.Size = new System.Drawing.Size(108, 20);
            this.dtpSanktionUndFristenManagement_FristVonDatum.TabIndex = 6;
            this.dtpSanktionUndFristenManagement_FristVonDatum.ValueOrNull = null;
            this.dtpSanktionUndFristenManagement_FristVonDatum.ValueChanged += new System.EventHandler(this.dtpSanktionUndFristenManagement_FristVonDatum_ValueChanged);
            // 
            // cmbZeitEinheit_Bezeichnung
            // 
            this.cmbZeitEinheit_Bezeichnung.AllowEmpty = true;
            this.cmbZeitEinheit_Bezeichnung.DataItemMember = "STZeiteinheiten";
            this.cmbZeitEinheit_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbZeitEinheit_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbZeitEinheit_Bezeichnung.Location = new System.Drawing.Point(147, 29);
            this.cmbZeitEinheit_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbZeitEinheit_Bezeichnung.Name = "cmbZeitEinheit_Bezeichnung";
            this.cmbZeitEinheit_Bezeichnung.ObjektProperties.Attribut = "Zeiteinheit";
            this.cmbZeitEinheit_Bezeichnung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbZeitEinheit_Bezeichnung.Size = new System.Drawing.Size(108, 21);
            this.cmbZeitEinheit_Bezeichnung.TabIndex = 4;
            this.cmbZeitEinheit_Bezeichnung.Tag = "SanktionUndFristenManagement_Zeiteinheit";
            this.cmbZeitEinheit_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbZeitEinheit_Bezeichnung.ValueMember = "PK_ST";
            this.cmbZeitEinheit_Bezeichnung.SelectionChangeCommitted += new System.EventHandler(this.cmbZeitEinheit_Bezeichnung_SelectionChangeCommitted);
            // 
            // cmbFristBezugZeitpunktCmb_Bezeichnung
            // 
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.DataItemMember = "FristBezugZeitpunktCmb";
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.Location = new System.Drawing.Point(260, 54);
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.Name = "cmbFristBezugZeitpunktCmb_Bezeichnung";
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.ObjektProperties.Attribut = "FK_FristVon";
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.Size = new System.Drawing.Size(209, 21);
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.TabIndex = 7;
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.Tag = "SanktionUndFristenManagement_FK_FristVon";
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.ValueMember = "FK_WfSchritt";
            this.cmbFristBezugZeitpunktCmb_Bezeichnung.SelectedIndexChanged += new System.EventHandler(this.cmbFristBezugZeitpunktCmb_Bezeichnung_SelectedIndexChanged);
            // 
            // lblSanktionUndFristenManagement_Punkte
            // 
            this.lblSanktionUndFristenManagement_Punkte.AutoSize = true;
            this.lblSanktionUndFristenManagement_Punkte.Location = new System.Drawing.Point(10, 207);
            this.lblSanktionUndFristenManagement_Punkte.Name = "lblSanktionUndFristenManagement_Punkte";
            this.lblSanktionUndFristenManagement_Punkte.Size = new System.Drawing.Size(44, 13);
            this.lblSanktionUndFristenManagement_Punkte.TabIndex = 16;
            this.lblSanktionUndFristenManagement_Punkte.Text = "Punkte:";
            this.lblSanktionUndFristenManagement_Punkte.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_FristVonDatum
            // 
            this.lblSanktionUndFristenManagement_FristVonDatum.AutoSize = true;
            this.lblSanktionUndFristenManagement_FristVonDatum.BackColor = System.Drawing.Color.Transparent;
            this.lblSanktionUndFristenManagement_FristVonDatum.Location = new System.Drawing.Point(10, 61);
            this.lblSanktionUndFristenManagement_FristVonDatum.Name = "lblSanktionUndFristenManagement_FristVonDatum";
            this.lblSanktionUndFristenManagement_FristVonDatum.Size = new System.Drawing.Size(60, 13);
            this.lblSanktionUndFristenManagement_FristVonDatum.TabIndex = 5;
            this.lblSanktionUndFristenManagement_FristVonDatum.Text = "Von Datum";
            this.lblSanktionUndFristenManagement_FristVonDatum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_Saison
            // 
            this.lblSanktionUndFristenManagement_Saison.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSanktionUndFristenManagement_Saison.AutoSize = true;
            this.lblSanktionUndFristenManagement_Saison.Location = new System.Drawing.Point(307, 7);
            this.lblSanktionUndFristenManagement_Saison.Name = "lblSanktionUndFristenManagement_Saison";
            this.lblSanktionUndFristenManagement_Saison.Size = new System.Drawing.Size(42, 13);
            this.lblSanktionUndFristenManagement_Saison.TabIndex = 0;
            this.lblSanktionUndFristenManagement_Saison.Text = "Saison:";
            this.lblSanktionUndFristenManagement_Saison.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_FristTage
            // 
            this.lblSanktionUndFristenManagement_FristTage.AutoSize = true;
            this.lblSanktionUndFristenManagement_FristTage.Location = new System.Drawing.Point(10, 33);
            this.lblSanktionUndFristenManagement_FristTage.Name = "lblSanktionUndFristenManagement_FristTage";
            this.lblSanktionUndFristenManagement_FristTage.Size = new System.Drawing.Size(29, 13);
            this.lblSanktionUndFristenManagement_FristTage.TabIndex = 2;
            this.lblSanktionUndFristenManagement_FristTage.Text = "Frist:";
            this.lblSanktionUndFristenManagement_FristTage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_MaxDatum
            // 
            this.lblSanktionUndFristenManagement_MaxDatum.AutoSize = true;
            this.lblSanktionUndFristenManagement_MaxDatum.Location = new System.Drawing.Point(10, 86);
            this.lblSanktionUndFristenManagement_MaxDatum.Name = "lblSanktionUndFristenManagement_MaxDatum";
            this.lblSanktionUndFristenManagement_MaxDatum.Size = new System.Drawing.Size(61, 13);
            this.lblSanktionUndFristenManagement_MaxDatum.TabIndex = 8;
            this.lblSanktionUndFristenManagement_MaxDatum.Text = "MaxDatum:";
            this.lblSanktionUndFristenManagement_MaxDatum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_FaelligAm
            // 
            this.lblSanktionUndFristenManagement_FaelligAm.AutoSize = true;
            this.lblSanktionUndFristenManagement_FaelligAm.Location = new System.Drawing.Point(10, 111);
            this.lblSanktionUndFristenManagement_FaelligAm.Name = "lblSanktionUndFristenManagement_FaelligAm";
            this.lblSanktionUndFristenManagement_FaelligAm.Size = new System.Drawing.Size(58, 13);
            this.lblSanktionUndFristenManagement_FaelligAm.TabIndex = 10;
            this.lblSanktionUndFristenManagement_FaelligAm.Text = "Faellig Am:";
            this.lblSanktionUndFristenManagement_FaelligAm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_ErledigtAm
            // 
            this.lblSanktionUndFristenManagement_ErledigtAm.AutoSize = true;
            this.lblSanktionUndFristenManagement_ErledigtAm.Location = new System.Drawing.Point(10, 186);
            this.lblSanktionUndFristenManagement_ErledigtAm.Name = "lblSanktionUndFristenManagement_ErledigtAm";
            this.lblSanktionUndFristenManagement_ErledigtAm.Size = new System.Drawing.Size(60, 13);
            this.lblSanktionUndFristenManagement_ErledigtAm.TabIndex = 14;
            this.lblSanktionUndFristenManagement_ErledigtAm.Text = "ErledigtAm:";
            this.lblSanktionUndFristenManagement_ErledigtAm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_NaechsteErinnerung
            // 
            this.lblSanktionUndFristenManagement_NaechsteErinnerung.AutoSize = true;
            this.lblSanktionUndFristenManagement_NaechsteErinnerung.Location = new System.Drawing.Point(10, 136);
            this.lblSanktionUndFristenManagement_NaechsteErinnerung.Name = "lblSanktionUndFristenManagement_NaechsteErinnerung";
            this.lblSanktionUndFristenManagement_NaechsteErinnerung.Size = new System.Drawing.Size(110, 13);
            this.lblSanktionUndFristenManagement_NaechsteErinnerung.TabIndex = 12;
            this.lblSanktionUndFristenManagement_NaechsteErinnerung.Text = "Naechste Erinnerung:";
            this.lblSanktionUndFristenManagement_NaechsteErinnerung.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtSanktionUndFristenManagement_Punkte
            // 
            this.txtSanktionUndFristenManagement_Punkte.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_Punkte.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_Punkte.Location = new System.Drawing.Point(147, 206);
            this.txtSanktionUndFristenManagement_Punkte.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_Punkte.Name = "txtSanktionUndFristenManagement_Punkte";
            this.txtSanktionUndFristenManagement_Punkte.ObjektProperties.Attribut = "Punkte";
            this.txtSanktionUndFristenManagement_Punkte.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_Punkte.Size = new System.Drawing.Size(63, 20);
            this.txtSanktionUndFristenManagement_Punkte.TabIndex = 17;
            this.txtSanktionUndFristenManagement_Punkte.TabStop = false;
            this.txtSanktionUndFristenManagement_Punkte.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtSanktionUndFristenManagement_Frist
            // 
            this.txtSanktionUndFristenManagement_Frist.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_Frist.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_Frist.Location = new System.Drawing.Point(80, 29);
            this.txtSanktionUndFristenManagement_Frist.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_Frist.Name = "txtSanktionUndFristenManagement_Frist";
            this.txtSanktionUndFristenManagement_Frist.ObjektProperties.Attribut = "Frist";
            this.txtSanktionUndFristenManagement_Frist.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_Frist.Size = new System.Drawing.Size(63, 20);
            this.txtSanktionUndFristenManagement_Frist.TabIndex = 3;
            this.txtSanktionUndFristenManagement_Frist.TabStop = false;
            this.txtSanktionUndFristenManagement_Frist.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtSanktionUndFristenManagement_Frist.TextChanged += new System.EventHandler(this.txtSanktionUndFristenManagement_Frist_TextChanged);
            // 
            // txtSanktionUndFristenManagement_Saison
            // 
            this.txtSanktionUndFristenManagement_Saison.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSanktionUndFristenManagement_Saison.BackColor = System.Drawing.Color.Gainsboro;
            this.txtSanktionUndFristenManagement_Saison.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_Saison.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSanktionUndFristenManagement_Saison.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_Saison.Location = new System.Drawing.Point(354, 5);
            this.txtSanktionUndFristenManagement_Saison.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_Saison.Multiline = true;
            this.txtSanktionUndFristenManagement_Saison.Name = "txtSanktionUndFristenManagement_Saison";
            this.txtSanktionUndFristenManagement_Saison.ObjektProperties.Attribut = "Saison";
            this.txtSanktionUndFristenManagement_Saison.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_Saison.ReadOnly = true;
            this.txtSanktionUndFristenManagement_Saison.Size = new System.Drawing.Size(115, 20);
            this.txtSanktionUndFristenManagement_Saison.TabIndex = 1;
            this.txtSanktionUndFristenManagement_Saison.TabStop = false;
            // 
            // pnlSanktionUndFristenManagement_TopLeft
            // 
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.txtSanktionUndFristenManagement_Nr2);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.cmbAbweichungKategorie_Bezeichnung);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.lblSanktionUndFristenManagement_AbweichungKategorie);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.chkSanktionUndFristenManagement_RelevantFolgeAudit);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.cmbSanktionsstufe_Stufe);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.cmbFMInfo3_Bezeichnung);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.cmbFMInfo2_Bezeichnung);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.cmbFMInfo1_Bezeichnung);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.cmbVerantwortlichkeit_Verantwortlichkeit);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.cmbSanktionsstufenModell_Modell);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.cmbFristart_Bezeichnung);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.cmbFristStatus_Bezeichnung);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.cmbKontrollArten_Bezeichnung);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.cmbKDLZuFristenManagement_Bezeichnung);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.txtSanktionUndFristenManagement_AnsprechPersonKunde);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.txtSanktionUndFristenManagement_Kunde);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.txtSanktionUndFristenManagement_PersonVerantwortlich);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.txtSanktionUndFristenManagement_NrFrist);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.txtSanktionUndFristenManagement_Nr1);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.lblSanktionUndFristenManagement_Info3);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.lblSanktionUndFristenManagement_Info2);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.lblSanktionUndFristenManagement_Info1);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.lblSanktionUndFristenManagement_NrFrist);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.lblSanktionUndFristenManagement_FristStatus);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.lblSanktionUndFristenManagement_Kunde);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.lblSanktionUndFristenManagement_FristArt);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.lblSanktionUndFristenManagement_Sanktionsstufe);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.lblSanktionUndFristenManagement_Verantwortlichkeit);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.lblSanktionUndFristenManagement_KDLZuFristenManagement);
            this.pnlSanktionUndFristenManagement_TopLeft.Controls.Add(this.lblSanktionUndFristenManagement_AnsprechPerson);
            this.pnlSanktionUndFristenManagement_TopLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlSanktionUndFristenManagement_TopLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlSanktionUndFristenManagement_TopLeft.Name = "pnlSanktionUndFristenManagement_TopLeft";
            this.pnlSanktionUndFristenManagement_TopLeft.Size = new System.Drawing.Size(500, 312);
            this.pnlSanktionUndFristenManagement_TopLeft.TabIndex = 0;
            // 
            // txtSanktionUndFristenManagement_Nr2
            // 
            this.txtSanktionUndFristenManagement_Nr2.BackColor = System.Drawing.Color.Gainsboro;
            this.txtSanktionUndFristenManagement_Nr2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_Nr2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSanktionUndFristenManagement_Nr2.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_Nr2.Location = new System.Drawing.Point(195, 30);
            this.txtSanktionUndFristenManagement_Nr2.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_Nr2.Name = "txtSanktionUndFristenManagement_Nr2";
            this.txtSanktionUndFristenManagement_Nr2.ObjektProperties.Attribut = "Nr2";
            this.txtSanktionUndFristenManagement_Nr2.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_Nr2.ReadOnly = true;
            this.txtSanktionUndFristenManagement_Nr2.Size = new System.Drawing.Size(77, 20);
            this.txtSanktionUndFristenManagement_Nr2.TabIndex = 38;
            this.txtSanktionUndFristenManagement_Nr2.TabStop = false;
            this.txtSanktionUndFristenManagement_Nr2.Tag = "";
            // 
            // cmbAbweichungKategorie_Bezeichnung
            // 
            this.cmbAbweichungKategorie_Bezeichnung.DataItemMember = "STAbweichungKategorie";
            this.cmbAbweichungKategorie_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbAbweichungKategorie_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAbweichungKategorie_Bezeichnung.Location = new System.Drawing.Point(114, 204);
            this.cmbAbweichungKategorie_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbAbweichungKategorie_Bezeichnung.Name = "cmbAbweichungKategorie_Bezeichnung";
            this.cmbAbweichungKategorie_Bezeichnung.ObjektProperties.Attribut = "FK_AbweichungKategorie";
            this.cmbAbweichungKategorie_Bezeichnung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbAbweichungKategorie_Bezeichnung.Size = new System.Drawing.Size(190, 21);
            this.cmbAbweichungKategorie_Bezeichnung.TabIndex = 37;
            this.cmbAbweichungKategorie_Bezeichnung.Tag = "SanktionUndFristenManagement_FK_AbweichungKategorie";
            this.cmbAbweichungKategorie_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbAbweichungKategorie_Bezeichnung.ValueMember = "PK_ST";
            // 
            // lblSanktionUndFristenManagement_AbweichungKategorie
            // 
            this.lblSanktionUndFristenManagement_AbweichungKategorie.AutoSize = true;
            this.lblSanktionUndFristenManagement_AbweichungKategorie.Location = new System.Drawing.Point(7, 207);
            this.lblSanktionUndFristenManagement_AbweichungKategorie.Name = "lblSanktionUndFristenManagement_AbweichungKategorie";
            this.lblSanktionUndFristenManagement_AbweichungKategorie.Size = new System.Drawing.Size(61, 13);
            this.lblSanktionUndFristenManagement_AbweichungKategorie.TabIndex = 36;
            this.lblSanktionUndFristenManagement_AbweichungKategorie.Text = "Kategorie1:";
            this.lblSanktionUndFristenManagement_AbweichungKategorie.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkSanktionUndFristenManagement_RelevantFolgeAudit
            // 
            this.chkSanktionUndFristenManagement_RelevantFolgeAudit.AutoSize = true;
            this.chkSanktionUndFristenManagement_RelevantFolgeAudit.Location = new System.Drawing.Point(308, 130);
            this.chkSanktionUndFristenManagement_RelevantFolgeAudit.Margin = new System.Windows.Forms.Padding(2);
            this.chkSanktionUndFristenManagement_RelevantFolgeAudit.Name = "chkSanktionUndFristenManagement_RelevantFolgeAudit";
            this.chkSanktionUndFristenManagement_RelevantFolgeAudit.ObjektProperties.Attribut = "RelevantFolgeAudit";
            this.chkSanktionUndFristenManagement_RelevantFolgeAudit.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.chkSanktionUndFristenManagement_RelevantFolgeAudit.Size = new System.Drawing.Size(136, 17);
            this.chkSanktionUndFristenManagement_RelevantFolgeAudit.TabIndex = 15;
            this.chkSanktionUndFristenManagement_RelevantFolgeAudit.Text = "Relevant für Folgeaudit";
            // 
            // cmbSanktionsstufe_Stufe
            // 
            this.cmbSanktionsstufe_Stufe.DataItemMember = "FMSanktionsStufe";
            this.cmbSanktionsstufe_Stufe.DisplayMember = "Stufe";
            this.cmbSanktionsstufe_Stufe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSanktionsstufe_Stufe.Location = new System.Drawing.Point(308, 154);
            this.cmbSanktionsstufe_Stufe.Margin = new System.Windows.Forms.Padding(2);
            this.cmbSanktionsstufe_Stufe.Name = "cmbSanktionsstufe_Stufe";
            this.cmbSanktionsstufe_Stufe.ObjektProperties.Attribut = "FK_Sanktionsstufe";
            this.cmbSanktionsstufe_Stufe.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbSanktionsstufe_Stufe.Size = new System.Drawing.Size(185, 21);
            this.cmbSanktionsstufe_Stufe.TabIndex = 18;
            this.cmbSanktionsstufe_Stufe.Tag = "SanktionUndFristenManagement_FK_Sanktionsstufe";
            this.cmbSanktionsstufe_Stufe.UseDelFlagAdapter = false;
            this.cmbSanktionsstufe_Stufe.ValueMember = "PK_SanktionsStufe";
            this.cmbSanktionsstufe_Stufe.SelectionChangeCommitted += new System.EventHandler(this.cmbSanktionsstufe_Stufe_SelectionChangeCommitted);
            // 
            // cmbFMInfo3_Bezeichnung
            // 
            this.cmbFMInfo3_Bezeichnung.DataItemMember = "STFMInfo3";
            this.cmbFMInfo3_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbFMInfo3_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFMInfo3_Bezeichnung.Location = new System.Drawing.Point(114, 280);
            this.cmbFMInfo3_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbFMInfo3_Bezeichnung.Name = "cmbFMInfo3_Bezeichnung";
            this.cmbFMInfo3_Bezeichnung.ObjektProperties.Attribut = "FK_Info3";
            this.cmbFMInfo3_Bezeichnung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbFMInfo3_Bezeichnung.Size = new System.Drawing.Size(190, 21);
            this.cmbFMInfo3_Bezeichnung.TabIndex = 27;
            this.cmbFMInfo3_Bezeichnung.Tag = "SanktionUndFristenManagement_FK_Info3";
            this.cmbFMInfo3_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbFMInfo3_Bezeichnung.ValueMember = "PK_ST";
            // 
            // cmbFMInfo2_Bezeichnung
            // 
            this.cmbFMInfo2_Bezeichnung.DataItemMember = "STFMInfo2";
            this.cmbFMInfo2_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbFMInfo2_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFMInfo2_Bezeichnung.Location = new System.Drawing.Point(114, 255);
            this.cmbFMInfo2_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbFMInfo2_Bezeichnung.Name = "cmbFMInfo2_Bezeichnung";
            this.cmbFMInfo2_Bezeichnung.ObjektProperties.Attribut = "FK_Info2";
            this.cmbFMInfo2_Bezeichnung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbFMInfo2_Bezeichnung.Size = new System.Drawing.Size(190, 21);
            this.cmbFMInfo2_Bezeichnung.TabIndex = 25;
            this.cmbFMInfo2_Bezeichnung.Tag = "SanktionUndFristenManagement_FK_Info2";
            this.cmbFMInfo2_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbFMInfo2_Bezeichnung.ValueMember = "PK_ST";
            // 
            // cmbFMInfo1_Bezeichnung
            // 
            this.cmbFMInfo1_Bezeichnung.DataItemMember = "STFMInfo1";
            this.cmbFMInfo1_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbFMInfo1_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFMInfo1_Bezeichnung.Location = new System.Drawing.Point(114, 230);
            this.cmbFMInfo1_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbFMInfo1_Bezeichnung.Name = "cmbFMInfo1_Bezeichnung";
            this.cmbFMInfo1_Bezeichnung.ObjektProperties.Attribut = "FK_Info1";
            this.cmbFMInfo1_Bezeichnung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbFMInfo1_Bezeichnung.Size = new System.Drawing.Size(190, 21);
            this.cmbFMInfo1_Bezeichnung.TabIndex = 23;
            this.cmbFMInfo1_Bezeichnung.Tag = "SanktionUndFristenManagement_FK_Info1";
            this.cmbFMInfo1_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbFMInfo1_Bezeichnung.ValueMember = "PK_ST";
            // 
            // cmbVerantwortlichkeit_Verantwortlichkeit
            // 
            this.cmbVerantwortlichkeit_Verantwortlichkeit.DataItemMember = "Verantwortlichkeit";
            this.cmbVerantwortlichkeit_Verantwortlichkeit.DisplayMember = "Verantwortlichkeit";
            this.cmbVerantwortlichkeit_Verantwortlichkeit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVerantwortlichkeit_Verantwortlichkeit.Location = new System.Drawing.Point(114, 179);
            this.cmbVerantwortlichkeit_Verantwortlichkeit.Margin = new System.Windows.Forms.Padding(2);
            this.cmbVerantwortlichkeit_Verantwortlichkeit.Name = "cmbVerantwortlichkeit_Verantwortlichkeit";
            this.cmbVerantwortlichkeit_Verantwortlichkeit.ObjektProperties.Attribut = "FK_Verantwortlichkeit";
            this.cmbVerantwortlichkeit_Verantwortlichkeit.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbVerantwortlichkeit_Verantwortlichkeit.Size = new System.Drawing.Size(190, 21);
            this.cmbVerantwortlichkeit_Verantwortlichkeit.TabIndex = 20;
            this.cmbVerantwortlichkeit_Verantwortlichkeit.Tag = "SanktionUndFristenManagement_FK_Verantwortlichkeit";
            this.cmbVerantwortlichkeit_Verantwortlichkeit.UseDelFlagAdapter = false;
            this.cmbVerantwortlichkeit_Verantwortlichkeit.ValueMember = "PK_Verantwortlichkeit";
            this.cmbVerantwortlichkeit_Verantwortlichkeit.SelectionChangeCommitted += new System.EventHandler(this.cmbVerantwortlichkeit_Verantwortlichkeit_SelectionChangeCommitted);
            // 
            // cmbSanktionsstufenModell_Modell
            // 
            this.cmbSanktionsstufenModell_Modell.DataItemMember = "FMSanktionsstufenModell";
            this.cmbSanktionsstufenModell_Modell.DisplayMember = "Modell";
            this.cmbSanktionsstufenModell_Modell.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSanktionsstufenModell_Modell.Location = new System.Drawing.Point(114, 154);
            this.cmbSanktionsstufenModell_Modell.Margin = new System.Windows.Forms.Padding(2);
            this.cmbSanktionsstufenModell_Modell.Name = "cmbSanktionsstufenModell_Modell";
            this.cmbSanktionsstufenModell_Modell.ObjektProperties.Attribut = "FK_SanktionsstufenModell";
            this.cmbSanktionsstufenModell_Modell.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbSanktionsstufenModell_Modell.Size = new System.Drawing.Size(190, 21);
            this.cmbSanktionsstufenModell_Modell.TabIndex = 17;
            this.cmbSanktionsstufenModell_Modell.Tag = "SanktionUndFristenManagement_FK_SanktionsstufenModell";
            this.cmbSanktionsstufenModell_Modell.UseDelFlagAdapter = false;
            this.cmbSanktionsstufenModell_Modell.ValueMember = "PK_SanktionsstufenModell";
            this.cmbSanktionsstufenModell_Modell.SelectionChangeCommitted += new System.EventHandler(this.cmbSanktionsstufenModell_Modell_SelectionChangeCommitted);
            // 
            // cmbFristart_Bezeichnung
            // 
            this.cmbFristart_Bezeichnung.DataItemMember = "STFristart";
            this.cmbFristart_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbFristart_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFristart_Bezeichnung.Location = new System.Drawing.Point(114, 129);
            this.cmbFristart_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbFristart_Bezeichnung.Name = "cmbFristart_Bezeichnung";
            this.cmbFristart_Bezeichnung.ObjektProperties.Attribut = "FK_Fristart";
            this.cmbFristart_Bezeichnung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbFristart_Bezeichnung.Size = new System.Drawing.Size(190, 21);
            this.cmbFristart_Bezeichnung.TabIndex = 14;
            this.cmbFristart_Bezeichnung.Tag = "SanktionUndFristenManagement_FK_Fristart";
            this.cmbFristart_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbFristart_Bezeichnung.ValueMember = "PK_ST";
            // 
            // cmbFristStatus_Bezeichnung
            // 
            this.cmbFristStatus_Bezeichnung.DataItemMember = "STFristStatus";
            this.cmbFristStatus_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbFristStatus_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFristStatus_Bezeichnung.Location = new System.Drawing.Point(114, 104);
            this.cmbFristStatus_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbFristStatus_Bezeichnung.Name = "cmbFristStatus_Bezeichnung";
            this.cmbFristStatus_Bezeichnung.ObjektProperties.Attribut = "FK_Friststatus";
            this.cmbFristStatus_Bezeichnung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbFristStatus_Bezeichnung.Size = new System.Drawing.Size(190, 21);
            this.cmbFristStatus_Bezeichnung.TabIndex = 12;
            this.cmbFristStatus_Bezeichnung.Tag = "SanktionUndFristenManagement_FK_Friststatus";
            this.cmbFristStatus_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbFristStatus_Bezeichnung.ValueMember = "PK_ST";
            this.cmbFristStatus_Bezeichnung.SelectedValueChanged += new System.EventHandler(this.cmbFristStatus_Bezeichnung_SelectedValueChanged);
            // 
            // cmbKontrollArten_Bezeichnung
            // 
            this.cmbKontrollArten_Bezeichnung.DataItemMember = "FMKontrollArten";
            this.cmbKontrollArten_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbKontrollArten_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbKontrollArten_Bezeichnung.Enabled = false;
            this.cmbKontrollArten_Bezeichnung.Location = new System.Drawing.Point(311, 79);
            this.cmbKontrollArten_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbKontrollArten_Bezeichnung.Name = "cmbKontrollArten_Bezeichnung";
            this.cmbKontrollArten_Bezeichnung.ObjektProperties.Attribut = "FK_KontrollArt";
            this.cmbKontrollArten_Bezeichnung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbKontrollArten_Bezeichnung.Size = new System.Drawing.Size(182, 21);
            this.cmbKontrollArten_Bezeichnung.TabIndex = 10;
            this.cmbKontrollArten_Bezeichnung.Tag = "SanktionUndFristenManagement_FK_KontrollArt";
            this.cmbKontrollArten_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbKontrollArten_Bezeichnung.ValueMember = "PK_KontrollArten";
            // 
            // cmbKDLZuFristenManagement_Bezeichnung
            // 
            this.cmbKDLZuFristenManagement_Bezeichnung.DataItemMember = "KDLZuFristenManagement";
            this.cmbKDLZuFristenManagement_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbKDLZuFristenManagement_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbKDLZuFristenManagement_Bezeichnung.Location = new System.Drawing.Point(114, 79);
            this.cmbKDLZuFristenManagement_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbKDLZuFristenManagement_Bezeichnung.Name = "cmbKDLZuFristenManagement_Bezeichnung";
            this.cmbKDLZuFristenManagement_Bezeichnung.ObjektProperties.Attribut = "FK_KonZertDienstLeistung";
            this.cmbKDLZuFristenManagement_Bezeichnung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbKDLZuFristenManagement_Bezeichnung.Size = new System.Drawing.Size(190, 21);
            this.cmbKDLZuFristenManagement_Bezeichnung.TabIndex = 9;
            this.cmbKDLZuFristenManagement_Bezeichnung.Tag = "SanktionUndFristenManagement_FK_KonZertDienstLeistung";
            this.cmbKDLZuFristenManagement_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbKDLZuFristenManagement_Bezeichnung.ValueMember = "PK_KDL";
            this.cmbKDLZuFristenManagement_Bezeichnung.SelectionChangeCommitted += new System.EventHandler(this.cmbKDLZuFristenManagement_Bezeichnung_SelectionChangeCommitted);
            // 
            // txtSanktionUndFristenManagement_AnsprechPersonKunde
            // 
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde.BackColor = System.Drawing.Color.Gainsboro;
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde.Location = new System.Drawing.Point(195, 55);
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde.Name = "txtSanktionUndFristenManagement_AnsprechPersonKunde";
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde.ObjektProperties.Attribut = "AnsprechPersonKunde";
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde.ReadOnly = true;
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde.Size = new System.Drawing.Size(298, 20);
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde.TabIndex = 7;
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde.TabStop = false;
            this.txtSanktionUndFristenManagement_AnsprechPersonKunde.Tag = "";
            // 
            // txtSanktionUndFristenManagement_Kunde
            // 
            this.txtSanktionUndFristenManagement_Kunde.BackColor = System.Drawing.Color.Gainsboro;
            this.txtSanktionUndFristenManagement_Kunde.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_Kunde.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSanktionUndFristenManagement_Kunde.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_Kunde.Location = new System.Drawing.Point(276, 30);
            this.txtSanktionUndFristenManagement_Kunde.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_Kunde.Name = "txtSanktionUndFristenManagement_Kunde";
            this.txtSanktionUndFristenManagement_Kunde.ObjektProperties.Attribut = "Kunde";
            this.txtSanktionUndFristenManagement_Kunde.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_Kunde.ReadOnly = true;
            this.txtSanktionUndFristenManagement_Kunde.Size = new System.Drawing.Size(217, 20);
            this.txtSanktionUndFristenManagement_Kunde.TabIndex = 4;
            this.txtSanktionUndFristenManagement_Kunde.TabStop = false;
            this.txtSanktionUndFristenManagement_Kunde.Tag = "";
            // 
            // txtSanktionUndFristenManagement_PersonVerantwortlich
            // 
            this.txtSanktionUndFristenManagement_PersonVerantwortlich.BackColor = System.Drawing.Color.Gainsboro;
            this.txtSanktionUndFristenManagement_PersonVerantwortlich.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_PersonVerantwortlich.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSanktionUndFristenManagement_PersonVerantwortlich.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_PersonVerantwortlich.Location = new System.Drawing.Point(308, 179);
            this.txtSanktionUndFristenManagement_PersonVerantwortlich.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_PersonVerantwortlich.Name = "txtSanktionUndFristenManagement_PersonVerantwortlich";
            this.txtSanktionUndFristenManagement_PersonVerantwortlich.ObjektProperties.Attribut = "PersonVerantwortlich";
            this.txtSanktionUndFristenManagement_PersonVerantwortlich.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_PersonVerantwortlich.ReadOnly = true;
            this.txtSanktionUndFristenManagement_PersonVerantwortlich.Size = new System.Drawing.Size(185, 20);
            this.txtSanktionUndFristenManagement_PersonVerantwortlich.TabIndex = 21;
            this.txtSanktionUndFristenManagement_PersonVerantwortlich.TabStop = false;
            // 
            // txtSanktionUndFristenManagement_AnsprechPersonKundeNr
            // 
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr.BackColor = System.Drawing.Color.Gainsboro;
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr.Location = new System.Drawing.Point(114, 55);
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr.Name = "txtSanktionUndFristenManagement_AnsprechPersonKundeNr";
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr.ObjektProperties.Attribut = "AnsprechPersonKundeNr";
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr.ReadOnly = true;
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr.Size = new System.Drawing.Size(77, 20);
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr.TabIndex = 6;
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr.TabStop = false;
            this.txtSanktionUndFristenManagement_AnsprechPersonKundeNr.Tag = "";
            // 
            // txtSanktionUndFristenManagement_NrFrist
            // 
            this.txtSanktionUndFristenManagement_NrFrist.BackColor = System.Drawing.Color.Gainsboro;
            this.txtSanktionUndFristenManagement_NrFrist.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_NrFrist.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSanktionUndFristenManagement_NrFrist.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_NrFrist.Location = new System.Drawing.Point(114, 5);
            this.txtSanktionUndFristenManagement_NrFrist.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_NrFrist.Name = "txtSanktionUndFristenManagement_NrFrist";
            this.txtSanktionUndFristenManagement_NrFrist.ObjektProperties.Attribut = "NrFrist";
            this.txtSanktionUndFristenManagement_NrFrist.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_NrFrist.ReadOnly = true;
            this.txtSanktionUndFristenManagement_NrFrist.Size = new System.Drawing.Size(77, 20);
            this.txtSanktionUndFristenManagement_NrFrist.TabIndex = 1;
            this.txtSanktionUndFristenManagement_NrFrist.TabStop = false;
            this.txtSanktionUndFristenManagement_NrFrist.Tag = "";
            // 
            // txtSanktionUndFristenManagement_Nr1
            // 
            this.txtSanktionUndFristenManagement_Nr1.BackColor = System.Drawing.Color.Gainsboro;
            this.txtSanktionUndFristenManagement_Nr1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSanktionUndFristenManagement_Nr1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSanktionUndFristenManagement_Nr1.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSanktionUndFristenManagement_Nr1.Location = new System.Drawing.Point(114, 30);
            this.txtSanktionUndFristenManagement_Nr1.Margin = new System.Windows.Forms.Padding(2);
            this.txtSanktionUndFristenManagement_Nr1.Name = "txtSanktionUndFristenManagement_Nr1";
            this.txtSanktionUndFristenManagement_Nr1.ObjektProperties.Attribut = "Nr1";
            this.txtSanktionUndFristenManagement_Nr1.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.txtSanktionUndFristenManagement_Nr1.ReadOnly = true;
            this.txtSanktionUndFristenManagement_Nr1.Size = new System.Drawing.Size(77, 20);
            this.txtSanktionUndFristenManagement_Nr1.TabIndex = 3;
            this.txtSanktionUndFristenManagement_Nr1.TabStop = false;
            this.txtSanktionUndFristenManagement_Nr1.Tag = "";
            // 
            // lblSanktionUndFristenManagement_Info3
            // 
            this.lblSanktionUndFristenManagement_Info3.AutoSize = true;
            this.lblSanktionUndFristenManagement_Info3.Location = new System.Drawing.Point(7, 283);
            this.lblSanktionUndFristenManagement_Info3.Name = "lblSanktionUndFristenManagement_Info3";
            this.lblSanktionUndFristenManagement_Info3.Size = new System.Drawing.Size(34, 13);
            this.lblSanktionUndFristenManagement_Info3.TabIndex = 26;
            this.lblSanktionUndFristenManagement_Info3.Text = "Info 3";
            this.lblSanktionUndFristenManagement_Info3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_Info2
            // 
            this.lblSanktionUndFristenManagement_Info2.AutoSize = true;
            this.lblSanktionUndFristenManagement_Info2.Location = new System.Drawing.Point(7, 258);
            this.lblSanktionUndFristenManagement_Info2.Name = "lblSanktionUndFristenManagement_Info2";
            this.lblSanktionUndFristenManagement_Info2.Size = new System.Drawing.Size(34, 13);
            this.lblSanktionUndFristenManagement_Info2.TabIndex = 24;
            this.lblSanktionUndFristenManagement_Info2.Text = "Info 2";
            this.lblSanktionUndFristenManagement_Info2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_Info1
            // 
            this.lblSanktionUndFristenManagement_Info1.AutoSize = true;
            this.lblSanktionUndFristenManagement_Info1.Location = new System.Drawing.Point(7, 233);
            this.lblSanktionUndFristenManagement_Info1.Name = "lblSanktionUndFristenManagement_Info1";
            this.lblSanktionUndFristenManagement_Info1.Size = new System.Drawing.Size(34, 13);
            this.lblSanktionUndFristenManagement_Info1.TabIndex = 22;
            this.lblSanktionUndFristenManagement_Info1.Text = "Info 1";
            this.lblSanktionUndFristenManagement_Info1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_NrFrist
            // 
            this.lblSanktionUndFristenManagement_NrFrist.AutoSize = true;
            this.lblSanktionUndFristenManagement_NrFrist.Location = new System.Drawing.Point(7, 7);
            this.lblSanktionUndFristenManagement_NrFrist.Name = "lblSanktionUndFristenManagement_NrFrist";
            this.lblSanktionUndFristenManagement_NrFrist.Size = new System.Drawing.Size(49, 13);
            this.lblSanktionUndFristenManagement_NrFrist.TabIndex = 0;
            this.lblSanktionUndFristenManagement_NrFrist.Text = "Nummer:";
            this.lblSanktionUndFristenManagement_NrFrist.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_FristStatus
            // 
            this.lblSanktionUndFristenManagement_FristStatus.AutoSize = true;
            this.lblSanktionUndFristenManagement_FristStatus.Location = new System.Drawing.Point(7, 107);
            this.lblSanktionUndFristenManagement_FristStatus.Name = "lblSanktionUndFristenManagement_FristStatus";
            this.lblSanktionUndFristenManagement_FristStatus.Size = new System.Drawing.Size(40, 13);
            this.lblSanktionUndFristenManagement_FristStatus.TabIndex = 11;
            this.lblSanktionUndFristenManagement_FristStatus.Text = "Status:";
            this.lblSanktionUndFristenManagement_FristStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_Kunde
            // 
            this.lblSanktionUndFristenManagement_Kunde.AutoSize = true;
            this.lblSanktionUndFristenManagement_Kunde.Location = new System.Drawing.Point(7, 32);
            this.lblSanktionUndFristenManagement_Kunde.Name = "lblSanktionUndFristenManagement_Kunde";
            this.lblSanktionUndFristenManagement_Kunde.Size = new System.Drawing.Size(43, 13);
            this.lblSanktionUndFristenManagement_Kunde.TabIndex = 2;
            this.lblSanktionUndFristenManagement_Kunde.Text = "Person:";
            // 
            // lblSanktionUndFristenManagement_FristArt
            // 
            this.lblSanktionUndFristenManagement_FristArt.AutoSize = true;
            this.lblSanktionUndFristenManagement_FristArt.Location = new System.Drawing.Point(7, 132);
            this.lblSanktionUndFristenManagement_FristArt.Name = "lblSanktionUndFristenManagement_FristArt";
            this.lblSanktionUndFristenManagement_FristArt.Size = new System.Drawing.Size(41, 13);
            this.lblSanktionUndFristenManagement_FristArt.TabIndex = 13;
            this.lblSanktionUndFristenManagement_FristArt.Text = "Fristart:";
            this.lblSanktionUndFristenManagement_FristArt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_Sanktionsstufe
            // 
            this.lblSanktionUndFristenManagement_Sanktionsstufe.AutoSize = true;
            this.lblSanktionUndFristenManagement_Sanktionsstufe.Location = new System.Drawing.Point(7, 157);
            this.lblSanktionUndFristenManagement_Sanktionsstufe.Name = "lblSanktionUndFristenManagement_Sanktionsstufe";
            this.lblSanktionUndFristenManagement_Sanktionsstufe.Size = new System.Drawing.Size(80, 13);
            this.lblSanktionUndFristenManagement_Sanktionsstufe.TabIndex = 16;
            this.lblSanktionUndFristenManagement_Sanktionsstufe.Text = "Sanktionsstufe:";
            this.lblSanktionUndFristenManagement_Sanktionsstufe.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_Verantwortlichkeit
            // 
            this.lblSanktionUndFristenManagement_Verantwortlichkeit.AutoSize = true;
            this.lblSanktionUndFristenManagement_Verantwortlichkeit.Location = new System.Drawing.Point(7, 182);
            this.lblSanktionUndFristenManagement_Verantwortlichkeit.Name = "lblSanktionUndFristenManagement_Verantwortlichkeit";
            this.lblSanktionUndFristenManagement_Verantwortlichkeit.Size = new System.Drawing.Size(77, 13);
            this.lblSanktionUndFristenManagement_Verantwortlichkeit.TabIndex = 19;
            this.lblSanktionUndFristenManagement_Verantwortlichkeit.Text = "Verantwortlich:";
            this.lblSanktionUndFristenManagement_Verantwortlichkeit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSanktionUndFristenManagement_KDLZuFristenManagement
            // 
            this.lblSanktionUndFristenManagement_KDLZuFristenManagement.AutoSize = true;
            this.lblSanktionUndFristenManagement_KDLZuFristenManagement.Location = new System.Drawing.Point(7, 82);
            this.lblSanktionUndFristenManagement_KDLZuFristenManagement.Name = "lblSanktionUndFristenManagement_KDLZuFristenManagement";
            this.lblSanktionUndFristenManagement_KDLZuFristenManagement.Size = new System.Drawing.Size(89, 13);
            this.lblSanktionUndFristenManagement_KDLZuFristenManagement.TabIndex = 8;
            this.lblSanktionUndFristenManagement_KDLZuFristenManagement.Text = "KDL / Kontrollart:";
            // 
            // lblSanktionUndFristenManagement_AnsprechPerson
            // 
            this.lblSanktionUndFristenManagement_AnsprechPerson.AutoSize = true;
            this.lblSanktionUndFristenManagement_AnsprechPerson.Location = new System.Drawing.Point(7, 58);
            this.lblSanktionUndFristenManagement_AnsprechPerson.Name = "lblSanktionUndFristenManagement_AnsprechPerson";
            this.lblSanktionUndFristenManagement_AnsprechPerson.Size = new System.Drawing.Size(43, 13);
            this.lblSanktionUndFristenManagement_AnsprechPerson.TabIndex = 5;
            this.lblSanktionUndFristenManagement_AnsprechPerson.Text = "Person:";
            // 
            // tabSanktionUndFristenManagement_Main
            // 
            this.tabSanktionUndFristenManagement_Main.Controls.Add(this.ultraTabSharedControlsPage1);
            this.tabSanktionUndFristenManagement_Main.Controls.Add(this.tabSanktionUndFristenManagement_SanktionUndFristenManagement);
            this.tabSanktionUndFristenManagement_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabSanktionUndFristenManagement_Main.Location = new System.Drawing.Point(0, 25);
            this.tabSanktionUndFristenManagement_Main.Name = "tabSanktionUndFristenManagement_Main";
            this.tabSanktionUndFristenManagement_Main.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.tabSanktionUndFristenManagement_Main.Size = new System.Drawing.Size(983, 672);
            this.tabSanktionUndFristenManagement_Main.TabIndex = 1;
            ultraTab1.Key = "tabSanktionUndFristenManagement";
            ultraTab1.TabPage = this.tabSanktionUndFristenManagement_SanktionUndFristenManagement;
            ultraTab1.Text = "Sanktions u Fristenmanagement";
            this.tabSanktionUndFristenManagement_Main.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1});
            // 
            // ultraTabSharedControlsPage1
            // 
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(979, 646);
            // 
            // tooSanktionUndFristenManagementDetail_Navi
            // 
            this.tooSanktionUndFristenManagementDetail_Navi.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tooSanktionUndFristenManagementDetail_Navi.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbbNaviPrevious,
            this.tbblblNaviPosition,
            this.tbbNaviNext,
            this.tbbLocked});
            this.tooSanktionUndFristenManagementDetail_Navi.Location = new System.Drawing.Point(0, 0);
            this.tooSanktionUndFristenManagementDetail_Navi.Name = "tooSanktionUndFristenManagementDetail_Navi";
            this.tooSanktionUndFristenManagementDetail_Navi.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.tooSanktionUndFristenManagementDetail_Navi.Size = new System.Drawing.Size(983, 25);
            this.tooSanktionUndFristenManagementDetail_Navi.TabIndex = 0;
            this.tooSanktionUndFristenManagementDetail_Navi.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tooSanktionUndFristenManagementDetail_Navi_ItemClicked);
            // 
            // tbbNaviPrevious
            // 
            this.tbbNaviPrevious.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbNaviPrevious.Image = ((System.Drawing.Image)(resources.GetObject("tbbNaviPrevious.Image")));
            this.tbbNaviPrevious.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbNaviPrevious.Name = "tbbNaviPrevious";
            this.tbbNaviPrevious.Size = new System.Drawing.Size(23, 22);
            this.tbbNaviPrevious.Text = "Zurück";
            // 
            // tbblblNaviPosition
            // 
            this.tbblblNaviPosition.Name = "tbblblNaviPosition";
            this.tbblblNaviPosition.Size = new System.Drawing.Size(24, 22);
            this.tbblblNaviPosition.Text = "0/0";
            // 
            // tbbNaviNext
            // 
            this.tbbNaviNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbNaviNext.Image = ((System.Drawing.Image)(resources.GetObject("tbbNaviNext.Image")));
            this.tbbNaviNext.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbNaviNext.Name = "tbbNaviNext";
            this.tbbNaviNext.Size = new System.Drawing.Size(23, 22);
            this.tbbNaviNext.Text = "Vor";
            // 
            // tbbLocked
            // 
            this.tbbLocked.Image = ((System.Drawing.Image)(resources.GetObject("tbbLocked.Image")));
            this.tbbLocked.Name = "tbbLocked";
            this.tbbLocked.Size = new System.Drawing.Size(16, 22);
            this.tbbLocked.Visible = false;
            // 
            // pnlSanktionUndFristenManagement_Bottom
            // 
            this.pnlSanktionUndFristenManagement_Bottom.Controls.Add(this.btnSanktionUndFristenManagement_Apply);
            this.pnlSanktionUndFristenManagement_Bottom.Controls.Add(this.btnSanktionUndFristenManagement_OK);
            this.pnlSanktionUndFristenManagement_Bottom.Controls.Add(this.btnSanktionUndFristenManagement_Cancel);
            this.pnlSanktionUndFristenManagement_Bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlSanktionUndFristenManagement_Bottom.Location = new System.Drawing.Point(0, 697);
            this.pnlSanktionUndFristenManagement_Bottom.Name = "pnlSanktionUndFristenManagement_Bottom";
            this.pnlSanktionUndFristenManagement_Bottom.Size = new System.Drawing.Size(983, 32);
            this.pnlSanktionUndFristenManagement_Bottom.TabIndex = 2;
            // 
            // btnSanktionUndFristenManagement_Apply
            // 
            this.btnSanktionUndFristenManagement_Apply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSanktionUndFristenManagement_Apply.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSanktionUndFristenManagement_Apply.Location = new System.Drawing.Point(867, 3);
            this.btnSanktionUndFristenManagement_Apply.Name = "btnSanktionUndFristenManagement_Apply";
            this.btnSanktionUndFristenManagement_Apply.Size = new System.Drawing.Size(104, 23);
            this.btnSanktionUndFristenManagement_Apply.TabIndex = 2;
            this.btnSanktionUndFristenManagement_Apply.Text = "Übernehmen";
            this.btnSanktionUndFristenManagement_Apply.Click += new System.EventHandler(this.btnSanktionUndFristenManagement_Apply_Click);
            // 
            // btnSanktionUndFristenManagement_OK
            // 
            this.btnSanktionUndFristenManagement_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSanktionUndFristenManagement_OK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSanktionUndFristenManagement_OK.Location = new System.Drawing.Point(647, 3);
            this.btnSanktionUndFristenManagement_OK.Name = "btnSanktionUndFristenManagement_OK";
            this.btnSanktionUndFristenManagement_OK.Size = new System.Drawing.Size(104, 23);
            this.btnSanktionUndFristenManagement_OK.TabIndex = 0;
            this.btnSanktionUndFristenManagement_OK.Text = "OK";
            this.btnSanktionUndFristenManagement_OK.Click += new System.EventHandler(this.btnSanktionUndFristenManagement_OK_Click);
            // 
            // btnSanktionUndFristenManagement_Cancel
            // 
            this.btnSanktionUndFristenManagement_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSanktionUndFristenManagement_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnSanktionUndFristenManagement_Cancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSanktionUndFristenManagement_Cancel.Location = new System.Drawing.Point(757, 3);
            this.btnSanktionUndFristenManagement_Cancel.Name = "btnSanktionUndFristenManagement_Cancel";
            this.btnSanktionUndFristenManagement_Cancel.Size = new System.Drawing.Size(104, 23);
            this.btnSanktionUndFristenManagement_Cancel.TabIndex = 1;
            this.btnSanktionUndFristenManagement_Cancel.Text = "Abbrechen";
            this.btnSanktionUndFristenManagement_Cancel.Click += new System.EventHandler(this.btnSanktionUndFristenManagement_Cancel_Click);
            // 
            // SanctionDeadlineDetailPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnSanktionUndFristenManagement_Cancel;
            this.ClientSize = new System.Drawing.Size(983, 729);
            this.Controls.Add(this.tabSanktionUndFristenManagement_Main);
            this.Controls.Add(this.tooSanktionUndFristenManagementDetail_Navi);
            this.Controls.Add(this.pnlSanktionUndFristenManagement_Bottom);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "SanctionDeadlineDetailPage";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SanctionDeadlineDetailPage_FormClosing);
            this.Load += new System.EventHandler(this.SanctionDeadlineDetailPage_Load);
            this.tabSanktionUndFristenManagement_SanktionUndFristenManagement.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.utpSanktionUndFristenManagement_Textfelder)).EndInit();
            this.utpSanktionUndFristenManagement_Textfelder.ResumeLayout(false);
            this.utlAbweichungText.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_Abweichung.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_Abweichung.PerformLayout();
            this.utlMassnahmeText.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_Massnahme.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_Massnahme.PerformLayout();
            this.pnlSanktionUndFristenManagement__MassnahmeResponsible.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement__MassnahmeResponsible.PerformLayout();
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.ResumeLayout(false);
            this.tlpSanktionUndFristenManagement_MassnahmeResponsible.PerformLayout();
            this.utlAnmerkung.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_BottomFrist.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_BottomFrist.PerformLayout();
            this.utlErfuellungsmethode.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_ErfuellungsnachweisStatus.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_Erfuellungsmethode.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_Erfuellungsmethode.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.utlQuestion.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_Question.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_Question.PerformLayout();
            this.pnlSanktionUndFristenManagement_QuestionCode.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_QuestionCode.PerformLayout();
            this.utlAnmerkungKCL.ResumeLayout(false);
            this.utlAnmerkungKCL.PerformLayout();
            this.utlMassnahmeBeschreibung.ResumeLayout(false);
            this.utlMassnahmeBeschreibung.PerformLayout();
            this.utlRootCauseAnalysis.ResumeLayout(false);
            this.utlRootCauseAnalysis.PerformLayout();
            this.utlExtendAnalysis.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_ExtendAnalysis.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_ExtendAnalysis.PerformLayout();
            this.pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible.PerformLayout();
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.ResumeLayout(false);
            this.tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible.PerformLayout();
            this.utlImplementationCheck.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_ImplementationCheck.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_ImplementationCheck.PerformLayout();
            this.pnlSanktionUndFristenManagement_ImplementationCheckFrist.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_ImplementationCheckFrist.PerformLayout();
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.ResumeLayout(false);
            this.tlpSanktionUndFristenManagement_ImplementationCheckFrist.PerformLayout();
            this.pnlSanktionUndFristenManagement_Top.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_Datum.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_Datum.PerformLayout();
            this.pnlSanktionUndFristenManagement_TopLeft.ResumeLayout(false);
            this.pnlSanktionUndFristenManagement_TopLeft.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabSanktionUndFristenManagement_Main)).EndInit();
            this.tabSanktionUndFristenManagement_Main.ResumeLayout(false);
            this.tooSanktionUndFristenManagementDetail_Navi.ResumeLayout(false);
            this.tooSanktionUndFristenManagementDetail_Navi.PerformLayout();
            this.pnlSanktionUndFristenManagement_Bottom.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
