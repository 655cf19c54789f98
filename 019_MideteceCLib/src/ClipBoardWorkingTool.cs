/*
 * Wraps an item name in angle brackets to form a clipboard tag, e.g. "Name" gives "<Name>" and
 * null gives "<>".
 */
namespace Midetec.eCLib
{
    public class ClipBoardWorkingTool
    {
        public enum ClipBoardTypes
        {
            PersonAdresse,
            TestXY
        }

        public const string ClipBorardTagMarker = "<{0}>";

        public static string GetTag(string Item)
        {
            if (Item == null)
                return string.Format(ClipBorardTagMarker, string.Empty);
            else
                return string.Format(ClipBorardTagMarker, Item);
        }
    }
}
