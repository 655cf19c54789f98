/*
 * Label position choices Left, Top and Right, and a parameterless delegate type returning a
 * string.
 */
namespace WebApp.KnockoutControls
{
    public enum LabelPosition
    {
        Left,
        Top,
        Right
    }

    public delegate string VisualBinding();
}
