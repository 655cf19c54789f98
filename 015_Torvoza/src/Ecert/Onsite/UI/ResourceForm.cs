/*
 * Form used only to hold a 32-bit image list with images under the keys "Download" and "Upload".
 * The list is filled in the constructor and read by key through ImageList.
 */
using System.ComponentModel;
using System.Windows.Forms;
using eCertResources = eCert.Resources;

namespace Ecert.Onsite.UI
{
    /// <summary>
    /// Never-shown form that holds images shared by the modules' toolbars, by key.
    /// </summary>
    public class ResourceForm : Form
    {
        /// <summary>
        /// This container owns the image list, so disposing the form also disposes the list.
        /// </summary>
        private readonly IContainer components = new Container();

        public ResourceForm()
        {
            this.ImageList = new ImageList(this.components);
            this.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.ImageList.Images.Add("Download", eCertResources.ResourceManager.GetImage(eCertResources.ResourceRepository.Silk, eCertResources.StandardImage.Download));
            this.ImageList.Images.Add("Upload", eCertResources.ResourceManager.GetImage(eCertResources.ResourceRepository.Silk, eCertResources.StandardImage.Upgrade));
        }

        public ImageList ImageList { get; private set; }

        protected override void Dispose(bool disposing)
        {
            // Components are released only on explicit disposal, not on the finalizer path.
            if (disposing)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
