/*
 * Wraps one row of a quick-entry table, found by its primary key, and exposes its columns as
 * typed, mostly nullable values. FK_FlaechenNutzungSingleUse checks whether another row shares the
 * same FK_FlaechenNutzung. BuildKulturenFlaechennutzungFilter turns this row's variety, crop,
 * zone, use flags and forecast unit into a row-filter expression. Every getter except
 * FK_FlaechenNutzung indexes the row directly, so they need Exists to be true.
 */
using Midetec.Core;
using System;
using System.Data;
using System.Text;
using ValnoVio.Shared;

namespace Midetec.eCLib.FelderKulturen
{
    /// <summary>
    /// Summary description for FeldstueckSchnelleingabeRow.
    /// </summary>
    public class FeldstueckSchnelleingabeRow
    {
        /// <summary>
        /// The key used to find the row and excluded from the single-use check.
        /// </summary>
        public System.Guid pk_FlaechenNutzungZuFeldStueck;
        public DataRow drFeldstueckSchnelleingabe;
        /// <summary>
        /// Kept so the single-use check can search the whole table.
        /// </summary>
        readonly DataTable dtFFs;

        public bool Exists
        {
            get { return drFeldstueckSchnelleingabe != null; }
        }


        public Guid? fk_sorte
        {
            // The cast unboxes exactly a Guid. A column stored with another type throws
            // InvalidCastException.
            get { return CompareEx.IsNull(drFeldstueckSchnelleingabe["FK_Sorte"]) ? (Guid?) null : (Guid) drFeldstueckSchnelleingabe["FK_Sorte"]; }
        }

        public Guid? fk_kultur
        {
            get { return CompareEx.IsNull(drFeldstueckSchnelleingabe["fk_kultur"]) ? (Guid?)null : (Guid)drFeldstueckSchnelleingabe["fk_kultur"]; }
        }

        public Guid? fk_feldstueck
        {
            get { return CompareEx.IsNull(drFeldstueckSchnelleingabe["FK_Feldstueck"]) ? (Guid?) null : (Guid) drFeldstueckSchnelleingabe["FK_Feldstueck"]; }
        }

        public Guid? fk_feldStueckZuLandwirt
        {
            get { return CompareEx.IsNull(drFeldstueckSchnelleingabe["FK_FeldStueckZuLandwirt"]) ? (Guid?) null : (Guid) drFeldstueckSchnelleingabe["FK_FeldStueckZuLandwirt"]; }
        }

        public Guid FK_FlaechenNutzung
        {
            // The only getter that tolerates a missing row, returning Guid.Empty when Exists is
            // false.
            get { return drFeldstueckSchnelleingabe != null ? Midetec.Core.ConvertEx.GuidFromValue(drFeldstueckSchnelleingabe["FK_FlaechenNutzung"]) : Guid.Empty; }
        }

        public int? fk_zone
        {
            // Unboxing to int requires an Int32 column. An Int16 or Int64 value throws
            // InvalidCastException.
            get { return CompareEx.IsNull(drFeldstueckSchnelleingabe["fk_zone"]) ? (int?) null : (int) drFeldstueckSchnelleingabe["fk_zone"]; }
        }

        public int? fk_einheitPrognose
        {
            get { return CompareEx.IsNull(drFeldstueckSchnelleingabe["fk_einheitPrognose"]) ? (int?) null : (int) drFeldstueckSchnelleingabe["fk_einheitPrognose"]; }
        }

        /// <summary>
        /// A DBNull value in the column is returned as null.
        /// </summary>
        public bool?  hauptnutzung
        {
            get { return CompareEx.IsNull(drFeldstueckSchnelleingabe["hauptnutzung"]) ? (bool?) null : (bool) drFeldstueckSchnelleingabe["hauptnutzung"]; }
        }


        public bool? sonstigenutzung
        {
            get { return CompareEx.IsNull(drFeldstueckSchnelleingabe["sonstigenutzung"]) ? (bool?) null : (bool) drFeldstueckSchnelleingabe["sonstigenutzung"]; }
        }

