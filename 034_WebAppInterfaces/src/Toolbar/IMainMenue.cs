/*
 * Main menu contract: a settable visibility flag and a settable DataTable.
 */
using System.Data;

namespace WebApp.Interfaces.Toolbar
{
    public interface IMainMenue
    {
        bool Visible { get; set; }
        DataTable DtPageZuContextZuPerson { get; set; }
    }
}
