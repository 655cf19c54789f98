/*
 * Typed view of one DataRow that links a note key, FK_Notizen, to a category number, FK_Kategorie,
 * under its own key PK_NotizenKategorie.
 */
using System;
using System.Data;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Eigenschaften und Methoden zu einer Notizkategorie
    /// </summary>
    public class NotizKategorie : DataRowContainer
    {
        public NotizKategorie(DataRow row) : base(row)
        {
        }
        public Guid ID
        {
            get { return GetValue("PK_NotizenKategorie", Guid.Empty); }
            set { SetValue("PK_NotizenKategorie", value); }
        }

        public Guid Notizen
        {
            get { return GetValue("FK_Notizen", Guid.Empty); }
            set { SetValue("FK_Notizen", value); }
        }

        public Int32 Kategorie
        {
            get { return GetValue("FK_Kategorie", 0); }
            set { SetValue("FK_Kategorie", value); }
        }

        /// <summary>
        /// Maps to the column named Del. The flag is only stored in the row, and no row is removed
        /// here.
        /// </summary>
        public Boolean Deleted
        {
            get { return GetValue("Del", false); }
            set { SetValue("Del", value); }
        }
    }
}
