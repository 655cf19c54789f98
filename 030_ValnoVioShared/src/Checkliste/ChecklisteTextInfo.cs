/*
 * Builds the set of checklist display templates from a settings dictionary, using a default
 * whenever a key is missing or its value is blank. GetTexte reads each setting once through
 * getEinstellung. GetTexteGereiht starts from that result and overwrites the checkpoint, deviation
 * and measure texts with their merge variants. The protected constructor and private setters mean
 * instances are built only by these factories or by subclasses.
 */
using System.Collections.Generic;

namespace ValnoVio.Shared.Checkliste
{
    public class ChecklisteTextInfo
    {
        protected ChecklisteTextInfo()
        {
        }

        /// <summary>
        /// Default for the eight text settings; the three tree templates pass their own defaults
        /// instead.
        /// </summary>
        public static readonly string def = "{3}";

        /// <summary>
        /// einst must not be null, because getEinstellung calls ContainsKey on it. Keys are matched
        /// exactly as written, so each key string here must equal the stored setting name character
        /// for character.
        /// </summary>
        public static ChecklisteTextInfo GetTexte(IDictionary<string, string> einst)
        {
            return new ChecklisteTextInfo
                       {
                           LeitfadenText = getEinstellung(einst, "KontrolleCheckliste.LeitfadenText", def),
                           KategorieText = getEinstellung(einst, "KontrolleCheckliste.KategorieText", def),
                           CheckpunktText =getEinstellung(einst, "KontrolleCheckliste.CheckpunktText", def),
                           MergeCheckpunktText = getEinstellung(einst, "KontrolleCheckliste.MergeCheckpunktText", def),
                           AbweichungText = getEinstellung(einst, "KontrolleCheckliste.AbweichungText", def),
                           MergeAbweichungText = getEinstellung(einst, "KontrolleCheckliste.MergeAbweichungText", def),
                           MassnahmeText = getEinstellung(einst, "KontrolleCheckliste.MassnahmeText", def),
                           MergeMassnahmeText = getEinstellung(einst, "KontrolleCheckliste.MergeMassnahmeText", def),
                           TextTemplateLeitfaden = getEinstellung(einst, "KontrolleCheckliste.Tree.TextLeitfaden", "{1}"),
                           TextTemplateCheckpunkt = getEinstellung(einst, "KontrolleCheckliste.TreeTextCheckpunkt", "{1} {3}"),
                           TextTemplateKategorie = getEinstellung(einst, "KontrolleCheckliste.TreeTextKategorie", "{0} {1} {3}")
                       };
        }

        public static ChecklisteTextInfo GetTexteGereiht(IDictionary<string, string> einst)
        {
            var info = GetTexte(einst);
            // The merge properties keep their values, so afterwards CheckpunktText and
            // MergeCheckpunktText hold the same string; the same holds for the two lines below.
            info.CheckpunktText = info.MergeCheckpunktText;
            info.AbweichungText = info.MergeAbweichungText;
            info.MassnahmeText = info.MergeMassnahmeText;
            return info;
        }

        /// <summary>
        /// Example: key absent gives defaultValue; key present with "  " gives defaultValue; key
        /// present with "X" gives "X".
        /// </summary>
        private static string getEinstellung(IDictionary<string, string> einst, string key, string defaultValue)
        {
            var e = defaultValue;
            if (einst.ContainsKey(key))
            {
                e = einst[key];
                if (string.IsNullOrWhiteSpace(e))
                    e = defaultValue;
            }
            
            return e;
        }

        public string LeitfadenText { get; private set; }
        public string KategorieText { get; private set; }
        public string CheckpunktText { get; private set; }
        public string MergeCheckpunktText { get; private set; }
        public string AbweichungText { get; private set; }
        public string MergeAbweichungText { get; private set; }
        public string MassnahmeText { get; private set; }
        public string MergeMassnahmeText { get; private set; }
        public string TextTemplateCheckpunkt { get; private set; }
        public string TextTemplateLeitfaden { get; private set; }
        public string TextTemplateKategorie { get; private set; }
    }
}
