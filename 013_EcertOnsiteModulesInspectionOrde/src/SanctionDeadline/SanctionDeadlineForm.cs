/*
 * Displays a sanction and deadline page for an inspection order in its own window. ShowPage sets
 * the window title through the localization service, fills the form with the page, then styles it
 * and binds it to the order before activating it.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Styles;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.UI.Controls;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;

namespace Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline
{
    public class SanctionDeadlineForm : OfflineFormBase
    {
        private IContainer components;

        public SanctionDeadlineForm()
        {
            InitializeComponent();
        }

        public void ShowPage(SanctionDeadlinePage page, Ecert.Onsite.Core.Data.Classes.InspectionOrder order)
        {
            var localizer = ServiceManager.Current.GetService<ILocalizationService>();
            this.Text = localizer.GetText("SanktionUndFristenManagementHistFrist", "SanktionUndFristenManagementHistFrist", "Sanctionmanagement"); // History Deadline

            page.Dock = DockStyle.Fill;
            base.Controls.Add(page);

            // Styling runs after the page joins the form's controls and before DataBind, and the
            // page is then prepared in this order: data, localization, edit mode, settings,
            // activation.
            StyleManager.ApplyStyle(page, true);
            page.DataBind(order);
            page.Localize();
            page.SetEditMode();
            page.RefreshSettings();
            page.Activate();
        }

        /// <summary>
        /// Only sets the form icon; the window title is set in ShowPage instead.
        /// </summary>
        public override void Localize()
        {
            base.SetFormIcon();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(777, 598);
            this.Name = "SanctionDeadlineForm";
            this.Text = "SanctionDeadlineForm";
            this.ResumeLayout(false);
        }
    }
}
