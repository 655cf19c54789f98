using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// One action (menu entry) read from a row of the action tables ("STAktionen",
    /// "STAktionZuKategorie"). Two entries are equal when they name the same action; they sort
    /// by name.
    /// </summary>
    public class MenueEintrag : IComparable<MenueEintrag>, IComparable
    {
        public MenueEintrag(DataRow dr)
        {
            this.PK_Aktion = getIfNotDBNull<int>(dr, "PK_Aktion", 0);
            this.PK_AktionsKategorie = getIfNotDBNull<int>(dr, "PK_Aktionskategorie", -1);
            this.Name = getIfNotDBNull<string>(dr, "Name", null);
            this.EnabledExpression = getIfNotDBNull<string>(dr, "EnabledExpression", null);
            this.StandardAktion = getIfNotDBNull<bool>(dr, "StandardAktion", false);
            this.NoRow = getIfNotDBNull<bool>(dr, "NoRow", false);
        }

        public int PK_Aktion { get; private set; }
        public int PK_AktionsKategorie { get; private set; }
        public string Name { get; private set; }
        /// <summary>Row filter the selected rows must match for the entry to be shown.</summary>
        public string EnabledExpression { get; private set; }
        /// <summary>A standard action is enabled regardless of the rows' categories.</summary>
        public bool StandardAktion { get; private set; }
        /// <summary>Enabled state when no row is selected.</summary>
        public bool NoRow { get; private set; }

        /// <summary>
        /// The column's value, or the default when the row lacks the column or holds DBNull.
        /// </summary>
        protected static T getIfNotDBNull<T>(DataRow dr, string column, T defaultValue)
        {
            if (dr == null || !dr.Table.Columns.Contains(column) || dr.IsNull(column))
                return defaultValue;
            object value = dr[column];
            if (value is T) return (T)value;
            return (T)Convert.ChangeType(value, typeof(T));
        }

        public override bool Equals(object obj)
        {
            MenueEintrag other = obj as MenueEintrag;
            return other != null && other.PK_Aktion == PK_Aktion && string.Equals(other.Name, Name);
        }

        public override int GetHashCode()
        {
            return PK_Aktion ^ (Name ?? string.Empty).GetHashCode();
        }

        public int CompareTo(MenueEintrag other)
        {
            if (other == null) return 1;
            return string.Compare(Name, other.Name, StringComparison.CurrentCulture);
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as MenueEintrag);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
