/*
 * Sub-menu contract: visibility, a start-page string, a DataTable and an OnlyActivateStartReg
 * flag, all of them settable.
 */
using System.Data;

namespace WebApp.Interfaces.Toolbar
{
    public interface ISubMenu
    {
        bool Visible { get; set; }
        string DSStartPage { get; set; }
        DataTable DtPageZuContextZuPerson { get; set; }
        bool OnlyActivateStartReg { get; set; }
    }
}
