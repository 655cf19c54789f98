/*
 * Holds one portlet placement on a portal page and moves it between a DataRow and memory. The
 * DataRow constructor reads every column. writeToDataTable either inserts a new row or updates the
 * layout columns of an existing row found by primary key. CompareTo orders entries by Reihung for
 * sorting.
 */
using System;
using System.Data;
using Midetec.Core.Data;

namespace Midetec.eCLib.PortalSeite
{
    [Serializable]
    public class PortalData : IComparable<PortalData>
    {
        /// <summary>
        /// Stored in the Position column as its int value.
        /// </summary>
        public enum PostitionEnum
        {
            Oben = 0,
            Links = 1,
            Rechts = 2,
            Unten = 3
        }
        public Guid PK_PortalSeite { get; private set; }
        public Guid FK_PageZuContextPortal { get; private set; }
        public Guid FK_PageZuContext { get; private set; }
        /// <summary>
        /// OPTIONAL laut DB. Wird nur für Neueinträge benötigt
        /// </summary>
        public PortalData.PostitionEnum Position { get; set; }
        public int Reihung { get; set; }
        public int BreiteProzent { get; set; }
        public int? Hoehe { get; set; }
        public bool ShowTitle { get; set; }
        public bool Visible { get; set; }
        /// <summary>
        /// PageName
        /// </summary>
        public string Titel { get; set; }
        /// <summary>
        /// Adresse des Portlets
        /// </summary>
        // optional laut DB. Notwendig für Neueinträge
        public string PageName { get; set; }

        public PortalData(Guid pk_PortalSeite, Guid fk_PageZuContextPortal, Guid fk_PageZuContext, PortalData.PostitionEnum position, int reihung, int breiteProzent, int hoehe, bool showTitle, bool visible, string titel, string pageName)
        {
            this.PK_PortalSeite = pk_PortalSeite;
            this.FK_PageZuContextPortal = fk_PageZuContextPortal;
            this.FK_PageZuContext = fk_PageZuContext;
            this.Position = position;
            this.Reihung = reihung;
            this.BreiteProzent = breiteProzent;
            // A height of 0 becomes null; the DataRow constructor passes 0 as the fallback for
            // Hoehe, so a stored 0 also reads back as null.
            this.Hoehe = hoehe != 0 ? (int?)hoehe : null;
            this.ShowTitle = showTitle;
            this.Visible = visible;
            this.Titel = titel;
            this.PageName = pageName;
        }

        /// <summary>
        /// Titel and PageName go through ToString, so a DBNull there becomes an empty string. The
        /// other columns except Hoehe are cast directly and need non-null values of the exact type.
        /// </summary>
        public PortalData(DataRow dr) :
            this((Guid)dr["PK_PortalSeite"], (Guid)dr["FK_PageZuContextPortal"], (Guid)dr["FK_PageZuContext"], (PortalData.PostitionEnum)(int)dr["Position"], (int)dr["Reihung"], (int)dr["BreiteProzent"], dr.FieldI("Hoehe", 0), (bool)dr["ShowTitle"], (bool)dr["Visible"], dr["Titel"].ToString(), dr["PageName"].ToString())
        {
        }

        public DataRow writeToDataTable(DataTable target)
        {
            DataRow ret;
            // Rows.Find needs a primary key on the target table. A new entry with an empty key
            // finds no row and gets a fresh Guid, which is also kept in PK_PortalSeite.
            ret = target.Rows.Find(PK_PortalSeite);
            if (ret == null)
            {
                ret = target.NewRow();
                // neuerstellung
                if (this.PK_PortalSeite == Guid.Empty)
                    this.PK_PortalSeite = Guid.NewGuid();
                ret["PK_PortalSeite"] = this.PK_PortalSeite;
                ret["FK_PageZuContextPortal"] = this.FK_PageZuContextPortal;
                ret["FK_PageZuContext"] = this.FK_PageZuContext;
                ret["Reihung"] = this.Reihung;
                ret["Position"] = (int)this.Position;
                ret["BreiteProzent"] = this.BreiteProzent;
                if (this.Hoehe != null)
                    ret["Hoehe"] = this.Hoehe.Value;
                else
                    ret["Hoehe"] = DBNull.Value;
                ret["Visible"] = this.Visible;
                ret["ShowTitle"] = this.ShowTitle;
                ret["Titel"] = this.Titel;
                // Page braucht zwingend einen Namen. Derzeit der Klassenname der Klasse von
                // der abgeleitet wurde
                ret["PageName"] = this.PageName;
                target.Rows.Add(ret);
            }
            else
            {
                // update
                if ((int)ret["Reihung"] != this.Reihung)
                    ret["Reihung"] = this.Reihung;
                if ((int)ret["Position"] != (int)this.Position)
                    ret["Position"] = (int)this.Position;
                if ((int)ret["BreiteProzent"] != this.BreiteProzent)
                    ret["BreiteProzent"] = this.BreiteProzent;
                // Hoehe is compared as int?, so null against a value counts as a change and a null
                // is written as DBNull.
                int? ht = ret.FieldI<int?>("Hoehe");
                if (ht != this.Hoehe)
                    ret["Hoehe"] = this.Hoehe.HasValue ? (object)this.Hoehe.Value : DBNull.Value;
                if ((bool)ret["ShowTitle"] != this.ShowTitle)
                    ret["ShowTitle"] = this.ShowTitle;
                if ((bool)ret["Visible"] != this.Visible)
                    ret["Visible"] = this.Visible;
            }
            return ret;
        }

        public int CompareTo(PortalData other)
        {
            // Gives the Reihung difference, so 2 against 5 gives -3 and List.Sort puts the lower
            // Reihung first.
            return this.Reihung - other.Reihung;
        }
    }
}
