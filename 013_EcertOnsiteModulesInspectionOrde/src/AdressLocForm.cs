/*
 * Read-only dialog that shows an inspection order's localized person data on two tabs: master data
 * filtered by a chosen language, and addresses stepped through one at a time with a language
 * chosen per address. The order constructor binds the controls to the order's DataSet and takes
 * the currency manager of the address view. From then on every change works by rewriting RowFilter
 * strings on DefaultViews of that shared DataSet. SetAddress stores the current address key in
 * addressPK, and the address-language handler builds its filter from that field, so SetAddress has
 * to run whenever the position changes. The back and forward buttons move the currency manager and
 * then call SetAddress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Data;

using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Ecert.Onsite.UI.DataBinder;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Services;

using Ecert.Onsite.Core.Data.Classes;

namespace Ecert.Onsite.Modules.InspectionOrder
{
    /// <summary>
    /// Summary description for AdressLocForm.
    /// </summary>
    public class AdressLocForm : OfflineFormBase
    {
        /// <summary>
        /// Order whose m_DataStorage.Data DataSet supplies every table and view this form binds to
        /// and filters; only the order constructor sets it, and the methods that filter views
        /// dereference it.
        /// </summary>
        private Ecert.Onsite.Core.Data.Classes.InspectionOrder order;
        /// <summary>
        /// Key of the address at the current position, copied from its PK_Adresse column by
        /// SetAddress and spliced into the filter strings; it is Guid.Empty until an address has
        /// been read and keeps its last value if the address list becomes empty.
        /// </summary>
        private Guid addressPK;
        /// <summary>
        /// Currency manager of the PersonPersonenDatenLocAdressen default view; its Position and
        /// Current decide which address the address tab shows.
        /// </summary>
        private CurrencyManager cmAddress;
        private System.ComponentModel.IContainer components;

        #region Designer Controls

        private System.Windows.Forms.ListBox lstExistingLanguagesAdressen;
        private System.Windows.Forms.GroupBox grpAdressen;
        private System.Windows.Forms.Label lblPersonPersonenDatenLocAdressenLoc_Strasse2;
        private System.Windows.Forms.Label lblPersonPersonenDatenLocAdressenLoc_BundesLand;
        private System.Windows.Forms.Label lblPersonPersonenDatenLocAdressenLoc_Ort;
        private System.Windows.Forms.Label lblPersonPersonenDatenLocAdressenLoc_Gemeinde;
        private System.Windows.Forms.Label lblPersonPersonenDatenLocAdressenLoc_PLZ;
        private System.Windows.Forms.Label lblPersonPersonenDatenLocAdressenLoc_Strasse;
        private System.Windows.Forms.Label lblPersonPersonenDatenLocAdressenLoc_Bezirk;
        private System.Windows.Forms.Label lblPersonPersonenDatenLocAdressenLoc_Bezeichnung;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_Bottom;
        private System.Windows.Forms.Button btnPersonPersonenDatenLocAdressenLoc_Cancel;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocAdressenLoc_BundesLand;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocAdressenLoc_Bezirk;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocAdressenLoc_Gemeinde;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocAdressenLoc_Ort;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocAdressenLoc_PLZ;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocAdressenLoc_Strasse2;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocAdressenLoc_Strasse;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocAdressenLoc_Bezeichnung;
        private System.Windows.Forms.Button btnPersonPersonenDatenLoc_Vor;
        private System.Windows.Forms.Button btnPersonPersonenDatenLoc_Zurueck;
        private Infragistics.Win.UltraWinTabControl.UltraTabControl tabPersonPersonenDatenLoc_Main;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage2;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabPersonPersonenDatenLoc_Adressen;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabPersonPersonenDatenLoc_StammDaten;
        private System.Windows.Forms.GroupBox grpStammDaten;
        private System.Windows.Forms.Label lblPersonPersonenDatenLocStammDatenLoc_Titel;
        private System.Windows.Forms.Label lblPersonPersonenDatenLocStammDatenLoc_Vorname;
        private System.Windows.Forms.Label lblPersonPersonenDatenLocStammDatenLoc_Nachname;
        private System.Windows.Forms.Label lblPersonPersonenDatenLocStammDatenLoc_Zusatz;
        private System.Windows.Forms.Label lblPersonPersonenDatenLocStammDatenLoc_Anmerkung;
        private System.Windows.Forms.Label lblPersonPersonenDatenLocStammDatenLoc_Hausname;
        private System.Windows.Forms.ListBox lstExistingLanguagesStammDaten;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocStammDatenLoc_Nachname;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocStammDatenLoc_Anmerkung;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocStammDatenLoc_Hausname;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocStammDatenLoc_Zusatz;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocStammDatenLoc_Vorname;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocStammDatenLoc_Titel;
        /// <summary>
        /// SetAddress sets this to "---" when there are no addresses.
        /// </summary>
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtPersonPersonenDatenLocAdressenLoc_BezeichnungOrig;
        /// <summary>
        /// Shows the one-based position and the number of addresses, for example "2 / 5".
        /// </summary>
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtAdressCount;

        #endregion


        /// <summary>
        /// Default constructor.
        /// </summary>
        public AdressLocForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates the form for the given inspection order.
        /// </summary>
        /// <param name="order"></param>
        public AdressLocForm(Ecert.Onsite.Core.Data.Classes.InspectionOrder order)
        {
            InitializeComponent();

            this.order = order;

            DataBindingsManager oDataBinder = new DataBindingsManager();
            // Binds the form's controls to the order's DataSet through the project's binding
            // helper before the address currency manager is looked up.
            oDataBinder.BindForm(this, order.m_DataStorage.Data);
            // BindingContext returns the manager for this exact view object, so moving it moves
            // any control on the form bound to the same view.
            cmAddress = (CurrencyManager)BindingContext[order.m_DataStorage.Data.Tables["PersonPersonenDatenLocAdressen"].DefaultView];
            // First pass: stores addressPK and sets the view filters while the address-language
            // list still holds only its designer item.
            SetAddress();

            // Bound to the DefaultView, so the RowFilter that SetAddress puts on that view limits
            // this list to the languages of the current address; the master-data list below is
            // bound to the table itself and shows every language.
            lstExistingLanguagesAdressen.DataSource = order.m_DataStorage.Data.Tables["PersonPersonenDatenLocAdressenAllLanguages"].DefaultView;
            lstExistingLanguagesAdressen.DisplayMember = "Sprache";
            lstExistingLanguagesAdressen.ValueMember = "Sprache";
            lstExistingLanguagesStammDaten.DataSource = order.m_DataStorage.Data.Tables["PersonPersonenDatenLocStammDatenAllLanguages"];
            lstExistingLanguagesStammDaten.DisplayMember = "Sprache";
            lstExistingLanguagesStammDaten.ValueMember = "Sprache";
            if (lstExistingLanguagesStammDaten.Items.Count > 0)
            {
                // Setting -1 and then 0 makes the index change even when 0 was already selected,
                // so SelectedIndexChanged runs and applies the filter for the first language.
                lstExistingLanguagesStammDaten.SelectedIndex = -1;
                lstExistingLanguagesStammDaten.SelectedIndex = 0;
            }
            if (lstExistingLanguagesAdressen.Items.Count > 0)
            {
                lstExistingLanguagesAdressen.SelectedIndex = -1;
                lstExistingLanguagesAdressen.SelectedIndex = 0;
            }
            // Second pass: now that the language lists are bound, it reselects the language of the
            // current address's first localized row and reapplies the filters.
            SetAddress();
        }

        #region Localization

        /// <summary>
        /// Applies three localization objects to the form one after another, each with an empty
        /// replacement dictionary: master data first, then addresses, then the shared person-data
        /// object.
        /// </summary>
        public override void Localize()
        {
            ILocalizationService localizationService = ServiceManager.Current.GetService<ILocalizationService>();
            Ecert.Onsite.Core.Services.LocalizedObject localizedObject = localizationService.GetObject("PersonPersonenDatenLocStammDatenLoc");
            Dictionary<string, string> replacementsDictionary = new Dictionary<string, string>();
            Ecert.Onsite.UI.LocalizationHelper.Localize(this, localizedObject, replacementsDictionary);
            localizedObject = localizationService.GetObject("PersonPersonenDatenLocAdressenLoc");
            replacementsDictionary = new Dictionary<string, string>();
            Ecert.Onsite.UI.LocalizationHelper.Localize(this, localizedObject, replacementsDictionary);
            localizedObject = localizationService.GetObject("PersonPersonenDatenLoc");
            replacementsDictionary = new Dictionary<string, string>();
            Ecert.Onsite.UI.LocalizationHelper.Localize(this, localizedObject, replacementsDictionary);
        }
        #endregion

        #region Code
        /// <summary>
        /// Refreshes the address tab from cmAddress. When addresses exist, it stores the current
        /// key and looks up that address's localized rows. If rows are found, it enables the group
        /// and selects the language of the first one; otherwise it disables the group. When there
        /// are no addresses, it disables the group and shows "---". Example: Position 1 of 3
        /// addresses gives "2 / 3", and an empty list gives "0 / 0".
        /// </summary>
        private void SetAddress()
        {
            string count = "0";
            string position = "0";
            if (cmAddress.Count > 0)
            {
                count = cmAddress.Count.ToString();
                DataRowView drv = (DataRowView)cmAddress.Current;
                addressPK = (Guid)drv["PK_Adresse"];
                position = (cmAddress.Position + 1).ToString();

                // Select returns an empty array when nothing matches; drArr[0] is the first
                // matching row, and its language becomes the initial selection.
                DataRow[] drArr = order.m_DataStorage.Data.Tables["PersonPersonenDatenLocAdressenLoc"].Select("FK_Adresse = '" + addressPK.ToString() + "'");
                if ((drArr != null) && (drArr.Length > 0) )
                {
                    this.grpAdressen.Enabled = true;
                    order.m_DataStorage.Data.Tables["PersonPersonenDatenLocAdressenAllLanguages"].DefaultView.RowFilter = "FK_Adresse = '" + addressPK.ToString() + "'";
                    order.m_DataStorage.Data.Tables["PersonPersonenDatenLocAdressenLoc"].DefaultView.RowFilter = "PK_AdresseLoc = '" + drArr[0]["PK_AdresseLoc"].ToString() + "'";
                    // Clearing the selection first makes the next assignment count as a change, so
                    // the address-language handler runs even if that language was already
                    // selected. That handler then replaces the view filter with one on address and
                    // language.
                    lstExistingLanguagesAdressen.SelectedIndex = -1;
                    lstExistingLanguagesAdressen.SelectedValue = drArr[0]["SpracheLoc"];
                }
                else
                {
                    // Without a localized row the group is disabled and the language selection is
                    // cleared, while the language list still follows the current address.
                    this.grpAdressen.Enabled = false;
                    order.m_DataStorage.Data.Tables["PersonPersonenDatenLocAdressenAllLanguages"].DefaultView.RowFilter = "FK_Adresse = '" + addressPK.ToString() + "'";
                    order.m_DataStorage.Data.Tables["PersonPersonenDatenLocAdressenLoc"].DefaultView.RowFilter = "PK_AdresseLoc = '" + Guid.Empty.ToString() + "'";
                    lstExistingLanguagesAdressen.SelectedIndex = -1;
                }
            }
            else
            {
                this.grpAdressen.Enabled = false; 
                //unset and disable other controls
                txtPersonPersonenDatenLocAdressenLoc_BezeichnungOrig.Text = "---";
                // addressPK here is the key from the last time an address was current, or
                // Guid.Empty if no address ever was.
                order.m_DataStorage.Data.Tables["PersonPersonenDatenLocAdressenAllLanguages"].DefaultView.RowFilter = "FK_Adresse = '" + addressPK.ToString() + "'";
            }
            this.txtAdressCount.Text = position + " / " + count;
        }

        #endregion

        #region Events

        /// <summary>
        /// Filters the master-data localized view to the selected language and enables its group;
        /// with no selection it disables the group and filters on the literal value 'xyz'.
        /// </summary>
        private void lstExistingLanguagesStammDaten_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (lstExistingLanguagesStammDaten.SelectedIndex >= 0)
            {
                order.m_DataStorage.Data.Tables["PersonPersonenDatenLocStammDatenLoc"].DefaultView.RowFilter = "SpracheLoc = '" + lstExistingLanguagesStammDaten.SelectedValue.ToString() + "'";
                grpStammDaten.Enabled = true;
            }
            else 
            {
                order.m_DataStorage.Data.Tables["PersonPersonenDatenLocStammDatenLoc"].DefaultView.RowFilter = "SpracheLoc = 'xyz'";
                grpStammDaten.Enabled = false;
            }
        }

        /// <summary>
        /// Combines the current addressPK with the selected language, so it relies on SetAddress
        /// having already stored the key for the current position.
        /// </summary>
        private void lstExistingLanguagesAdressen_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (lstExistingLanguagesAdressen.SelectedIndex >= 0)
            {
                order.m_DataStorage.Data.Tables["PersonPersonenDatenLocAdressenLoc"].DefaultView.RowFilter = "FK_Adresse = '" + addressPK.ToString() + "' and SpracheLoc = '" + lstExistingLanguagesAdressen.SelectedValue.ToString() + "'";
                grpAdressen.Enabled = true;
            }
            else
            {
                order.m_DataStorage.Data.Tables["PersonPersonenDatenLocAdressenLoc"].DefaultView.RowFilter = "FK_Adresse = '" + addressPK.ToString() + "' and SpracheLoc = 'xyz'";
                grpAdressen.Enabled = false;
            }
        }

        private void btnPersonPersonenDatenLoc_Zurueck_Click(object sender, System.EventArgs e)
        {
            // CurrencyManager keeps Position within its list, so stepping back from the first
            // address or forward from the last leaves the position unchanged and SetAddress only
            // refreshes the display.
            cmAddress.Position -= 1;
            SetAddress();
        }

        private void btnPersonPersonenDatenLoc_Vor_Click(object sender, System.EventArgs e)
        {
            cmAddress.Position += 1;
            SetAddress();
        }
        #endregion

        #region Designer
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit Dispose call, not finalization, releases the designer's component
            // container before the base form cleans up.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdressLocForm));
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.tabPersonPersonenDatenLoc_StammDaten = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.grpStammDaten = new System.Windows.Forms.GroupBox();
            this.txtPersonPersonenDatenLocStammDatenLoc_Nachname = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtPersonPersonenDatenLocStammDatenLoc_Anmerkung = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtPersonPersonenDatenLocStammDatenLoc_Hausname = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtPersonPersonenDatenLocStammDatenLoc_Zusatz = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtPersonPersonenDatenLocStammDatenLoc_Vorname = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtPersonPersonenDatenLocStammDatenLoc_Titel = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblPersonPersonenDatenLocStammDatenLoc_Titel = new System.Windows.Forms.Label();
            this.lblPersonPersonenDatenLocStammDatenLoc_Vorname = new System.Windows.Forms.Label();
            this.lblPersonPersonenDatenLocStammDatenLoc_Nachname = new System.Windows.Forms.Label();
            this.lblPersonPersonenDatenLocStammDatenLoc_Zusatz = new System.Windows.Forms.Label();
            this.lblPersonPersonenDatenLocStammDatenLoc_Anmerkung = new System.Windows.Forms.Label();
            this.lblPersonPersonenDatenLocStammDatenLoc_Hausname = new System.Windows.Forms.Label();
            this.lstExistingLanguagesStammDaten = new System.Windows.Forms.ListBox();
            this.tabPersonPersonenDatenLoc_Adressen = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.txtPersonPersonenDatenLocAdressenLoc_BezeichnungOrig = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.btnPersonPersonenDatenLoc_Vor = new System.Windows.Forms.Button();
            this.btnPersonPersonenDatenLoc_Zurueck = new System.Windows.Forms.Button();
            this.grpAdressen = new System.Windows.Forms.GroupBox();
            this.txtAdressCount = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtPersonPersonenDatenLocAdressenLoc_BundesLand = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtPersonPersonenDatenLocAdressenLoc_Bezirk = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtPersonPersonenDatenLocAdressenLoc_Gemeinde = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtPersonPersonenDatenLocAdressenLoc_Ort = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtPersonPersonenDatenLocAdressenLoc_PLZ = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtPersonPersonenDatenLocAdressenLoc_Strasse2 = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtPersonPersonenDatenLocAdressenLoc_Strasse = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtPersonPersonenDatenLocAdressenLoc_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse2 = new System.Windows.Forms.Label();
            this.lblPersonPersonenDatenLocAdressenLoc_BundesLand = new System.Windows.Forms.Label();
            this.lblPersonPersonenDatenLocAdressenLoc_Ort = new System.Windows.Forms.Label();
            this.lblPersonPersonenDatenLocAdressenLoc_Gemeinde = new System.Windows.Forms.Label();
            this.lblPersonPersonenDatenLocAdressenLoc_PLZ = new System.Windows.Forms.Label();
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse = new System.Windows.Forms.Label();
            this.lblPersonPersonenDatenLocAdressenLoc_Bezirk = new System.Windows.Forms.Label();
            this.lblPersonPersonenDatenLocAdressenLoc_Bezeichnung = new System.Windows.Forms.Label();
            this.lstExistingLanguagesAdressen = new System.Windows.Forms.ListBox();
            this.pnlSanktionUndFristenManagement_Bottom = new System.Windows.Forms.Panel();
            this.btnPersonPersonenDatenLocAdressenLoc_Cancel = new System.Windows.Forms.Button();
            this.tabPersonPersonenDatenLoc_Main = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage2 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.tabPersonPersonenDatenLoc_StammDaten.SuspendLayout();
            this.grpStammDaten.SuspendLayout();
            this.tabPersonPersonenDatenLoc_Adressen.SuspendLayout();
            this.grpAdressen.SuspendLayout();
            this.pnlSanktionUndFristenManagement_Bottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabPersonPersonenDatenLoc_Main)).BeginInit();
            this.tabPersonPersonenDatenLoc_Main.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPersonPersonenDatenLoc_StammDaten
            // 
            this.tabPersonPersonenDatenLoc_StammDaten.Controls.Add(this.grpStammDaten);
            this.tabPersonPersonenDatenLoc_StammDaten.Controls.Add(this.lstExistingLanguagesStammDaten);
            this.tabPersonPersonenDatenLoc_StammDaten.Location = new System.Drawing.Point(1, 23);
            this.tabPersonPersonenDatenLoc_StammDaten.Name = "tabPersonPersonenDatenLoc_StammDaten";
            this.tabPersonPersonenDatenLoc_StammDaten.Size = new System.Drawing.Size(654, 290);
            // 
            // grpStammDaten
            // 
            this.grpStammDaten.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpStammDaten.BackColor = System.Drawing.Color.Transparent;
            this.grpStammDaten.Controls.Add(this.txtPersonPersonenDatenLocStammDatenLoc_Nachname);
            this.grpStammDaten.Controls.Add(this.txtPersonPersonenDatenLocStammDatenLoc_Anmerkung);
            this.grpStammDaten.Controls.Add(this.txtPersonPersonenDatenLocStammDatenLoc_Hausname);
            this.grpStammDaten.Controls.Add(this.txtPersonPersonenDatenLocStammDatenLoc_Zusatz);
            this.grpStammDaten.Controls.Add(this.txtPersonPersonenDatenLocStammDatenLoc_Vorname);
            this.grpStammDaten.Controls.Add(this.txtPersonPersonenDatenLocStammDatenLoc_Titel);
            this.grpStammDaten.Controls.Add(this.lblPersonPersonenDatenLocStammDatenLoc_Titel);
            this.grpStammDaten.Controls.Add(this.lblPersonPersonenDatenLocStammDatenLoc_Vorname);
            this.grpStammDaten.Controls.Add(this.lblPersonPersonenDatenLocStammDatenLoc_Nachname);
            this.grpStammDaten.Controls.Add(this.lblPersonPersonenDatenLocStammDatenLoc_Zusatz);
            this.grpStammDaten.Controls.Add(this.lblPersonPersonenDatenLocStammDatenLoc_Anmerkung);
            this.grpStammDaten.Controls.Add(this.lblPersonPersonenDatenLocStammDatenLoc_Hausname);
            this.grpStammDaten.Location = new System.Drawing.Point(3, 5);
            this.grpStammDaten.Name = "grpStammDaten";
            this.grpStammDaten.Size = new System.Drawing.Size(582, 259);
            this.grpStammDaten.TabIndex = 38;
            this.grpStammDaten.TabStop = false;
            // 
            // txtPersonPersonenDatenLocStammDatenLoc_Nachname
            // 
            this.txtPersonPersonenDatenLocStammDatenLoc_Nachname.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocStammDatenLoc_Nachname.Location = new System.Drawing.Point(143, 57);
            this.txtPersonPersonenDatenLocStammDatenLoc_Nachname.Name = "txtPersonPersonenDatenLocStammDatenLoc_Nachname";
            this.txtPersonPersonenDatenLocStammDatenLoc_Nachname.ReadOnly = true;
            this.txtPersonPersonenDatenLocStammDatenLoc_Nachname.Size = new System.Drawing.Size(271, 20);
            this.txtPersonPersonenDatenLocStammDatenLoc_Nachname.TabIndex = 63;
            // 
            // txtPersonPersonenDatenLocStammDatenLoc_Anmerkung
            // 
            this.txtPersonPersonenDatenLocStammDatenLoc_Anmerkung.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocStammDatenLoc_Anmerkung.Location = new System.Drawing.Point(143, 161);
            this.txtPersonPersonenDatenLocStammDatenLoc_Anmerkung.Multiline = true;
            this.txtPersonPersonenDatenLocStammDatenLoc_Anmerkung.Name = "txtPersonPersonenDatenLocStammDatenLoc_Anmerkung";
            this.txtPersonPersonenDatenLocStammDatenLoc_Anmerkung.ReadOnly = true;
            this.txtPersonPersonenDatenLocStammDatenLoc_Anmerkung.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtPersonPersonenDatenLocStammDatenLoc_Anmerkung.Size = new System.Drawing.Size(271, 92);
            this.txtPersonPersonenDatenLocStammDatenLoc_Anmerkung.TabIndex = 62;
            // 
            // txtPersonPersonenDatenLocStammDatenLoc_Hausname
            // 
            this.txtPersonPersonenDatenLocStammDatenLoc_Hausname.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocStammDatenLoc_Hausname.Location = new System.Drawing.Point(143, 135);
            this.txtPersonPersonenDatenLocStammDatenLoc_Hausname.Name = "txtPersonPersonenDatenLocStammDatenLoc_Hausname";
            this.txtPersonPersonenDatenLocStammDatenLoc_Hausname.ReadOnly = true;
            this.txtPersonPersonenDatenLocStammDatenLoc_Hausname.Size = new System.Drawing.Size(271, 20);
            this.txtPersonPersonenDatenLocStammDatenLoc_Hausname.TabIndex = 61;
            // 
            // txtPersonPersonenDatenLocStammDatenLoc_Zusatz
            // 
            this.txtPersonPersonenDatenLocStammDatenLoc_Zusatz.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocStammDatenLoc_Zusatz.Location = new System.Drawing.Point(143, 109);
            this.txtPersonPersonenDatenLocStammDatenLoc_Zusatz.Name = "txtPersonPersonenDatenLocStammDatenLoc_Zusatz";
            this.txtPersonPersonenDatenLocStammDatenLoc_Zusatz.ReadOnly = true;
            this.txtPersonPersonenDatenLocStammDatenLoc_Zusatz.Size = new System.Drawing.Size(271, 20);
            this.txtPersonPersonenDatenLocStammDatenLoc_Zusatz.TabIndex = 60;
            // 
            // txtPersonPersonenDatenLocStammDatenLoc_Vorname
            // 
            this.txtPersonPersonenDatenLocStammDatenLoc_Vorname.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocStammDatenLoc_Vorname.Location = new System.Drawing.Point(143, 83);
            this.txtPersonPersonenDatenLocStammDatenLoc_Vorname.Name = "txtPersonPersonenDatenLocStammDatenLoc_Vorname";
            this.txtPersonPersonenDatenLocStammDatenLoc_Vorname.ReadOnly = true;
            this.txtPersonPersonenDatenLocStammDatenLoc_Vorname.Size = new System.Drawing.Size(271, 20);
            this.txtPersonPersonenDatenLocStammDatenLoc_Vorname.TabIndex = 59;
            // 
            // txtPersonPersonenDatenLocStammDatenLoc_Titel
            // 
            this.txtPersonPersonenDatenLocStammDatenLoc_Titel.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocStammDatenLoc_Titel.Location = new System.Drawing.Point(143, 31);
            this.txtPersonPersonenDatenLocStammDatenLoc_Titel.Name = "txtPersonPersonenDatenLocStammDatenLoc_Titel";
            this.txtPersonPersonenDatenLocStammDatenLoc_Titel.ReadOnly = true;
            this.txtPersonPersonenDatenLocStammDatenLoc_Titel.Size = new System.Drawing.Size(271, 20);
            this.txtPersonPersonenDatenLocStammDatenLoc_Titel.TabIndex = 58;
            // 
            // lblPersonPersonenDatenLocStammDatenLoc_Titel
            // 
            this.lblPersonPersonenDatenLocStammDatenLoc_Titel.AutoSize = true;
            this.lblPersonPersonenDatenLocStammDatenLoc_Titel.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonPersonenDatenLocStammDatenLoc_Titel.Location = new System.Drawing.Point(48, 34);
            this.lblPersonPersonenDatenLocStammDatenLoc_Titel.Name = "lblPersonPersonenDatenLocStammDatenLoc_Titel";
            this.lblPersonPersonenDatenLocStammDatenLoc_Titel.Size = new System.Drawing.Size(27, 13);
            this.lblPersonPersonenDatenLocStammDatenLoc_Titel.TabIndex = 24;
            this.lblPersonPersonenDatenLocStammDatenLoc_Titel.Text = "Titel";
            this.lblPersonPersonenDatenLocStammDatenLoc_Titel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPersonPersonenDatenLocStammDatenLoc_Vorname
            // 
            this.lblPersonPersonenDatenLocStammDatenLoc_Vorname.AutoSize = true;
            this.lblPersonPersonenDatenLocStammDatenLoc_Vorname.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonPersonenDatenLocStammDatenLoc_Vorname.Location = new System.Drawing.Point(48, 86);
            this.lblPersonPersonenDatenLocStammDatenLoc_Vorname.Name = "lblPersonPersonenDatenLocStammDatenLoc_Vorname";
            this.lblPersonPersonenDatenLocStammDatenLoc_Vorname.Size = new System.Drawing.Size(49, 13);
            this.lblPersonPersonenDatenLocStammDatenLoc_Vorname.TabIndex = 28;
            this.lblPersonPersonenDatenLocStammDatenLoc_Vorname.Text = "Vorname";
            this.lblPersonPersonenDatenLocStammDatenLoc_Vorname.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPersonPersonenDatenLocStammDatenLoc_Nachname
            // 
            this.lblPersonPersonenDatenLocStammDatenLoc_Nachname.AutoSize = true;
            this.lblPersonPersonenDatenLocStammDatenLoc_Nachname.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonPersonenDatenLocStammDatenLoc_Nachname.Location = new System.Drawing.Point(48, 60);
            this.lblPersonPersonenDatenLocStammDatenLoc_Nachname.Name = "lblPersonPersonenDatenLocStammDatenLoc_Nachname";
            this.lblPersonPersonenDatenLocStammDatenLoc_Nachname.Size = new System.Drawing.Size(59, 13);
            this.lblPersonPersonenDatenLocStammDatenLoc_Nachname.TabIndex = 26;
            this.lblPersonPersonenDatenLocStammDatenLoc_Nachname.Text = "Nachname";
            this.lblPersonPersonenDatenLocStammDatenLoc_Nachname.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPersonPersonenDatenLocStammDatenLoc_Zusatz
            // 
            this.lblPersonPersonenDatenLocStammDatenLoc_Zusatz.AutoSize = true;
            this.lblPersonPersonenDatenLocStammDatenLoc_Zusatz.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonPersonenDatenLocStammDatenLoc_Zusatz.Location = new System.Drawing.Point(48, 112);
            this.lblPersonPersonenDatenLocStammDatenLoc_Zusatz.Name = "lblPersonPersonenDatenLocStammDatenLoc_Zusatz";
            this.lblPersonPersonenDatenLocStammDatenLoc_Zusatz.Size = new System.Drawing.Size(39, 13);
            this.lblPersonPersonenDatenLocStammDatenLoc_Zusatz.TabIndex = 30;
            this.lblPersonPersonenDatenLocStammDatenLoc_Zusatz.Text = "Zusatz";
            this.lblPersonPersonenDatenLocStammDatenLoc_Zusatz.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPersonPersonenDatenLocStammDatenLoc_Anmerkung
            // 
            this.lblPersonPersonenDatenLocStammDatenLoc_Anmerkung.AutoSize = true;
            this.lblPersonPersonenDatenLocStammDatenLoc_Anmerkung.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonPersonenDatenLocStammDatenLoc_Anmerkung.Location = new System.Drawing.Point(48, 164);
            this.lblPersonPersonenDatenLocStammDatenLoc_Anmerkung.Name = "lblPersonPersonenDatenLocStammDatenLoc_Anmerkung";
            this.lblPersonPersonenDatenLocStammDatenLoc_Anmerkung.Size = new System.Drawing.Size(61, 13);
            this.lblPersonPersonenDatenLocStammDatenLoc_Anmerkung.TabIndex = 34;
            this.lblPersonPersonenDatenLocStammDatenLoc_Anmerkung.Text = "Anmerkung";
            this.lblPersonPersonenDatenLocStammDatenLoc_Anmerkung.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPersonPersonenDatenLocStammDatenLoc_Hausname
            // 
            this.lblPersonPersonenDatenLocStammDatenLoc_Hausname.AutoSize = true;
            this.lblPersonPersonenDatenLocStammDatenLoc_Hausname.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonPersonenDatenLocStammDatenLoc_Hausname.Location = new System.Drawing.Point(48, 138);
            this.lblPersonPersonenDatenLocStammDatenLoc_Hausname.Name = "lblPersonPersonenDatenLocStammDatenLoc_Hausname";
            this.lblPersonPersonenDatenLocStammDatenLoc_Hausname.Size = new System.Drawing.Size(58, 13);
            this.lblPersonPersonenDatenLocStammDatenLoc_Hausname.TabIndex = 32;
            this.lblPersonPersonenDatenLocStammDatenLoc_Hausname.Text = "Hausname";
            this.lblPersonPersonenDatenLocStammDatenLoc_Hausname.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lstExistingLanguagesStammDaten
            // 
            this.lstExistingLanguagesStammDaten.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstExistingLanguagesStammDaten.FormattingEnabled = true;
            this.lstExistingLanguagesStammDaten.Items.AddRange(new object[] {
            "DE-AT"});
            this.lstExistingLanguagesStammDaten.Location = new System.Drawing.Point(591, 12);
            this.lstExistingLanguagesStammDaten.Name = "lstExistingLanguagesStammDaten";
            this.lstExistingLanguagesStammDaten.Size = new System.Drawing.Size(60, 251);
            this.lstExistingLanguagesStammDaten.TabIndex = 36;
            this.lstExistingLanguagesStammDaten.SelectedIndexChanged += new System.EventHandler(this.lstExistingLanguagesStammDaten_SelectedIndexChanged);
            // 
            // tabPersonPersonenDatenLoc_Adressen
            // 
            this.tabPersonPersonenDatenLoc_Adressen.Controls.Add(this.txtPersonPersonenDatenLocAdressenLoc_BezeichnungOrig);
            this.tabPersonPersonenDatenLoc_Adressen.Controls.Add(this.btnPersonPersonenDatenLoc_Vor);
            this.tabPersonPersonenDatenLoc_Adressen.Controls.Add(this.btnPersonPersonenDatenLoc_Zurueck);
            this.tabPersonPersonenDatenLoc_Adressen.Controls.Add(this.grpAdressen);
            this.tabPersonPersonenDatenLoc_Adressen.Controls.Add(this.lstExistingLanguagesAdressen);
            this.tabPersonPersonenDatenLoc_Adressen.Location = new System.Drawing.Point(-10000, -10000);
            this.tabPersonPersonenDatenLoc_Adressen.Name = "tabPersonPersonenDatenLoc_Adressen";
            this.tabPersonPersonenDatenLoc_Adressen.Size = new System.Drawing.Size(654, 290);
            // 
            // txtPersonPersonenDatenLocAdressenLoc_BezeichnungOrig
            // 
            this.txtPersonPersonenDatenLocAdressenLoc_BezeichnungOrig.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocAdressenLoc_BezeichnungOrig.Location = new System.Drawing.Point(158, 268);
            this.txtPersonPersonenDatenLocAdressenLoc_BezeichnungOrig.Name = "txtPersonPersonenDatenLocAdressenLoc_BezeichnungOrig";
            this.txtPersonPersonenDatenLocAdressenLoc_BezeichnungOrig.ReadOnly = true;
            this.txtPersonPersonenDatenLocAdressenLoc_BezeichnungOrig.Size = new System.Drawing.Size(144, 20);
            this.txtPersonPersonenDatenLocAdressenLoc_BezeichnungOrig.TabIndex = 59;
            // 
            // btnPersonPersonenDatenLoc_Vor
            // 
            this.btnPersonPersonenDatenLoc_Vor.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPersonPersonenDatenLoc_Vor.Image = ((System.Drawing.Image)(resources.GetObject("btnPersonPersonenDatenLoc_Vor.Image")));
            this.btnPersonPersonenDatenLoc_Vor.Location = new System.Drawing.Point(308, 268);
            this.btnPersonPersonenDatenLoc_Vor.Name = "btnPersonPersonenDatenLoc_Vor";
            this.btnPersonPersonenDatenLoc_Vor.Size = new System.Drawing.Size(24, 20);
            this.btnPersonPersonenDatenLoc_Vor.TabIndex = 55;
            this.btnPersonPersonenDatenLoc_Vor.Click += new System.EventHandler(this.btnPersonPersonenDatenLoc_Vor_Click);
            // 
            // btnPersonPersonenDatenLoc_Zurueck
            // 
            this.btnPersonPersonenDatenLoc_Zurueck.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPersonPersonenDatenLoc_Zurueck.Image = ((System.Drawing.Image)(resources.GetObject("btnPersonPersonenDatenLoc_Zurueck.Image")));
            this.btnPersonPersonenDatenLoc_Zurueck.Location = new System.Drawing.Point(128, 268);
            this.btnPersonPersonenDatenLoc_Zurueck.Name = "btnPersonPersonenDatenLoc_Zurueck";
            this.btnPersonPersonenDatenLoc_Zurueck.Size = new System.Drawing.Size(24, 20);
            this.btnPersonPersonenDatenLoc_Zurueck.TabIndex = 54;
            this.btnPersonPersonenDatenLoc_Zurueck.Click += new System.EventHandler(this.btnPersonPersonenDatenLoc_Zurueck_Click);
            // 
            // grpAdressen
            // 
            this.grpAdressen.BackColor = System.Drawing.Color.Transparent;
            this.grpAdressen.Controls.Add(this.txtAdressCount);
            this.grpAdressen.Controls.Add(this.txtPersonPersonenDatenLocAdressenLoc_BundesLand);
            this.grpAdressen.Controls.Add(this.txtPersonPersonenDatenLocAdressenLoc_Bezirk);
            this.grpAdressen.Controls.Add(this.txtPersonPersonenDatenLocAdressenLoc_Gemeinde);
            this.grpAdressen.Controls.Add(this.txtPersonPersonenDatenLocAdressenLoc_Ort);
            this.grpAdressen.Controls.Add(this.txtPersonPersonenDatenLocAdressenLoc_PLZ);
            this.grpAdressen.Controls.Add(this.txtPersonPersonenDatenLocAdressenLoc_Strasse2);
            this.grpAdressen.Controls.Add(this.txtPersonPersonenDatenLocAdressenLoc_Strasse);
            this.grpAdressen.Controls.Add(this.txtPersonPersonenDatenLocAdressenLoc_Bezeichnung);
            this.grpAdressen.Controls.Add(this.lblPersonPersonenDatenLocAdressenLoc_Strasse2);
            this.grpAdressen.Controls.Add(this.lblPersonPersonenDatenLocAdressenLoc_BundesLand);
            this.grpAdressen.Controls.Add(this.lblPersonPersonenDatenLocAdressenLoc_Ort);
            this.grpAdressen.Controls.Add(this.lblPersonPersonenDatenLocAdressenLoc_Gemeinde);
            this.grpAdressen.Controls.Add(this.lblPersonPersonenDatenLocAdressenLoc_PLZ);
            this.grpAdressen.Controls.Add(this.lblPersonPersonenDatenLocAdressenLoc_Strasse);
            this.grpAdressen.Controls.Add(this.lblPersonPersonenDatenLocAdressenLoc_Bezirk);
            this.grpAdressen.Controls.Add(this.lblPersonPersonenDatenLocAdressenLoc_Bezeichnung);
            this.grpAdressen.Location = new System.Drawing.Point(3, 5);
            this.grpAdressen.Name = "grpAdressen";
            this.grpAdressen.Size = new System.Drawing.Size(582, 259);
            this.grpAdressen.TabIndex = 58;
            this.grpAdressen.TabStop = false;
            // 
            // txtAdressCount
            // 
            this.txtAdressCount.BackColor = System.Drawing.Color.White;
            this.txtAdressCount.Location = new System.Drawing.Point(192, 227);
            this.txtAdressCount.Name = "txtAdressCount";
            this.txtAdressCount.ReadOnly = true;
            this.txtAdressCount.Size = new System.Drawing.Size(128, 20);
            this.txtAdressCount.TabIndex = 65;
            this.txtAdressCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtPersonPersonenDatenLocAdressenLoc_BundesLand
            // 
            this.txtPersonPersonenDatenLocAdressenLoc_BundesLand.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocAdressenLoc_BundesLand.Location = new System.Drawing.Point(125, 201);
            this.txtPersonPersonenDatenLocAdressenLoc_BundesLand.Name = "txtPersonPersonenDatenLocAdressenLoc_BundesLand";
            this.txtPersonPersonenDatenLocAdressenLoc_BundesLand.ReadOnly = true;
            this.txtPersonPersonenDatenLocAdressenLoc_BundesLand.Size = new System.Drawing.Size(271, 20);
            this.txtPersonPersonenDatenLocAdressenLoc_BundesLand.TabIndex = 64;
            // 
            // txtPersonPersonenDatenLocAdressenLoc_Bezirk
            // 
            this.txtPersonPersonenDatenLocAdressenLoc_Bezirk.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocAdressenLoc_Bezirk.Location = new System.Drawing.Point(125, 175);
            this.txtPersonPersonenDatenLocAdressenLoc_Bezirk.Name = "txtPersonPersonenDatenLocAdressenLoc_Bezirk";
            this.txtPersonPersonenDatenLocAdressenLoc_Bezirk.ReadOnly = true;
            this.txtPersonPersonenDatenLocAdressenLoc_Bezirk.Size = new System.Drawing.Size(271, 20);
            this.txtPersonPersonenDatenLocAdressenLoc_Bezirk.TabIndex = 63;
            // 
            // txtPersonPersonenDatenLocAdressenLoc_Gemeinde
            // 
            this.txtPersonPersonenDatenLocAdressenLoc_Gemeinde.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocAdressenLoc_Gemeinde.Location = new System.Drawing.Point(125, 149);
            this.txtPersonPersonenDatenLocAdressenLoc_Gemeinde.Name = "txtPersonPersonenDatenLocAdressenLoc_Gemeinde";
            this.txtPersonPersonenDatenLocAdressenLoc_Gemeinde.ReadOnly = true;
            this.txtPersonPersonenDatenLocAdressenLoc_Gemeinde.Size = new System.Drawing.Size(271, 20);
            this.txtPersonPersonenDatenLocAdressenLoc_Gemeinde.TabIndex = 62;
            // 
            // txtPersonPersonenDatenLocAdressenLoc_Ort
            // 
            this.txtPersonPersonenDatenLocAdressenLoc_Ort.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocAdressenLoc_Ort.Location = new System.Drawing.Point(125, 123);
            this.txtPersonPersonenDatenLocAdressenLoc_Ort.Name = "txtPersonPersonenDatenLocAdressenLoc_Ort";
            this.txtPersonPersonenDatenLocAdressenLoc_Ort.ReadOnly = true;
            this.txtPersonPersonenDatenLocAdressenLoc_Ort.Size = new System.Drawing.Size(271, 20);
            this.txtPersonPersonenDatenLocAdressenLoc_Ort.TabIndex = 61;
            // 
            // txtPersonPersonenDatenLocAdressenLoc_PLZ
            // 
            this.txtPersonPersonenDatenLocAdressenLoc_PLZ.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocAdressenLoc_PLZ.Location = new System.Drawing.Point(125, 97);
            this.txtPersonPersonenDatenLocAdressenLoc_PLZ.Name = "txtPersonPersonenDatenLocAdressenLoc_PLZ";
            this.txtPersonPersonenDatenLocAdressenLoc_PLZ.ReadOnly = true;
            this.txtPersonPersonenDatenLocAdressenLoc_PLZ.Size = new System.Drawing.Size(128, 20);
            this.txtPersonPersonenDatenLocAdressenLoc_PLZ.TabIndex = 60;
            // 
            // txtPersonPersonenDatenLocAdressenLoc_Strasse2
            // 
            this.txtPersonPersonenDatenLocAdressenLoc_Strasse2.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocAdressenLoc_Strasse2.Location = new System.Drawing.Point(125, 71);
            this.txtPersonPersonenDatenLocAdressenLoc_Strasse2.Name = "txtPersonPersonenDatenLocAdressenLoc_Strasse2";
            this.txtPersonPersonenDatenLocAdressenLoc_Strasse2.ReadOnly = true;
            this.txtPersonPersonenDatenLocAdressenLoc_Strasse2.Size = new System.Drawing.Size(271, 20);
            this.txtPersonPersonenDatenLocAdressenLoc_Strasse2.TabIndex = 59;
            // 
            // txtPersonPersonenDatenLocAdressenLoc_Strasse
            // 
            this.txtPersonPersonenDatenLocAdressenLoc_Strasse.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocAdressenLoc_Strasse.Location = new System.Drawing.Point(125, 45);
            this.txtPersonPersonenDatenLocAdressenLoc_Strasse.Name = "txtPersonPersonenDatenLocAdressenLoc_Strasse";
            this.txtPersonPersonenDatenLocAdressenLoc_Strasse.ReadOnly = true;
            this.txtPersonPersonenDatenLocAdressenLoc_Strasse.Size = new System.Drawing.Size(271, 20);
            this.txtPersonPersonenDatenLocAdressenLoc_Strasse.TabIndex = 58;
            // 
            // txtPersonPersonenDatenLocAdressenLoc_Bezeichnung
            // 
            this.txtPersonPersonenDatenLocAdressenLoc_Bezeichnung.BackColor = System.Drawing.Color.White;
            this.txtPersonPersonenDatenLocAdressenLoc_Bezeichnung.Location = new System.Drawing.Point(125, 19);
            this.txtPersonPersonenDatenLocAdressenLoc_Bezeichnung.Name = "txtPersonPersonenDatenLocAdressenLoc_Bezeichnung";
            this.txtPersonPersonenDatenLocAdressenLoc_Bezeichnung.ReadOnly = true;
            this.txtPersonPersonenDatenLocAdressenLoc_Bezeichnung.Size = new System.Drawing.Size(271, 20);
            this.txtPersonPersonenDatenLocAdressenLoc_Bezeichnung.TabIndex = 57;
            // 
            // lblPersonPersonenDatenLocAdressenLoc_Strasse2
            // 
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse2.AutoSize = true;
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse2.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse2.Location = new System.Drawing.Point(34, 74);
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse2.Name = "lblPersonPersonenDatenLocAdressenLoc_Strasse2";
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse2.Size = new System.Drawing.Size(42, 13);
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse2.TabIndex = 56;
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse2.Text = "Strasse";
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPersonPersonenDatenLocAdressenLoc_BundesLand
            // 
            this.lblPersonPersonenDatenLocAdressenLoc_BundesLand.AutoSize = true;
            this.lblPersonPersonenDatenLocAdressenLoc_BundesLand.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonPersonenDatenLocAdressenLoc_BundesLand.Location = new System.Drawing.Point(34, 204);
            this.lblPersonPersonenDatenLocAdressenLoc_BundesLand.Name = "lblPersonPersonenDatenLocAdressenLoc_BundesLand";
            this.lblPersonPersonenDatenLocAdressenLoc_BundesLand.Size = new System.Drawing.Size(63, 13);
            this.lblPersonPersonenDatenLocAdressenLoc_BundesLand.TabIndex = 51;
            this.lblPersonPersonenDatenLocAdressenLoc_BundesLand.Text = "Bundesland";
            this.lblPersonPersonenDatenLocAdressenLoc_BundesLand.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPersonPersonenDatenLocAdressenLoc_Ort
            // 
            this.lblPersonPersonenDatenLocAdressenLoc_Ort.AutoSize = true;
            this.lblPersonPersonenDatenLocAdressenLoc_Ort.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonPersonenDatenLocAdressenLoc_Ort.Location = new System.Drawing.Point(34, 126);
            this.lblPersonPersonenDatenLocAdressenLoc_Ort.Name = "lblPersonPersonenDatenLocAdressenLoc_Ort";
            this.lblPersonPersonenDatenLocAdressenLoc_Ort.Size = new System.Drawing.Size(21, 13);
            this.lblPersonPersonenDatenLocAdressenLoc_Ort.TabIndex = 50;
            this.lblPersonPersonenDatenLocAdressenLoc_Ort.Text = "Ort";
            this.lblPersonPersonenDatenLocAdressenLoc_Ort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPersonPersonenDatenLocAdressenLoc_Gemeinde
            // 
            this.lblPersonPersonenDatenLocAdressenLoc_Gemeinde.AutoSize = true;
            this.lblPersonPersonenDatenLocAdressenLoc_Gemeinde.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonPersonenDatenLocAdressenLoc_Gemeinde.Location = new System.Drawing.Point(34, 152);
            this.lblPersonPersonenDatenLocAdressenLoc_Gemeinde.Name = "lblPersonPersonenDatenLocAdressenLoc_Gemeinde";
            this.lblPersonPersonenDatenLocAdressenLoc_Gemeinde.Size = new System.Drawing.Size(55, 13);
            this.lblPersonPersonenDatenLocAdressenLoc_Gemeinde.TabIndex = 49;
            this.lblPersonPersonenDatenLocAdressenLoc_Gemeinde.Text = "Gemeinde";
            this.lblPersonPersonenDatenLocAdressenLoc_Gemeinde.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPersonPersonenDatenLocAdressenLoc_PLZ
            // 
            this.lblPersonPersonenDatenLocAdressenLoc_PLZ.AutoSize = true;
            this.lblPersonPersonenDatenLocAdressenLoc_PLZ.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonPersonenDatenLocAdressenLoc_PLZ.Location = new System.Drawing.Point(34, 100);
            this.lblPersonPersonenDatenLocAdressenLoc_PLZ.Name = "lblPersonPersonenDatenLocAdressenLoc_PLZ";
            this.lblPersonPersonenDatenLocAdressenLoc_PLZ.Size = new System.Drawing.Size(27, 13);
            this.lblPersonPersonenDatenLocAdressenLoc_PLZ.TabIndex = 48;
            this.lblPersonPersonenDatenLocAdressenLoc_PLZ.Text = "PLZ";
            this.lblPersonPersonenDatenLocAdressenLoc_PLZ.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPersonPersonenDatenLocAdressenLoc_Strasse
            // 
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse.AutoSize = true;
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse.Location = new System.Drawing.Point(34, 48);
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse.Name = "lblPersonPersonenDatenLocAdressenLoc_Strasse";
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse.Size = new System.Drawing.Size(42, 13);
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse.TabIndex = 39;
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse.Text = "Strasse";
            this.lblPersonPersonenDatenLocAdressenLoc_Strasse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPersonPersonenDatenLocAdressenLoc_Bezirk
            // 
            this.lblPersonPersonenDatenLocAdressenLoc_Bezirk.AutoSize = true;
            this.lblPersonPersonenDatenLocAdressenLoc_Bezirk.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonPersonenDatenLocAdressenLoc_Bezirk.Location = new System.Drawing.Point(34, 178);
            this.lblPersonPersonenDatenLocAdressenLoc_Bezirk.Name = "lblPersonPersonenDatenLocAdressenLoc_Bezirk";
            this.lblPersonPersonenDatenLocAdressenLoc_Bezirk.Size = new System.Drawing.Size(36, 13);
            this.lblPersonPersonenDatenLocAdressenLoc_Bezirk.TabIndex = 41;
            this.lblPersonPersonenDatenLocAdressenLoc_Bezirk.Text = "Bezirk";
            this.lblPersonPersonenDatenLocAdressenLoc_Bezirk.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPersonPersonenDatenLocAdressenLoc_Bezeichnung
            // 
            this.lblPersonPersonenDatenLocAdressenLoc_Bezeichnung.AutoSize = true;
            this.lblPersonPersonenDatenLocAdressenLoc_Bezeichnung.BackColor = System.Drawing.Color.Transparent;
            this.lblPersonPersonenDatenLocAdressenLoc_Bezeichnung.Location = new System.Drawing.Point(34, 22);
            this.lblPersonPersonenDatenLocAdressenLoc_Bezeichnung.Name = "lblPersonPersonenDatenLocAdressenLoc_Bezeichnung";
            this.lblPersonPersonenDatenLocAdressenLoc_Bezeichnung.Size = new System.Drawing.Size(69, 13);
            this.lblPersonPersonenDatenLocAdressenLoc_Bezeichnung.TabIndex = 47;
            this.lblPersonPersonenDatenLocAdressenLoc_Bezeichnung.Text = "Bezeichnung";
            this.lblPersonPersonenDatenLocAdressenLoc_Bezeichnung.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lstExistingLanguagesAdressen
            // 
            this.lstExistingLanguagesAdressen.FormattingEnabled = true;
            this.lstExistingLanguagesAdressen.Items.AddRange(new object[] {
            "DE-AT"});
            this.lstExistingLanguagesAdressen.Location = new System.Drawing.Point(591, 12);
            this.lstExistingLanguagesAdressen.Name = "lstExistingLanguagesAdressen";
            this.lstExistingLanguagesAdressen.Size = new System.Drawing.Size(60, 251);
            this.lstExistingLanguagesAdressen.TabIndex = 57;
            this.lstExistingLanguagesAdressen.SelectedIndexChanged += new System.EventHandler(this.lstExistingLanguagesAdressen_SelectedIndexChanged);
            // 
            // pnlSanktionUndFristenManagement_Bottom
            // 
            this.pnlSanktionUndFristenManagement_Bottom.Controls.Add(this.btnPersonPersonenDatenLocAdressenLoc_Cancel);
            this.pnlSanktionUndFristenManagement_Bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlSanktionUndFristenManagement_Bottom.Location = new System.Drawing.Point(0, 316);
            this.pnlSanktionUndFristenManagement_Bottom.Name = "pnlSanktionUndFristenManagement_Bottom";
            this.pnlSanktionUndFristenManagement_Bottom.Size = new System.Drawing.Size(658, 32);
            this.pnlSanktionUndFristenManagement_Bottom.TabIndex = 59;
            // 
            // btnPersonPersonenDatenLocAdressenLoc_Cancel
            // 
            this.btnPersonPersonenDatenLocAdressenLoc_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPersonPersonenDatenLocAdressenLoc_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnPersonPersonenDatenLocAdressenLoc_Cancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPersonPersonenDatenLocAdressenLoc_Cancel.Location = new System.Drawing.Point(542, 3);
            this.btnPersonPersonenDatenLocAdressenLoc_Cancel.Name = "btnPersonPersonenDatenLocAdressenLoc_Cancel";
            this.btnPersonPersonenDatenLocAdressenLoc_Cancel.Size = new System.Drawing.Size(104, 23);
            this.btnPersonPersonenDatenLocAdressenLoc_Cancel.TabIndex = 2;
            this.btnPersonPersonenDatenLocAdressenLoc_Cancel.Text = "Abbrechen";
            // 
            // tabPersonPersonenDatenLoc_Main
            // 
            this.tabPersonPersonenDatenLoc_Main.Controls.Add(this.ultraTabSharedControlsPage2);
            this.tabPersonPersonenDatenLoc_Main.Controls.Add(this.tabPersonPersonenDatenLoc_Adressen);
            this.tabPersonPersonenDatenLoc_Main.Controls.Add(this.tabPersonPersonenDatenLoc_StammDaten);
            this.tabPersonPersonenDatenLoc_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPersonPersonenDatenLoc_Main.Location = new System.Drawing.Point(0, 0);
            this.tabPersonPersonenDatenLoc_Main.Name = "tabPersonPersonenDatenLoc_Main";
            this.tabPersonPersonenDatenLoc_Main.SharedControlsPage = this.ultraTabSharedControlsPage2;
            this.tabPersonPersonenDatenLoc_Main.Size = new System.Drawing.Size(658, 316);
            this.tabPersonPersonenDatenLoc_Main.TabIndex = 60;
            ultraTab2.Key = "tabPersonPersonenDatenLoc_StammDaten";
            ultraTab2.TabPage = this.tabPersonPersonenDatenLoc_StammDaten;
            ultraTab2.Text = "StammDaten";
            ultraTab3.Key = "tabPersonPersonenDatenLoc_Adressen";
            ultraTab3.TabPage = this.tabPersonPersonenDatenLoc_Adressen;
            ultraTab3.Text = "Adressen";
            this.tabPersonPersonenDatenLoc_Main.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab2,
            ultraTab3});
            // 
            // ultraTabSharedControlsPage2
            // 
            this.ultraTabSharedControlsPage2.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage2.Name = "ultraTabSharedControlsPage2";
            this.ultraTabSharedControlsPage2.Size = new System.Drawing.Size(654, 290);
            // 
            // AdressLocForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnPersonPersonenDatenLocAdressenLoc_Cancel;
            this.ClientSize = new System.Drawing.Size(658, 348);
            this.Controls.Add(this.tabPersonPersonenDatenLoc_Main);
            this.Controls.Add(this.pnlSanktionUndFristenManagement_Bottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdressLocForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AdressLocForm";
			this.tabPersonPersonenDatenLoc_StammDaten.ResumeLayout(false);
			this.grpStammDaten.ResumeLayout(false);
			this.grpStammDaten.PerformLayout();
			this.tabPersonPersonenDatenLoc_Adressen.ResumeLayout(false);
			this.tabPersonPersonenDatenLoc_Adressen.PerformLayout();
			this.grpAdressen.ResumeLayout(false);
			this.grpAdressen.PerformLayout();
			this.pnlSanktionUndFristenManagement_Bottom.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tabPersonPersonenDatenLoc_Main)).EndInit();
			this.tabPersonPersonenDatenLoc_Main.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        #endregion
    }
}
