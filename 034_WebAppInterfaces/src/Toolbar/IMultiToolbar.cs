/*
 * Toolbar contract that holds only a settable Visible flag.
 */
namespace WebApp.Interfaces.Toolbar
{
    public interface IMultiToolbar
    {
        bool Visible { get; set; }
    }

}
