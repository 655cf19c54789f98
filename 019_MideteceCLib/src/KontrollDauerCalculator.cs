/*
 * Computes an inspection duration from a table of per-service, per-inspection-type times. Rows are
 * looked up by index-matched pairs of service and inspection type. Among the found rows, the one
 * with the lowest Reihung contributes its Einzeldauer and every other row contributes its
 * Zusatzdauer.
 */
using System;
using System.Linq;
using System.Data;
using Midetec.Core;
using System.Collections.Generic;

namespace Midetec.eCLib
{
    public class KontrollDauerCalculator
    {
        private DataTable m_kontrollDauerTable;

        public KontrollDauerCalculator(DataTable kontrollDauerTable)
        {
            this.m_kontrollDauerTable = kontrollDauerTable;
        }


        /// <summary>
        /// Das in der Reihung kleinste Element liefert die Einzeldauer,
        /// alle anderen Dienstleistungsarten werden als Zusatzdauer berechnet
        /// </summary>
        /// <param name="dienstleistungen"></param>
        /// <param name="kontrollarten"></param>
        /// <returns></returns>
        public decimal CalculateKontrolldauer(Guid[] dienstleistungen, Guid[] kontrollarten)
        {
            // kontrollarten is read at the same index as dienstleistungen, so it needs at least as
            // many entries.
            if (dienstleistungen.Length == 0)
                return 0;

            List<DataRow> liste = new List<DataRow>();
            for (int i = 0; i < dienstleistungen.Length; i++)
            {
				// Rows flagged Deleted are skipped, and only the first matching row of each pair
				// is used; pairs without a row add nothing.
				var rows = this.m_kontrollDauerTable.Select(string.Format("Deleted = false and FK_KonZertDienstleistung = '{0}' AND FK_KontrollArten = '{1}'", dienstleistungen[i], kontrollarten[i]));

                if (rows != null &&
                    rows.Length > 0)
                {
                    liste.Add(rows[0]);
                }
            }

            if (liste.Count == 0)
                return 0;

            // Ascending by Reihung; List.Sort is not stable, so with equal Reihung the row
            // supplying Einzeldauer is not fixed.
            liste.Sort((rowLeft, rowRight) => ((int)rowLeft["Reihung"]).CompareTo((int)rowRight["Reihung"]));
                        
            decimal d;
            decimal dkSave = 0;
            decimal dOld = 0;
            DataRow drFirst;

            drFirst = liste[0];
			dkSave = (decimal)drFirst["Einzeldauer"];
			dOld = (decimal)drFirst["Zusatzdauer"];

            foreach (DataRow r in liste)
            {
                d = (decimal)r["Zusatzdauer"];
                dkSave = dkSave + d;
            }
            // The first row's Zusatzdauer was added in the loop and is removed here. Example:
            // E=2,Z=0.5 at Reihung 1 and E=3,Z=1 at Reihung 2 gives 2+0.5+1-0.5=3.
            dkSave = dkSave - dOld;
            return dkSave;
        }
    }
}
