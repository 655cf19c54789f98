/*
 * Wraps one DataRow of a note as typed properties over DataRowContainer, keeping its own reference
 * to the same row so AcceptChanges and RejectChanges can commit or undo pending edits. Some
 * columns come back as raw objects straight from the row indexer, and the others through GetValue
 * with a default. Aktiv works out from the validity dates whether the note applies today. The
 * category list starts empty and is not read from the row.
 */
using System;
using System.Data;
using ValnoVio.Shared;
using System.Collections.Generic;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Eigenschaften und Methoden zu einer Notiz
    /// </summary>
    public class Notiz : DataRowContainer
    {
        /// <summary>
        /// The same row passed to the base, kept so AcceptChanges and RejectChanges can reach it
        /// directly.
        /// </summary>
        private DataRow dataRow;

        /// <summary>
        /// Marks the row Unchanged and makes its current values the original ones, so later edits
        /// are measured from here.
        /// </summary>
        public void AcceptChanges()
        {
            dataRow.AcceptChanges();
        }

        /// <summary>
        /// Restores the values held since the last AcceptChanges, discarding edits made through the
        /// setters.
        /// </summary>
        public void RejectChanges()
        {
            dataRow.RejectChanges();
        }

        public Notiz(DataRow row) : base(row)
        {
            dataRow = row;
            NotizKategorien = new List<NotizKategorie>();
        }
        public Guid ID
        {
            get { return GetValue("PK_Notizen", Guid.Empty); }
            set { SetValue("PK_Notizen", value); }
        }

        public Guid PersonId
        {
            get { return GetValue("FK_Person", Guid.Empty); }
            set { SetValue("FK_Person", value); }
        }

        /// <summary>
        /// Read straight from the indexer, so a null column yields DBNull.Value rather than null.
        /// SubjectText, ErstelltAm, Verfasser and Memo behave the same way.
        /// </summary>
        public Object Betreff
        {
            get { return Row["Betreff"]; }
            set { SetValue("Betreff", value); }
        }

        public Object SubjectText
        {
            get { return Row["notizbetreff"]; }
            set { SetValue("notizbetreff", value); }
        }

        public DateTime GueltigVon
        {
            get { return GetValue("GueltigVon", DateTime.Now); }
            set { SetValue("GueltigVon", value); }
        }

        public DateTime? GueltigBis
        {
            get { return GetValue("GueltigBis", default(DateTime?)); }
            set { SetValue("GueltigBis", value); }
        }

        public DateTime? ReminderAm
        {
            get { return GetValue("ReminderAm", default(DateTime?)); }
            set { SetValue("ReminderAm", value); }
        }

        public Object ErstelltAm
        {
            get { return Row["ErstelltAm"]; }
            set { SetValue("ErstelltAm", value); }
        }

        public Object Verfasser
        {
            get { return Row["ErstelltVon"]; }
            set { SetValue("ErstelltVon", value); }
        }

        /// <summary>
        /// True when __RowStatus holds 3. The unboxing cast throws InvalidCastException if the
        /// column holds DBNull or a non-int value, and the result is returned as a boxed bool.
        /// </summary>
        public Object IsDeleted
        {
            get { return (int)Row["__RowStatus"] == 3; }
        }

        public Object Memo
        {
            get { return Row["Notiz"]; }
            set { SetValue("Notiz", value); }
        }

        /// <summary>
        /// True when today lies between GueltigVon and GueltigBis, with both ends included and
        /// times ignored. A null GueltigBis leaves the end open. A GueltigVon of tomorrow gives
        /// false, a GueltigBis of yesterday gives false, and a GueltigBis of today gives true.
        /// </summary>
        public bool Aktiv
        {
            get
            {
                DateTime? von = this.GueltigVon;
                DateTime? bis = this.GueltigBis;
                bool hatVon = von != null;
                bool hatBis = this.GueltigBis != null;
                bool result = true;
                if (hatVon || hatBis)
                {
                    result = true;
                    if (result)
                    {
                        if (hatVon)
                        {
                            if (von.Value.Date > DateTime.Today)
                            {
                                result = false;
                            }
                        }
                    }
                    if (result)
                    {
                        if (hatBis)
                        {
                            if (bis.Value.Date < DateTime.Today)
                            {
                                result = false;
                            }
                        }
                    }
                }
                else
                {
                    result = true;
                }
                return result;
            }
        }

        public bool Added
        {
            get { return GetValue("Added", false); }
            set { SetValue("Added", value); }
        }

        public int FK_NotizenWFStatus
        {
            get { return GetValue("FK_NotizenWFStatus", 0); }
            set { SetValue("FK_NotizenWFStatus", value); }
        }

        public int FK_NotizenWFStatus2
        {
            get { return GetValue("FK_NotizenWFStatus2", 0); }
            set { SetValue("FK_NotizenWFStatus2", value); }
        }

        public string Inspection
        {
            get { return GetValue("Inspection", ""); }
            set { SetValue("Inspection", value); }
        }
        public bool IsEditable
        {
            get { return GetValue("IsEditable", false); }
            set { SetValue("IsEditable", value); }
        }

        /// <summary>
        /// Created empty by the constructor; nothing in this class fills it from the row.
        /// </summary>
        public List<NotizKategorie> NotizKategorien { get; set; }
    }
}
