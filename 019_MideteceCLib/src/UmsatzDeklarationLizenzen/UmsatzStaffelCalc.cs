/*
 * Loads rows from a DataTable into objects ordered by BisWert, lets calculation code fill in
 * License and Discount, and writes those two values back to the matching row. writeValues finds
 * that row through Rows.Find on PK_UmsatzdeklarationRabattStaffel, so the table needs a primary
 * key on that column; without one Find throws MissingPrimaryKeyException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;

namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{
    public class UmsatzStaffelCalc : UmsatzCalcBase, IComparable<UmsatzStaffelCalc>
    {
        public Guid PK_UmsatzdeklarationRabattStaffel { get; set; }

        public string Bezeichnung { get; set; }
        public decimal VonWert { get; set; }
        public decimal BisWert { get; set; }
        public decimal AbzungProzent { get; set; }


        //calculation results
        public decimal License { get; set; }
        public decimal Discount { get; set; }


        public static List<UmsatzStaffelCalc> GetStaffel(DataTable dtStaffel)
        {
            // An empty filter selects every row, sorted ascending by BisWert; CompareTo uses the
            // same key, so sorting the list later keeps this order.
            DataRow[] rows = dtStaffel.Select("", "BisWert");
            List<UmsatzStaffelCalc> staffel = new List<UmsatzStaffelCalc>(rows.Length);
            foreach (DataRow row in rows)
            {
                staffel.Add(new UmsatzStaffelCalc(row));
            }

            return staffel;
        }

        public UmsatzStaffelCalc(DataRow drStaffel)
        {
            // The direct cast throws if the key column holds DBNull or a non-Guid value; the
            // numeric columns go through ToDecimal with 0 as the second argument instead.
            PK_UmsatzdeklarationRabattStaffel = (Guid)drStaffel["PK_UmsatzdeklarationRabattStaffel"];

            Bezeichnung = drStaffel["Bezeichnung"].ToString();
            VonWert = ToDecimal(drStaffel["VonWert"], 0);
            BisWert = ToDecimal(drStaffel["BisWert"], 0);
            AbzungProzent = ToDecimal(drStaffel["AbzungProzent"], 0);
            License = ToDecimal(drStaffel["License"], 0);
            Discount = ToDecimal(drStaffel["Discount"], 0);
        }

        /// <summary>
        /// Orders by BisWert only, so two objects with equal BisWert compare as 0 whatever their
        /// other values.
        /// </summary>
        public int CompareTo(UmsatzStaffelCalc other)
        {
            return this.BisWert.CompareTo(other.BisWert);
        }

        public void writeValues(DataTable dtStaffel)
        {
            // A missing row trips the Debug.Assert in debug builds and is skipped without error
            // otherwise, leaving License and Discount unwritten.
            DataRow dr = dtStaffel.Rows.Find(this.PK_UmsatzdeklarationRabattStaffel);
            Debug.Assert(dr != null);
            if (dr != null)
            {
                dr.BeginEdit();
                dr["License"] = this.License;
                dr["Discount"] = this.Discount;
                dr.EndEdit();
            }
        }
    }
}
