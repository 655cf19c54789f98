/*
 * Holds an FK_WfSchritt key typed as object, together with a label and a code. All three are set
 * only by the constructor and have private setters, so callers can read them but not change them.
 */
namespace Ecert.Onsite.Core.Data.Classes
{
    public class FristBezugsZeitpunkt
    {
        public FristBezugsZeitpunkt(object fk_WfSchritt, string bezeichnung, string code)
        {
            this.FK_WfSchritt  = fk_WfSchritt;
            this.Bezeichnung   = bezeichnung;
            this.Code          = code;
        }


        public object FK_WfSchritt
        {
            get;
            private set;
        }

        public string Bezeichnung
        {
            get;
            private set;
        }

        public string Code
        {
            get;
            private set;
        }
    }
}
