// eCert.Resources: the maker's image library is not in the tree and its images cannot be had.
// This replacement keeps its calls and hands out blank (transparent) bitmaps of the requested size.
using System.Drawing;

namespace eCert.Resources
{
    /// <summary>
    /// Image sets the callers ask for.
    /// </summary>
    public enum ResourceRepository
    {
        Common,
        Custom,
        DocumentManager,
        FamFamFam,
        InspectionOrder,
        Silk,
        Viewer
    }

    /// <summary>
    /// Named images the callers ask for.
    /// </summary>
    public enum StandardImage
    {
        Check,
        Delete,
        Download,
        Export,
        image_online_print,
        image_print,
        Online,
        Open,
        PersonData,
        Print,
        PrintOnline,
        Save,
        UndoStack,
        Upgrade,
        UnknownRow,
        Warn
    }

    /// <summary>
    /// Square image sizes; the value is the edge length in pixels.
    /// </summary>
    public enum ImageSize
    {
        Small = 16,
        Size16x16 = 16,
        Medium = 24
    }

    public static class ResourceManager
    {
        public static Image GetImage(ResourceRepository repository, StandardImage image, ImageSize size = ImageSize.Small)
        {
            return GetImage(repository, image.ToString(), size);
        }

        public static Image GetImage(ResourceRepository repository, string name, ImageSize size = ImageSize.Small)
        {
            return CreateImage((int)size);
        }

        internal static Bitmap CreateImage(int edge)
        {
            return new Bitmap(edge, edge);
        }
    }
}
