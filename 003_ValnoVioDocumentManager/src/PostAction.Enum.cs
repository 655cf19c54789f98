/*
 * Selects an action to take afterwards, including a custom one.
 */
namespace ValnoVio.DocumentManager
{
    public enum PostAction
    {
        None,
        Open,
        Print,
        SaveAs,
        Custom
    }
}
