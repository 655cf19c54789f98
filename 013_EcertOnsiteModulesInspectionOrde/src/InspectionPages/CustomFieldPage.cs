/*
 * Shows one custom field group of the inspection order in an embedded editor and ties the page's
 * validate and save steps to that editor. Reload points the editor at the current order, saves,
 * then loads the one group chosen by its set key. ValidateData keeps the user on the page with a
 * localized error while any field is invalid, and EndEdit saves the editor.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.UI;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Data;
using ValnoVio.eCWinForms.CustomFields;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public partial class CustomFieldPage : InspectionPageBase
    {
        public CustomFieldPage()
        {
            InitializeComponent();

            this.customFieldGroupEditControl1.FieldChanged += new EventHandler(CustomFieldGroupEditControl1_FieldChanged);
        }

        protected override bool CanEdit
        {
            get
            {
                return this.InspectionOrder.CanEdit;
            }
        }

        void CustomFieldGroupEditControl1_FieldChanged(object sender, EventArgs e)
        {
        }

        internal override bool ValidateData()
        {
            string errorMSg;
            if (!customFieldGroupEditControl1.GetIsValid(out errorMSg))
            {
                var txt = Ecert.Onsite.Core.Services.ServiceManager.Current.GetService<Ecert.Onsite.Core.Services.ILocalizationService>().GetText("CustomFields", "Resources.ERROR.InvalidValues", "One ore more fields have invalid values! {0}");                

                // A translation without the {0} placeholder still gets the error detail appended,
                // e.g. "Invalid values" becomes "Invalid values {0}".
                if (!txt.Contains("{0}"))
                    txt += " {0}";

                MessageBox.Show(string.Format(txt, errorMSg), Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        internal override void EndEdit()
        {
            customFieldGroupEditControl1.Save();
        }

        public void Reload(Guid PK_CustomFieldSet)
        {
            this.customFieldGroupEditControl1.HideTabHeaders = true;
            // The editor is pointed at the current order before Save and LoadGroups run.
            this.customFieldGroupEditControl1.Order = this.InspectionOrder;
            this.customFieldGroupEditControl1.FK_Objekt = this.InspectionOrder.IDKonzertSammelauftrag;
            this.customFieldGroupEditControl1.Save();

            // First throws if no row of Dt_PersonCustomFieldGroups has this set key; the Guid is
            // put in quotes inside the filter expression.
            DataRow row = InspectionOrder.m_DataStorage.Dt_PersonCustomFieldGroups.Select(string.Format("PK_CustomFieldSet = '{0}'",
                PK_CustomFieldSet)).First();
            this.customFieldGroupEditControl1.LoadGroups(new DataRow[] { row });
        }
    }
}
