namespace Midetec.Core.Data
{
    /// <summary>
    /// Zeilenstatus als Zahl in einer Statusspalte (z. B. "__RowStatus" der Offline-Daten),
    /// damit er Speichern und AcceptChanges übersteht.
    /// </summary>
    public enum EnumRowState
    {
        /// <summary>Status nicht bekannt.</summary>
        Unknown = -1,
        Unchanged = 0,
        Added = 1,
        Modified = 2,
        Deleted = 3
    }
}
