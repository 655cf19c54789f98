/*
 * Base class for document pages in the inspection order form. By default a page has no side
 * control, and the page can reach its hosting form as an InspectionOrderForm.
 */
namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
    using System.Windows.Forms;

    using Ecert.Onsite.Modules.InspectionOrder.InspectionPages;
    using Ecert.Onsite.UI;

    public class DocumentsBase : InspectionPageBase, ILocalizationHandler
    {
        public DocumentsBase()
        {
        }

        public virtual bool HasSideControl
        {
            get
            {
                return false;
            }
        }

        public virtual UserControl GetSideControl()
        {
            return null;
        }

        internal InspectionOrderForm OrderForm
        {
            get
            {
                // Returns null when the parent form is some other type, or when there is none.
                return this.ParentForm as InspectionOrderForm;
            }
        }

        internal virtual void EndEdit()
        {
        }
    }
}
