/*
 * Sub-header contract: visibility, a popup layout flag, the title text and the title image.
 */
namespace WebApp.Interfaces.Toolbar
{
    public interface ISubHeader
    {
        bool Visible { get; set; }
        bool PopUpLayout { get; set; }
        string Title { get; set; }
        string TitleImg { get; set; }
    }
}
