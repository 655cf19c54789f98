/*
 * Reads and queries the checkout state of a Sammelauftrag through named data queries of the
 * eCDataLib base. GetDaten fills the "CheckoutPerson" table for a workflow instance.
 * ConflictsMergeable, PkKonZertSammelauftrag and DtCheckoutPerson read that table, so GetDaten
 * must run before them. The remaining methods issue their own queries and need no earlier load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core.Data;

namespace Midetec.eCLib.InfoPortal
{
    public class CheckoutPerson : eCDataLib
    {
        private const string DataTableName = "CheckoutPerson";

        public void GetDaten(Guid FK_WfInstanz)
        {
            addDsTable(DataTableName, new[] { FK_WfInstanz.ToString() });
        }

        /// <summary>
        /// True as soon as one loaded row has ResolveMergeConflictsAllowed equal to 1; an empty
        /// table gives false.
        /// </summary>
        public bool ConflictsMergeable => DtCheckoutPerson.Select("ResolveMergeConflictsAllowed=1").Any();

        public Guid PkKonZertSammelauftrag => DtCheckoutPerson.FieldWithCheck<Guid>("FK_KonZertSammelauftrag");
        public DataTable DtCheckoutPerson => Daten.Tables[DataTableName];

        public bool SammelauftragIsCheckedOut(Guid pkKonZertSammelauftrag)
        {
            var dt = FillDaten("KonZertSammelauftragCheckout_IsCheckedOut", new[] { pkKonZertSammelauftrag.ToString() });
            var checkedOut = dt.FieldWithCheck<bool>("CheckoutExists");
            return checkedOut;
        }

        public Dictionary<Guid, string> SammelauftragCheckedOutUsers(Guid pkKonZertSammelauftrag)
        {
            var dict = new Dictionary<Guid, string>();
            var dt = FillDaten("KonZertSammelauftragCheckout_CheckoutUsers", new[] { pkKonZertSammelauftrag.ToString() });
            foreach (DataRow row in dt.Rows)
                dict.Add(row.FieldI<Guid>("PK_Person"), row.FieldI<string>("Name"));
            return dict;
        }

        public string GetOnsiteCheckoutMessageNotAllowed(Guid pkKonZertSammelauftrag)
        {
            var msgTemplate = AttributBez("SignalR", "OtherUsersAreEditingInspectionOnsiteNames");
            var dict = SammelauftragCheckedOutUsers(pkKonZertSammelauftrag);
            var listNames = dict.Values.ToList();
            // Sorting puts the names in a fixed order, so Bravo and Alpha become "Alpha, Bravo";
            // that text fills the {0} placeholder of the template.
            listNames.Sort();
            var names = string.Join(", ", listNames);
            var msg = string.Format(msgTemplate, names);
            return msg;
        }
    }
}
