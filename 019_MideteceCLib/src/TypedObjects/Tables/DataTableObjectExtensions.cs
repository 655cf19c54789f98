/*
 * Builds a list of T from a DataTable by copying each row's column values into T's writable public
 * instance properties of the same name. The matching properties are chosen once for the table and
 * then applied to every row, converting values whose type differs from the property's type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Midetec.eCLib.TypedObjects.Tables
{
    /// <summary>
    /// Turns table rows into objects: each writable public property takes the value of the column
    /// of the same name (DBNull leaves the property as it is).
    /// </summary>
    public static class DataTableObjectExtensions
    {
        public static List<T> ConvertDataTableToObjectList<T>(this DataTable table) where T : new()
        {
            var list = new List<T>();
            var props = new List<PropertyInfo>();
            // Indexers are excluded because they cannot be set by name alone; a property with no
            // matching column keeps the value T's constructor gives it.
            foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (p.CanWrite && p.GetIndexParameters().Length == 0 && table.Columns.Contains(p.Name))
                    props.Add(p);

            foreach (DataRow row in table.Rows)
            {
                // A deleted row's current values cannot be read, so reading it would throw instead
                // of yielding an item.
                if (row.RowState == DataRowState.Deleted) continue;
                var item = new T();
                foreach (PropertyInfo p in props)
                {
                    object value = row[p.Name];
                    if (value == DBNull.Value) continue;
                    // For an int? property fed a long column value 5, target is int, the long is
                    // not an int, so Convert.ChangeType yields 5 as int; an enum target takes the
                    // raw number through Enum.ToObject instead. An unconvertible value throws.
                    Type target = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    if (target.IsEnum) value = Enum.ToObject(target, value);
                    else if (!target.IsInstanceOfType(value)) value = Convert.ChangeType(value, target);
                    p.SetValue(item, value, null);
                }
                list.Add(item);
            }
            return list;
        }
    }
}
