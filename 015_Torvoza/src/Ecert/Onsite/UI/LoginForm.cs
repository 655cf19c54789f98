/*
 * Modal login dialog whose layout is built in code. OK runs the static Login against the active
 * profile's inspection-order service; on success it keeps the loader and the user name the service
 * reports, then closes with OK. A failed attempt shows the error and leaves the dialog open.
 * Cancel closes it through its DialogResult. Callers read Username, Password and SavePassword
 * straight from the controls afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Configuration;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI.Controls;
using ValnoVio.CypherLib;

namespace Ecert.Onsite.UI
{
    /// <summary>
    /// The classic login dialog: user name and password, checked against the inspection-order
    /// service of the active profile. On success Loader is the logged-in loader.
    /// </summary>
    public class LoginForm : DialogBaseForm
    {
        /// <summary>
        /// Set once by the caller and passed unchanged to every login attempt.
        /// </summary>
        private readonly HashingAlgorithmEnum m_hashingAlgorithm;
        private readonly MidetecHeadingLabel lblTitle = new MidetecHeadingLabel();
        private readonly Label lblUsername = new Label();
        private readonly Label lblPassword = new Label();
        private readonly MidetecTextBox txtUsername = new MidetecTextBox();
        private readonly MidetecTextBox txtPassword = new MidetecTextBox();
        private readonly MidetecCheckBox chkSavePassword = new MidetecCheckBox();
        private readonly Button btnOk = new Button();
        private readonly Button btnCancel = new Button();

        public LoginForm(int hashingAlgorithmInt)
        {
            // The caller's integer is stored as the enum; Login casts it back to int for the
            // loader.
            m_hashingAlgorithm = (HashingAlgorithmEnum)hashingAlgorithmInt;

            this.Name = "LoginForm";
            this.Text = "Login";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ShowLogo = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(320, 170);

            lblTitle.Name = "lblTitle";
            lblTitle.Text = "Login";
            lblTitle.Location = new Point(12, 9);
            lblTitle.Size = new Size(296, 20);
            lblUsername.Name = "lblUsername";
            lblUsername.Text = "User name";
            lblUsername.Location = new Point(12, 42);
            lblUsername.Size = new Size(90, 20);
            txtUsername.Name = "txtUsername";
            txtUsername.Location = new Point(108, 40);
            txtUsername.Size = new Size(200, 20);
            lblPassword.Name = "lblPassword";
            lblPassword.Text = "Password";
            lblPassword.Location = new Point(12, 70);
            lblPassword.Size = new Size(90, 20);
            txtPassword.Name = "txtPassword";
            // This only masks the typed characters; the Password property still returns the plain
            // text.
            txtPassword.UseSystemPasswordChar = true;
            txtPassword.Location = new Point(108, 68);
            txtPassword.Size = new Size(200, 20);
            chkSavePassword.Name = "chkSavePassword";
            chkSavePassword.Text = "Save password";
            chkSavePassword.Location = new Point(108, 96);
            chkSavePassword.Size = new Size(200, 20);
            btnOk.Name = "btnOk";
            btnOk.Text = "OK";
            btnOk.Location = new Point(152, 134);
            btnOk.Size = new Size(75, 23);
            // OK has a Click handler rather than a DialogResult, so the form closes only after
            // btnOk_Click sets DialogResult on success.
            btnOk.Click += new EventHandler(this.btnOk_Click);
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            // The button's DialogResult closes the modal dialog with Cancel, with no handler
            // needed.
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(233, 134);
            btnCancel.Size = new Size(75, 23);

            this.Controls.AddRange(new Control[] { lblTitle, lblUsername, txtUsername, lblPassword, txtPassword, chkSavePassword, btnOk, btnCancel });
            // Enter triggers btnOk and Escape triggers btnCancel.
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }

        public string Fullname { get; private set; }

        public string Username
        {
            get { return txtUsername.Text; }
        }

        public string Password
        {
            get { return txtPassword.Text; }
        }

        public bool SavePassword
        {
            get { return chkSavePassword.Checked; }
        }

        public WebServiceInspectionOrderLoader Loader { get; private set; }

        /// <summary>
        /// Logs in at the profile's inspection-order service, with user name and password or with
        /// the encrypted login the web login hands over. Returns the logged-in loader, or null with
        /// the service's message in error.
        /// </summary>
        public static WebServiceInspectionOrderLoader Login(ApplicationProfileElement profile, string username, string password, HashingAlgorithmEnum hashingAlgorithm, Version version, out string error, string encrypted = null)
        {
            var loader = new WebServiceInspectionOrderLoader(profile.InspectionOrderUrl);
            // The hashing mode is always Standard. The encrypted argument is passed as given and
            // is null unless the caller supplies it.
            LoginResult result = loader.Login(username, password, HashingModeEnum.Standard, (int)hashingAlgorithm, version, encrypted);
            if (result == null || !result.Success)
            {
                // A null result gives a fixed message, and any other result gets the service's
                // localized message. The loader is disposed here because no caller receives it on
                // failure.
                error = result == null ? "Login failed." : ErrorLocalization.LocalizeErrorMessage(result.Message);
                loader.Dispose();
                return null;
            }
            error = null;
            return loader;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The active profile and the application version are read at click time, not when the
            // form is built.
            IRuntimeService runtime = ServiceManager.Current.GetService<IRuntimeService>();
            string error;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                this.Loader = Login(runtime.ActiveProfile, this.Username, this.Password, m_hashingAlgorithm, runtime.ApplicationVersion, out error);
            }
            catch (Exception ex)
            {
                // An exception leaves Loader unassigned, so on a first attempt it is still null
                // and the message is shown like a rejected login.
                error = ex.Message;
            }
            finally
            {
                // The cursor is restored whether the login succeeded, failed or threw.
                Cursor.Current = Cursors.Default;
            }

            if (this.Loader == null)
            {
                // The dialog stays open for another attempt.
                Utils.ShowError(error);
                return;
            }
            // Fullname takes the user name from the service's login result, not the text that was
            // typed.
            this.Fullname = this.Loader.LoginResult.Username;
            // Setting DialogResult closes the modal dialog with OK.
            this.DialogResult = DialogResult.OK;
        }
    }
}
