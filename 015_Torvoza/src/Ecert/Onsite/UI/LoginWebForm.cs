/*
 * Runs a web-based login inside a WinForms dialog with an embedded browser. The constructor builds
 * the login page address from the pre-login settings, starts a background reachability check that
 * closes the dialog with Abort if the page does not answer OK, and opens the page with a fresh
 * GUID nonce. While the page is being left, the login field values are copied into Username and
 * Password. When a loaded page's query carries encPstr and the current nonce, the nonce is rotated
 * and LoginForm.Login is called with that value. On success the dialog sets Fullname, exposes
 * Loader and closes with OK; on failure it shows the error and reopens the login page.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using eCert.Resources;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Configuration;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using System.Net;
using System.Web;
using System.Collections.Specialized;
using ValnoVio.CypherLib;

namespace Ecert.Onsite.UI
{
    public class LoginWebForm : Form
    {
        private HashingAlgorithmEnum m_hashingAlgorithm;
        private WebServiceInspectionOrderLoader m_loader;
        private System.ComponentModel.IContainer components;
        private Panel navigationPanel;
        private Button goHome;
        private WebBrowser externalLoginWebBrowser;

        private string nonce { get; set; }

        private string loginUrl { get; set; }

        public LoginWebForm(PreLoginSettings preLoginSettings)
        {
            InitializeComponent();

            // The integer setting is cast to the enum here and later passed to LoginForm.Login.
            this.m_hashingAlgorithm = (HashingAlgorithmEnum)preLoginSettings.SettingHashingAlgorithmInt;

            this.webBrowser = this.externalLoginWebBrowser;

            this.loginUrl = preLoginSettings.FremdLoginWebUrl;

            this.loginUrl = this.loginUrl.TrimEnd('/') + "/Login.aspx";

            // Being async void, this returns at its first await, so the constructor carries on
            // while the request runs.
            this.asyncRequestUrl();

            this.externalLoginWebBrowser.AllowNavigation = true;

            this.setNonceAndNavigate();

            this.externalLoginWebBrowser.Navigating += new WebBrowserNavigatingEventHandler(this.Navigation_Login);
        }

        private async void asyncRequestUrl()
        {
            try
            {
                var response = await this.requestUrl();
                // Only status 200 counts as reachable; any other status closes the dialog with
                // Abort.
                if (((HttpWebResponse)response).StatusCode != HttpStatusCode.OK)
                {
                    this.DialogResult = DialogResult.Abort;
                    this.Close();
                }
            }
            catch (WebException ex)
            {
                var message = ex.Message;
                this.DialogResult = DialogResult.Abort;
                this.Close();
            }
        }

        private Task<WebResponse> requestUrl()
        {
            var request = (HttpWebRequest)WebRequest.Create(this.loginUrl);

            return request.GetResponseAsync();
        }

        private void setNonceAndNavigate()
        {
            // Each navigation gets a new GUID, and DocumentCompleted accepts only a page that
            // echoes this exact value.
            this.nonce = Guid.NewGuid().ToString();

            this.Navigate(this.loginUrl + "?client_onsite=true&nonce=" + this.nonce);
        }


        private void Navigation_Login(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Document is still the page being left, so this reads the values typed before the
            // form was submitted.
            var doc = this.externalLoginWebBrowser.Document;

            if (doc != null)
            {
                var txtUser = doc.GetElementById("txtUser");
                var txtPassword = doc.GetElementById("txtPassword");

                // Pages without both fields leave the values captured earlier unchanged.
                if (txtUser != null && txtPassword != null)
                {
                    this.Username = txtUser.GetAttribute("value");
                    this.Password = txtPassword.GetAttribute("value");
                }
            }
        }

        public WebBrowser webBrowser { get; set; }

        public string Fullname { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public bool SavePassword
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Stays null until a login in DocumentCompleted succeeds.
        /// </summary>
        public WebServiceInspectionOrderLoader Loader
        {
            get
            {
                return this.m_loader;
            }
        }

        private void Navigate(String address)
        {
            if (String.IsNullOrEmpty(address)) return;
            if (address.Equals("about:blank")) return;
            if (!address.StartsWith("http://") &&
            !address.StartsWith("https://"))
            {
                address = "http://" + address;
            }
            try
            {
                externalLoginWebBrowser.Navigate(new Uri(address));
            }
            catch (System.UriFormatException)
            {
                // A malformed address is dropped and the browser stays on its current page.
                return;
            }
        }

        private void goHome_Click(object sender, System.EventArgs e)
        {
            this.setNonceAndNavigate();
        }

        private void externalLoginWebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            NameValueCollection queryString = null;
            if (!String.IsNullOrEmpty(this.externalLoginWebBrowser.Url.Query))
            {
                // ParseQueryString drops the leading '?' that Url.Query includes.
                queryString = HttpUtility.ParseQueryString(this.externalLoginWebBrowser.Url.Query);

                if (!String.IsNullOrEmpty(queryString["encPstr"]) &&
                    !String.IsNullOrEmpty(queryString["nonce"]) && queryString["nonce"].Equals(this.nonce))
                {
                    // The nonce is rotated before logging in, so the same redirect cannot be
                    // handled a second time.
                    this.nonce = Guid.NewGuid().ToString();
                    IRuntimeService runtime = ServiceManager.Current.GetService<IRuntimeService>();
                    ApplicationProfileElement profile = runtime.ActiveProfile;
                    Cursor.Current = Cursors.WaitCursor;
                    string errorMessage = "";
                    string EncPstr = queryString["encPstr"];
                    // User and password are passed as null; the encPstr value from the redirect is
                    // what is handed to the login.
                    m_loader = LoginForm.Login(profile, null, null, m_hashingAlgorithm, runtime.ApplicationVersion, out errorMessage, EncPstr);
                    Cursor.Current = Cursors.Default;

                    if (m_loader != null)
                    {
                        this.Fullname = m_loader.LoginResult.Username;
                    }
                    else
                    {
                        Ecert.Onsite.Core.Utils.ShowError(errorMessage);

                        // After a failed login a new nonce is issued and the login page is shown
                        // again.
                        this.setNonceAndNavigate();
                        return;
                    }

                    // OK is only set once a loader has been obtained.
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 32-pixel strip holding the Home button above a browser anchored to all four
        /// edges.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginWebForm));
            this.navigationPanel = new Panel();
            this.goHome = new Button();
            this.externalLoginWebBrowser = new WebBrowser();
            this.navigationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationPanel
            // 
            this.navigationPanel.Controls.Add(this.goHome);
            this.navigationPanel.Location = new System.Drawing.Point(0, 0);
            this.navigationPanel.Name = "navigationPanel";
            this.navigationPanel.Size = new System.Drawing.Size(452, 32);
            this.navigationPanel.TabIndex = 1;
            // 
            // goHome
            // 
            this.goHome.Location = new System.Drawing.Point(3, 3);
            this.goHome.Name = "goHome";
            this.goHome.Size = new System.Drawing.Size(75, 26);
            this.goHome.TabIndex = 0;
            this.goHome.Text = "Home";
            this.goHome.UseVisualStyleBackColor = true;
            this.goHome.Click += new System.EventHandler(this.goHome_Click);
            // 
            // externalLoginWebBrowser
            // 
            this.externalLoginWebBrowser.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.externalLoginWebBrowser.Location = new System.Drawing.Point(0, 32);
            this.externalLoginWebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.externalLoginWebBrowser.Name = "externalLoginWebBrowser";
            this.externalLoginWebBrowser.Size = new System.Drawing.Size(452, 720);
            this.externalLoginWebBrowser.TabIndex = 2;
            this.externalLoginWebBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.externalLoginWebBrowser_DocumentCompleted);
            // 
            // LoginWebForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(452, 751);
            this.Controls.Add(this.externalLoginWebBrowser);
            this.Controls.Add(this.navigationPanel);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.Name = "LoginWebForm";
            this.Text = "Login Web";
            this.navigationPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
