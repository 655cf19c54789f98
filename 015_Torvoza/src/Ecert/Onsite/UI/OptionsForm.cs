/*
 * Edits the proxy settings and the tablet-mode flag, and resets saved grid layouts. On Load,
 * LoadConfigSettings reads a mapped appSettings file into the radio buttons and text boxes. The OK
 * and Test buttons both run ValidateInput first. OK writes the form values back to that file,
 * stores tablet mode, saves, and then offers a restart. Test sends one request using the current
 * form values. Reset clears the chosen grid-layout keys through IUserSettingsService and deletes
 * the same proxy file, so both the layouts and the proxy settings fall back to their defaults. The
 * controls are the only state the handlers share.
 */
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Configuration;
using Midetec.Core.Net;

namespace Ecert.Onsite.UI
{
    /// <summary>
    /// Options dialog for proxy settings, tablet mode and resetting saved grid layouts. Proxy
    /// values live in the file at ConfigurableWebProxy.ConfigFilePath, while tablet mode goes
    /// through IUserSettingsService.
    /// </summary>
    public class OptionsForm : DialogBaseForm
    {
        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and the check in Dispose skips
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private MidetecHeadingLabel lblHeader;
        private Button btnCancel;
        private Button btnOK;
        private Infragistics.Win.Misc.UltraGroupBox grpProxy;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
        private Label lblResetUserSettingsText;
        private Button btnResetUserSettings;
        /// <summary>
        /// Starts disabled in the designer and is enabled only while rbtUseCustomProxy is checked.
        /// </summary>
        private Panel PnlCustomProxy;
        /// <summary>
        /// Shares panel3 with rbtUseDefaultProxy, which makes the two mutually exclusive, so this
        /// button's CheckedChanged fires on both transitions.
        /// </summary>
        private RadioButton rbtUseCustomProxy;
        private RadioButton rbtUseDefaultProxy;
        private Label lblProxyUrl;
        private MidetecTextBox txtProxyAddress;
        /// <summary>
        /// Paired with rbtCustomAuthentication inside panel4, the same way the two proxy radio
        /// buttons share panel3.
        /// </summary>
        private RadioButton rbtDefaultProxyAuthentication;
        /// <summary>
        /// Enabled only while rbtCustomAuthentication is checked; it starts disabled like
        /// PnlCustomProxy.
        /// </summary>
        private Panel PnlCustomAuthentication;
        private RadioButton rbtCustomAuthentication;
        private Label lblProxyPassword;
        private MidetecTextBox txtProxyPassword;
        private MidetecTextBox txtProxyUsername;
        private Label lblProxyUsername;
        private Panel panel4;
        private Panel panel3;
        private Button btnTestProxySettings;
        /// <summary>
        /// Persisted through IUserSettingsService under "IsTabletMode", not in the proxy config
        /// file.
        /// </summary>
        private CheckBox chkTabletMode;
        private TableLayoutPanel tableLayoutPanel1;
        private CheckBox chkResetInspectionOrderChecklist;
        /// <summary>
        /// When checked, it turns the three grid boxes below into exclusions rather than
        /// selections. All four boxes start checked.
        /// </summary>
        private CheckBox chkResetAll;
        private CheckBox chkResetInspectionOrderOverview;
        private CheckBox chkResetDownloadOrders;

        public OptionsForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks the proxy fields before a test or a save and shows a warning for the first
        /// problem it finds. Returns false when the caller must stop.
        /// </summary>
        private bool ValidateInput()
        {
            // Warning texts come from the "OfflineLight.OptionsForm" localization object, and the
            // second argument of each GetText call is the fallback text.
            ILocalizationService localization = ServiceManager.Current.GetService<ILocalizationService>();
            LocalizedObject localized = localization.GetObject("OfflineLight.OptionsForm");

            // The address is checked only for a custom proxy. With the system proxy chosen, any
            // text in the box is ignored here but is still saved by btnOK_Click.
            if (rbtUseCustomProxy.Checked)
            {
                // RelativeOrAbsolute also accepts relative strings, so the separate whitespace
                // check is what rejects an empty or blank address.
                if (!Uri.IsWellFormedUriString(txtProxyAddress.Text, UriKind.RelativeOrAbsolute)
                    || string.IsNullOrWhiteSpace(txtProxyAddress.Text))
                {
                    Utils.ShowWarn(localized.GetText("Error.InvalidProxyUrl", "Invalid proxy url!"));
                    return false;
                }
            }

            // Only the username is required; an empty password is accepted and stored as is.
            if (rbtCustomAuthentication.Checked && string.IsNullOrWhiteSpace(txtProxyUsername.Text))
            {
                Utils.ShowWarn(localized.GetText("Error.InvalidUsername", "Username must be set!"));
                return false;
            }

            return true;
        }

