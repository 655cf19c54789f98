/*
 * Keeps a checklist's answers keyed by result number and lets answer sets be combined.
 * IntersectAnswers keeps only the results present in another set, and AddAnswers adds the ones
 * missing. Both change this instance and return its internal dictionary, not a copy.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ValnoVio.Shared.Checkliste
{
    public class KontrolleChecklsiteAntworten
    {
        private Dictionary<int, KontrolleChecklisteAntwort> aw;

        public KontrolleChecklsiteAntworten()
        {
            this.aw = new Dictionary<int, KontrolleChecklisteAntwort>();
        }

        public KontrolleChecklsiteAntworten(KontrolleChecklisteAntwort[] awArr)
            : this()
        {
            if (awArr != null)
            {
                for (int i = 0; i < awArr.Length; i++)
                {
                    // The first answer for a result wins, and later ones with the same result are
                    // skipped.
                    if (!this.aw.ContainsKey(awArr[i].FK_StKontrollErgebnis))
                    {
                        this.aw.Add(awArr[i].FK_StKontrollErgebnis, awArr[i]);
                    }
                }
            }
        }

        public int Count
        {
            get
            {
                return this.aw.Count;
            }
        }

        public bool ContainsAntwort(int antwort)
        {
            return this.aw.ContainsKey(antwort);
        }

        public KontrolleChecklisteAntwort getAntwort(int fk_StKontrollErgebnis)
        {
            if (this.aw.ContainsKey(fk_StKontrollErgebnis))
            {
                return this.aw[fk_StKontrollErgebnis];
            }
            return null;
        }

        public Guid this[int antwort]
        {
            get
            {
                // Throws KeyNotFoundException for an unknown result, so check ContainsAntwort
                // first.
                return this.aw[antwort].PK_CheckListeZuKontrollErgebnis;
            }
            set
            {
            }
        }

        public Dictionary<int, KontrolleChecklisteAntwort> IntersectAnswers(KontrolleChecklsiteAntworten intersectAw)
        {
            Dictionary<int, KontrolleChecklisteAntwort> dictIn = intersectAw.aw;

            // Keys are copied first, because removing from a Dictionary while enumerating its Keys
            // throws.
            List<int> rmKeys = new List<int>(this.aw.Keys);

            foreach (int key in rmKeys)
            {
                if (!dictIn.ContainsKey(key))
                {
                    this.aw.Remove(key);
                }
            }
            return this.aw;
        }

        public Dictionary<int, KontrolleChecklisteAntwort> AddAnswers(KontrolleChecklsiteAntworten addAw)
        {
            Dictionary<int, KontrolleChecklisteAntwort> dictIn = addAw.aw;

            foreach (int key in dictIn.Keys)
            {
                // Results already present keep their existing answer.
                if (!this.aw.ContainsKey(key))
                {
                    this.aw.Add(key, dictIn[key]);
                }
            }
            return this.aw;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (int key in this.aw.Keys)
            {
                sb.AppendFormat("{0}:{1}|", key, this.aw[key].PK_CheckListeZuKontrollErgebnis);
            }
            // Example: results 1 and 3 give "1:{guid}|3:{guid}", with the last pipe dropped. An
            // empty set gives an empty string.
            return sb.ToString(0, sb.Length > 0 ? sb.Length - 1 : 0);
        }


    }
}
