/*
 * Translates logical checklist column names into the physical column names of a queried checklist
 * table, and orders Massnahme objects by LRSort. The static constructor fills two name
 * dictionaries once; afterwards they are only read. Read-only and review modes (PDZReadOnly,
 * StKoReadOnly, StKoAenderungFuerZertifizierer, QSReadOnly) use the control set, and every other
 * mode uses the certifier set. GetColumnMappings filters the chosen set against two DataTables,
 * while GetMappedColumns resolves one name to one or two physical columns.
 */
namespace ValnoVio.Shared.Checkliste
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data;
    using System.Data.OleDb;
    public class MassnahmeReihungComparer : System.Collections.Generic.IComparer<Massnahme>
    {
        /// <summary>
        /// Implemented explicitly, so it is reachable only through an IComparer&lt;Massnahme&gt;
        /// reference, such as the one List&lt;T&gt;.Sort takes. Sorting is ascending by LRSort, and
        /// equal LRSort values compare as equal, so their relative order is left to the sort
        /// algorithm.
        /// </summary>
        int System.Collections.Generic.IComparer<Massnahme>.Compare(Massnahme x, Massnahme y)
        {
            return x.LRSort.CompareTo(y.LRSort);
        }
    }

    public static class ChecklisteColunmMappings
    {
        /// <summary>
        /// Both sets share the same keys, except that the control set adds Timestamp and User. A
        /// few keys map to identically named columns in both sets, for example
        /// PK_KontrolleCheckListe, Dokumente and AktivCMWF.
        /// </summary>
        private static readonly Dictionary<string, string>
            zertColumnMappings, kontrolleColumnMappings;

        static ChecklisteColunmMappings()
        {
            zertColumnMappings = new Dictionary<string, string>
            {
                {"PK_KontrolleCheckListe", "PK_KontrolleCheckListe"},
                {"FK_StKontrollErgebnis", "ZEFK_STKontrollErgebnis"},
                {"FK_KontrollErgebnis", "ZertFK_KontrollErgebnis"},
                {"Anmerkung", "ZertAnmerkung"},
                {"Comment2", "ZertComment2"},
                {"VollStaendigErfuellt", "ZertVollStaendigErfuellt"},
                {"nichtRel", "ZertnichtRel"},
                {"BetragBetragsCP", "ZertBetragBetragsCP"},
                {"FK_WaehrungBetragsCP", "ZertFK_WaehrungBetragsCP"},
                {"ErfGrad", "ZertErfGrad"},
                {"ErfGradKorrektur", "ZertErfGradKorrektur"},
                {"Dokumente", "Dokumente"},
                {"Aktiv", "AktivZert"},
                {"AktivCMWF", "AktivCMWF"},
                {"ValueDate", "ValueDateZert"},
                {"ValueNumeric", "ValueNumericZert"},
                {"ValueBool", "ValueBoolZert"}
            };

            kontrolleColumnMappings = new Dictionary<string, string>
            {
                {"PK_KontrolleCheckListe", "PK_KontrolleCheckListe"},
                {"FK_StKontrollErgebnis", "KOFK_STKontrollErgebnis"},
                {"FK_KontrollErgebnis", "KOFK_KontrollErgebnis"},
                {"Anmerkung", "KOAnmerkung"},
                {"Comment2", "KOComment2"},
                {"VollStaendigErfuellt", "KOVollStaendigErfuellt"},
                {"nichtRel", "KOnichtRel"},
                {"BetragBetragsCP", "KOBetragBetragsCP"},
                {"FK_WaehrungBetragsCP", "KOFK_WaehrungBetragsCP"},
                {"ErfGrad", "KOErfGrad"},
                {"ErfGradKorrektur", "KOErfGradKorrektur"},
                {"Dokumente", "Dokumente"},
                {"Aktiv", "AktivKo"},
                {"AktivCMWF", "AktivCMWF"},
                {"ValueDate", "ValueDateKo"},
                {"ValueNumeric", "ValueNumericKo"},
                {"ValueBool", "ValueBoolKo"},
                {"Timestamp", "Timestamp"},
                {"User", "User"}
            };
        }

        /// <summary>
        /// Liefert den Column-Mapping-Dictionary
        /// 
        /// Key -   LF-Column-Name (wie man sich bereits die LF query vorgestellt hat)
        ///         z.B. PK_KontrolleCheckListe, Anmerkung, ErfGrad, ...
        /// Value - Column-Name der queried-Tabelle,
        ///         z.B. ZertFK_KontrollErgebnis, ZEFK_STKontrollErgebnis, ...
        /// 
        /// </summary>
        public static Dictionary<string, string> GetColumnMappings(
            ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum modus,
            DataTable dtLF, DataTable dtKCL)
        {
            Dictionary<string, string> columnMappings;
            // This list of modes must match the one in GetMappedColumns, or the two methods will
            // pick different sets for the same mode.
            switch (modus)
            {
                case eCInterfaces.Checkliste.KontrollModusEnum.PDZReadOnly:
                case eCInterfaces.Checkliste.KontrollModusEnum.StKoReadOnly:
                case eCInterfaces.Checkliste.KontrollModusEnum.StKoAenderungFuerZertifizierer:
                case eCInterfaces.Checkliste.KontrollModusEnum.QSReadOnly:
                    columnMappings = kontrolleColumnMappings;
                    break;
                default:
                    columnMappings = zertColumnMappings;
                    break;
            }

            // A pair is kept only when dtLF has the logical column and dtKCL has the physical one.
            // For example, in a certifier mode Anmerkung is returned only if dtKCL has
            // ZertAnmerkung, and Timestamp never appears because the certifier set lacks it. A new
            // dictionary is built, so callers never receive the static sets themselves.
            var mappedLfCols = new Dictionary<string, string>();
            foreach (var column in columnMappings)
            {
                if ((dtLF.Columns.Contains(column.Key)) && (dtKCL.Columns.Contains(column.Value)))
                {
                    mappedLfCols.Add(column.Key, column.Value);
                }
            }

            return mappedLfCols;
        }

        /// <summary>
        /// Retourniert allfaellige Mappings von Checklisten-Spalten.
        /// 
        /// </summary>
        public static string[] GetMappedColumns(string column,
            ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum kontrollModus, bool kontFertig)
        {
            var ko = kontrolleColumnMappings;
            var zert = zertColumnMappings;

            string[] result;

            switch (kontrollModus)
            {
                case ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.PDZReadOnly:
                case ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.StKoAenderungFuerZertifizierer:
                case ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.StKoReadOnly:
                case ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.QSReadOnly:
                    // When kontFertig is true, only the control column is returned; otherwise the
                    // control column comes first, followed by the certifier column. For example,
                    // ErfGrad in StKoReadOnly with kontFertig false yields KOErfGrad, then
                    // ZertErfGrad.
                    if (kontFertig)
                    {
                        result = new string[] { ko[column] };
                    }
                    else
                    {
                        result = new string[] { ko[column], zert[column] };
                    }
                    break;
                default:
                    // The dictionary indexer throws KeyNotFoundException for an unknown name.
                    // Timestamp and User exist only in the control set, so they throw here and in
                    // the non-finished branch above.
                    result = new string[] { zert[column] };
                    break;
            }

            return result;
        }
    }
}
