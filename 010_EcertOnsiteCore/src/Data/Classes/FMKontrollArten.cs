/*
 * Holds a key of any type and a display label; both are set only in the constructor and can only
 * be read from outside.
 */
using System;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class FMKontrollArten
    {

        public FMKontrollArten(Object pk_KontrollArten, string bezeichnung)
        {
            this.PK_KontrollArten = pk_KontrollArten;
            this.Bezeichnung      = bezeichnung;
        }


        public object PK_KontrollArten
        {
            get; private set;
        }

        public string Bezeichnung
        {
            get; private set;
        }
    }
}
