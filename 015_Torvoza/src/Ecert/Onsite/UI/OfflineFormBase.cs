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

        private Controls.ECSpellChecker m_spellChecker;

        /// <summary>
        /// Turns spell checking of the control (and the text boxes in it) on or off.
        /// </summary>
        public void ActivateSpellChecking(Control control, bool active)
        {
            if (m_spellChecker == null)
                m_spellChecker = new Controls.ECSpellChecker();
            m_spellChecker.SetSpellChecking(control, active);
        }

        /// <summary>
        /// Shows the form inside the container as a borderless child control, filling it when fill is set.
        /// </summary>
        public void ShowAsControl(Control container, bool fill)
        {
            this.TopLevel = false;
            this.FormBorderStyle = FormBorderStyle.None;
            if (fill)
                this.Dock = DockStyle.Fill;
            container.Controls.Add(this);
            this.Show();
        }

        /// <summary>
        /// Ends the edits still open in the form's grids, so their values reach the data.
        /// </summary>
        public virtual void EndEdit()
        {
            EndGridEdits(this);
        }

        private static void EndGridEdits(Control control)
        {
            DataGridView grid = control as DataGridView;
            if (grid != null && grid.IsCurrentCellInEditMode)
                grid.EndEdit();
            foreach (Control child in control.Controls)
                EndGridEdits(child);
        }

        /// <summary>
        /// The form binds its data and is localized when it loads, before its Load handlers run;
        /// nothing else calls DataBind (the order selection, for one, fetches its inspectors there)
        /// or Localize (the order form builds its navigation from its workflow there).
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            StyleManager.ApplyStyle(this, true);
            this.DataBind();
            this.Localize();
            base.OnLoad(e);
        }
    }
}
