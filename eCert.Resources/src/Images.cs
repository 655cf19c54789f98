// eCert.Resources image classes: blank 16x16 placeholders under the names the callers use.
using System.Drawing;

namespace eCert.Resources
{
    /// <summary>
    /// Each property calls ResourceManager.CreateImage with 16, because ImageSize.Size16x16 has the
    /// same value as Small. Each one returns a blank 16 by 16 bitmap, and the property name selects
    /// nothing.
    /// </summary>
    public static class Checklist
    {
        /// <summary>
        /// A new Bitmap is built on every read, so two reads give two separate objects. Each one
        /// belongs to the caller, who should dispose it; keeping one copy is up to the caller.
        /// </summary>
        public static Bitmap addattachment_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap customfield_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap editreason_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap measuredescription_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap measuredetail_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap measuregrid_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap multiplier_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap note_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        /// <summary>
        /// Every result_* property returns the same kind of blank image. Only the name sets them
        /// apart, so code that compares images by their pixels cannot tell them apart.
        /// </summary>
        public static Bitmap result_ja_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap result_nein_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap result_neutr1_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap result_neutr2_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap result_nk_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap result_nr_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap result_offen_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        /// <summary>
        /// The temp variants differ only in name; their size and content are the same as the others
        /// here.
        /// </summary>
        public static Bitmap result_temp1_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap result_temp2_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap result_temp4_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap result_temp6_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap result_temp9_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap result_temp10_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap result_temp11_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        /// <summary>
        /// This last member of Checklist follows the same rule: a new, empty 16 by 16 bitmap on
        /// each read.
        /// </summary>
        public static Bitmap um_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }
    }

    /// <summary>
    /// Common works the same way: each property builds a fresh blank 16 by 16 bitmap through
    /// CreateImage.
    /// </summary>
    public static class Common
    {
        public static Bitmap attachment_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap bullet_green_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap bullet_red_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap cluster_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap collapse_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        /// <summary>
        /// element and element_stop have no size suffix in their names, yet they still pass
        /// ImageSize.Size16x16, so they are 16 pixels wide too.
        /// </summary>
        public static Bitmap element { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap element_stop { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap expand_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        /// <summary>
        /// The font size pair returns images of the same size and content; the names make no
        /// difference to what is drawn.
        /// </summary>
        public static Bitmap font_bigger_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap font_smaller_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap info_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        /// <summary>
        /// The notebook_* properties are all identical in output and each allocates its own bitmap.
        /// </summary>
        public static Bitmap notebook_add_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap notebook_del_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap notebook_edit_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap notebook_pref_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap notebook_trans_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }
    }

    /// <summary>
    /// Correspondence follows the same pattern as Checklist and Common, with one blank 16 by 16
    /// bitmap per read.
    /// </summary>
    public static class Correspondence
    {
        public static Bitmap document_edit_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap document_forbidden_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap document_view_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        /// <summary>
        /// lock and lockopen give identical blank images, so callers cannot show a locked and an
        /// open state apart by picture.
        /// </summary>
        public static Bitmap lock_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap lockopen_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        public static Bitmap sign_forbidden_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }

        /// <summary>
        /// As with every property in this file, the caller must dispose the returned bitmap, since
        /// a new one is created on every access.
        /// </summary>
        public static Bitmap user_ok_16x16 { get { return ResourceManager.CreateImage((int)ImageSize.Size16x16); } }
    }
}
