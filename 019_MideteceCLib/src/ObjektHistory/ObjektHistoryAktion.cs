/*
 * History actions; None is zero, and Forward and Reply use fixed numbers.
 */
namespace Midetec.eCLib.ObjektHistory
{
    public enum ObjektHistoryAktion
    {
        None = 0,
        Forward = 3066759,
        Reply = 3066816
    }
}
