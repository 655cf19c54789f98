using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace Midetec.eCLib.Auswertungen
{
    /// <summary>
    /// Keeps dropdown lists in line with the rows a query actually returned.
    /// </summary>
    public static class AuswertungDataHelper
    {
        /// <summary>
        /// Abgleich über UserSQINRolle. Bei Einträgen in der SQL für Auswertungsarten, die nicht in der Dropdown Liste sind, gibt es einen Crash.
        /// Ursache: Vermutlich weil userspezifisch die Liste der Auswertungsarten aus der Zuordnungstabelle und die Dropdown Liste nicht übereinstimmen
        /// </summary>
        /// <param name="dtDropdown"></param>
        /// <param name="dtSql"></param>
        public static void RemoveDropdownAuswertungsarten(DataTable dtDropdown, DataTable dtSql)
        {
            //PK vom Dropdown ist der Vorgang aus DER SQL !!
            Debug.Assert(dtDropdown != null && dtSql != null, "one or more datatables are null!");
            // In release builds the assert is removed, and null input just returns with nothing
            // changed.
            if (dtDropdown == null || dtSql == null) return;

            // Rows are collected first and removed afterwards, because removing rows inside the
            // foreach would break the enumeration.
            List<DataRow> drRemove = new List<DataRow>();
            foreach (DataRow dr in dtDropdown.Rows)
            {
                // A dropdown row is kept only if some SQL row has FK_ST equal to its PK_ST.
                DataRow[] drFind = dtSql.Select("FK_ST = " + dr["PK_ST"]);
                if (drFind.Length == 0) drRemove.Add(dr);
            }

            foreach (DataRow drDelete in drRemove) dtDropdown.Rows.Remove(drDelete);
        }
    }
}
