/*
 * A row-less STKontrollErgebnis whose Code is fixed at -1 and whose Ergebnis is fixed at "---", so
 * neither value needs a DataRow.
 */
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class AllSTKontrollErgebnis : STKontrollErgebnis
    {
        public AllSTKontrollErgebnis()
            : base(null)
        {
        
        }

        public override int Code
        {
            get { return -1; }
        }

        public override string Ergebnis
        {
            get { return "---"; }
        }
    }
}
