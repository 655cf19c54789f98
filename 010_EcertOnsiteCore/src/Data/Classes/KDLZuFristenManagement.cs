/*
 * Carries a record keyed by PK_KDL with a label and three further keys: FK_KontrollArt,
 * FK_Kontrolle and FK_SanktionsStufenModell. Every key is typed as object, so callers must cast to
 * the real key type. All values are fixed by the constructor, and their setters are private.
 */
using System;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class KDLZuFristenManagement
    {
        public KDLZuFristenManagement(Object pk_KDL, string bezeichnung, object fk_KontrollArt, object fk_Kontrolle, object fk_SanktionsStufenModell)
        {
            this.PK_KDL                 = pk_KDL;
            this.Bezeichnung            = bezeichnung;
            this.FK_KontrollArt         = fk_KontrollArt;
            this.FK_Kontrolle           = fk_Kontrolle;
            this.FK_SanktionsStufenModell = fk_SanktionsStufenModell;
        }


        public object PK_KDL
        {
            get;
            private set;
        }

        public string Bezeichnung
        {
            get;
            private set;
        }

        public object FK_KontrollArt
        {
            get;
            private set;
        }


        public object FK_Kontrolle
        {
            get;
            private set;
        }

        public Object FK_SanktionsStufenModell
        {
            get;
            private set;
        }
    }
}
