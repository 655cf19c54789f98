/*
 * Binds to the first STKontrollergebnisse row whose Code is 0; if no row matches, the row given to
 * the base stays null.
 */
using System.Linq;
using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class OpenSTKontrollErgebnis : STKontrollErgebnis
    {
        public OpenSTKontrollErgebnis(DataSet ds)
            : base(null)
        {
            DataRow[] rows = ds.Tables["STKontrollergebnisse"].Select("Code = 0");
            if (rows.Length > 0)
                this.Row = rows[0];
        }
    }
}
