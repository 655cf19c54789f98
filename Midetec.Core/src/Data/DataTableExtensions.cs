using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Midetec.Core.Data
{
    /// <summary>
    /// Tolerante Erweiterungen für DataRow, DataRowView, DataRow[], DataView und DataTable:
    /// fehlende Spalten und DBNull liefern den Default statt einer Exception.
    /// </summary>
    public static class DataTableExtensions
    {
        private const string AutoSetPKProperty = "Midetec.Core.AutoSetPK";

        /// <summary>
        /// Spalte, Name und Wert für <see cref="CreateTableWithValues"/>.
        /// </summary>
        public class DataTableCreateColumnParam
        {
            public string ColumnName { get; set; }
            public Type DataType { get; set; }
            public object Value { get; set; }
        }

        #region DataRow lesen

        /// <summary>
        /// Wert der Spalte als T; defaultValue, wenn die Zeile oder Spalte fehlt, der Wert DBNull ist
        /// oder sich nicht nach T konvertieren lässt. Gelöschte Zeilen liefern den Originalwert.
        /// </summary>
        public static T FieldI<T>(this DataRow row, string columnName, T defaultValue = default(T))
        {
            object value;
            if (!TryGetValue(row, columnName, out value))
                return defaultValue;
            object result;
            if (!ConvertEx.TryConvert(value, typeof(T), out result) || result == null)
                return defaultValue;
            return (T)result;
        }

        /// <summary>
        /// <see cref="FieldI{T}(DataRow, string, T)"/> für die Zeile der DataRowView.
        /// </summary>
        public static T FieldI<T>(this DataRowView rowView, string columnName, T defaultValue = default(T))
        {
            return rowView == null ? defaultValue : FieldI(rowView.Row, columnName, defaultValue);
        }

        /// <summary>
        /// Wert der Spalte als Nullable; null bei fehlender Spalte, DBNull oder nicht konvertierbarem Wert.
        /// </summary>
        public static T? FieldNullable<T>(this DataRow row, string columnName) where T : struct
        {
            return FieldI<T?>(row, columnName, null);
        }

        /// <summary>
        /// Spaltennamen, deren aktueller Wert vom Originalwert abweicht. Neue Zeilen: alle Spalten mit Wert;
        /// unveränderte, gelöschte und abgehängte Zeilen: keine.
        /// </summary>
        public static IEnumerable<string> GetChangedColumns(this DataRow row)
        {
            if (row == null)
                yield break;
            foreach (DataColumn column in row.Table.Columns)
            {
                if (row.RowState == DataRowState.Added)
                {
                    if (!row.IsNull(column))
                        yield return column.ColumnName;
                }
                else if (row.RowState == DataRowState.Modified
                    && !CompareEx.IsEqual(row[column, DataRowVersion.Original], row[column, DataRowVersion.Current]))
                    yield return column.ColumnName;
            }
        }

        #endregion

        #region DataRow schreiben

        /// <summary>
        /// Setzt den Wert der Spalte (null wird DBNull); eine fehlende Spalte wird übergangen.
        /// onlyIfChanged: ein gleicher Wert wird nicht geschrieben, die Zeile bleibt dann unverändert (false erzwingt das Schreiben).
        /// overflowMaxLen: ein Text länger als MaxLength der Spalte hebt MaxLength auf; sonst wird er auf MaxLength gekürzt.
        /// </summary>
        public static void SetFieldI<T>(this DataRow row, string columnName, T value, bool onlyIfChanged = true, bool overflowMaxLen = true)
        {
            if (row == null || columnName == null || !row.Table.Columns.Contains(columnName))
                return;
            DataColumn column = row.Table.Columns[columnName];
            object newValue = CompareEx.IsNull(value) ? DBNull.Value : (object)value;

            string text = newValue as string;
            if (text != null && column.DataType == typeof(string) && column.MaxLength >= 0 && text.Length > column.MaxLength)
            {
                if (overflowMaxLen)
                    column.MaxLength = -1;
                else
                    newValue = text.Substring(0, column.MaxLength);
            }

            if (onlyIfChanged && row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached
                && CompareEx.IsEqual(row[column], newValue))
                return;
            row[column] = newValue;
        }

        /// <summary>
        /// <see cref="SetFieldI{T}(DataRow, string, T, bool, bool)"/> für die Zeile der DataRowView.
        /// </summary>
        public static void SetFieldI<T>(this DataRowView rowView, string columnName, T value, bool onlyIfChanged = true, bool overflowMaxLen = true)
        {
            if (rowView != null)
                SetFieldI(rowView.Row, columnName, value, onlyIfChanged, overflowMaxLen);
        }

        /// <summary>
        /// Wie <see cref="SetFieldI{T}(DataRow, string, T, bool, bool)"/> für Nullable-Werte; ohne Wert wird DBNull gesetzt.
        /// </summary>
        public static void SetFieldNullable<T>(this DataRow row, string columnName, T? value, bool onlyIfChanged = true) where T : struct
        {
            SetFieldI(row, columnName, value.HasValue ? (object)value.Value : DBNull.Value, onlyIfChanged);
        }

        /// <summary>
        /// Neue, nicht angehängte Zeile derselben Tabelle mit den Werten dieser Zeile.
        /// </summary>
        public static DataRow CopyDataRow(this DataRow row)
        {
            return CopyDataRow(row, row.Table);
        }

        /// <summary>
        /// Neue, nicht angehängte Zeile der Tabelle target mit den Werten der gleichnamigen Spalten.
        /// </summary>
        public static DataRow CopyDataRow(this DataRow row, DataTable target)
        {
            DataRow copy = target.NewRow();
            CopyValuesToDataRow(row, copy);
            return copy;
        }

        /// <summary>
        /// Kopiert die Werte aller Spalten, die es in beiden Zeilen gibt, nach target
        /// (ausgenommen schreibgeschützte und berechnete Spalten der Zielzeile).
        /// </summary>
        public static void CopyValuesToDataRow(this DataRow source, DataRow target)
        {
            foreach (DataColumn column in source.Table.Columns)
            {
                DataColumn targetColumn = target.Table.Columns[column.ColumnName];
                if (targetColumn == null || targetColumn.ReadOnly || targetColumn.Expression.Length > 0)
                    continue;
                target[targetColumn] = source[column];
            }
        }

        #endregion

        #region DataTable

        /// <summary>
        /// Fügt eine Spalte hinzu; gibt es sie schon, wird die vorhandene geliefert.
        /// </summary>
        public static DataColumn AddColumn(this DataTable table, string columnName, Type dataType)
        {
            DataColumn column = table.Columns[columnName];
            if (column != null)
                return column;
            return table.Columns.Add(columnName, Nullable.GetUnderlyingType(dataType) ?? dataType);
        }

        /// <summary>
        /// Fügt eine Spalte vom Typ T mit dem Defaultwert defaultValue hinzu (vorhandene Spalte: wird geliefert).
        /// Vorhandene Zeilen erhalten den Defaultwert.
        /// </summary>
        public static DataColumn AddColumn<T>(this DataTable table, string columnName, T defaultValue = default(T))
        {
            DataColumn column = table.Columns[columnName];
            if (column != null)
                return column;
            column = new DataColumn(columnName, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
            column.DefaultValue = CompareEx.IsNull(defaultValue) ? DBNull.Value : (object)defaultValue;
            table.Columns.Add(column);
            return column;
        }

        /// <summary>
        /// true, wenn die Tabelle alle genannten Spalten hat.
        /// </summary>
        public static bool CheckColumns(this DataTable table, params string[] columnNames)
        {
            return table != null && columnNames.All(c => c != null && table.Columns.Contains(c));
        }

        /// <summary>
        /// Neue Zeile mit den angegebenen Spaltenwerten (fehlende Spalten werden übergangen), an die Tabelle angehängt.
        /// </summary>
        public static DataRow AddRow(this DataTable table, IDictionary<string, object> values = null)
        {
            DataRow row = table.NewRow();
            if (values != null)
            {
                foreach (KeyValuePair<string, object> value in values)
                    SetFieldI(row, value.Key, value.Value);
            }
            table.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// Wert von resultColumn aus der ersten Zeile, deren keyColumn gleich value ist; sonst defaultValue.
        /// </summary>
        public static T SelectI<T>(this DataTable table, string value, string keyColumn, string resultColumn, T defaultValue = default(T))
        {
            if (table == null || !table.Columns.Contains(keyColumn))
                return defaultValue;
            DataRow row = table.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted
                && !r.IsNull(keyColumn) && Convert.ToString(r[keyColumn], System.Globalization.CultureInfo.InvariantCulture) == value);
            return FieldI(row, resultColumn, defaultValue);
        }

        /// <summary>
        /// Löscht die Zeilen, die der Filter auswählt (leerer Filter: alle).
        /// </summary>
        public static void DeleteRows(this DataTable table, string filter)
        {
            foreach (DataRow row in table.Select(filter))
                row.Delete();
        }

        /// <summary>
        /// Löscht die Zeile mit dem Primärschlüssel key; false, wenn es sie nicht gibt.
        /// </summary>
        public static bool DeleteRow(this DataTable table, object key)
        {
            DataRow row = table.Rows.Find(key);
            if (row == null)
                return false;
            row.Delete();
            return true;
        }

        /// <summary>
        /// Die Werte des (ersten) Primärschlüssels aller nicht gelöschten Zeilen als T.
        /// </summary>
        public static List<T> GetListWithPKs<T>(this DataTable table)
        {
            List<T> result = new List<T>();
            if (table == null || table.PrimaryKey.Length == 0)
                return result;
            string pk = table.PrimaryKey[0].ColumnName;
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState != DataRowState.Deleted)
                    result.Add(FieldI<T>(row, pk));
            }
            return result;
        }

        /// <summary>
        /// Neue Zeilen der Tabelle bekommen ihren leeren Guid-Schlüssel (Primärschlüssel, sonst erste Guid-Spalte PK_…)
        /// automatisch als COMB-Guid.
        /// Mehrfaches Registrieren wirkt einmal.
        /// </summary>
        public static DataTable RegisterAutoSetPK(this DataTable table)
        {
            if (table == null || table.ExtendedProperties.ContainsKey(AutoSetPKProperty))
                return table;
            table.ExtendedProperties[AutoSetPKProperty] = true;
            table.TableNewRow += (sender, e) =>
            {
                DataColumn pk = GetGuidPrimaryKey(e.Row.Table);
                if (pk != null && GuidFromRow(e.Row, pk) == Guid.Empty)
                    e.Row[pk] = GuidEx.NewCombGuid();
            };
            return table;
        }

        /// <summary>
        /// Eine Tabelle mit einer Zeile aus den Spalten und Werten in columns; die Zeile ist übernommen (Unchanged).
        /// </summary>
        public static DataTable CreateTableWithValues(string tableName, IEnumerable<DataTableCreateColumnParam> columns)
        {
            DataTable table = new DataTable(tableName);
            foreach (DataTableCreateColumnParam column in columns)
                AddColumn(table, column.ColumnName, column.DataType);
            DataRow row = table.NewRow();
            foreach (DataTableCreateColumnParam column in columns)
                row[column.ColumnName] = column.Value ?? DBNull.Value;
            table.Rows.Add(row);
            table.AcceptChanges();
            return table;
        }

        #endregion

        #region FieldWithCheck

        /// <summary>
        /// Wert der Spalte in Zeile rowIndex, wenn die Tabelle so viele Zeilen hat; sonst defaultValue.
        /// </summary>
        public static T FieldWithCheck<T>(this DataTable table, string columnName, int rowIndex, T defaultValue)
        {
            if (table == null || rowIndex < 0 || rowIndex >= table.Rows.Count)
                return defaultValue;
            return FieldI(table.Rows[rowIndex], columnName, defaultValue);
        }

        public static T FieldWithCheck<T>(this DataTable table, string columnName, int rowIndex)
        {
            return FieldWithCheck(table, columnName, rowIndex, default(T));
        }

        public static T FieldWithCheck<T>(this DataTable table, string columnName, T defaultValue)
        {
            return FieldWithCheck(table, columnName, 0, defaultValue);
        }

        public static T FieldWithCheck<T>(this DataTable table, string columnName)
        {
            return FieldWithCheck(table, columnName, 0, default(T));
        }

        /// <summary>
        /// Wert der Spalte in rows[rowIndex], wenn es so viele Zeilen gibt; sonst defaultValue.
        /// </summary>
        public static T FieldWithCheck<T>(this DataRow[] rows, string columnName, int rowIndex, T defaultValue)
        {
            if (rows == null || rowIndex < 0 || rowIndex >= rows.Length)
                return defaultValue;
            return FieldI(rows[rowIndex], columnName, defaultValue);
        }

        public static T FieldWithCheck<T>(this DataRow[] rows, string columnName, T defaultValue)
        {
            return FieldWithCheck(rows, columnName, 0, defaultValue);
        }

        public static T FieldWithCheck<T>(this DataRow[] rows, string columnName)
        {
            return FieldWithCheck(rows, columnName, 0, default(T));
        }

        /// <summary>
        /// Wert der Spalte in der Zeile rowIndex der Sicht (Filter und Sortierung gelten), sonst defaultValue.
        /// </summary>
        public static T FieldWithCheck<T>(this DataView view, string columnName, int rowIndex, T defaultValue)
        {
            if (view == null || rowIndex < 0 || rowIndex >= view.Count)
                return defaultValue;
            return FieldI(view[rowIndex].Row, columnName, defaultValue);
        }

        public static T FieldWithCheck<T>(this DataView view, string columnName, int rowIndex)
        {
            return FieldWithCheck(view, columnName, rowIndex, default(T));
        }

        #endregion

        #region Hilfen

        private static bool TryGetValue(DataRow row, string columnName, out object value)
        {
            value = null;
            if (row == null || columnName == null || (row.RowState == DataRowState.Detached && !row.HasVersion(DataRowVersion.Default)))
                return false;
            DataColumn column = row.Table.Columns[columnName];
            if (column == null)
                return false;
            value = row.RowState == DataRowState.Deleted ? row[column, DataRowVersion.Original] : row[column];
            return true;
        }

        private static DataColumn GetGuidPrimaryKey(DataTable table)
        {
            if (table.PrimaryKey.Length == 1)
                return table.PrimaryKey[0].DataType == typeof(Guid) ? table.PrimaryKey[0] : null;
            return table.Columns.Cast<DataColumn>().FirstOrDefault(c => c.DataType == typeof(Guid)
                && c.ColumnName.StartsWith("PK_", StringComparison.OrdinalIgnoreCase));
        }

        private static Guid GuidFromRow(DataRow row, DataColumn column)
        {
            return row.IsNull(column) ? Guid.Empty : ConvertEx.GuidFromValue(row[column]);
        }

        #endregion
    }
}