        private void rbtUseCustomProxy_CheckedChanged(object sender, EventArgs e)
        {
            // With only the two designer-wired handlers, the panels follow the custom radio
            // buttons. LoadConfigSettings relies on this to sync the panels after loading.
            PnlCustomProxy.Enabled = rbtUseCustomProxy.Checked;
        }

        private void rbtCustomAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            PnlCustomAuthentication.Enabled = rbtCustomAuthentication.Checked;
        }

        /// <summary>
        /// Sends one request to the active profile's InspectionOrderUrl through the proxy currently
        /// entered in the form, not the saved one. Nothing is written.
        /// </summary>
        private void btnTestProxySettings_Click(object sender, EventArgs e)
        {
            // A failed validation has already shown its warning, so the handler just stops.
            if (!ValidateInput())
                return;

            try
            {
                // Cursor.Current is reset before any message box, both in the using block and in
                // the catch.
                Cursor.Current = Cursors.WaitCursor;
                // The target is the profile's inspection order URL, so the test also fails when
                // that server is down, even if the proxy is fine.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ServiceManager.Current.GetService<IRuntimeService>().ActiveProfile.InspectionOrderUrl);

                if (rbtUseDefaultProxy.Checked)
                {
                    // no custom proxy url set and no proxy credentials -> system default must have been used
                    request.Proxy = WebRequest.GetSystemWebProxy();
                }
                else
                {
                    // The raw text goes straight to the WebProxy constructor. If it cannot be
                    // parsed as a URI, the constructor throws and the catch block handles it.
                    request.Proxy = new WebProxy(txtProxyAddress.Text);
                }

                // Credentials are set on whichever proxy was chosen above, so this must come after
                // request.Proxy is assigned.
                if (rbtDefaultProxyAuthentication.Checked)
                {
                    // Uses the credentials of the logged-on Windows user for the proxy.
                    request.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
                }
                else
                {
                    // The password may be empty, because ValidateInput only requires a username.
                    request.Proxy.Credentials = new NetworkCredential(txtProxyUsername.Text, txtProxyPassword.Text);
                }

                ILocalizationService localization = ServiceManager.Current.GetService<ILocalizationService>();
                LocalizedObject localized = localization.GetObject("OfflineLight.OptionsForm");

                // GetResponse throws a WebException for error statuses, so those end up in the
                // catch block. The branch below only sees responses that did not throw.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    Cursor.Current = Cursors.Default;

                    // HttpWebRequest follows redirects by default, so this mainly catches other
                    // non-error codes. For example, a 204 No Content reaches the warning and shows
                    // "Wrong response: NoContent".
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        Utils.ShowWarn(localized.GetText("Error.WrongResponse", "Wrong response: ") + response.StatusCode.ToString());
                    }
                    else
                    {
                        Utils.ShowInfo(localized.GetText("Info.TestSuccessFul", "Proxy settings successfully tested!"));
                    }
                }
            }
            catch (Exception ex)
            {
                // The cursor is reset on both paths; without this, a failed test would leave the
                // wait cursor showing.
                Cursor.Current = Cursors.Default;
                Exceptions.Handle(ex);
            }
        }

        /// <summary>
        /// Clears the grid layouts selected by the checkboxes after checking for MDI children and
        /// getting a confirmation. It then deletes the proxy config file.
        /// </summary>
        private void btnResetUserSettings_Click(object sender, EventArgs e)
        {
            ILocalizationService localization = ServiceManager.Current.GetService<ILocalizationService>();
            LocalizedObject localized = localization.GetObject("OfflineLight.OptionsForm");

            // Nothing to reset when all four boxes are unchecked, so no confirmation is shown.
            if (!chkResetAll.Checked && !chkResetDownloadOrders.Checked && !chkResetInspectionOrderChecklist.Checked && !chkResetInspectionOrderOverview.Checked)
                return;

            // welche Fenster sind offen?
            if (!CheckOpenForms())
            {
                // Shown when CheckOpenForms finds an MDI child window; nothing is cleared in that
                // case.
                MessageBox.Show(localized.GetText("Error.OpenForms", "Cannot clear settings because forms are open!"),
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Only Yes continues; No and Cancel leave every setting untouched.
            if (MessageBox.Show(localized.GetText("Question.ResetSettings", "Are you sure to delete all user specific settings?"),
                Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                IUserSettingsService userSettings = ServiceManager.Current.GetService<IUserSettingsService>();

                // welche Einstellungen sind für welches Fenster
                string[] keysOrderList = new string[] { "Ecert.Onsite.Modules.InspectionOrder.SelectOrderForm.grdInspectionOrders." };
                // The checklist page has two grids, so its array holds two keys, while the order
                // list and overview arrays hold one each.
                string[] keysChecklist = new string[] { "Ecert.Onsite.Modules.InspectionOrder.InspectionPages.KonZertChecklistPage.grdAbweichungMassnahme.", "Ecert.Onsite.Modules.InspectionOrder.InspectionPages.KonZertChecklistPage.grdKontrolleCheckliste." };
                string[] keysOverview = new string[] { "Ecert.Onsite.Modules.InspectionOrder.InspectionOrderWelcomeForm.grdInspectionOrders." };

                // Worked cases: with Reset all checked and only the checklist box unchecked,
                // exclude gets the two checklist keys and include stays empty. With Reset all
                // unchecked and only the overview box checked, include gets one key. With all four
                // boxes checked, both lists stay empty.
                List<string> include = new List<string>();
                List<string> exclude = new List<string>();

                // wenn alle zurückgesetzt werden sollen, aber andere davon ausgenommen werden
                if (chkResetAll.Checked)
                {
                    // Under Reset all, each unchecked grid box keeps that grid's layout by
                    // excluding its keys.
                    if (!chkResetDownloadOrders.Checked)
                        exclude.AddRange(keysOrderList);
                    if (!chkResetInspectionOrderChecklist.Checked)
                        exclude.AddRange(keysChecklist);
                    if (!chkResetInspectionOrderOverview.Checked)
                        exclude.AddRange(keysOverview);

                }
                else // welche sollen zurückgesetzt werden
                {
                    // Without Reset all, at least one grid box is checked here because of the
                    // early return above, so include ends up non-empty.
                    if (chkResetDownloadOrders.Checked)
                        include.AddRange(keysOrderList);
                    if (chkResetInspectionOrderChecklist.Checked)
                        include.AddRange(keysChecklist);
                    if (chkResetInspectionOrderOverview.Checked)
                        include.AddRange(keysOverview);
                }

                // Exactly one of include and exclude is filled here; the other stays an empty
                // array.
                userSettings.Clear(include.ToArray(), exclude.ToArray());

                IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();
                // This is the same file that btnOK_Click writes and LoadConfigSettings reads.
                string appSettingsFile = ConfigurableWebProxy.ConfigFilePath;

                try
                {
                    // This also removes the proxy config file, so the proxy goes back to the
                    // defaults in LoadConfigSettings. A failed delete is ignored, and the success
                    // message is still shown.
                    if (File.Exists(appSettingsFile))
                        File.Delete(appSettingsFile);
                }catch
                {
                }

                // Reached whenever the user confirmed, whether or not the file delete succeeded.
                MessageBox.Show(localized.GetText("Info.ResetSuccessFul", "Reset of user settings successful!"),
                   Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Returns false as soon as any open form has an MDI parent. Top-level forms, including
        /// this dialog, do not count.
        /// </summary>
        private bool CheckOpenForms()
        {
            // Application.OpenForms also contains this dialog and the main window, which is why
            // only MDI children are counted.
            foreach (Form frm in Application.OpenForms)
            {
                if (frm.MdiParent != null)
                    return false;
            }

            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A failed check leaves the dialog open and writes nothing.
            if (!ValidateInput())
                return;

            IRuntimeService runtime = ServiceManager.Current.GetService<IRuntimeService>();
            // ExeConfigurationFileMap lets ConfigurationManager read and write a standalone
            // appSettings file instead of the application's own config.
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            // store proxy settings in runtime dir
            fileMap.ExeConfigFilename = ConfigurableWebProxy.ConfigFilePath;
            // If the file does not exist, this opens an empty configuration, and Save below
            // creates the file.
            Configuration cfg = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

            // bool.ToString writes "True" or "False". LoadConfigSettings lower-cases the value
            // before comparing, so both casings read back correctly.
            SetSetting(cfg, "UseSystemDefault", rbtUseDefaultProxy.Checked.ToString());
            SetSetting(cfg, "UseDefaultCredentials", rbtDefaultProxyAuthentication.Checked.ToString());

            // The address and user name are saved even when their radio buttons are not selected,
            // so they reappear the next time the dialog opens.
            SetSetting(cfg, "ProxyUrl", txtProxyAddress.Text);
            SetSetting(cfg, "ProxyUsername", txtProxyUsername.Text);
            // Stored as Base64 of the UTF-8 bytes, for example "pw" becomes "cHc=".
            // LoadConfigSettings reverses this, so both sides must change together.
            SetSetting(cfg, "ProxyPassword", Convert.ToBase64String(Encoding.UTF8.GetBytes(txtProxyPassword.Text)));

            IUserSettingsService userSettings = ServiceManager.Current.GetService<IUserSettingsService>();
            // Tablet mode is written before cfg.Save, so it is kept even when saving the file
            // fails and the method returns.
            userSettings.SetSetting<bool>("IsTabletMode", chkTabletMode.Checked);

            try
            {
                // Only this call writes the SetSetting changes to disk; until then they exist only
                // in cfg.
                cfg.Save();
            }
            catch (Exception ex)
            {
                // On failure the dialog stays open so the user can retry or cancel.
                Exceptions.Handle(ex, "Failed to write configuration file!");
                return;
            }

            // Yes restarts so that the new settings take effect. No or Cancel still closes the
            // dialog with OK, because the settings are already saved.
            if (MessageBox.Show(ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.OptionsForm").GetText("Question.Restart", "Application has to restart, do you want to continue?"),
                    Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information) == DialogResult.Yes)
            {
                // Application.Restart closes the application and starts a new instance, which
                // reads the saved file.
                Application.Restart();
            }
            else
            {
                // The explicit result is needed because btnOK, unlike btnCancel, has no
                // DialogResult set in the designer.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Fills the form from the config file. A missing key falls back to the system proxy,
        /// default credentials and empty text.
        /// </summary>
        private void LoadConfigSettings()
        {
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = ConfigurableWebProxy.ConfigFilePath;
            // If the file does not exist, this yields an empty configuration, so every GetSetting
            // call below returns its default.
            Configuration cfg = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

            // The comparison is case-insensitive on the stored text. "True" and "true" select the
            // system proxy, while any other value such as "yes" selects the custom proxy.
            rbtUseDefaultProxy.Checked = GetSetting(cfg, "UseSystemDefault", "true").ToLower() == "true";
            // Both radio buttons are set explicitly so that CheckedChanged runs and the custom
            // panels' Enabled state matches the loaded values.
            rbtUseCustomProxy.Checked = !rbtUseDefaultProxy.Checked;

            // The same rule applies here: an absent key gives "true" and therefore default
            // credentials.
            rbtDefaultProxyAuthentication.Checked = GetSetting(cfg, "UseDefaultCredentials", "true").ToLower() == "true";
            rbtCustomAuthentication.Checked = !rbtDefaultProxyAuthentication.Checked;

            txtProxyAddress.Text = GetSetting(cfg, "ProxyUrl", "");
            txtProxyUsername.Text = GetSetting(cfg, "ProxyUsername", "");
            // An absent key gives "", which decodes to an empty password. A value that is not
            // Base64 throws FormatException here, during Load.
            txtProxyPassword.Text = Encoding.UTF8.GetString(Convert.FromBase64String(GetSetting(cfg, "ProxyPassword", "")));
            
            IUserSettingsService userSettings = ServiceManager.Current.GetService<IUserSettingsService>();
            // Falls back to false when the user settings hold no "IsTabletMode" value.
            chkTabletMode.Checked = userSettings.GetSetting<bool>("IsTabletMode", false);
        }

        /// <summary>
        /// Adds the key or overwrites its value in the in-memory appSettings section; nothing
        /// reaches disk until cfg.Save.
        /// </summary>
        private void SetSetting(Configuration cfg, string key, string value)
        {
            // The indexer returns null for a missing key, so a new key has to be added instead of
            // assigned.
            if (cfg.AppSettings.Settings[key] == null)
                cfg.AppSettings.Settings.Add(key, value);
            else
                cfg.AppSettings.Settings[key].Value = value;
        }

        /// <summary>
        /// Returns the stored value as is, which may be an empty string. The default is used only
        /// when the key is absent.
        /// </summary>
        private string GetSetting(Configuration cfg, string key, string defaultValue)
        {
            KeyValueConfigurationElement setting = cfg.AppSettings.Settings[key];

            if (setting == null)
                return defaultValue;
            else
                return setting.Value;
        }

        private void OptionsForm_Load(object sender, EventArgs e)
        {
            // Runs after InitializeComponent, so the loaded values replace the designer defaults,
            // in which both default radio buttons are checked.
            LoadConfigSettings();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only disposes the container on an explicit Dispose; the base class still runs in
            // both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionsForm));
            this.lblHeader = new MidetecHeadingLabel();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.grpProxy = new Infragistics.Win.Misc.UltraGroupBox();
            this.btnTestProxySettings = new Button();
            this.panel4 = new Panel();
            this.rbtDefaultProxyAuthentication = new RadioButton();
            this.PnlCustomAuthentication = new Panel();
            this.lblProxyPassword = new Label();
            this.txtProxyPassword = new MidetecTextBox();
            this.txtProxyUsername = new MidetecTextBox();
            this.lblProxyUsername = new Label();
            this.rbtCustomAuthentication = new RadioButton();
            this.panel3 = new Panel();
            this.rbtUseDefaultProxy = new RadioButton();
            this.PnlCustomProxy = new Panel();
            this.lblProxyUrl = new Label();
            this.txtProxyAddress = new MidetecTextBox();
            this.rbtUseCustomProxy = new RadioButton();
            this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            this.chkTabletMode = new CheckBox();
            this.btnResetUserSettings = new Button();
            this.lblResetUserSettingsText = new Label();
            this.chkResetAll = new CheckBox();
            this.chkResetDownloadOrders = new CheckBox();
            this.chkResetInspectionOrderOverview = new CheckBox();
            this.chkResetInspectionOrderChecklist = new CheckBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.grpProxy)).BeginInit();
            this.grpProxy.SuspendLayout();
            this.panel4.SuspendLayout();
            this.PnlCustomAuthentication.SuspendLayout();
            this.panel3.SuspendLayout();
            this.PnlCustomProxy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            this.ultraGroupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.BackColor = Color.Transparent;
            this.lblHeader.HeadingStyle = HeadingLabelStyle.H1;
            this.lblHeader.Location = new System.Drawing.Point(14, 9);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(67, 18);
            this.lblHeader.TabIndex = 36;
            this.lblHeader.Text = "Options";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(311, 523);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 23);
            this.btnCancel.TabIndex = 38;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(201, 523);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(104, 23);
            this.btnOK.TabIndex = 37;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // grpProxy
            // 
            this.grpProxy.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.grpProxy.Controls.Add(this.btnTestProxySettings);
            this.grpProxy.Controls.Add(this.panel4);
            this.grpProxy.Controls.Add(this.panel3);
            this.grpProxy.Location = new System.Drawing.Point(17, 36);
            this.grpProxy.Name = "grpProxy";
            this.grpProxy.Size = new System.Drawing.Size(398, 261);
            this.grpProxy.TabIndex = 39;
            this.grpProxy.Text = "Proxy settings";
            this.grpProxy.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2007;
            // 
            // btnTestProxySettings
            // 
            this.btnTestProxySettings.Location = new System.Drawing.Point(280, 231);
            this.btnTestProxySettings.Name = "btnTestProxySettings";
            this.btnTestProxySettings.Size = new System.Drawing.Size(109, 23);
            this.btnTestProxySettings.TabIndex = 8;
            this.btnTestProxySettings.Text = "Test";
            this.btnTestProxySettings.UseVisualStyleBackColor = true;
            this.btnTestProxySettings.Click += new EventHandler(this.btnTestProxySettings_Click);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.rbtDefaultProxyAuthentication);
            this.panel4.Controls.Add(this.PnlCustomAuthentication);
            this.panel4.Controls.Add(this.rbtCustomAuthentication);
            this.panel4.Location = new System.Drawing.Point(5, 115);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(388, 110);
            this.panel4.TabIndex = 7;
            // 
            // rbtDefaultProxyAuthentication
            // 
            this.rbtDefaultProxyAuthentication.AutoSize = true;
            this.rbtDefaultProxyAuthentication.Checked = true;
            this.rbtDefaultProxyAuthentication.Location = new System.Drawing.Point(3, 3);
            this.rbtDefaultProxyAuthentication.Name = "rbtDefaultProxyAuthentication";
            this.rbtDefaultProxyAuthentication.Size = new System.Drawing.Size(130, 17);
            this.rbtDefaultProxyAuthentication.TabIndex = 4;
            this.rbtDefaultProxyAuthentication.TabStop = true;
            this.rbtDefaultProxyAuthentication.Text = "Default Authentication";
            this.rbtDefaultProxyAuthentication.UseVisualStyleBackColor = true;
            // 
            // PnlCustomAuthentication
            // 
            this.PnlCustomAuthentication.Controls.Add(this.lblProxyPassword);
            this.PnlCustomAuthentication.Controls.Add(this.txtProxyPassword);
            this.PnlCustomAuthentication.Controls.Add(this.txtProxyUsername);
            this.PnlCustomAuthentication.Controls.Add(this.lblProxyUsername);
            this.PnlCustomAuthentication.Enabled = false;
            this.PnlCustomAuthentication.Location = new System.Drawing.Point(21, 44);
            this.PnlCustomAuthentication.Name = "PnlCustomAuthentication";
            this.PnlCustomAuthentication.Size = new System.Drawing.Size(358, 58);
            this.PnlCustomAuthentication.TabIndex = 3;
            // 
            // lblProxyPassword
            // 
            this.lblProxyPassword.AutoSize = true;
            this.lblProxyPassword.Location = new System.Drawing.Point(3, 36);
            this.lblProxyPassword.Name = "lblProxyPassword";
            this.lblProxyPassword.Size = new System.Drawing.Size(56, 13);
            this.lblProxyPassword.TabIndex = 7;
            this.lblProxyPassword.Text = "Password:";
            // 
            // txtProxyPassword
            // 
            this.txtProxyPassword.Location = new System.Drawing.Point(113, 33);
            this.txtProxyPassword.Name = "txtProxyPassword";
            this.txtProxyPassword.PasswordChar = '*';
            this.txtProxyPassword.Size = new System.Drawing.Size(174, 20);
            this.txtProxyPassword.TabIndex = 6;
            // 
            // txtProxyUsername
            // 
            this.txtProxyUsername.Location = new System.Drawing.Point(113, 7);
            this.txtProxyUsername.Name = "txtProxyUsername";
            this.txtProxyUsername.Size = new System.Drawing.Size(174, 20);
            this.txtProxyUsername.TabIndex = 5;
            // 
            // lblProxyUsername
            // 
            this.lblProxyUsername.AutoSize = true;
            this.lblProxyUsername.Location = new System.Drawing.Point(3, 10);
            this.lblProxyUsername.Name = "lblProxyUsername";
            this.lblProxyUsername.Size = new System.Drawing.Size(58, 13);
            this.lblProxyUsername.TabIndex = 5;
            this.lblProxyUsername.Text = "Username:";
            // 
            // rbtCustomAuthentication
            // 
            this.rbtCustomAuthentication.AutoSize = true;
            this.rbtCustomAuthentication.Location = new System.Drawing.Point(3, 26);
            this.rbtCustomAuthentication.Name = "rbtCustomAuthentication";
            this.rbtCustomAuthentication.Size = new System.Drawing.Size(181, 17);
            this.rbtCustomAuthentication.TabIndex = 5;
            this.rbtCustomAuthentication.Text = "Custom Username and Password";
            this.rbtCustomAuthentication.UseVisualStyleBackColor = true;
            this.rbtCustomAuthentication.CheckedChanged += new EventHandler(this.rbtCustomAuthentication_CheckedChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.rbtUseDefaultProxy);
            this.panel3.Controls.Add(this.PnlCustomProxy);
            this.panel3.Controls.Add(this.rbtUseCustomProxy);
            this.panel3.Location = new System.Drawing.Point(5, 21);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(388, 88);
            this.panel3.TabIndex = 6;
            // 
            // rbtUseDefaultProxy
            // 
            this.rbtUseDefaultProxy.AutoSize = true;
            this.rbtUseDefaultProxy.Checked = true;
            this.rbtUseDefaultProxy.Location = new System.Drawing.Point(3, 3);
            this.rbtUseDefaultProxy.Name = "rbtUseDefaultProxy";
            this.rbtUseDefaultProxy.Size = new System.Drawing.Size(214, 17);
            this.rbtUseDefaultProxy.TabIndex = 1;
            this.rbtUseDefaultProxy.TabStop = true;
            this.rbtUseDefaultProxy.Text = "Use proxy settings from Internet Explorer";
            this.rbtUseDefaultProxy.UseVisualStyleBackColor = true;
            // 
            // PnlCustomProxy
            // 
            this.PnlCustomProxy.Controls.Add(this.lblProxyUrl);
            this.PnlCustomProxy.Controls.Add(this.txtProxyAddress);
            this.PnlCustomProxy.Enabled = false;
            this.PnlCustomProxy.Location = new System.Drawing.Point(21, 45);
            this.PnlCustomProxy.Name = "PnlCustomProxy";
            this.PnlCustomProxy.Size = new System.Drawing.Size(358, 33);
            this.PnlCustomProxy.TabIndex = 0;
            // 
            // lblProxyUrl
            // 
            this.lblProxyUrl.AutoSize = true;
            this.lblProxyUrl.Location = new System.Drawing.Point(3, 9);
            this.lblProxyUrl.Name = "lblProxyUrl";
            this.lblProxyUrl.Size = new System.Drawing.Size(48, 13);
            this.lblProxyUrl.TabIndex = 4;
            this.lblProxyUrl.Text = "Address:";
            // 
            // txtProxyAddress
            // 
            this.txtProxyAddress.Location = new System.Drawing.Point(113, 6);
            this.txtProxyAddress.Name = "txtProxyAddress";
            this.txtProxyAddress.Size = new System.Drawing.Size(174, 20);
            this.txtProxyAddress.TabIndex = 1;
            // 
            // rbtUseCustomProxy
            // 
            this.rbtUseCustomProxy.AutoSize = true;
            this.rbtUseCustomProxy.Location = new System.Drawing.Point(3, 26);
            this.rbtUseCustomProxy.Name = "rbtUseCustomProxy";
            this.rbtUseCustomProxy.Size = new System.Drawing.Size(148, 17);
            this.rbtUseCustomProxy.TabIndex = 2;
            this.rbtUseCustomProxy.Text = "Use custom proxy settings";
            this.rbtUseCustomProxy.UseVisualStyleBackColor = true;
            this.rbtUseCustomProxy.CheckedChanged += new EventHandler(this.rbtUseCustomProxy_CheckedChanged);
            // 
            // ultraGroupBox1
            // 
            this.ultraGroupBox1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.ultraGroupBox1.Controls.Add(this.tableLayoutPanel1);
            this.ultraGroupBox1.Controls.Add(this.lblResetUserSettingsText);
            this.ultraGroupBox1.Location = new System.Drawing.Point(16, 303);
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            this.ultraGroupBox1.Size = new System.Drawing.Size(399, 192);
            this.ultraGroupBox1.TabIndex = 40;
            this.ultraGroupBox1.Text = "User settings";
            this.ultraGroupBox1.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2007;
            // 
            // chkTabletMode
            // 
            this.chkTabletMode.AutoSize = true;
            this.chkTabletMode.Location = new System.Drawing.Point(16, 501);
            this.chkTabletMode.Name = "chkTabletMode";
            this.chkTabletMode.Size = new System.Drawing.Size(167, 17);
            this.chkTabletMode.TabIndex = 2;
            this.chkTabletMode.Text = "Für Toucheingabe optimieren.";
            this.chkTabletMode.UseVisualStyleBackColor = true;
            // 
            // btnResetUserSettings
            // 
            this.btnResetUserSettings.Location = new System.Drawing.Point(275, 92);
            this.btnResetUserSettings.Margin = new Padding(5, 0, 0, 0);
            this.btnResetUserSettings.Name = "btnResetUserSettings";
            this.btnResetUserSettings.Size = new System.Drawing.Size(106, 23);
            this.btnResetUserSettings.TabIndex = 0;
            this.btnResetUserSettings.Text = "Reset";
            this.btnResetUserSettings.UseVisualStyleBackColor = true;
            this.btnResetUserSettings.Click += new EventHandler(this.btnResetUserSettings_Click);
            // 
            // lblResetUserSettingsText
            // 
            this.lblResetUserSettingsText.Location = new System.Drawing.Point(7, 23);
            this.lblResetUserSettingsText.Margin = new Padding(5, 5, 0, 0);
            this.lblResetUserSettingsText.Name = "lblResetUserSettingsText";
            this.lblResetUserSettingsText.Size = new System.Drawing.Size(268, 51);
            this.lblResetUserSettingsText.TabIndex = 1;
            this.lblResetUserSettingsText.Text = "Please click here if you want to reset all user specific settings. All grids, dockable windows etc. will be deleted.";
            // 
            // chkResetAll
            // 
            this.chkResetAll.AutoSize = true;
            this.chkResetAll.Checked = true;
            this.chkResetAll.CheckState = CheckState.Checked;
            this.chkResetAll.Location = new System.Drawing.Point(3, 3);
            this.chkResetAll.Name = "chkResetAll";
            this.chkResetAll.Size = new System.Drawing.Size(67, 17);
            this.chkResetAll.TabIndex = 3;
            this.chkResetAll.Text = "Reset all";
            this.chkResetAll.UseVisualStyleBackColor = true;
            // 
            // chkResetDownloadOrders
            // 
            this.chkResetDownloadOrders.AutoSize = true;
            this.chkResetDownloadOrders.Checked = true;
            this.chkResetDownloadOrders.CheckState = CheckState.Checked;
            this.chkResetDownloadOrders.Location = new System.Drawing.Point(3, 72);
            this.chkResetDownloadOrders.Name = "chkResetDownloadOrders";
            this.chkResetDownloadOrders.Size = new System.Drawing.Size(167, 17);
            this.chkResetDownloadOrders.TabIndex = 4;
            this.chkResetDownloadOrders.Text = "Reset grid \"Download orders\"";
            this.chkResetDownloadOrders.UseVisualStyleBackColor = true;
            // 
            // chkResetInspectionOrderOverview
            // 
            this.chkResetInspectionOrderOverview.AutoSize = true;
            this.chkResetInspectionOrderOverview.Checked = true;
            this.chkResetInspectionOrderOverview.CheckState = CheckState.Checked;
            this.chkResetInspectionOrderOverview.Location = new System.Drawing.Point(3, 49);
            this.chkResetInspectionOrderOverview.Name = "chkResetInspectionOrderOverview";
            this.chkResetInspectionOrderOverview.Size = new System.Drawing.Size(213, 17);
            this.chkResetInspectionOrderOverview.TabIndex = 5;
            this.chkResetInspectionOrderOverview.Text = "Reset grid \"Inspection Order Overview\"";
            this.chkResetInspectionOrderOverview.UseVisualStyleBackColor = true;
            // 
            // chkResetInspectionOrderChecklist
            // 
            this.chkResetInspectionOrderChecklist.AutoSize = true;
            this.chkResetInspectionOrderChecklist.Checked = true;
            this.chkResetInspectionOrderChecklist.CheckState = CheckState.Checked;
            this.chkResetInspectionOrderChecklist.Location = new System.Drawing.Point(3, 26);
            this.chkResetInspectionOrderChecklist.Name = "chkResetInspectionOrderChecklist";
            this.chkResetInspectionOrderChecklist.Size = new System.Drawing.Size(211, 17);
            this.chkResetInspectionOrderChecklist.TabIndex = 6;
            this.chkResetInspectionOrderChecklist.Text = "Reset grid \"Inspection Order Checklist\"";
            this.chkResetInspectionOrderChecklist.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 69.58763F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30.41237F));
            this.tableLayoutPanel1.Controls.Add(this.chkResetInspectionOrderChecklist, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.chkResetAll, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.chkResetInspectionOrderOverview, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.chkResetDownloadOrders, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.btnResetUserSettings, 1, 4);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(6, 66);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(388, 117);
            this.tableLayoutPanel1.TabIndex = 42;
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BorderColor = Color.FromArgb(187, 187, 187);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(431, 558);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.ultraGroupBox1);
            this.Controls.Add(this.grpProxy);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.chkTabletMode);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "OptionsForm";
            this.ShowInTaskbar = false;
            this.ShowLogo = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Options";
            this.Load += new EventHandler(this.OptionsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grpProxy)).EndInit();
            this.grpProxy.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.PnlCustomAuthentication.ResumeLayout(false);
            this.PnlCustomAuthentication.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.PnlCustomProxy.ResumeLayout(false);
            this.PnlCustomProxy.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            this.ultraGroupBox1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
