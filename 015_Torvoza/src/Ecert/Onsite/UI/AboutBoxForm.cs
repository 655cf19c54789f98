/*
 * Shows an about dialog that is laid out entirely in code. The constructor places a heading, a
 * version label, a two-column assembly list and an OK button. OnLoad then fills in the version
 * text and the list. The version and profile come from the runtime service when one is registered,
 * and the dialog takes its icon from that service when it is a Form. The list names every assembly
 * loaded in the current app domain, except GAC and dynamic ones.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Ecert.Onsite.Core.Services;

namespace Ecert.Onsite.UI
{
    /// <summary>
    /// About box: the product, the application version and profile, and the loaded assemblies of
    /// the application with their versions.
    /// </summary>
    public class AboutBoxForm : DialogBaseForm
    {
        private readonly Controls.MidetecHeadingLabel lblProduct = new Controls.MidetecHeadingLabel();
        private readonly Label lblVersion = new Label();
        private readonly ListView lvAssemblies = new ListView();
        private readonly Button btnOk = new Button();

        public AboutBoxForm()
        {
            this.Text = "About";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            // The layout fits this 420×300 client area. The list ends at 68+190=258, and the
            // button starts 8 px lower at 266. Both right edges are at 408, which leaves a 12 px
            // margin.
            this.ClientSize = new Size(420, 300);

            lblProduct.HeadingStyle = Ecert.Onsite.UI.Controls.HeadingLabelStyle.H1;
            lblProduct.Location = new Point(12, 12);
            lblProduct.Size = new Size(350, 24);
            lblProduct.Text = "Ecert Onsite";
            lblVersion.Location = new Point(12, 42);
            lblVersion.Size = new Size(396, 20);
            lvAssemblies.Location = new Point(12, 68);
            lvAssemblies.Size = new Size(396, 190);
            lvAssemblies.View = View.Details;
            lvAssemblies.Columns.Add("Assembly", 260);
            lvAssemblies.Columns.Add("Version", 120);
            btnOk.Text = "OK";
            // Clicking the button closes the modal dialog with OK. The button is also the
            // AcceptButton, so Enter does the same.
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(333, 266);
            btnOk.Size = new Size(75, 23);

            this.Controls.AddRange(new Control[] { lblProduct, lblVersion, lvAssemblies, btnOk });
            this.AcceptButton = btnOk;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Without this service, the version label stays empty and the form keeps its own icon.
            IRuntimeService runtime = ServiceManager.Current.GetService<IRuntimeService>();
            if (runtime != null)
            {
                // The active profile's name is added in parentheses only when a profile is active.
                this.lblVersion.Text = "Version " + runtime.ApplicationVersion
                    + (runtime.ActiveProfile != null ? " (" + runtime.ActiveProfile.Name + ")" : "");
                if (runtime is Form)
                    this.Icon = ((Form)runtime).Icon;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Assemblies from the global assembly cache and dynamic ones are left out.
                if (assembly.GlobalAssemblyCache || assembly.IsDynamic)
                    continue;
                AssemblyName name = assembly.GetName();
                this.lvAssemblies.Items.Add(new ListViewItem(new[] { name.Name, name.Version.ToString() }));
            }
            // The base call comes after the fill, so handlers of the Load event already see the
            // filled list.
            base.OnLoad(e);
        }
    }
}
