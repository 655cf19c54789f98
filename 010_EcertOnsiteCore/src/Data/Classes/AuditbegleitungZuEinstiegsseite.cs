/*
 * Wraps one row that holds the Begleitung and Funktion names, the isCoAuditor and AllowEdit flags
 * and the FK_Auditbegleitung key, all as read-write properties. The constructor fills in a row
 * that has no primary key yet, and IDAuditbegleitung stores 0 as DBNull.
 */
using System;

using ValnoVio.Shared;
using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class AuditbegleitungZuEinstiegsseite : DataRowContainer
    {
        public AuditbegleitungZuEinstiegsseite(DataRow row)
            : base(row)
        {
            // A row is treated as new only when PK_AuditbegleitungZuEinstiegsseite is DBNull. Such
            // a row gets a fresh Guid and has isOpeningMeeting, isSiteInspetion, isProcedureReview
            // and isClosingMeeting set to false, while rows that already have a key are left
            // untouched.
            if (row != null && row.IsNull("PK_AuditbegleitungZuEinstiegsseite"))
            {
                row["PK_AuditbegleitungZuEinstiegsseite"] = System.Guid.NewGuid();
                row["isOpeningMeeting"] = false;
                row["isSiteInspetion"] = false;
                row["isProcedureReview"] = false;
                row["isClosingMeeting"] = false;
            }
        }

        public bool CoAuditor
        {
            get { return GetValue<bool>("isCoAuditor", false); }
            set { SetValue<bool>("isCoAuditor", value, true); }
        }

        public string Begleitung
        {
            get { return GetValue<string>("BegleitungName", ""); }
            set { SetValue<string>("BegleitungName", value, true); }
        }

        public string Funktion
        {
            get { return GetValue<string>("FunktionsName", ""); }
            set { SetValue<string>("FunktionsName", value, true); }
        }

        public bool AllowEdit
        {
            get { return GetValue<bool>("AllowEdit", false); }
            set { SetValue<bool>("AllowEdit", value, true); }
        }


        public int IDAuditbegleitung
        {
            get { return GetValue<int>("FK_Auditbegleitung", 0); }
            set
            {
                // A value of 0 writes DBNull instead of a number; the getter's default is also 0.
                if (value == 0)
                {
                    SetNull("FK_Auditbegleitung");
                }
                else
                {
                    SetValue<int>("FK_Auditbegleitung", value, true);
                }
            }
        }


    }
}
