/*
 * Provides a public static array of 25 six-character hexadecimal colour strings without a leading
 * '#'; the instance constructor does nothing.
 */
namespace Midetec.eCLib.MidetecGoogleMaps
{
    public class GoogleMapsIcons
    {
        public GoogleMapsIcons()
        {
        }

        public static string[] ColorValues = new string[] { "CD3333","A2CD5A","CFA500","6495ED","8B6969","9AC0CD","CD661D",
                                    "77B977","EEB300","1020F0","CDAA7D","A00000","ABCDAB","C9C933","81228B","EE0000",
                                    "FFAD00","53868B","8B4513","BBB3B6","8A2BE2","C52A2A","9ACD32","6C7B8B","BCBCBC" };
    }
}
