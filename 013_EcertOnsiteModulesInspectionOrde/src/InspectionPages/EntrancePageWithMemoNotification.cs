/*
 * Wraps the entrance page and adds a banner above it that shows how many memos the order has and
 * opens the memo page. DataBind stores the order, binds the inner page, and either hides the
 * banner or fills in the count. Localize applies the localized texts and the Memos attributes,
 * then repeats the same memo check. Localize reads the stored order, so DataBind must run first.
 */
using System;
using System.Windows.Forms;
using Ecert.Onsite.UI;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Data;
using ValnoVio.eCWinForms.CustomFields;
using Ecert.Onsite.Modules.InspectionOrder.InspectionPages;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public partial class EntrancePageWithMemoNotification : InspectionPageBase
    {
        private Core.Data.Classes.InspectionOrder inspectionOrder;

        public EntrancePageWithMemoNotification()
        {
            InitializeComponent();

        }

        internal override void DataBind(Core.Data.Classes.InspectionOrder inspectionOrder)
        {           
            base.DataBind(inspectionOrder);
            this.inspectionOrder = inspectionOrder;
            entrancePage1.DataBind(inspectionOrder);

            // The banner shows only when the order has memos and both workflow menus, Notizen and
            // Vorbereitung, are present.
            if (inspectionOrder.Notizen.Count == 0 || !inspectionOrder.HasWorkflowMenu("Notizen") || !inspectionOrder.HasWorkflowMenu("Vorbereitung"))
            {
                pnlEinstiegsseite_Memos.Visible = false;
            }
            else
            {
                // Replace fills in the count only while the label text still contains {0}, e.g.
                // "{0} active memos available" with 3 memos reads "3 active memos available".
                lblEinstiegsseite_ActiveMemos.Text = lblEinstiegsseite_ActiveMemos.Text.Replace("{0}", inspectionOrder.Notizen.Count.ToString());
            }
        }

        public override void Localize()
        {
            LocalizedObject localizedObject = ServiceManager.Current.GetService<ILocalizationService>().GetObject("Einstiegsseite");
            LocalizationHelper.Localize(this, localizedObject);
            entrancePage1.Localize();

            // load attributes
            var attributeMemos = localizedObject["Memos"];
            if (attributeMemos != null)
            {
                pnlEinstiegsseite_Memos.Visible = attributeMemos.Visible;
                pnlEinstiegsseite_Memos.Enabled = attributeMemos.Enabled;
            }

            // The memo check runs again because the localized Memos attribute above may have made
            // the banner visible again.
            if (inspectionOrder.Notizen.Count == 0 || !inspectionOrder.HasWorkflowMenu("Notizen") || !inspectionOrder.HasWorkflowMenu("Vorbereitung"))
            {
                pnlEinstiegsseite_Memos.Visible = false;
            }
            else
            {
                lblEinstiegsseite_ActiveMemos.Text = lblEinstiegsseite_ActiveMemos.Text.Replace("{0}", inspectionOrder.Notizen.Count.ToString());
            }
        }

        /// <summary>
        /// Opens NotizenPage
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            OrderForm.OpenNotizen();
        }
       
    }
}
