using System;
using System.Collections.Generic;
using System.Linq;


namespace Midetec.eCLib
{
    /// <summary>
    /// Holds the season list in the order passed to Initialize; Next and Previous both depend on
    /// that order, with Next moving to a lower index and Previous to a higher one.
    /// </summary>
    public class KonzertSaisons
    {
        private List<KonzertSaisonInfo> m_konzertSaisons = new List<KonzertSaisonInfo>();
        private KonzertSaisonInfo m_currentKonzertSaison = null;

        public KonzertSaisonInfo[] All { get { return m_konzertSaisons.ToArray(); } }

        public KonzertSaisonInfo Current { get { return m_currentKonzertSaison; } }

        public bool HasNext { get { return (this.Next != null); } }
        public bool HasPrevious { get { return (this.Previous != null); } }

        public KonzertSaisonInfo Previous
        {
            get
            {
                // Without a current season there is no neighbour in either direction.
                if (this.Current == null) return null;
                int index = m_konzertSaisons.IndexOf(this.Current);

                //Wenn der Index gleich dem Index des letzten vorhandenen Elements ist, dann soll eben "Previous" nicht ermittelbar sein
                if (index == m_konzertSaisons.Count - 1) return null;

                // Previous is the entry after Current in the list, so the list is expected to run
                // from newest to oldest.
                return m_konzertSaisons[index + 1];
            }
        }

        public KonzertSaisonInfo Next
        {
            get
            {
                if (this.Current == null) return null;
                int index = m_konzertSaisons.IndexOf(this.Current);

                // The first entry has no Next; Previous stops the same way at the last entry.
                if (index == 0) return null;

                return m_konzertSaisons[index - 1];
            }
        }

        /// <summary>
        /// An unknown pk clears Current instead of keeping the old season, which makes HasNext and
        /// HasPrevious false.
        /// </summary>
        public void SetCurrent(Guid pk)
        {
            foreach (KonzertSaisonInfo ksi in this.All)
            {
                //Wenn im All-Array die Saison zu PK gefunden wird, dann die gefundene Saison setzen
                if (ksi.PK_KonzertSaison == pk)
                {
                    m_currentKonzertSaison = ksi;
                    return;
                }
            }

            //Falls nicht, dann ist auch die currentSaison "nicht vorhanden"
            m_currentKonzertSaison = null;
        }

        public void Initialize(KonzertSaisonInfo[] konzertSaisons)
        {
            // Adds to any seasons already loaded, so calling Initialize twice keeps duplicates; a
            // null array throws.
            m_konzertSaisons.AddRange(konzertSaisons);
        }
    }
}
