/*
 * Provides the application's main MDI window: it logs users in, hosts document forms and tracks
 * the active one, keeps the language menus in sync with the localization service, and asks for
 * confirmation before closing while transfers run. RequestLogin caches the login details and the
 * loader it gets, and the Loader property forces a login when none is held. Child forms shown
 * through ShowAsMdiChild or ShowAsDialog are hooked so that activating one sets ActiveDocument and
 * merges its own items into MainToolbar, and closing one clears them and disposes the form.
 * ActiveProfile, set by InitializeProfile, is read by ApplicationDataDirectory and Localize, so it
 * has to be set before either runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Net;
using System.Configuration;
using System.Windows.Automation;
using System.Globalization;

using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.Touch;
using Infragistics.Win.UltraWinToolbars;

using torvoZa.UI.Localization;

using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Configuration;
using eC = Ecert.Onsite.Core;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Host;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Ecert.Onsite.UI.Styles;
using eCertResources = eCert.Resources;
using Ecert.Onsite.DocumentBase;

using ValnoVio.CypherLib;

namespace Ecert.Onsite.UI
{
    /// <summary>
    /// Serves as the module host, the runtime service and a localization handler at once, and owns
    /// the login state, the active document and the culture menus.
    /// </summary>
    public class HostForm : Form, IModuleHost, IRuntimeService, ILocalizationHandler
    {
        #region public fields
        /// <summary>
        /// Tabbed MDI manager for the child forms; InitializeServices applies the style to it.
        /// </summary>
        public Controls.ECMdiMgr MdiMgr;
        public UltraToolbarsManager ToolbarMgr;
        /// <summary>
        /// Strip that holds the design-time save button plus any items the active child form
        /// supplies.
        /// </summary>
        public Controls.ECToolStrip MainToolbar;

        /// <summary>
        /// Raised after a hooked child is activated or closed, once m_activeDocument already holds
        /// the new value.
        /// </summary>
        public event System.EventHandler ActiveDocumentChanged;
        #endregion

        #region private fields

        private bool touch = false;

        /// <summary>
        /// Details of the current login. Null means no login, which hides tsbLoginInformation and
        /// makes RequestLogin show a login dialog.
        /// </summary>
        private LoginInformation m_loginInformation;
        /// <summary>
        /// Fetched on the first RequestLogin and then kept. It chooses between the web and the
        /// classic login dialog and gives the hashing algorithm number.
        /// </summary>
        private PreLoginSettings m_PreLoginSettings;
        /// <summary>
        /// Loader from the last successful login. The dialog paths set it together with
        /// m_loginInformation.
        /// </summary>
        private WebServiceInspectionOrderLoader m_loader;
        private Form m_activeDocument;
        /// <summary>
        /// Items that came from the current child form and were added to MainToolbar, kept so that
        /// clearFormItems can remove exactly these items again.
        /// </summary>
        private List<ToolStripItem> m_ActiveFormToolStripItems = new List<ToolStripItem>();

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.Misc.UltraPanel ultraPanel1;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _HostForm_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _HostForm_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _HostForm_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _HostForm_Toolbars_Dock_Area_Bottom;
        private System.Windows.Forms.ToolStripButton tsbSave;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel StatusLabel;
        private System.Windows.Forms.ToolStripDropDownButton LanguageToolstripButton;
        private System.Windows.Forms.ToolStripDropDownButton tsbLoginInformation;
        private System.Windows.Forms.ToolStripMenuItem tsbLoginAs;
        private Infragistics.Win.Touch.UltraTouchProvider ultraTouchProvider;
        private System.Windows.Forms.ToolStripDropDownButton SpellCheckToolstripButton;

        #endregion

        /// <summary>
        /// The form starts hidden. Reading Handle here creates the window handle, and the
        /// AutomationElement returned is discarded.
        /// </summary>
        public HostForm()
        {
            InitializeComponent();
            // HostForm_Load makes the form visible after restoring its saved settings.
            this.Visible = false;
            AutomationElement.FromHandle(this.Handle);
        }

        /// <summary>
        /// A null loader starts a forced login. If the user cancels or has no connection, the
        /// getter can still return null.
        /// </summary>
        public WebServiceInspectionOrderLoader Loader
        {
            get
            {
                if (m_loader == null)
                {
                    this.RequestLogin(true);
                }

                return m_loader;
            }
        }

        /// <summary>
        /// InitializeServices sets this from the user setting IsTabletMode, which defaults to
        /// false.
        /// </summary>
        public bool IsTablet
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the current login, or gets a new one. If forceNewLogin is false and a login
        /// exists, a valid session returns it at once. An expired session first tries a silent
        /// login with the saved password, and only clears the login when that fails. Any remaining
        /// case shows a login dialog. If that dialog is cancelled, the previous login and loader
        /// stay as they were, so the result can be the old login or null.
        /// </summary>
        public LoginInformation RequestLogin(bool forceNewLogin)
        {
            if (m_loginInformation != null && !forceNewLogin)
            {
                if (!m_loader.IsSessionValid())
                {
                    if (m_loginInformation.SavePassword)
                    {
                        try
                        {
                            // errorMessage is never read. A null result and an exception both lead
                            // to the login being cleared.
                            string errorMessage = "";
                            var service = ServiceManager.Current.GetService<IRuntimeService>();
                            var preLoader = LoginForm.Login(service.ActiveProfile, m_loginInformation.Username, m_loginInformation.Password, m_loginInformation.SettingHashingAlgorithm, service.ApplicationVersion, out errorMessage);
                            if (preLoader != null)
                            {
                                // The silent login keeps the existing LoginInformation and
                                // replaces only the loader.
                                m_loader = preLoader;
                                this.UpdateLoginInformationPanel();
                                return m_loginInformation;

                            }
                        }
                        catch
                        {
                            m_loginInformation = null;
                            UpdateLoginInformationPanel();
                        }
                    }
                    // Reached when no password was saved or the silent login returned null or
                    // threw. Clearing the login here makes the dialog code below run.
                    m_loginInformation = null;
                    UpdateLoginInformationPanel();
                }
                else
                {
                    return m_loginInformation;
                }
            }

            // A temporary loader on the profile's InspectionOrderUrl fetches the settings, and the
            // using block disposes it right after the call.
            if (m_PreLoginSettings == null)
            {
                using (var preLoader = new WebServiceInspectionOrderLoader(ServiceManager.Current.GetService<IRuntimeService>().ActiveProfile.InspectionOrderUrl))
                {
                    m_PreLoginSettings = preLoader.GetPreLoginSettings();
                }

            }

            // Invoke below runs this on the thread that owns the form and waits for it, so the
            // modal dialogs always belong to the UI thread, whichever thread calls RequestLogin.
            Action loginAction = () =>
            {
                // With no connection the user sees an error and nothing changes, so RequestLogin
                // returns the previous login, which may be null.
                if (!CheckForInternetConnection())
                {
                    Utils.ShowError(ServiceManager.Current.GetService<ILocalizationService>().GetText("OfflineLight.LoginForm", "ConnectionError", "No internet connection!"));
                    return;
                }
                // Set when the web dialog ends with Abort or throws. The classic LoginForm below
                // then serves as the fallback.
                var abortLogin = false;

                if (m_PreLoginSettings.FremdLoginUseWeb)
                {
                    LoginWebForm wf = null;
                    try
                    {
                        wf = new LoginWebForm(m_PreLoginSettings);

                        // Makes the web dialog 35 pixels taller when its URL contains both of the
                        // two substrings checked.
                        if (m_PreLoginSettings.FremdLoginWebUrl.ToLowerInvariant().Contains("webtestserver02")
                            && m_PreLoginSettings.FremdLoginWebUrl.ToLowerInvariant().Contains("ecertweb"))
                        {
                            wf.Height = wf.Height + 35;
                        }

                        if (wf.ShowDialog(this) == DialogResult.OK)
                        {
                            // The hashing algorithm is the number from the pre-login settings,
                            // cast to HashingAlgorithmEnum.
                            m_loginInformation = new LoginInformation() 
                            { 
                                Fullname =  wf.Fullname,
                                Username = wf.Username, 
                                Password = wf.Password, 
                                SavePassword = wf.SavePassword, 
                                SettingHashingAlgorithm = (HashingAlgorithmEnum)m_PreLoginSettings.SettingHashingAlgorithmInt };
                            m_loader = wf.Loader;
                        }
                        abortLogin = wf.DialogResult == DialogResult.Abort;
                    }
                    catch (Exception ex)
                    {
                        Utils.ShowError(ex.Message);
                        abortLogin = true;
                    }
                    finally
                    {
                        // The dialog is disposed here only after Cancel or Abort.
                        if (wf != null)
                        {
                            if (wf.DialogResult == DialogResult.Cancel || wf.DialogResult == DialogResult.Abort)
                            {
                                wf.Dispose();
                            }
                            wf = null;
                        }
                    }
                }

                // The non-short-circuit | evaluates both bool operands, with the same result as
                // ||. For example, web login on and the web dialog ending in Abort gives false |
                // true, so the classic form is shown. An OK from the web dialog gives false |
                // false, so it is skipped.
                if (!m_PreLoginSettings.FremdLoginUseWeb | abortLogin)
                {
                    using (var lf = new LoginForm(m_PreLoginSettings.SettingHashingAlgorithmInt))
                    {
                        if (lf.ShowDialog(this) == DialogResult.OK)
                        {
                            m_loginInformation = new LoginInformation() 
                            { 
                                Fullname = lf.Fullname,
                                Username = lf.Username, 
                                Password = lf.Password, 
                                SavePassword = lf.SavePassword, 
                                SettingHashingAlgorithm = (HashingAlgorithmEnum)m_PreLoginSettings.SettingHashingAlgorithmInt
                            };
                            m_loader = lf.Loader;
                        }
                    }
                }
            };
           
            this.Invoke(loginAction);
            
            // Runs whether or not the dialog succeeded, so the status strip always shows the login
            // that is returned.
            this.UpdateLoginInformationPanel();
            return m_loginInformation;
        }

        /// <summary>
        /// Returns true only if a stream to the address can be opened. Any exception, such as a DNS
        /// failure or a timeout, counts as offline.
        /// </summary>
        private bool CheckForInternetConnection()
        {
            try
            {
                using (var client = new WebClient())
                // The address checked is the app setting InternetCheckUrl (https://www.google.com
                // when it is not set).
                using (client.OpenRead(ConfigurationManager.AppSettings["InternetCheckUrl"] ?? "https://www.google.com"))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The anonymous text is set while the button is being hidden, so it is not visible at that
        /// point.
        /// </summary>
        private void UpdateLoginInformationPanel()
        {
            tsbLoginInformation.Visible = m_loginInformation != null;
            if (m_loginInformation == null)
            {
                tsbLoginInformation.Text = "<Anonymous User>";
                return;
            }
            tsbLoginInformation.Text = m_loginInformation.Fullname;
        }

        public ApplicationProfileElement ActiveProfile { get; set; }

        public Version ApplicationVersion
        {
            get
            {
                string versionNr = ConfigurationManager.AppSettings.Get("OnsiteVersionsNr");
                return new Version(versionNr);
            }
        }

        /// <summary>
        /// Builds a per-profile folder under local application data whose last part is "Profiles."
        /// followed by the profile name, so profile "Test" ends in "Profiles.Test". The folder is
        /// created on first use. ActiveProfile has to be set first.
        /// </summary>
        public DirectoryInfo ApplicationDataDirectory
        {
            get
            {
                DirectoryInfo dataDirectory = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Example Vendor\Ecert.Onsite\Profiles." + this.ActiveProfile.Name);
                if (!dataDirectory.Exists)
                {
                    dataDirectory.Create();
                }
                return dataDirectory;
            }
        }

        #region Events
        /// <summary>
        /// Reacts only to the design-time save button, matched by its Name. Items merged in from
        /// child forms are not handled here.
        /// </summary>
        private void MainToolbar_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            string toolName = e.ClickedItem.Name;
            if (toolName == "tsbSave")
                this.Save();
        }

        /// <summary>
        /// Saves only when the active MDI child is an OfflineFormBase and does nothing otherwise.
        /// Errors go to Exceptions.Handle, and the finally block always restores the cursor.
        /// </summary>
        public void Save()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (this.ActiveMdiChild != null && this.ActiveMdiChild is OfflineFormBase)
                    ((OfflineFormBase)this.ActiveMdiChild).Save();
            }
            catch (Exception ex)
            {
                Exceptions.Handle(ex, "Error saving form");
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Shorthand that passes a null owner, so the host becomes the owner.
        /// </summary>
        public DialogResult ShowAsModalDialog(Form form)
        {
            return this.ShowAsModalDialog(null, form);
        }

        public void ShowAsDialog(Form form)
        {
            this.ShowAsDialog(null, form);
        }

        /// <summary>
        /// Restores the form's saved settings before showing it and saves them again through
        /// DialogFormClosing. The call blocks until the dialog closes.
        /// </summary>
        public DialogResult ShowAsModalDialog(IWin32Window owner, Form form)
        {
            SettingsManager.LoadSettings(form);
            form.FormClosing += new FormClosingEventHandler(this.DialogFormClosing);

            return form.ShowDialog(owner == null ? this : owner);
        }

        /// <summary>
        /// The owner is not used. The form is shown modeless and hooked like an MDI child, so it
        /// becomes ActiveDocument when activated and is disposed when closed.
        /// </summary>
        public void ShowAsDialog(IWin32Window owner, Form form)
        {
            form.Activated += new EventHandler(this.MdiChildActivated);
            form.FormClosed += new FormClosedEventHandler(this.MdiChildClosed);
            form.Show();
        }



        #endregion

        #region private methods

        /// <summary>
        /// The handler removes itself before saving, so settings are saved once for each
        /// ShowAsModalDialog call. A new delegate with the same target and method removes the one
        /// that was added.
        /// </summary>
        private void DialogFormClosing(object sender, FormClosingEventArgs e)
        {
            Form form = (Form)sender;
            form.FormClosing -= new FormClosingEventHandler(this.DialogFormClosing);
            SettingsManager.SaveSettings(form);
        }

        /// <summary>
        /// Removes only the tracked child items, so the design-time tsbSave stays on MainToolbar.
        /// </summary>
        private void clearFormItems()
        {
            for (int i = 0; i < m_ActiveFormToolStripItems.Count; i++)
            {
                this.MainToolbar.Items.Remove(m_ActiveFormToolStripItems[i]);
            }

            m_ActiveFormToolStripItems.Clear();
        }

        /// <summary>
        /// Each item is both tracked and added, which keeps the list and MainToolbar in step for
        /// the next clearFormItems.
        /// </summary>
        private void setFormItems(IEnumerable<ToolStripItem> items)
        {
            foreach (var item in items)
            {
                m_ActiveFormToolStripItems.Add(item);
                this.MainToolbar.Items.Add(item);
            }
        }

        /// <summary>
        /// The old child items are removed first. When Activated fires after Show,
        /// MdiChildActivated clears and adds this form's items again, so they do not appear twice.
        /// </summary>
        public void ShowAsMdiChild(Form form)
        {
            this.clearFormItems();
            form.Activated += new EventHandler(this.MdiChildActivated);
            form.FormClosed += new FormClosedEventHandler(this.MdiChildClosed);

            var hasformItems = form as IHaveMyOwnToolStripItems;
            if (hasformItems != null)
                setFormItems(hasformItems.FormToolStripItems);

            form.MdiParent = this;
            form.Show();
        }

        /// <summary>
        /// Without the Activated and FormClosed hooks, the form never becomes ActiveDocument, adds
        /// no toolbar items and is not disposed by this host when it closes. A call from another
        /// thread runs again through Invoke.
        /// </summary>
        public void ShowAsMdiChildWithoutEvents(Form form)
        {
            this.clearFormItems();

            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => { this.ShowAsMdiChildWithoutEvents(form); }));
                return;
            }
            
            form.MdiParent = this;
            form.Show();
        }

        /// <summary>
        /// Clears ActiveDocument for whichever hooked form closed, before the event is raised, so
        /// handlers see null. The form is disposed and a collection is forced. The contextual
        /// commands are refreshed last.
        /// </summary>
        private void MdiChildClosed(object sender, FormClosedEventArgs e)
        {
            m_activeDocument = null;
            if (this.ActiveDocumentChanged != null)
                this.ActiveDocumentChanged(this, EventArgs.Empty);

            // Only a form that supplied its own items triggers removal, so closing a plain form
            // keeps the current items.
            if (sender is IHaveMyOwnToolStripItems)
                this.clearFormItems();

            ((Form)sender).Dispose();

            GC.Collect();

            ServiceManager.Current.GetService<ICommandProviderService>().RefreshContextualCommands();
        }

        /// <summary>
        /// Records the form as the active document and raises the event before the toolbar items
        /// are swapped. The contextual commands are refreshed after that.
        /// </summary>
        private void MdiChildActivated(object sender, EventArgs e)
        {
            m_activeDocument = (Form)sender;

            if (this.ActiveDocumentChanged != null)
                this.ActiveDocumentChanged(this, EventArgs.Empty);

            this.clearFormItems();

            var hasFormItems = sender as IHaveMyOwnToolStripItems;
            if (hasFormItems != null)
                setFormItems(hasFormItems.FormToolStripItems);

            ServiceManager.Current.GetService<ICommandProviderService>().RefreshContextualCommands();
        }

        /// <summary>
        /// Null until a hooked form is activated, and again after any hooked form closes.
        /// </summary>
        public Form ActiveDocument
        {
            get
            {
                return m_activeDocument;
            }
        }

        public IEnumerable<ToolStripItem> ActiveFormToolStripItems
        {
            get { return m_ActiveFormToolStripItems; }
        }

        public void Localize()
        {
            var localizationService = ServiceManager.Current.GetService<ILocalizationService>();
            if (localizationService == null) return;
            var localizedObject = localizationService.GetObject("OfflineLight." + this.GetType().Name);

            LocalizationHelper.Localize(this, localizedObject);
            LocalizationHelper.LocalizeUltraToolbarManager(ToolbarMgr, "ToolbarMgr", localizedObject);

            var appVer = ApplicationVersion.ToString();
            if (this.Text.IndexOf(appVer) < 0)
            {
                this.Text = this.Text + " " + appVer + " (" + this.ActiveProfile.Name + ")";
            }
        }

        #endregion

        #region ILocalizationHandler Members

        /// <summary>
        /// Subscribes to the service events and builds both menus before it sets the cultures from
        /// the user settings (default "EN-GB"). A change event raised by those calls therefore
        /// reaches the handlers that check the menu items. The click handlers are attached last.
        /// Nothing happens when the service is missing.
        /// </summary>
        public void InitializeLocalization()
        {
            var localizationService = ServiceManager.Current.GetService<ILocalizationService>();
            if (localizationService != null)
            {
                localizationService.CultureChanged += new EventHandler(this.localizationService_CultureChanged);
                localizationService.SpellCheckCultureChanged += new EventHandler(this.localizationService_SpellCheckCultureChanged);

                localizationService.ServiceRefresh += new EventHandler(localizationService_ServiceRefresh);

                this.RefreshLanguages();

                this.RefreshSpellCheckLanguages();

                var userSettingsService = ServiceManager.Current.GetService<IUserSettingsService>();
                if (userSettingsService != null)
                {
                    localizationService.SetCultureUI(new CultureInfo(userSettingsService.GetSetting<string>("CurrentLanguage", "EN-GB")));
                    localizationService.SetCultureSpellCheck(new CultureInfo(userSettingsService.GetSetting<string>("CurrentLanguageSpellCheck", "EN-GB")));
                }

                this.LanguageToolstripButton.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.LanguageToolstripButton_DropDownItemClicked);
                this.SpellCheckToolstripButton.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.SpellCheckToolstripButton_DropDownItemClicked);
            }

        }

        /// <summary>
        /// Rebuilds the menu from the supported languages. Each item's Tag holds its CultureInfo,
        /// which the click handler and the check-marking both read.
        /// </summary>
        private void RefreshLanguages()
        {
            this.LanguageToolstripButton.DropDownItems.Clear();
            foreach (CultureInfo ci in ServiceManager.Current.GetService<ILocalizationService>().GetSupportedLanguages())
            {
                ToolStripMenuItem item = new ToolStripMenuItem(ci.DisplayName);
                item.CheckOnClick = true;
                item.Tag = ci;
                this.LanguageToolstripButton.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// The button is hidden when no spell-check language is returned.
        /// </summary>
        private void RefreshSpellCheckLanguages()
        {
            this.SpellCheckToolstripButton.DropDownItems.Clear();
            foreach (CultureInfo ci in ServiceManager.Current.GetService<ILocalizationService>().GetSupportedSpellCheckLanguages(true))
            {
                ToolStripMenuItem item = new ToolStripMenuItem(ci.DisplayName);
                item.CheckOnClick = true;
                item.Tag = ci;
                this.SpellCheckToolstripButton.DropDownItems.Add(item);
            }
            this.SpellCheckToolstripButton.Visible = this.SpellCheckToolstripButton.DropDownItems.Count > 0;
        }

        /// <summary>
        /// Clicks on items without a CultureInfo Tag are ignored. The service changes the culture,
        /// and its event then updates the checks.
        /// </summary>
        private void SpellCheckToolstripButton_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == null)
                return;

            var localizationService = ServiceManager.Current.GetService<ILocalizationService>();
            if (localizationService != null && e.ClickedItem.Tag != null)
                localizationService.SetCultureSpellCheck((CultureInfo)e.ClickedItem.Tag);
        }

        private void LanguageToolstripButton_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == null)
                return;

            var localizationService = ServiceManager.Current.GetService<ILocalizationService>();
            if (localizationService != null && e.ClickedItem.Tag != null)
                localizationService.SetCultureUI((CultureInfo)e.ClickedItem.Tag);
        }

        /// <summary>
        /// Rebuilt items start unchecked and stay so until the next culture change event.
        /// </summary>
        private void localizationService_ServiceRefresh(object sender, EventArgs e)
        {
            this.RefreshLanguages();
            this.RefreshSpellCheckLanguages();
        }

        /// <summary>
        /// Checks the item equal to the current spell-check culture and shows that culture's name
        /// on the button.
        /// </summary>
        private void localizationService_SpellCheckCultureChanged(object sender, EventArgs e)
        {
            var localizationService = ServiceManager.Current.GetService<ILocalizationService>();
            if (localizationService != null)
            {
                foreach (ToolStripMenuItem item in this.SpellCheckToolstripButton.DropDownItems)
                {
                    // Equal cultures match, also when the service holds another CultureInfo
                    // instance than GetSupportedSpellCheckLanguages put in the list (start-up).
                    item.Checked = localizationService.CurrentCultureSpellCheck.Equals(item.Tag);
                }

                this.SpellCheckToolstripButton.Text = localizationService.CurrentCultureSpellCheck.DisplayName;
            }
        }

        /// <summary>
        /// Besides updating the menu checks and the button text, this localizes the host and every
        /// MDI child that handles localization. Forms shown through ShowAsDialog are not MDI
        /// children, so they are not reached here.
        /// </summary>
        private void localizationService_CultureChanged(object sender, EventArgs e)
        {
            var localizationService = ServiceManager.Current.GetService<ILocalizationService>();
            if (localizationService != null)
            {
                foreach (ToolStripMenuItem item in this.LanguageToolstripButton.DropDownItems)
                {
                    // Equal cultures match, as in the spell-check handler, so the start-up
                    // language (a new CultureInfo from the user settings) shows checked too.
                    item.Checked = localizationService.CurrentCultureUI.Equals(item.Tag);
                }

                this.LanguageToolstripButton.Text = localizationService.CurrentCultureUI.DisplayName;

                this.Localize();

                foreach (Form childForm in this.MdiChildren)
                {
                    if (childForm is ILocalizationHandler)
                        ((ILocalizationHandler)childForm).Localize();
                }
            }
        }


        #endregion

        #region IModuleHost Members

        /// <summary>
        /// Only stores the profile, which ApplicationDataDirectory and Localize then read.
        /// </summary>
        public void InitializeProfile(ApplicationProfileElement profile)
        {
            this.ActiveProfile = profile;

        }

        /// <summary>
        /// Applies styles and standard images and refreshes the login panel, which stays hidden
        /// while nobody is logged in. IUserSettingsService has to be registered, because its result
        /// is used without a null check.
        /// </summary>
        public void InitializeServices()
        {
            // Initialize the StyleManager
            StyleManager.ApplyStyle(this);
            StyleManager.ApplyStyle(this.MdiMgr);
            this.ApplyStandardLayout();

            this.UpdateLoginInformationPanel();

            this.IsTablet = ServiceManager.Current.GetService<IUserSettingsService>().GetSetting<bool>("IsTabletMode", false);
        }

        /// <summary>
        /// Replaces the design-time images with images from the shared resource repository. It
        /// relies on the Save and Exit tool keys defined in InitializeComponent.
        /// </summary>
        private void ApplyStandardLayout()
        {
            this.tsbSave.Image = eCertResources.ResourceManager.GetImage(eCertResources.ResourceRepository.Silk, eCertResources.StandardImage.Save);
            this.ToolbarMgr.Tools["Save"].SharedProps.AppearancesSmall.Appearance.Image = eCertResources.ResourceManager.GetImage(eCertResources.ResourceRepository.Silk, eCertResources.StandardImage.Save);
            this.ToolbarMgr.Tools["Exit"].SharedProps.AppearancesSmall.Appearance.Image = eCertResources.ResourceManager.GetImage(eCertResources.ResourceRepository.Silk, eCertResources.StandardImage.UndoStack);
        }

        /// <summary>
        /// Dispatches on the tool key. The Program popup and any other key do nothing, and an
        /// exception is shown to the user as a message.
        /// </summary>
        private void ToolbarMgr_ToolClick(object sender, ToolClickEventArgs e)
        {
            try
            {
                string toolKey = e.Tool.Key;

                switch (toolKey)
                {
                    case "Save":
                        this.Save();
                        break;
                    case "Exit":
                        this.Close();
                        break;
                    case "Options":
                        using (var options = new OptionsForm())
                        {
                            options.ShowDialog(this);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Utils.ShowError(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Turning TopMost on and then off brings the window to the front without leaving it always
        /// on top.
        /// </summary>
        private void HostForm_Shown(object sender, EventArgs e)
        {
            MDIClientSupport.SetBevel(this, false);
            this.TopMost = true;
            this.TopMost = false;
        }

        /// <summary>
        /// An upload warning answered No cancels the close before the download check runs. Settings
        /// are saved only when IUserSettingsService exists. The culture names stored, such as
        /// "en-GB", are the values InitializeLocalization reads on the next start.
        /// </summary>
        private void HostForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            var localizationService = ServiceManager.Current.GetService<ILocalizationService>();
            if (this.CheckUploadCounter())
            {
                e.Cancel = true;
                return;
            }

            if (this.CheckDownloadCounter())
            {
                e.Cancel = true;
                return;
            }

            var userSettingsService = ServiceManager.Current.GetService<IUserSettingsService>();
            if (userSettingsService == null)
                return;

            SettingsManager.SaveSettings(this);
            if (localizationService != null)
            {
                userSettingsService.SetSetting<string>("CurrentLanguage", localizationService.CurrentCultureUI.Name.ToString());
                userSettingsService.SetSetting<string>("CurrentLanguageSpellCheck", localizationService.CurrentCultureSpellCheck.Name.ToString());
            }
            userSettingsService.Save();
        }

        /// <summary>
        /// Returns true, meaning cancel the close, only when uploads are pending and the user
        /// answers No. For example, with counter 2 and the answer Yes it returns false and closing
        /// goes on.
        /// </summary>
        private bool CheckUploadCounter()
        {
            if (UploadDownloadCounter.UploadCounter > 0)
            {
                if (Utils.ShowWarn(ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.Common").GetText("CheckClosingWhileUploadQuestion", "Documents are still uploading, if you close now some orders could not be correct checked in. Do you still want to close?"), MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule as CheckUploadCounter, applied to the download counter.
        /// </summary>
        private bool CheckDownloadCounter()
        {
            if (UploadDownloadCounter.DownloadCounter > 0)
            {
                if (Utils.ShowWarn(ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.Common").GetText("CheckClosingWhileDownloadQuestion", "Documents are still downloading, if you close now some orders could not be correct checked out. Do you still want to close?"), MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Restores the saved window settings before showing the form that the constructor hid.
        /// </summary>
        private void HostForm_Load(object sender, EventArgs e)
        {
            SettingsManager.LoadSettings(this);
            this.Visible = true;
        }

        private void tsbLogin_Click(object sender, EventArgs e)
        {
            RequestLogin(true);
        }

        /// <summary>
        /// Setting the value switches the touch provider on or off to match.
        /// </summary>
        public bool Touch
        {
            get
            {
                return touch;
            }
            set
            {
                this.touch = value;
                ultraTouchProvider.Enabled = this.touch;
            }
        }

        /// <summary>
        /// Runs only once a close has gone through, and sets the shared upload/download flag while
        /// holding the lock object provided by DocumentTaskSerializerLocking.
        /// </summary>
        private void HostForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            lock (DocumentTaskSerializerLocking.LockingObject)
            {
                DocumentTaskSerializerLocking.UploadDownloadLocked = true;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The components container owns ToolbarMgr, MdiMgr and ultraTouchProvider, which were
        /// created with it, so they are disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout: a main menu bar with a Program popup holding Save, Options
        /// and Exit. Those keys are the ones ToolbarMgr_ToolClick switches on, and Save has Ctrl+S
        /// as its shortcut. The tsbSave name is what MainToolbar_ItemClicked tests. The form starts
        /// minimized.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HostForm));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("MainToolbar");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Program");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Program");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Options");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save");
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Options");
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            this.ultraPanel1 = new Infragistics.Win.Misc.UltraPanel();
            this.MainToolbar = new Ecert.Onsite.UI.Controls.ECToolStrip();
            this.tsbSave = new System.Windows.Forms.ToolStripButton();
            this._HostForm_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ToolbarMgr = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._HostForm_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._HostForm_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._HostForm_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.SpellCheckToolstripButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.LanguageToolstripButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsbLoginInformation = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsbLoginAs = new System.Windows.Forms.ToolStripMenuItem();
            this.MdiMgr = new Ecert.Onsite.UI.Controls.ECMdiMgr(this.components);
            this.ultraTouchProvider = new Infragistics.Win.Touch.UltraTouchProvider(this.components);
            this.ultraPanel1.ClientArea.SuspendLayout();
            this.ultraPanel1.SuspendLayout();
            this.MainToolbar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolbarMgr)).BeginInit();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MdiMgr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTouchProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraPanel1
            // 
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.ultraPanel1.Appearance = appearance1;
            this.ultraPanel1.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            // 
            // ultraPanel1.ClientArea
            // 
            this.ultraPanel1.ClientArea.Controls.Add(this.MainToolbar);
            this.ultraPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ultraPanel1.Location = new System.Drawing.Point(0, 25);
            this.ultraPanel1.Name = "ultraPanel1";
            this.ultraPanel1.Size = new System.Drawing.Size(1076, 44);
            this.ultraPanel1.TabIndex = 17;
            // 
            // MainToolbar
            // 
            this.MainToolbar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.MainToolbar.Dock = System.Windows.Forms.DockStyle.None;
            this.MainToolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbSave});
            this.MainToolbar.Location = new System.Drawing.Point(0, 0);
            this.MainToolbar.Name = "MainToolbar";
            this.MainToolbar.Size = new System.Drawing.Size(35, 25);
            this.MainToolbar.TabIndex = 29;
            this.MainToolbar.Text = "toolStrip1";
            this.MainToolbar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.MainToolbar_ItemClicked);
            // 
            // tsbSave
            // 
            this.tsbSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSave.Image = ((System.Drawing.Image)(resources.GetObject("tsbSave.Image")));
            this.tsbSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSave.Name = "tsbSave";
            this.tsbSave.Size = new System.Drawing.Size(23, 22);
            this.tsbSave.Text = "toolStripButton1";
            // 
            // _HostForm_Toolbars_Dock_Area_Left
            // 
            this._HostForm_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._HostForm_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._HostForm_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._HostForm_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._HostForm_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 25);
            this._HostForm_Toolbars_Dock_Area_Left.Name = "_HostForm_Toolbars_Dock_Area_Left";
            this._HostForm_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 485);
            this._HostForm_Toolbars_Dock_Area_Left.ToolbarsManager = this.ToolbarMgr;
            // 
            // ToolbarMgr
            // 
            appearance2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.Color.White;
            this.ToolbarMgr.Appearance = appearance2;
            this.ToolbarMgr.DesignerFlags = 1;
            this.ToolbarMgr.DockWithinContainer = this;
            this.ToolbarMgr.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this.ToolbarMgr.Office2007UICompatibility = false;
            this.ToolbarMgr.ShowFullMenusDelay = 500;
            this.ToolbarMgr.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2010;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.IsMainMenuBar = true;
            ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool1});
            ultraToolbar1.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockTop = Infragistics.Win.DefaultableBoolean.True;
            ultraToolbar1.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            appearance3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            ultraToolbar1.Settings.Appearance = appearance3;
            ultraToolbar1.Settings.GrabHandleStyle = Infragistics.Win.UltraWinToolbars.GrabHandleStyle.None;
            ultraToolbar1.Text = "MainToolbar";
            this.ToolbarMgr.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
            popupMenuTool2.SharedPropsInternal.Caption = "Program";
            buttonTool1.InstanceProps.IsFirstInGroup = true;
            buttonTool2.InstanceProps.IsFirstInGroup = true;
            popupMenuTool2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2,
            buttonTool3});
            appearance4.Image = resources.GetObject("appearance4.Image");
            buttonTool4.SharedPropsInternal.AppearancesSmall.Appearance = appearance4;
            buttonTool4.SharedPropsInternal.Caption = "Exit";
            appearance5.Image = resources.GetObject("appearance5.Image");
            buttonTool5.SharedPropsInternal.AppearancesSmall.Appearance = appearance5;
            buttonTool5.SharedPropsInternal.Caption = "Save";
            buttonTool5.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            appearance6.Image = resources.GetObject("appearance6.Image");
            buttonTool6.SharedPropsInternal.AppearancesSmall.Appearance = appearance6;
            buttonTool6.SharedPropsInternal.Caption = "Options";
            this.ToolbarMgr.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool2,
            buttonTool4,
            buttonTool5,
            buttonTool6});
            this.ToolbarMgr.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ToolbarMgr_ToolClick);
            // 
            // _HostForm_Toolbars_Dock_Area_Right
            // 
            this._HostForm_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._HostForm_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._HostForm_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._HostForm_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._HostForm_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(1076, 25);
            this._HostForm_Toolbars_Dock_Area_Right.Name = "_HostForm_Toolbars_Dock_Area_Right";
            this._HostForm_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 485);
            this._HostForm_Toolbars_Dock_Area_Right.ToolbarsManager = this.ToolbarMgr;
            // 
            // _HostForm_Toolbars_Dock_Area_Top
            // 
            this._HostForm_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._HostForm_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._HostForm_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._HostForm_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._HostForm_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._HostForm_Toolbars_Dock_Area_Top.Name = "_HostForm_Toolbars_Dock_Area_Top";
            this._HostForm_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(1076, 25);
            this._HostForm_Toolbars_Dock_Area_Top.ToolbarsManager = this.ToolbarMgr;
            // 
            // _HostForm_Toolbars_Dock_Area_Bottom
            // 
            this._HostForm_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._HostForm_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._HostForm_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._HostForm_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._HostForm_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 510);
            this._HostForm_Toolbars_Dock_Area_Bottom.Name = "_HostForm_Toolbars_Dock_Area_Bottom";
            this._HostForm_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(1076, 0);
            this._HostForm_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ToolbarMgr;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusLabel,
            this.SpellCheckToolstripButton,
            this.LanguageToolstripButton,
            this.tsbLoginInformation});
            this.statusStrip1.Location = new System.Drawing.Point(0, 510);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1076, 22);
            this.statusStrip1.TabIndex = 23;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // StatusLabel
            // 
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(909, 17);
            this.StatusLabel.Spring = true;
            this.StatusLabel.Text = "Status";
            this.StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SpellCheckToolstripButton
            // 
            this.SpellCheckToolstripButton.Image = ((System.Drawing.Image)(resources.GetObject("SpellCheckToolstripButton.Image")));
            this.SpellCheckToolstripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SpellCheckToolstripButton.Name = "SpellCheckToolstripButton";
            this.SpellCheckToolstripButton.Size = new System.Drawing.Size(29, 20);
            // 
            // LanguageToolstripButton
            // 
            this.LanguageToolstripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.LanguageToolstripButton.Image = ((System.Drawing.Image)(resources.GetObject("LanguageToolstripButton.Image")));
            this.LanguageToolstripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.LanguageToolstripButton.Name = "LanguageToolstripButton";
            this.LanguageToolstripButton.Size = new System.Drawing.Size(29, 20);
            // 
            // tsbLoginInformation
            // 
            this.tsbLoginInformation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbLoginInformation.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbLoginAs});
            this.tsbLoginInformation.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbLoginInformation.Name = "tsbLoginInformation";
            this.tsbLoginInformation.Size = new System.Drawing.Size(94, 20);
            this.tsbLoginInformation.Text = "<Anonymus>";
            // 
            // tsbLoginAs
            // 
            this.tsbLoginAs.Image = ((System.Drawing.Image)(resources.GetObject("tsbLoginAs.Image")));
            this.tsbLoginAs.Name = "tsbLoginAs";
            this.tsbLoginAs.Size = new System.Drawing.Size(118, 22);
            this.tsbLoginAs.Text = "Login as";
            this.tsbLoginAs.Click += new System.EventHandler(this.tsbLogin_Click);
            // 
            // MdiMgr
            // 
            this.MdiMgr.BorderStyle = Infragistics.Win.UltraWinTabbedMdi.MdiClientBorderStyle.None;
            this.MdiMgr.MdiParent = this;
            this.MdiMgr.TabGroupSettings.CloseButtonLocation = Infragistics.Win.UltraWinTabs.TabCloseButtonLocation.Tab;
            this.MdiMgr.TabSettings.AllowClose = Infragistics.Win.DefaultableBoolean.True;
            this.MdiMgr.TabSettings.CloseButtonAlignment = Infragistics.Win.UltraWinTabs.TabCloseButtonAlignment.AfterContent;
            this.MdiMgr.TabSettings.CloseButtonVisibility = Infragistics.Win.UltraWinTabs.TabCloseButtonVisibility.Always;
            this.MdiMgr.TabSettings.DisplayFormIcon = Infragistics.Win.DefaultableBoolean.True;
            this.MdiMgr.TabSettings.TabCloseAction = Infragistics.Win.UltraWinTabbedMdi.MdiTabCloseAction.Close;
            // 
            // ultraTouchProvider
            // 
            this.ultraTouchProvider.ContainingControl = this;
            // 
            // HostForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1076, 532);
            this.Controls.Add(this.ultraPanel1);
            this.Controls.Add(this._HostForm_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._HostForm_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._HostForm_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this._HostForm_Toolbars_Dock_Area_Top);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.Name = "HostForm";
            this.Text = "Ecert Onsite";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HostForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.HostForm_FormClosed);
            this.Load += new System.EventHandler(this.HostForm_Load);
            this.Shown += new System.EventHandler(this.HostForm_Shown);
            this.ultraPanel1.ClientArea.ResumeLayout(false);
            this.ultraPanel1.ClientArea.PerformLayout();
            this.ultraPanel1.ResumeLayout(false);
            this.MainToolbar.ResumeLayout(false);
            this.MainToolbar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolbarMgr)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MdiMgr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTouchProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
