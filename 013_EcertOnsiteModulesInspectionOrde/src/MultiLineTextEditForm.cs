using System;

namespace Ecert.Onsite.Modules.InspectionOrder
{
    /// <summary>
    /// The text window the order list opens for a long remark: the RTF text window showing one
    /// plain text.
    /// </summary>
    public class MultiLineTextEditForm : RTFTextForm
    {
        public MultiLineTextEditForm(string text)
        {
            this.Content = text;
        }
    }
}