        public decimal GesamtFlaeche
        {
            // Null areas read as 0, so sums over these getters need no null checks.
            get { return CompareEx.IsNull(drFeldstueckSchnelleingabe["Flaeche"]) ? decimal.Zero : (decimal) drFeldstueckSchnelleingabe["Flaeche"]; }
        }
        public decimal Flaeche1
        {
            get { return CompareEx.IsNull(drFeldstueckSchnelleingabe["Flaeche1"]) ? decimal.Zero : (decimal) drFeldstueckSchnelleingabe["Flaeche1"]; }
        }
        public decimal Flaeche2
        {
            get { return CompareEx.IsNull(drFeldstueckSchnelleingabe["Flaeche2"]) ? decimal.Zero : (decimal) drFeldstueckSchnelleingabe["Flaeche2"]; }
        }
        public decimal Flaeche3
        {
            get { return CompareEx.IsNull(drFeldstueckSchnelleingabe["Flaeche3"]) ? decimal.Zero : (decimal) drFeldstueckSchnelleingabe["Flaeche3"]; }
        }

        public FeldstueckSchnelleingabeRow(DataTable dtFeldstueckSchnelleingabeRow, Guid pk)
        {
            pk_FlaechenNutzungZuFeldStueck = pk;
            dtFFs = dtFeldstueckSchnelleingabeRow;
            // Rows.Find returns null when no row has this key, which makes Exists false. The table
            // must have a primary key, or Find throws MissingPrimaryKeyException.
            drFeldstueckSchnelleingabe = dtFeldstueckSchnelleingabeRow.Rows.Find(pk);
        }

        /// <summary>
        /// Prüft ob zu einer FK_FlaechenNutzung mehrere Kultur bzw Sorten vorhanden sind
        /// </summary>
        /// <returns> gibt False zurück wenn die FK_FlaechenNutzung mehrmals vorhanden ist</returns>

        public bool FK_FlaechenNutzungSingleUse()
        {
            // Finds rows with the same FK_FlaechenNutzung but a different key. If row A and row B
            // both carry usage X, the search from A returns B and the method yields false. Without
            // a row, FK_FlaechenNutzung is Guid.Empty and rows with the empty key are matched.
            DataRow[] dt = dtFFs.Select("pk_FlaechenNutzungZuFeldStueck <> '" + pk_FlaechenNutzungZuFeldStueck + "' and FK_FlaechenNutzung = '" +  FK_FlaechenNutzung + "'");
            return dt.Length == 0;
        }

        /// <summary>
        /// Erstellt anhand des FlächenNutzung-Datensatzes einen String für den Filter für die Kulturen & Sorten Grids
        /// </summary>
        /// <returns>Filter als String</returns>
        public StringBuilder BuildKulturenFlaechennutzungFilter()
        {
            // Clauses are joined with and, and each one ends in a space. Only the first clause has
            // no leading and.
            var sb = new StringBuilder();

            // A missing variety matches either null or the empty Guid. A missing crop below
            // matches only null.
            if (fk_sorte == null || fk_sorte == Guid.Empty)
                sb.Append("(FK_Sorte is null or FK_Sorte = '" + Guid.Empty + "') ");
            else
                sb.Append("FK_Sorte = '" + fk_sorte + "' ");

            if (fk_kultur == null || fk_kultur == Guid.Empty)
                sb.Append("and fk_kultur is null ");
            else
                sb.Append("and fk_kultur = '" + fk_kultur + "' ");

            if (fk_zone == null || fk_zone == 0)
                sb.Append("and (fk_zone is null or  fk_zone = 0) ");
            else
                sb.Append("and fk_zone = " + fk_zone + " ");

            // A null hauptnutzung is treated as false, and so is a null sonstigenutzung below.
            if (hauptnutzung == true)
                sb.Append("and HauptNutzung = true ");
            else
                sb.Append("and HauptNutzung = false ");

            if (sonstigenutzung == true)
                sb.Append("and SonstigeNutzung = true ");
            else
                sb.Append("and SonstigeNutzung = false ");

            // For no variety, crop G, zone 2, hauptnutzung true and both sonstigenutzung and
            // fk_einheitPrognose null, the result is "(FK_Sorte is null or FK_Sorte =
            // '00000000-0000-0000-0000-000000000000') and fk_kultur = 'G' and fk_zone = 2 and
            // HauptNutzung = true and SonstigeNutzung = false and (fk_einheitPrognose is null or
            // fk_einheitPrognose = 0) ".
            if (fk_einheitPrognose == null || fk_einheitPrognose == 0)
                sb.Append("and (fk_einheitPrognose is null or  fk_einheitPrognose = 0) ");
            else
                sb.Append("and fk_einheitPrognose = " + fk_einheitPrognose + " ");

            return sb;
        }
    }
}
