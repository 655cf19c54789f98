namespace Ecert.Onsite.Modules.InspectionOrder
{
    using Ecert.Onsite.UI.Controls;

    /// <summary>
    /// Personenanzeige
    /// </summary>
    public partial class PersonInfoForm : Ecert.Onsite.UI.OfflineFormBase
    {
        /// <summary>
        /// The components
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The GRD kontakt daten
        /// </summary>
        private ECFlexGrid grdKontaktDaten; // damit im Designer compiliert wird (hier manuell...)

        /// <summary>
        /// The GRD kon zert dienstleistung zu kunde start
        /// </summary>
        private ECFlexGrid grdKonZertDienstleistungZuKundeStart;
        /// <summary>
        /// The GRD verantwortlichkeiten
        /// </summary>

        private ECFlexGrid grdVerantwortlichkeiten;
        /// <summary>
        /// The GRD freie gruppen zu person
        /// </summary>
        private ECFlexGrid grdFreieGruppenZuPerson;

        /// <summary>
        /// The LBL adresse_ strasse
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_Strasse;
        /// <summary>
        /// The LBL person_ alle gruppen zu person frei
        /// </summary>
        private MidetecHeadingLabel lblPerson_AlleGruppenZuPersonFrei;
        /// <summary>
        /// The BTN adresse_ vor
        /// </summary>

        private System.Windows.Forms.Button btnAdresse_Vor;
        /// <summary>
        /// The BTN adresse_ zurueck
        /// </summary>
        private System.Windows.Forms.Button btnAdresse_Zurueck;
        /// <summary>
        /// The CHK adresse_ standard
        /// </summary>
        private MidetecCheckBox chkAdresse_Standard;
        /// <summary>
        /// The LBL adresse_ adress art
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_AdressArt;
        /// <summary>
        /// The LBL adresse_ bezeichnung
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_Bezeichnung;
        /// <summary>
        /// The LBL adresse_ bezirk
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_Bezirk;
        /// <summary>
        /// The LBL adresse_ bundesland
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_Bundesland;
        /// <summary>
        /// The LBL adresse_ gemeinde
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_Gemeinde;
        /// <summary>
        /// The LBL adresse_ kanton
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_Kanton;
        /// <summary>
        /// The LBL adresse_ kreis
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_Kreis;
        /// <summary>
        /// The LBL adresse_ landname
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_Landname;
        /// <summary>
        /// The LBL adresse_ ort
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_Ort;
        /// <summary>
        /// The LBL adresse_ PLZ
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_PLZ;
        /// <summary>
        /// The LBL adresse_ standatd adresse
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_StandatdAdresse;
        /// <summary>
        /// The LBL adresse_ zustell service
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_ZustellService;
        /// <summary>
        /// The LBL adresse von bis
        /// </summary>
        private System.Windows.Forms.Label lblAdresseVonBis;
        /// <summary>
        /// The LBL kontakte_ kontakte
        /// </summary>
        private MidetecHeadingLabel lblKontakte_Kontakte;
        /// <summary>
        /// The LBL person_ anmerkung
        /// </summary>
        private System.Windows.Forms.Label lblPerson_Anmerkung;
        /// <summary>
        /// The LBL person_ hausname
        /// </summary>
        private System.Windows.Forms.Label lblPerson_Hausname;
        /// <summary>
        /// The LBL person_ history
        /// </summary>
        private System.Windows.Forms.Label lblPerson_History;
        /// <summary>
        /// The LBL person_ kon zert dienstleistung zu kunde
        /// </summary>
        private MidetecHeadingLabel lblPerson_KonZertDienstleistungZuKunde;
        /// <summary>
        /// The LBL person_ nachname
        /// </summary>
        private System.Windows.Forms.Label lblPerson_Nachname;
        /// <summary>
        /// The LBL person_ sprache
        /// </summary>
        private System.Windows.Forms.Label lblPerson_Sprache;
        /// <summary>
        /// The LBL person_ start seite feld1
        /// </summary>
        private System.Windows.Forms.Label lblPerson_StartSeiteFeld1;
        /// <summary>
        /// The LBL person_ vorname
        /// </summary>
        private System.Windows.Forms.Label lblPerson_Vorname;
        /// <summary>
        /// The LBL person_ zusatz
        /// </summary>
        private System.Windows.Forms.Label lblPerson_Zusatz;
        /// <summary>
        /// The LBL person_ verantwortlichkeiten
        /// </summary>
        private MidetecHeadingLabel lblPerson_Verantwortlichkeiten;
        /// <summary>
        /// The PNL person_ adresse
        /// </summary>
        private System.Windows.Forms.Panel pnlPerson_Adresse;
        /// <summary>
        /// The PNL person_ container
        /// </summary>
        private System.Windows.Forms.Panel pnlPerson_Container;
        /// <summary>
        /// The PNL person_ PNL person
        /// </summary>
        private System.Windows.Forms.Panel pnlPerson_PnlPerson;
        /// <summary>
        /// The TXT adresse_ bezeichnung
        /// </summary>
        private MidetecTextBox txtAdresse_Bezeichnung;
        /// <summary>
        /// The TXT adresse_ strasse
        /// </summary>
        private MidetecTextBox txtAdresse_Strasse;
        /// <summary>
        /// The TXT person_ anmerkung
        /// </summary>
        private MidetecTextBox txtPerson_Anmerkung;
        /// <summary>
        /// The TXT person_ hausname
        /// </summary>
        private MidetecTextBox txtPerson_Hausname;
        /// <summary>
        /// The TXT person_ nachname
        /// </summary>
        private MidetecTextBox txtPerson_Nachname;
        /// <summary>
        /// The TXT person_ start seite feld1
        /// </summary>
        private MidetecTextBox txtPerson_StartSeiteFeld1;
        /// <summary>
        /// The TXT person_ vorname
        /// </summary>
        private MidetecTextBox txtPerson_Vorname;
        /// <summary>
        /// The TXT person_ zusatz
        /// </summary>
        private MidetecTextBox txtPerson_Zusatz;
        /// <summary>
        /// The SPC person_ kontakte
        /// </summary>
        private MidetecSplitContainer spcPerson_Kontakte;

        /// <summary>
        /// The BTN person_ loc
        /// </summary>
        private System.Windows.Forms.Button btnPerson_Loc;
        /// <summary>
        /// The LBL adresse_ strasse2
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_Strasse2;
        /// <summary>
        /// The TXT adresse_ strasse2
        /// </summary>
        private MidetecTextBox txtAdresse_Strasse2;
        /// <summary>
        /// The LBL adresse_ INE
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_INE;
        /// <summary>
        /// The TXT adresse_ INE
        /// </summary>
        private MidetecTextBox txtAdresse_INECode;
        /// <summary>
        /// The LBL adresse_ state
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_State;
        /// <summary>
        /// The TAB adresse_ main
        /// </summary>
        private Infragistics.Win.UltraWinTabControl.UltraTabControl tabAdresse_Main;
        /// <summary>
        /// The ultra tab shared controls page2
        /// </summary>
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage2;
        /// <summary>
        /// The tab adresse_ adresse
        /// </summary>
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabAdresse_Adresse;
        /// <summary>
        /// The tab analysis service_ laender
        /// </summary>
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabAnalysisService_Laender;
        /// <summary>
        /// The ultra tab page control1
        /// </summary>
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl1;
        /// <summary>
        /// The TXT adresse_ PLZ
        /// </summary>
        private MidetecTextBox txtAdresse_PLZ;
        /// <summary>
        /// The TXT adresse_ gemeinde
        /// </summary>
        private MidetecTextBox txtAdresse_Gemeinde;
        /// <summary>
        /// The TXT adresse_ ort
        /// </summary>
        private MidetecTextBox txtAdresse_Ort;
        /// <summary>
        /// The TXT adresse_ bezirk
        /// </summary>
        private MidetecTextBox txtAdresse_Bezirk;
        /// <summary>
        /// The LBL person_ header person
        /// </summary>
        private MidetecHeadingLabel lblPerson_HeaderPerson;
        /// <summary>
        /// The LBL verantwortlichkeiten
        /// </summary>
        private System.Windows.Forms.Label lblVerantwortlichkeiten;
        /// <summary>
        /// The LBL adresse_ region
        /// </summary>
        private System.Windows.Forms.Label lblAdresse_Region;

        /// <summary>
        /// The PNL person_ table layout
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel pnlPerson_TableLayout;

        private MidetecSplitContainer midetecSplitContainer1;
        private MidetecSplitContainer midetecSplitContainer3;
        private MidetecTextBox txtPerson_CompanyNameAccount;
        private System.Windows.Forms.Label lblPerson_CompanyNameAccount;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
       
        private MidetecTextBox txtAdresse_Landname;
        private MidetecTextBox txtAdresse_Bundesland;
        private MidetecTextBox txtAdresse_Region;
        private MidetecTextBox txtAdresse_ZustellService;
        private MidetecTextBox txtAdresse_AdressArt;
        private MidetecTextBox txtPerson_Sprache;
        private System.Windows.Forms.Label lblPerson_Anrede;
        private MidetecTextBox txtPerson_Anrede;

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PersonInfoForm));
            Infragistics.Win.UltraWinTabControl.UltraTab tabAdresse_Adresse_UltraTab = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.tabAdresse_Adresse = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.txtAdresse_Landname = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtAdresse_Bundesland = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtAdresse_Region = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtAdresse_ZustellService = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtAdresse_AdressArt = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblAdresse_Region = new System.Windows.Forms.Label();
            this.lblAdresse_Gemeinde = new System.Windows.Forms.Label();
            this.btnAdresse_Vor = new System.Windows.Forms.Button();
            this.btnAdresse_Zurueck = new System.Windows.Forms.Button();
            this.lblAdresseVonBis = new System.Windows.Forms.Label();
            this.txtAdresse_Bezirk = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtAdresse_Gemeinde = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtAdresse_Ort = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblAdresse_INE = new System.Windows.Forms.Label();
            this.txtAdresse_PLZ = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtAdresse_INECode = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.chkAdresse_Standard = new Ecert.Onsite.UI.Controls.MidetecCheckBox();
            this.lblAdresse_PLZ = new System.Windows.Forms.Label();
            this.lblAdresse_Strasse2 = new System.Windows.Forms.Label();
            this.txtAdresse_Strasse2 = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblAdresse_Strasse = new System.Windows.Forms.Label();
            this.lblAdresse_ZustellService = new System.Windows.Forms.Label();
            this.lblAdresse_StandatdAdresse = new System.Windows.Forms.Label();
            this.lblAdresse_Bezeichnung = new System.Windows.Forms.Label();
            this.txtAdresse_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblAdresse_Landname = new System.Windows.Forms.Label();
            this.lblAdresse_AdressArt = new System.Windows.Forms.Label();
            this.txtAdresse_Strasse = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblAdresse_Ort = new System.Windows.Forms.Label();
            this.lblAdresse_State = new System.Windows.Forms.Label();
            this.lblAdresse_Bezirk = new System.Windows.Forms.Label();
            this.lblAdresse_Kreis = new System.Windows.Forms.Label();
            this.lblAdresse_Bundesland = new System.Windows.Forms.Label();
            this.lblAdresse_Kanton = new System.Windows.Forms.Label();
            this.pnlPerson_PnlPerson = new System.Windows.Forms.Panel();
            this.txtPerson_Anrede = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblPerson_Anrede = new System.Windows.Forms.Label();
            this.txtPerson_CompanyNameAccount = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblPerson_CompanyNameAccount = new System.Windows.Forms.Label();
            this.pnlPerson_TableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.txtPerson_Sprache = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblPerson_Sprache = new System.Windows.Forms.Label();
            this.lblPerson_Anmerkung = new System.Windows.Forms.Label();
            this.txtPerson_Anmerkung = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.btnPerson_Loc = new System.Windows.Forms.Button();
            this.txtPerson_StartSeiteFeld1 = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblPerson_StartSeiteFeld1 = new System.Windows.Forms.Label();
            this.txtPerson_Nachname = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblPerson_Nachname = new System.Windows.Forms.Label();
            this.txtPerson_Hausname = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblPerson_Hausname = new System.Windows.Forms.Label();
            this.txtPerson_Zusatz = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblPerson_Zusatz = new System.Windows.Forms.Label();
            this.txtPerson_Vorname = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblPerson_Vorname = new System.Windows.Forms.Label();
            this.lblPerson_History = new System.Windows.Forms.Label();
            this.pnlPerson_Adresse = new System.Windows.Forms.Panel();
            this.tabAdresse_Main = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage2 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.lblKontakte_Kontakte = new Ecert.Onsite.UI.Controls.MidetecHeadingLabel();
            this.grdKontaktDaten = new Ecert.Onsite.UI.Controls.ECFlexGrid();
            this.lblPerson_KonZertDienstleistungZuKunde = new Ecert.Onsite.UI.Controls.MidetecHeadingLabel();
            this.grdKonZertDienstleistungZuKundeStart = new Ecert.Onsite.UI.Controls.ECFlexGrid();
            this.lblPerson_Verantwortlichkeiten = new Ecert.Onsite.UI.Controls.MidetecHeadingLabel();
            this.grdVerantwortlichkeiten = new Ecert.Onsite.UI.Controls.ECFlexGrid();
            this.pnlPerson_Container = new System.Windows.Forms.Panel();
            this.midetecSplitContainer3 = new Ecert.Onsite.UI.Controls.MidetecSplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.grdFreieGruppenZuPerson = new Ecert.Onsite.UI.Controls.ECFlexGrid();
            this.lblPerson_AlleGruppenZuPersonFrei = new Ecert.Onsite.UI.Controls.MidetecHeadingLabel();
            this.midetecSplitContainer1 = new Ecert.Onsite.UI.Controls.MidetecSplitContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblPerson_HeaderPerson = new Ecert.Onsite.UI.Controls.MidetecHeadingLabel();
            this.spcPerson_Kontakte = new Ecert.Onsite.UI.Controls.MidetecSplitContainer();
            this.tabAnalysisService_Laender = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.lblVerantwortlichkeiten = new System.Windows.Forms.Label();
            this.tabAdresse_Adresse.SuspendLayout();
            this.pnlPerson_PnlPerson.SuspendLayout();
            this.pnlPerson_TableLayout.SuspendLayout();
            this.pnlPerson_Adresse.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabAdresse_Main)).BeginInit();
            this.tabAdresse_Main.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdKontaktDaten)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdKonZertDienstleistungZuKundeStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdVerantwortlichkeiten)).BeginInit();
            this.pnlPerson_Container.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.midetecSplitContainer3)).BeginInit();
            this.midetecSplitContainer3.Panel1.SuspendLayout();
            this.midetecSplitContainer3.Panel2.SuspendLayout();
            this.midetecSplitContainer3.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdFreieGruppenZuPerson)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.midetecSplitContainer1)).BeginInit();
            this.midetecSplitContainer1.Panel1.SuspendLayout();
            this.midetecSplitContainer1.Panel2.SuspendLayout();
            this.midetecSplitContainer1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spcPerson_Kontakte)).BeginInit();
            this.spcPerson_Kontakte.Panel2.SuspendLayout();
            this.spcPerson_Kontakte.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabAdresse_Adresse
            // 
            this.tabAdresse_Adresse.Controls.Add(this.txtAdresse_Landname);
            this.tabAdresse_Adresse.Controls.Add(this.txtAdresse_Bundesland);
            this.tabAdresse_Adresse.Controls.Add(this.txtAdresse_Region);
            this.tabAdresse_Adresse.Controls.Add(this.txtAdresse_ZustellService);
            this.tabAdresse_Adresse.Controls.Add(this.txtAdresse_AdressArt);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_Region);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_Gemeinde);
            this.tabAdresse_Adresse.Controls.Add(this.btnAdresse_Vor);
            this.tabAdresse_Adresse.Controls.Add(this.btnAdresse_Zurueck);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresseVonBis);
            this.tabAdresse_Adresse.Controls.Add(this.txtAdresse_Bezirk);
            this.tabAdresse_Adresse.Controls.Add(this.txtAdresse_Gemeinde);
            this.tabAdresse_Adresse.Controls.Add(this.txtAdresse_Ort);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_INE);
            this.tabAdresse_Adresse.Controls.Add(this.txtAdresse_PLZ);
            this.tabAdresse_Adresse.Controls.Add(this.txtAdresse_INECode);
            this.tabAdresse_Adresse.Controls.Add(this.chkAdresse_Standard);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_PLZ);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_Strasse2);
            this.tabAdresse_Adresse.Controls.Add(this.txtAdresse_Strasse2);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_Strasse);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_ZustellService);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_StandatdAdresse);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_Bezeichnung);
            this.tabAdresse_Adresse.Controls.Add(this.txtAdresse_Bezeichnung);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_Landname);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_AdressArt);
            this.tabAdresse_Adresse.Controls.Add(this.txtAdresse_Strasse);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_Ort);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_State);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_Bezirk);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_Kreis);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_Bundesland);
            this.tabAdresse_Adresse.Controls.Add(this.lblAdresse_Kanton);
            this.tabAdresse_Adresse.Location = new System.Drawing.Point(1, 21);
            this.tabAdresse_Adresse.Name = "tabAdresse_Adresse";
            this.tabAdresse_Adresse.Size = new System.Drawing.Size(696, 202);
            // 
            // txtAdresse_Landname
            // 
            this.txtAdresse_Landname.BackColor = System.Drawing.Color.White;
            this.txtAdresse_Landname.Location = new System.Drawing.Point(425, 6);
            this.txtAdresse_Landname.Margin = new System.Windows.Forms.Padding(0);
            this.txtAdresse_Landname.Name = "txtAdresse_Landname";
            this.txtAdresse_Landname.ReadOnly = true;
            this.txtAdresse_Landname.Size = new System.Drawing.Size(211, 20);
            this.txtAdresse_Landname.TabIndex = 47;
            // 
            // txtAdresse_Bundesland
            // 
            this.txtAdresse_Bundesland.BackColor = System.Drawing.Color.White;
            this.txtAdresse_Bundesland.Location = new System.Drawing.Point(425, 123);
            this.txtAdresse_Bundesland.Margin = new System.Windows.Forms.Padding(0);
            this.txtAdresse_Bundesland.Name = "txtAdresse_Bundesland";
            this.txtAdresse_Bundesland.ReadOnly = true;
            this.txtAdresse_Bundesland.Size = new System.Drawing.Size(211, 20);
            this.txtAdresse_Bundesland.TabIndex = 46;
            // 
            // txtAdresse_Region
            // 
            this.txtAdresse_Region.BackColor = System.Drawing.Color.White;
            this.txtAdresse_Region.Location = new System.Drawing.Point(425, 147);
            this.txtAdresse_Region.Margin = new System.Windows.Forms.Padding(0);
            this.txtAdresse_Region.Name = "txtAdresse_Region";
            this.txtAdresse_Region.ReadOnly = true;
            this.txtAdresse_Region.Size = new System.Drawing.Size(211, 20);
            this.txtAdresse_Region.TabIndex = 45;
            // 
            // txtAdresse_ZustellService
            // 
            this.txtAdresse_ZustellService.BackColor = System.Drawing.Color.White;
            this.txtAdresse_ZustellService.Location = new System.Drawing.Point(91, 53);
            this.txtAdresse_ZustellService.MaxLength = 100;
            this.txtAdresse_ZustellService.Name = "txtAdresse_ZustellService";
            this.txtAdresse_ZustellService.ReadOnly = true;
            this.txtAdresse_ZustellService.Size = new System.Drawing.Size(208, 20);
            this.txtAdresse_ZustellService.TabIndex = 44;
            // 
            // txtAdresse_AdressArt
            // 
            this.txtAdresse_AdressArt.BackColor = System.Drawing.Color.White;
            this.txtAdresse_AdressArt.Location = new System.Drawing.Point(91, 27);
            this.txtAdresse_AdressArt.MaxLength = 100;
            this.txtAdresse_AdressArt.Name = "txtAdresse_AdressArt";
            this.txtAdresse_AdressArt.ReadOnly = true;
            this.txtAdresse_AdressArt.Size = new System.Drawing.Size(208, 20);
            this.txtAdresse_AdressArt.TabIndex = 43;
            // 
            // lblAdresse_Region
            // 
            this.lblAdresse_Region.Location = new System.Drawing.Point(312, 147);
            this.lblAdresse_Region.Name = "lblAdresse_Region";
            this.lblAdresse_Region.Size = new System.Drawing.Size(86, 23);
            this.lblAdresse_Region.TabIndex = 31;
            this.lblAdresse_Region.Text = "Region";
            this.lblAdresse_Region.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAdresse_Gemeinde
            // 
            this.lblAdresse_Gemeinde.Location = new System.Drawing.Point(312, 76);
            this.lblAdresse_Gemeinde.Name = "lblAdresse_Gemeinde";
            this.lblAdresse_Gemeinde.Size = new System.Drawing.Size(86, 23);
            this.lblAdresse_Gemeinde.TabIndex = 23;
            this.lblAdresse_Gemeinde.Text = "Gemeinde";
            this.lblAdresse_Gemeinde.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnAdresse_Vor
            // 
            this.btnAdresse_Vor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdresse_Vor.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAdresse_Vor.Image = ((System.Drawing.Image)(resources.GetObject("btnAdresse_Vor.Image")));
            this.btnAdresse_Vor.Location = new System.Drawing.Point(664, 176);
            this.btnAdresse_Vor.Name = "btnAdresse_Vor";
            this.btnAdresse_Vor.Size = new System.Drawing.Size(24, 23);
            this.btnAdresse_Vor.TabIndex = 42;
            this.btnAdresse_Vor.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnAdresse_Vor.Click += new System.EventHandler(this.btnAdresse_Vor_Click);
            // 
            // btnAdresse_Zurueck
            // 
            this.btnAdresse_Zurueck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdresse_Zurueck.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAdresse_Zurueck.Image = ((System.Drawing.Image)(resources.GetObject("btnAdresse_Zurueck.Image")));
            this.btnAdresse_Zurueck.Location = new System.Drawing.Point(580, 176);
            this.btnAdresse_Zurueck.Name = "btnAdresse_Zurueck";
            this.btnAdresse_Zurueck.Size = new System.Drawing.Size(24, 23);
            this.btnAdresse_Zurueck.TabIndex = 40;
            this.btnAdresse_Zurueck.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnAdresse_Zurueck.Click += new System.EventHandler(this.btnAdresse_Zurueck_Click);
            // 
            // lblAdresseVonBis
            // 
            this.lblAdresseVonBis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAdresseVonBis.Location = new System.Drawing.Point(610, 177);
            this.lblAdresseVonBis.Name = "lblAdresseVonBis";
            this.lblAdresseVonBis.Size = new System.Drawing.Size(48, 20);
            this.lblAdresseVonBis.TabIndex = 41;
            this.lblAdresseVonBis.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtAdresse_Bezirk
            // 
            this.txtAdresse_Bezirk.BackColor = System.Drawing.Color.White;
            this.txtAdresse_Bezirk.Location = new System.Drawing.Point(425, 99);
            this.txtAdresse_Bezirk.Margin = new System.Windows.Forms.Padding(0);
            this.txtAdresse_Bezirk.Name = "txtAdresse_Bezirk";
            this.txtAdresse_Bezirk.ReadOnly = true;
            this.txtAdresse_Bezirk.Size = new System.Drawing.Size(211, 20);
            this.txtAdresse_Bezirk.TabIndex = 28;
            // 
            // txtAdresse_Gemeinde
            // 
            this.txtAdresse_Gemeinde.BackColor = System.Drawing.Color.White;
            this.txtAdresse_Gemeinde.Location = new System.Drawing.Point(425, 76);
            this.txtAdresse_Gemeinde.Margin = new System.Windows.Forms.Padding(0);
            this.txtAdresse_Gemeinde.Name = "txtAdresse_Gemeinde";
            this.txtAdresse_Gemeinde.ReadOnly = true;
            this.txtAdresse_Gemeinde.Size = new System.Drawing.Size(211, 20);
            this.txtAdresse_Gemeinde.TabIndex = 25;
            // 
            // txtAdresse_Ort
            // 
            this.txtAdresse_Ort.BackColor = System.Drawing.Color.White;
            this.txtAdresse_Ort.Location = new System.Drawing.Point(425, 53);
            this.txtAdresse_Ort.Margin = new System.Windows.Forms.Padding(0);
            this.txtAdresse_Ort.Name = "txtAdresse_Ort";
            this.txtAdresse_Ort.ReadOnly = true;
            this.txtAdresse_Ort.Size = new System.Drawing.Size(211, 20);
            this.txtAdresse_Ort.TabIndex = 22;
            // 
            // lblAdresse_INE
            // 
            this.lblAdresse_INE.Location = new System.Drawing.Point(525, 27);
            this.lblAdresse_INE.Name = "lblAdresse_INE";
            this.lblAdresse_INE.Size = new System.Drawing.Size(56, 23);
            this.lblAdresse_INE.TabIndex = 19;
            this.lblAdresse_INE.Text = "INE-Code:";
            this.lblAdresse_INE.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtAdresse_PLZ
            // 
            this.txtAdresse_PLZ.BackColor = System.Drawing.Color.White;
            this.txtAdresse_PLZ.Location = new System.Drawing.Point(425, 30);
            this.txtAdresse_PLZ.Margin = new System.Windows.Forms.Padding(0);
            this.txtAdresse_PLZ.Name = "txtAdresse_PLZ";
            this.txtAdresse_PLZ.ReadOnly = true;
            this.txtAdresse_PLZ.Size = new System.Drawing.Size(99, 20);
            this.txtAdresse_PLZ.TabIndex = 18;
            // 
            // txtAdresse_INECode
            // 
            this.txtAdresse_INECode.Enabled = false;
            this.txtAdresse_INECode.Location = new System.Drawing.Point(584, 29);
            this.txtAdresse_INECode.MaxLength = 12;
            this.txtAdresse_INECode.Name = "txtAdresse_INECode";
            this.txtAdresse_INECode.ReadOnly = true;
            this.txtAdresse_INECode.Size = new System.Drawing.Size(52, 20);
            this.txtAdresse_INECode.TabIndex = 20;
            this.txtAdresse_INECode.TabStop = false;
            // 
            // chkAdresse_Standard
            // 
            this.chkAdresse_Standard.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkAdresse_Standard.Enabled = false;
            this.chkAdresse_Standard.Location = new System.Drawing.Point(398, 172);
            this.chkAdresse_Standard.Name = "chkAdresse_Standard";
            this.chkAdresse_Standard.Size = new System.Drawing.Size(24, 24);
            this.chkAdresse_Standard.TabIndex = 34;
            // 
            // lblAdresse_PLZ
            // 
            this.lblAdresse_PLZ.Location = new System.Drawing.Point(312, 28);
            this.lblAdresse_PLZ.Name = "lblAdresse_PLZ";
            this.lblAdresse_PLZ.Size = new System.Drawing.Size(86, 23);
            this.lblAdresse_PLZ.TabIndex = 17;
            this.lblAdresse_PLZ.Text = "PLZ";
            this.lblAdresse_PLZ.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAdresse_Strasse2
            // 
            this.lblAdresse_Strasse2.Location = new System.Drawing.Point(3, 99);
            this.lblAdresse_Strasse2.Name = "lblAdresse_Strasse2";
            this.lblAdresse_Strasse2.Size = new System.Drawing.Size(85, 23);
            this.lblAdresse_Strasse2.TabIndex = 12;
            this.lblAdresse_Strasse2.Text = "Strasse2";
            this.lblAdresse_Strasse2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtAdresse_Strasse2
            // 
            this.txtAdresse_Strasse2.BackColor = System.Drawing.Color.White;
            this.txtAdresse_Strasse2.Location = new System.Drawing.Point(91, 101);
            this.txtAdresse_Strasse2.MaxLength = 100;
            this.txtAdresse_Strasse2.Name = "txtAdresse_Strasse2";
            this.txtAdresse_Strasse2.ReadOnly = true;
            this.txtAdresse_Strasse2.Size = new System.Drawing.Size(208, 20);
            this.txtAdresse_Strasse2.TabIndex = 13;
            // 
            // lblAdresse_Strasse
            // 
            this.lblAdresse_Strasse.Location = new System.Drawing.Point(3, 75);
            this.lblAdresse_Strasse.Name = "lblAdresse_Strasse";
            this.lblAdresse_Strasse.Size = new System.Drawing.Size(85, 23);
            this.lblAdresse_Strasse.TabIndex = 10;
            this.lblAdresse_Strasse.Text = "Strasse";
            this.lblAdresse_Strasse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAdresse_ZustellService
            // 
            this.lblAdresse_ZustellService.Location = new System.Drawing.Point(3, 51);
            this.lblAdresse_ZustellService.Name = "lblAdresse_ZustellService";
            this.lblAdresse_ZustellService.Size = new System.Drawing.Size(85, 23);
            this.lblAdresse_ZustellService.TabIndex = 8;
            this.lblAdresse_ZustellService.Text = "Zustellservice";
            this.lblAdresse_ZustellService.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAdresse_StandatdAdresse
            // 
            this.lblAdresse_StandatdAdresse.Location = new System.Drawing.Point(312, 172);
            this.lblAdresse_StandatdAdresse.Name = "lblAdresse_StandatdAdresse";
            this.lblAdresse_StandatdAdresse.Size = new System.Drawing.Size(86, 23);
            this.lblAdresse_StandatdAdresse.TabIndex = 33;
            this.lblAdresse_StandatdAdresse.Text = "Standard";
            this.lblAdresse_StandatdAdresse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAdresse_Bezeichnung
            // 
            this.lblAdresse_Bezeichnung.Location = new System.Drawing.Point(3, 3);
            this.lblAdresse_Bezeichnung.Name = "lblAdresse_Bezeichnung";
            this.lblAdresse_Bezeichnung.Size = new System.Drawing.Size(85, 23);
            this.lblAdresse_Bezeichnung.TabIndex = 4;
            this.lblAdresse_Bezeichnung.Text = "Bezeichnung";
            this.lblAdresse_Bezeichnung.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtAdresse_Bezeichnung
            // 
            this.txtAdresse_Bezeichnung.BackColor = System.Drawing.Color.White;
            this.txtAdresse_Bezeichnung.Location = new System.Drawing.Point(91, 3);
            this.txtAdresse_Bezeichnung.MaxLength = 100;
            this.txtAdresse_Bezeichnung.Name = "txtAdresse_Bezeichnung";
            this.txtAdresse_Bezeichnung.ReadOnly = true;
            this.txtAdresse_Bezeichnung.Size = new System.Drawing.Size(208, 20);
            this.txtAdresse_Bezeichnung.TabIndex = 5;
            // 
            // lblAdresse_Landname
            // 
            this.lblAdresse_Landname.Location = new System.Drawing.Point(312, 4);
            this.lblAdresse_Landname.Name = "lblAdresse_Landname";
            this.lblAdresse_Landname.Size = new System.Drawing.Size(86, 23);
            this.lblAdresse_Landname.TabIndex = 14;
            this.lblAdresse_Landname.Text = "Land";
            this.lblAdresse_Landname.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAdresse_AdressArt
            // 
            this.lblAdresse_AdressArt.Location = new System.Drawing.Point(3, 27);
            this.lblAdresse_AdressArt.Name = "lblAdresse_AdressArt";
            this.lblAdresse_AdressArt.Size = new System.Drawing.Size(85, 23);
            this.lblAdresse_AdressArt.TabIndex = 6;
            this.lblAdresse_AdressArt.Text = "Adressart";
            this.lblAdresse_AdressArt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtAdresse_Strasse
            // 
            this.txtAdresse_Strasse.BackColor = System.Drawing.Color.White;
            this.txtAdresse_Strasse.Location = new System.Drawing.Point(91, 77);
            this.txtAdresse_Strasse.MaxLength = 100;
            this.txtAdresse_Strasse.Name = "txtAdresse_Strasse";
            this.txtAdresse_Strasse.ReadOnly = true;
            this.txtAdresse_Strasse.Size = new System.Drawing.Size(208, 20);
            this.txtAdresse_Strasse.TabIndex = 11;
            // 
            // lblAdresse_Ort
            // 
            this.lblAdresse_Ort.Location = new System.Drawing.Point(312, 52);
            this.lblAdresse_Ort.Name = "lblAdresse_Ort";
            this.lblAdresse_Ort.Size = new System.Drawing.Size(86, 23);
            this.lblAdresse_Ort.TabIndex = 21;
            this.lblAdresse_Ort.Text = "Ort";
            this.lblAdresse_Ort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAdresse_State
            // 
            this.lblAdresse_State.Location = new System.Drawing.Point(312, 124);
            this.lblAdresse_State.Name = "lblAdresse_State";
            this.lblAdresse_State.Size = new System.Drawing.Size(86, 23);
            this.lblAdresse_State.TabIndex = 29;
            this.lblAdresse_State.Text = "Provinz";
            this.lblAdresse_State.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAdresse_Bezirk
            // 
            this.lblAdresse_Bezirk.Location = new System.Drawing.Point(312, 100);
            this.lblAdresse_Bezirk.Name = "lblAdresse_Bezirk";
            this.lblAdresse_Bezirk.Size = new System.Drawing.Size(86, 23);
            this.lblAdresse_Bezirk.TabIndex = 26;
            this.lblAdresse_Bezirk.Text = "Bezirk";
            this.lblAdresse_Bezirk.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAdresse_Kreis
            // 
            this.lblAdresse_Kreis.Location = new System.Drawing.Point(312, 100);
            this.lblAdresse_Kreis.Name = "lblAdresse_Kreis";
            this.lblAdresse_Kreis.Size = new System.Drawing.Size(86, 23);
            this.lblAdresse_Kreis.TabIndex = 22;
            this.lblAdresse_Kreis.Text = "Kreis";
            this.lblAdresse_Kreis.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAdresse_Bundesland
            // 
            this.lblAdresse_Bundesland.Location = new System.Drawing.Point(312, 124);
            this.lblAdresse_Bundesland.Name = "lblAdresse_Bundesland";
            this.lblAdresse_Bundesland.Size = new System.Drawing.Size(86, 23);
            this.lblAdresse_Bundesland.TabIndex = 27;
            this.lblAdresse_Bundesland.Text = "Bundesland";
            this.lblAdresse_Bundesland.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAdresse_Kanton
            // 
            this.lblAdresse_Kanton.Location = new System.Drawing.Point(312, 124);
            this.lblAdresse_Kanton.Name = "lblAdresse_Kanton";
            this.lblAdresse_Kanton.Size = new System.Drawing.Size(86, 23);
            this.lblAdresse_Kanton.TabIndex = 28;
            this.lblAdresse_Kanton.Text = "Kanton";
            this.lblAdresse_Kanton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlPerson_PnlPerson
            // 
            this.pnlPerson_PnlPerson.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlPerson_PnlPerson.Controls.Add(this.txtPerson_Anrede);
            this.pnlPerson_PnlPerson.Controls.Add(this.lblPerson_Anrede);
            this.pnlPerson_PnlPerson.Controls.Add(this.txtPerson_CompanyNameAccount);
            this.pnlPerson_PnlPerson.Controls.Add(this.lblPerson_CompanyNameAccount);
            this.pnlPerson_PnlPerson.Controls.Add(this.pnlPerson_TableLayout);
            this.pnlPerson_PnlPerson.Controls.Add(this.btnPerson_Loc);
            this.pnlPerson_PnlPerson.Controls.Add(this.txtPerson_StartSeiteFeld1);
            this.pnlPerson_PnlPerson.Controls.Add(this.lblPerson_StartSeiteFeld1);
            this.pnlPerson_PnlPerson.Controls.Add(this.txtPerson_Nachname);
            this.pnlPerson_PnlPerson.Controls.Add(this.lblPerson_Nachname);
            this.pnlPerson_PnlPerson.Controls.Add(this.txtPerson_Hausname);
            this.pnlPerson_PnlPerson.Controls.Add(this.lblPerson_Hausname);
            this.pnlPerson_PnlPerson.Controls.Add(this.txtPerson_Zusatz);
            this.pnlPerson_PnlPerson.Controls.Add(this.lblPerson_Zusatz);
            this.pnlPerson_PnlPerson.Controls.Add(this.txtPerson_Vorname);
            this.pnlPerson_PnlPerson.Controls.Add(this.lblPerson_Vorname);
            this.pnlPerson_PnlPerson.Controls.Add(this.lblPerson_History);
            this.pnlPerson_PnlPerson.Location = new System.Drawing.Point(2, 25);
            this.pnlPerson_PnlPerson.Name = "pnlPerson_PnlPerson";
            this.pnlPerson_PnlPerson.Size = new System.Drawing.Size(697, 203);
            this.pnlPerson_PnlPerson.TabIndex = 2;
            // 
            // txtPerson_Anrede
            // 
            this.txtPerson_Anrede.BackColor = System.Drawing.Color.White;
            this.txtPerson_Anrede.Location = new System.Drawing.Point(122, 29);
            this.txtPerson_Anrede.MaxLength = 255;
            this.txtPerson_Anrede.Name = "txtPerson_Anrede";
            this.txtPerson_Anrede.ReadOnly = true;
            this.txtPerson_Anrede.Size = new System.Drawing.Size(93, 20);
            this.txtPerson_Anrede.TabIndex = 29;
            // 
            // lblPerson_Anrede
            // 
            this.lblPerson_Anrede.Location = new System.Drawing.Point(8, 28);
            this.lblPerson_Anrede.Name = "lblPerson_Anrede";
            this.lblPerson_Anrede.Size = new System.Drawing.Size(108, 20);
            this.lblPerson_Anrede.TabIndex = 28;
            this.lblPerson_Anrede.Text = "Anrede";
            this.lblPerson_Anrede.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPerson_CompanyNameAccount
            // 
            this.txtPerson_CompanyNameAccount.BackColor = System.Drawing.Color.White;
            this.txtPerson_CompanyNameAccount.Location = new System.Drawing.Point(122, 144);
            this.txtPerson_CompanyNameAccount.MaxLength = 255;
            this.txtPerson_CompanyNameAccount.Name = "txtPerson_CompanyNameAccount";
            this.txtPerson_CompanyNameAccount.ReadOnly = true;
            this.txtPerson_CompanyNameAccount.Size = new System.Drawing.Size(180, 20);
            this.txtPerson_CompanyNameAccount.TabIndex = 8;
            // 
            // lblPerson_CompanyNameAccount
            // 
            this.lblPerson_CompanyNameAccount.Location = new System.Drawing.Point(8, 143);
            this.lblPerson_CompanyNameAccount.Name = "lblPerson_CompanyNameAccount";
            this.lblPerson_CompanyNameAccount.Size = new System.Drawing.Size(108, 20);
            this.lblPerson_CompanyNameAccount.TabIndex = 26;
            this.lblPerson_CompanyNameAccount.Text = "CompanyName";
            this.lblPerson_CompanyNameAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlPerson_TableLayout
            // 
            this.pnlPerson_TableLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlPerson_TableLayout.ColumnCount = 2;
            this.pnlPerson_TableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 119F));
            this.pnlPerson_TableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.pnlPerson_TableLayout.Controls.Add(this.txtPerson_Sprache, 1, 0);
            this.pnlPerson_TableLayout.Controls.Add(this.lblPerson_Sprache, 0, 0);
            this.pnlPerson_TableLayout.Controls.Add(this.lblPerson_Anmerkung, 0, 1);
            this.pnlPerson_TableLayout.Controls.Add(this.txtPerson_Anmerkung, 1, 1);
            this.pnlPerson_TableLayout.Location = new System.Drawing.Point(306, 4);
            this.pnlPerson_TableLayout.Name = "pnlPerson_TableLayout";
            this.pnlPerson_TableLayout.RowCount = 2;
            this.pnlPerson_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlPerson_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlPerson_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.pnlPerson_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.pnlPerson_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.pnlPerson_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.pnlPerson_TableLayout.Size = new System.Drawing.Size(381, 194);
            this.pnlPerson_TableLayout.TabIndex = 14;
            // 
            // txtPerson_Sprache
            // 
            this.txtPerson_Sprache.BackColor = System.Drawing.Color.White;
            this.txtPerson_Sprache.Location = new System.Drawing.Point(122, 3);
            this.txtPerson_Sprache.MaxLength = 255;
            this.txtPerson_Sprache.Name = "txtPerson_Sprache";
            this.txtPerson_Sprache.ReadOnly = true;
            this.txtPerson_Sprache.Size = new System.Drawing.Size(180, 20);
            this.txtPerson_Sprache.TabIndex = 11;
            // 
            // lblPerson_Sprache
            // 
            this.lblPerson_Sprache.Location = new System.Drawing.Point(3, 0);
            this.lblPerson_Sprache.Name = "lblPerson_Sprache";
            this.lblPerson_Sprache.Size = new System.Drawing.Size(113, 20);
            this.lblPerson_Sprache.TabIndex = 8;
            this.lblPerson_Sprache.Text = "Sprache";
            this.lblPerson_Sprache.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPerson_Anmerkung
            // 
            this.lblPerson_Anmerkung.Location = new System.Drawing.Point(3, 26);
            this.lblPerson_Anmerkung.Name = "lblPerson_Anmerkung";
            this.lblPerson_Anmerkung.Size = new System.Drawing.Size(113, 20);
            this.lblPerson_Anmerkung.TabIndex = 10;
            this.lblPerson_Anmerkung.Text = "Anmerkung";
            this.lblPerson_Anmerkung.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPerson_Anmerkung
            // 
            this.txtPerson_Anmerkung.BackColor = System.Drawing.Color.White;
            this.txtPerson_Anmerkung.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtPerson_Anmerkung.Location = new System.Drawing.Point(121, 26);
            this.txtPerson_Anmerkung.Margin = new System.Windows.Forms.Padding(2, 0, 2, 2);
            this.txtPerson_Anmerkung.MaxLength = 2000;
            this.txtPerson_Anmerkung.Multiline = true;
            this.txtPerson_Anmerkung.Name = "txtPerson_Anmerkung";
            this.txtPerson_Anmerkung.ReadOnly = true;
            this.txtPerson_Anmerkung.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtPerson_Anmerkung.Size = new System.Drawing.Size(258, 166);
            this.txtPerson_Anmerkung.TabIndex = 5;
            // 
            // btnPerson_Loc
            // 
            this.btnPerson_Loc.Location = new System.Drawing.Point(6, 170);
            this.btnPerson_Loc.Name = "btnPerson_Loc";
            this.btnPerson_Loc.Size = new System.Drawing.Size(116, 23);
            this.btnPerson_Loc.TabIndex = 12;
            this.btnPerson_Loc.Text = "Sprachen";
            this.btnPerson_Loc.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPerson_Loc.Click += new System.EventHandler(this.btnPerson_Loc_Click);
            // 
            // txtPerson_StartSeiteFeld1
            // 
            this.txtPerson_StartSeiteFeld1.BackColor = System.Drawing.Color.Gainsboro;
            this.txtPerson_StartSeiteFeld1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPerson_StartSeiteFeld1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPerson_StartSeiteFeld1.Location = new System.Drawing.Point(122, 4);
            this.txtPerson_StartSeiteFeld1.Name = "txtPerson_StartSeiteFeld1";
            this.txtPerson_StartSeiteFeld1.ReadOnly = true;
            this.txtPerson_StartSeiteFeld1.Size = new System.Drawing.Size(180, 20);
            this.txtPerson_StartSeiteFeld1.TabIndex = 0;
            // 
            // lblPerson_StartSeiteFeld1
            // 
            this.lblPerson_StartSeiteFeld1.Location = new System.Drawing.Point(8, 1);
            this.lblPerson_StartSeiteFeld1.Name = "lblPerson_StartSeiteFeld1";
            this.lblPerson_StartSeiteFeld1.Size = new System.Drawing.Size(108, 23);
            this.lblPerson_StartSeiteFeld1.TabIndex = 0;
            this.lblPerson_StartSeiteFeld1.Text = "---";
            this.lblPerson_StartSeiteFeld1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPerson_Nachname
            // 
            this.txtPerson_Nachname.BackColor = System.Drawing.Color.White;
            this.txtPerson_Nachname.Location = new System.Drawing.Point(122, 52);
            this.txtPerson_Nachname.MaxLength = 255;
            this.txtPerson_Nachname.Name = "txtPerson_Nachname";
            this.txtPerson_Nachname.ReadOnly = true;
            this.txtPerson_Nachname.Size = new System.Drawing.Size(180, 20);
            this.txtPerson_Nachname.TabIndex = 4;
            // 
            // lblPerson_Nachname
            // 
            this.lblPerson_Nachname.Location = new System.Drawing.Point(8, 51);
            this.lblPerson_Nachname.Name = "lblPerson_Nachname";
            this.lblPerson_Nachname.Size = new System.Drawing.Size(108, 20);
            this.lblPerson_Nachname.TabIndex = 8;
            this.lblPerson_Nachname.Text = "Nachname";
            this.lblPerson_Nachname.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPerson_Hausname
            // 
            this.txtPerson_Hausname.BackColor = System.Drawing.Color.White;
            this.txtPerson_Hausname.Location = new System.Drawing.Point(122, 121);
            this.txtPerson_Hausname.MaxLength = 255;
            this.txtPerson_Hausname.Name = "txtPerson_Hausname";
            this.txtPerson_Hausname.ReadOnly = true;
            this.txtPerson_Hausname.Size = new System.Drawing.Size(180, 20);
            this.txtPerson_Hausname.TabIndex = 7;
            // 
            // lblPerson_Hausname
            // 
            this.lblPerson_Hausname.Location = new System.Drawing.Point(8, 120);
            this.lblPerson_Hausname.Name = "lblPerson_Hausname";
            this.lblPerson_Hausname.Size = new System.Drawing.Size(108, 20);
            this.lblPerson_Hausname.TabIndex = 14;
            this.lblPerson_Hausname.Text = "Hausname";
            this.lblPerson_Hausname.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPerson_Zusatz
            // 
            this.txtPerson_Zusatz.BackColor = System.Drawing.Color.White;
            this.txtPerson_Zusatz.Location = new System.Drawing.Point(122, 98);
            this.txtPerson_Zusatz.MaxLength = 100;
            this.txtPerson_Zusatz.Name = "txtPerson_Zusatz";
            this.txtPerson_Zusatz.ReadOnly = true;
            this.txtPerson_Zusatz.Size = new System.Drawing.Size(180, 20);
            this.txtPerson_Zusatz.TabIndex = 6;
            // 
            // lblPerson_Zusatz
            // 
            this.lblPerson_Zusatz.Location = new System.Drawing.Point(8, 97);
            this.lblPerson_Zusatz.Name = "lblPerson_Zusatz";
            this.lblPerson_Zusatz.Size = new System.Drawing.Size(108, 20);
            this.lblPerson_Zusatz.TabIndex = 12;
            this.lblPerson_Zusatz.Text = "Zusatz";
            this.lblPerson_Zusatz.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPerson_Vorname
            // 
            this.txtPerson_Vorname.BackColor = System.Drawing.Color.White;
            this.txtPerson_Vorname.Location = new System.Drawing.Point(122, 75);
            this.txtPerson_Vorname.MaxLength = 100;
            this.txtPerson_Vorname.Name = "txtPerson_Vorname";
            this.txtPerson_Vorname.ReadOnly = true;
            this.txtPerson_Vorname.Size = new System.Drawing.Size(180, 20);
            this.txtPerson_Vorname.TabIndex = 5;
            // 
            // lblPerson_Vorname
            // 
            this.lblPerson_Vorname.Location = new System.Drawing.Point(9, 74);
            this.lblPerson_Vorname.Name = "lblPerson_Vorname";
            this.lblPerson_Vorname.Size = new System.Drawing.Size(108, 20);
            this.lblPerson_Vorname.TabIndex = 10;
            this.lblPerson_Vorname.Text = "Vorname";
            this.lblPerson_Vorname.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPerson_History
            // 
            this.lblPerson_History.Location = new System.Drawing.Point(210, 144);
            this.lblPerson_History.Name = "lblPerson_History";
            this.lblPerson_History.Size = new System.Drawing.Size(47, 10);
            this.lblPerson_History.TabIndex = 19;
            this.lblPerson_History.Text = "History";
            this.lblPerson_History.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPerson_History.Visible = false;
            // 
            // pnlPerson_Adresse
            // 
            this.pnlPerson_Adresse.BackColor = System.Drawing.SystemColors.Control;
            this.pnlPerson_Adresse.Controls.Add(this.tabAdresse_Main);
            this.pnlPerson_Adresse.Location = new System.Drawing.Point(2, 234);
            this.pnlPerson_Adresse.Name = "pnlPerson_Adresse";
            this.pnlPerson_Adresse.Size = new System.Drawing.Size(700, 226);
            this.pnlPerson_Adresse.TabIndex = 5;
            // 
            // tabAdresse_Main
            // 
            this.tabAdresse_Main.Controls.Add(this.ultraTabSharedControlsPage2);
            this.tabAdresse_Main.Controls.Add(this.tabAdresse_Adresse);
            this.tabAdresse_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabAdresse_Main.Location = new System.Drawing.Point(0, 0);
            this.tabAdresse_Main.Name = "tabAdresse_Main";
            this.tabAdresse_Main.SharedControlsPage = this.ultraTabSharedControlsPage2;
            this.tabAdresse_Main.Size = new System.Drawing.Size(700, 226);
            this.tabAdresse_Main.TabIndex = 0;
            this.tabAdresse_Main.TabPadding = new System.Drawing.Size(0, 0);
            tabAdresse_Adresse_UltraTab.Key = "tabAdresse_Adresse";
            tabAdresse_Adresse_UltraTab.TabPage = this.tabAdresse_Adresse;
            tabAdresse_Adresse_UltraTab.Text = "Adresse";
            this.tabAdresse_Main.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            tabAdresse_Adresse_UltraTab});
            // 
            // ultraTabSharedControlsPage2
            // 
            this.ultraTabSharedControlsPage2.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage2.Name = "ultraTabSharedControlsPage2";
            this.ultraTabSharedControlsPage2.Size = new System.Drawing.Size(696, 202);
            // 
            // lblKontakte_Kontakte
            // 
            this.lblKontakte_Kontakte.AutoSize = true;
            this.lblKontakte_Kontakte.HeadingStyle = Ecert.Onsite.UI.Controls.HeadingLabelStyle.Standard;
            this.lblKontakte_Kontakte.Location = new System.Drawing.Point(3, 6);
            this.lblKontakte_Kontakte.Name = "lblKontakte_Kontakte";
            this.lblKontakte_Kontakte.Padding = new System.Windows.Forms.Padding(11, 0, 0, 0);
            this.lblKontakte_Kontakte.Size = new System.Drawing.Size(69, 13);
            this.lblKontakte_Kontakte.TabIndex = 0;
            this.lblKontakte_Kontakte.Text = "KONTAKT";
            this.lblKontakte_Kontakte.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grdKontaktDaten
            // 
            this.grdKontaktDaten.AllowFiltering = true;
            this.grdKontaktDaten.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.grdKontaktDaten.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdKontaktDaten.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.grdKontaktDaten.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdKontaktDaten.ExtendLastCol = true;
            this.grdKontaktDaten.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.grdKontaktDaten.Location = new System.Drawing.Point(0, 24);
            this.grdKontaktDaten.Name = "grdKontaktDaten";
            this.grdKontaktDaten.Rows.DefaultSize = 17;
            this.grdKontaktDaten.ShowSortPosition = C1.Win.C1FlexGrid.ShowSortPositionEnum.FixedCol;
            this.grdKontaktDaten.Size = new System.Drawing.Size(696, 130);
            this.grdKontaktDaten.TabIndex = 1;
            // 
            // lblPerson_KonZertDienstleistungZuKunde
            // 
            this.lblPerson_KonZertDienstleistungZuKunde.AutoSize = true;
            this.lblPerson_KonZertDienstleistungZuKunde.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPerson_KonZertDienstleistungZuKunde.HeadingStyle = Ecert.Onsite.UI.Controls.HeadingLabelStyle.Standard;
            this.lblPerson_KonZertDienstleistungZuKunde.Location = new System.Drawing.Point(3, 3);
            this.lblPerson_KonZertDienstleistungZuKunde.Name = "lblPerson_KonZertDienstleistungZuKunde";
            this.lblPerson_KonZertDienstleistungZuKunde.Padding = new System.Windows.Forms.Padding(11, 4, 0, 5);
            this.lblPerson_KonZertDienstleistungZuKunde.Size = new System.Drawing.Size(176, 22);
            this.lblPerson_KonZertDienstleistungZuKunde.TabIndex = 3;
            this.lblPerson_KonZertDienstleistungZuKunde.Text = "lblKonZertDienstleistungZuKunde";
            this.lblPerson_KonZertDienstleistungZuKunde.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grdKonZertDienstleistungZuKunde_Start
            // 
            this.grdKonZertDienstleistungZuKundeStart.AllowFiltering = true;
            this.grdKonZertDienstleistungZuKundeStart.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.grdKonZertDienstleistungZuKundeStart.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.grdKonZertDienstleistungZuKundeStart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdKonZertDienstleistungZuKundeStart.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdKonZertDienstleistungZuKundeStart.ExtendLastCol = true;
            this.grdKonZertDienstleistungZuKundeStart.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.grdKonZertDienstleistungZuKundeStart.Location = new System.Drawing.Point(3, 25);
            this.grdKonZertDienstleistungZuKundeStart.Name = "grdKonZertDienstleistungZuKundeStart";
            this.grdKonZertDienstleistungZuKundeStart.Rows.DefaultSize = 17;
            this.grdKonZertDienstleistungZuKundeStart.ShowSortPosition = C1.Win.C1FlexGrid.ShowSortPositionEnum.FixedCol;
            this.grdKonZertDienstleistungZuKundeStart.Size = new System.Drawing.Size(245, 114);
            this.grdKonZertDienstleistungZuKundeStart.TabIndex = 1;
            // 
            // lblVerantwortlichkeiten
            // 
            this.lblVerantwortlichkeiten.AutoSize = true;
            this.lblVerantwortlichkeiten.Location = new System.Drawing.Point(626, 297);
            this.lblVerantwortlichkeiten.Name = "lblVerantwortlichkeiten";
            this.lblVerantwortlichkeiten.Padding = new System.Windows.Forms.Padding(11, 0, 0, 0);
            this.lblVerantwortlichkeiten.Size = new System.Drawing.Size(147, 13);
            this.lblVerantwortlichkeiten.TabIndex = 7;
            this.lblVerantwortlichkeiten.Text = "lblVerantwortlichkeiten";
            this.lblVerantwortlichkeiten.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPerson_Verantwortlichkeiten
            // 
            this.lblPerson_Verantwortlichkeiten.AutoSize = true;
            this.lblPerson_Verantwortlichkeiten.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPerson_Verantwortlichkeiten.Location = new System.Drawing.Point(0, 0);
            this.lblPerson_Verantwortlichkeiten.Name = "lblPerson_Verantwortlichkeiten";
            this.lblPerson_Verantwortlichkeiten.Padding = new System.Windows.Forms.Padding(11, 4, 0, 5);
            this.lblPerson_Verantwortlichkeiten.Size = new System.Drawing.Size(124, 22);
            this.lblPerson_Verantwortlichkeiten.TabIndex = 6;
            this.lblPerson_Verantwortlichkeiten.Text = "lblVerantwortlichkeiten";
            this.lblPerson_Verantwortlichkeiten.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPerson_Verantwortlichkeiten.HeadingStyle = Ecert.Onsite.UI.Controls.HeadingLabelStyle.Standard;
            // 
            // grdVerantwortlichkeiten
            // 
            this.grdVerantwortlichkeiten.AllowFiltering = true;
            this.grdVerantwortlichkeiten.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.grdVerantwortlichkeiten.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.grdVerantwortlichkeiten.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdVerantwortlichkeiten.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdVerantwortlichkeiten.ExtendLastCol = true;
            this.grdVerantwortlichkeiten.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.grdVerantwortlichkeiten.Location = new System.Drawing.Point(0, 22);
            this.grdVerantwortlichkeiten.Name = "grdVerantwortlichkeiten";
            this.grdVerantwortlichkeiten.Rows.DefaultSize = 17;
            this.grdVerantwortlichkeiten.ShowSortPosition = C1.Win.C1FlexGrid.ShowSortPositionEnum.FixedCol;
            this.grdVerantwortlichkeiten.Size = new System.Drawing.Size(251, 306);
            this.grdVerantwortlichkeiten.TabIndex = 2;
            // 
            // pnlPerson_Container
            // 
            this.pnlPerson_Container.BackColor = System.Drawing.SystemColors.Control;
            this.pnlPerson_Container.Controls.Add(this.midetecSplitContainer3);
            this.pnlPerson_Container.Controls.Add(this.lblPerson_HeaderPerson);
            this.pnlPerson_Container.Controls.Add(this.pnlPerson_PnlPerson);
            this.pnlPerson_Container.Controls.Add(this.pnlPerson_Adresse);
            this.pnlPerson_Container.Controls.Add(this.spcPerson_Kontakte);
            this.pnlPerson_Container.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPerson_Container.Location = new System.Drawing.Point(0, 0);
            this.pnlPerson_Container.Name = "pnlPerson_Container";
            this.pnlPerson_Container.Size = new System.Drawing.Size(971, 626);
            this.pnlPerson_Container.TabIndex = 1;
            // 
            // midetecSplitContainer3
            // 
            this.midetecSplitContainer3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.midetecSplitContainer3.Location = new System.Drawing.Point(716, 3);
            this.midetecSplitContainer3.Name = "midetecSplitContainer3";
            this.midetecSplitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // midetecSplitContainer3.Panel1
            // 
            this.midetecSplitContainer3.Panel1.Controls.Add(this.panel1);
            // 
            // midetecSplitContainer3.Panel2
            // 
            this.midetecSplitContainer3.Panel2.Controls.Add(this.midetecSplitContainer1);
            this.midetecSplitContainer3.Size = new System.Drawing.Size(251, 620);
            this.midetecSplitContainer3.SplitterDistance = 142;
            this.midetecSplitContainer3.TabIndex = 12;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.grdFreieGruppenZuPerson);
            this.panel1.Controls.Add(this.lblPerson_AlleGruppenZuPersonFrei);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(251, 142);
            this.panel1.TabIndex = 0;
            // 
            // grdFreieGruppenZuPerson
            // 
            this.grdFreieGruppenZuPerson.AllowFiltering = true;
            this.grdFreieGruppenZuPerson.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.grdFreieGruppenZuPerson.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.grdFreieGruppenZuPerson.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdFreieGruppenZuPerson.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdFreieGruppenZuPerson.ExtendLastCol = true;
            this.grdFreieGruppenZuPerson.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.grdFreieGruppenZuPerson.Location = new System.Drawing.Point(0, 19);
            this.grdFreieGruppenZuPerson.Name = "grdFreieGruppenZuPerson";
            this.grdFreieGruppenZuPerson.Rows.DefaultSize = 17;
            this.grdFreieGruppenZuPerson.ShowSortPosition = C1.Win.C1FlexGrid.ShowSortPositionEnum.FixedCol;
            this.grdFreieGruppenZuPerson.Size = new System.Drawing.Size(251, 123);
            this.grdFreieGruppenZuPerson.TabIndex = 0;
            // 
            // lblPerson_AlleGruppenZuPersonFrei
            // 
            this.lblPerson_AlleGruppenZuPersonFrei.AutoSize = true;
            this.lblPerson_AlleGruppenZuPersonFrei.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPerson_AlleGruppenZuPersonFrei.HeadingStyle = Ecert.Onsite.UI.Controls.HeadingLabelStyle.Standard;
            this.lblPerson_AlleGruppenZuPersonFrei.Location = new System.Drawing.Point(0, 0);
            this.lblPerson_AlleGruppenZuPersonFrei.Name = "lblPerson_AlleGruppenZuPersonFrei";
            this.lblPerson_AlleGruppenZuPersonFrei.Padding = new System.Windows.Forms.Padding(11, 1, 0, 5);
            this.lblPerson_AlleGruppenZuPersonFrei.Size = new System.Drawing.Size(35, 19);
            this.lblPerson_AlleGruppenZuPersonFrei.TabIndex = 0;
            this.lblPerson_AlleGruppenZuPersonFrei.Text = "Frei";
            this.lblPerson_AlleGruppenZuPersonFrei.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // midetecSplitContainer1
            // 
            this.midetecSplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.midetecSplitContainer1.Location = new System.Drawing.Point(0, 0);
            this.midetecSplitContainer1.Name = "midetecSplitContainer1";
            this.midetecSplitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // midetecSplitContainer1.Panel1
            // 
            this.midetecSplitContainer1.Panel1.Controls.Add(this.grdKonZertDienstleistungZuKundeStart);
            this.midetecSplitContainer1.Panel1.Controls.Add(this.lblPerson_KonZertDienstleistungZuKunde);
            this.midetecSplitContainer1.Panel1.Padding = new System.Windows.Forms.Padding(3);
            // 
            // midetecSplitContainer1.Panel2
            // 
            this.midetecSplitContainer1.Panel2.Controls.Add(this.panel2);
            this.midetecSplitContainer1.Size = new System.Drawing.Size(251, 474);
            this.midetecSplitContainer1.SplitterDistance = 142;
            this.midetecSplitContainer1.TabIndex = 11;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.grdVerantwortlichkeiten);
            this.panel2.Controls.Add(this.lblPerson_Verantwortlichkeiten);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(251, 328);
            this.panel2.TabIndex = 0;
            // 
            // lblPerson_HeaderPerson
            // 
            this.lblPerson_HeaderPerson.AutoSize = true;
            this.lblPerson_HeaderPerson.HeadingStyle = Ecert.Onsite.UI.Controls.HeadingLabelStyle.Standard;
            this.lblPerson_HeaderPerson.Location = new System.Drawing.Point(5, 6);
            this.lblPerson_HeaderPerson.Name = "lblPerson_HeaderPerson";
            this.lblPerson_HeaderPerson.Size = new System.Drawing.Size(52, 13);
            this.lblPerson_HeaderPerson.TabIndex = 0;
            this.lblPerson_HeaderPerson.Text = "PERSON";
            // 
            // spcPerson_Kontakte
            // 
            this.spcPerson_Kontakte.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.spcPerson_Kontakte.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.spcPerson_Kontakte.IsSplitterFixed = true;
            this.spcPerson_Kontakte.Location = new System.Drawing.Point(0, 466);
            this.spcPerson_Kontakte.Name = "spcPerson_Kontakte";
            this.spcPerson_Kontakte.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // spcPerson_Kontakte.Panel1
            // 
            this.spcPerson_Kontakte.Panel1.Tag = "Panel1";
            this.spcPerson_Kontakte.Panel1Collapsed = true;
            // 
            // spcPerson_Kontakte.Panel2
            // 
            this.spcPerson_Kontakte.Panel2.Controls.Add(this.lblKontakte_Kontakte);
            this.spcPerson_Kontakte.Panel2.Controls.Add(this.grdKontaktDaten);
            this.spcPerson_Kontakte.Panel2.Tag = "Panel2";
            this.spcPerson_Kontakte.Size = new System.Drawing.Size(699, 157);
            this.spcPerson_Kontakte.SplitterDistance = 25;
            this.spcPerson_Kontakte.SplitterWidth = 1;
            this.spcPerson_Kontakte.TabIndex = 10;
            // 
            // tabAnalysisService_Laender
            // 
            this.tabAnalysisService_Laender.Location = new System.Drawing.Point(-10000, -10000);
            this.tabAnalysisService_Laender.Name = "tabAnalysisService_Laender";
            this.tabAnalysisService_Laender.Size = new System.Drawing.Size(680, 387);
            // 
            // ultraTabPageControl1
            // 
            this.ultraTabPageControl1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl1.Name = "ultraTabPageControl1";
            this.ultraTabPageControl1.Size = new System.Drawing.Size(680, 387);
            // 
            // PersonInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(971, 626);
            this.Controls.Add(this.pnlPerson_Container);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimumSize = new System.Drawing.Size(987, 665);
            this.Name = "PersonInfoForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Person";
            this.tabAdresse_Adresse.ResumeLayout(false);
            this.tabAdresse_Adresse.PerformLayout();
            this.pnlPerson_PnlPerson.ResumeLayout(false);
            this.pnlPerson_PnlPerson.PerformLayout();
            this.pnlPerson_TableLayout.ResumeLayout(false);
            this.pnlPerson_TableLayout.PerformLayout();
            this.pnlPerson_Adresse.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabAdresse_Main)).EndInit();
            this.tabAdresse_Main.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdKontaktDaten)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdKonZertDienstleistungZuKundeStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdVerantwortlichkeiten)).EndInit();
            this.pnlPerson_Container.ResumeLayout(false);
            this.pnlPerson_Container.PerformLayout();
            this.midetecSplitContainer3.Panel1.ResumeLayout(false);
            this.midetecSplitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.midetecSplitContainer3)).EndInit();
            this.midetecSplitContainer3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdFreieGruppenZuPerson)).EndInit();
            this.midetecSplitContainer1.Panel1.ResumeLayout(false);
            this.midetecSplitContainer1.Panel1.PerformLayout();
            this.midetecSplitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.midetecSplitContainer1)).EndInit();
            this.midetecSplitContainer1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.spcPerson_Kontakte.Panel2.ResumeLayout(false);
            this.spcPerson_Kontakte.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spcPerson_Kontakte)).EndInit();
            this.spcPerson_Kontakte.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
