using System;
using System.Windows.Forms;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI.Styles;

namespace Ecert.Onsite.UI
{
    /// <summary>
    /// Base of the application's document and dialog forms: styled on load, localized through the
    /// "OfflineLight.&lt;form type&gt;" object, saved by the host's Save command.
    /// </summary>
    public class OfflineFormBase : Form, ILocalizationHandler
    {
        public OfflineFormBase()
        {
        }

        /// <summary>
        /// Saves the form's data. The base validates the form's controls and reports whether all
        /// of them passed.
        /// </summary>
        public virtual bool Save()
        {
            return this.ValidateChildren();
        }

        /// <summary>
        /// Binds the form's controls to their data. The base reads every binding's value again.
        /// </summary>
        public virtual void DataBind()
        {
            ReadBindings(this);
        }

        private static void ReadBindings(Control control)
        {
            foreach (Binding binding in control.DataBindings)
                binding.ReadValue();
            foreach (Control child in control.Controls)
                ReadBindings(child);
        }

        /// <summary>
        /// Localizes the form's controls with the object "OfflineLight." plus the form's type
        /// name; nothing happens without a localization service.
        /// </summary>
        public virtual void Localize()
        {
            var localizationService = ServiceManager.Current.GetService<ILocalizationService>();
            if (localizationService == null)
                return;
            LocalizationHelper.Localize(this, localizationService.GetObject("OfflineLight." + this.GetType().Name));
        }

        /// <summary>
        /// Gives the form the icon of the application's main form.
        /// </summary>
        protected void SetFormIcon()
        {
            Form main = this.MdiParent ?? this.Owner ?? (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
            if (main != null && main != this && main.Icon != null)
                this.Icon = main.Icon;
        }

        protected override void OnLoad(EventArgs e)
        {
            StyleManager.ApplyStyle(this, true);
            base.OnLoad(e);
        }
    }
}
