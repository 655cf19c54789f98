// The module's own images (Properties.Resources) that the memos page's toolbar uses: blank 16x16
// placeholders, as eCert.Resources gives, since the module's .resx is not in the repository.
using System.Drawing;

namespace Ecert.Onsite.Modules.InspectionOrder.Properties
{
    internal static class Resources
    {
        internal static Bitmap Add_16 { get { return new Bitmap(16, 16); } }

        internal static Bitmap Trash_16 { get { return new Bitmap(16, 16); } }

        internal static Bitmap Refresh_16 { get { return new Bitmap(16, 16); } }
    }
}
