/*
 * Wraps a row that links a person name and a function name to an optional Kontrollbegleitung key.
 * A row without a primary key is treated as new: construction gives it a fresh Guid and sets its
 * four flag columns to false.
 */
using System;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class KontrollbegleitungZuEinstiegsseite : DataRowContainer
    {
        public KontrollbegleitungZuEinstiegsseite(System.Data.DataRow row) : base(row)
        {
            // With no row there are no columns to fill, so initialisation is skipped.
            if(row == null)
                return;

            // Only a row whose key is still null is filled in, so rows that already have values
            // keep their flags.
            if(row.IsNull("PK_KontrollbegleitungZuEinstiegsseite"))
            {
                row["PK_KontrollbegleitungZuEinstiegsseite"] = Guid.NewGuid();
                row["isOpeningMeeting"] = false;
                row["isSiteInspetion"] = false;
                row["isProcedureReview"] = false;
                row["isClosingMeeting"] = false;
            }
        }

        public string Person
        {
            get
            {
                return GetValue("BegleitungName", "");
            }
            set
            {
                SetValue("BegleitungName", value);
            }
        }

        public int IDKontrollbegleitung
        {
            get { return GetValue("FK_Kontrollbegleitung", 0); }
            set
            {
                // Zero stands for no link and is stored as a database null; the getter's fallback
                // of 0 maps it back.
                if (value == 0)
                    SetNull("FK_Kontrollbegleitung");
                else
                    SetValue("FK_Kontrollbegleitung", value);
            }
        }

        public string Funktion
        {
            get
            {
                return GetValue("FunktionsName", "");
            }
            set
            {
                SetValue("FunktionsName", value);
            }
        }
    }
}
