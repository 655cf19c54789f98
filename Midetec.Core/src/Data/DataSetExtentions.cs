using System.Data;

namespace Midetec.Core.Data
{
    /// <summary>
    /// Erweiterungen für DataSet: Tabellen holen und geladene Tabellen einfügen.
    /// </summary>
    public static class DataSetExtentions
    {
        /// <summary>
        /// Die Tabelle tableName aus dem DataSet, sonst aus metaDaten; null, wenn es sie in keinem gibt.
        /// </summary>
        public static DataTable GetTable(this DataSet daten, string tableName, DataSet metaDaten = null)
        {
            if (string.IsNullOrEmpty(tableName))
                return null;
            if (daten != null && daten.Tables.Contains(tableName))
                return daten.Tables[tableName];
            if (metaDaten != null && metaDaten.Tables.Contains(tableName))
                return metaDaten.Tables[tableName];
            return null;
        }

        /// <summary>
        /// Wert der Spalte in Zeile rowIndex der Tabelle tableName; default(T), wenn Tabelle, Zeile oder Spalte fehlt.
        /// </summary>
        public static T FieldWithCheck<T>(this DataSet daten, string tableName, string columnName, int rowIndex)
        {
            return GetTable(daten, tableName).FieldWithCheck(columnName, rowIndex, default(T));
        }

        /// <summary>
        /// Fügt die geladene Tabelle neu in das DataSet ein und liefert die Tabelle im DataSet.
        /// Gibt es dort schon eine Tabelle gleichen Namens, gilt:
        /// keepObject behält das vorhandene Tabellenobjekt (Bindungen bleiben gültig) und übernimmt die Zeilen;
        /// keepData behält dabei die vorhandenen Zeilen (neue werden ergänzt, gleiche Schlüssel aktualisiert);
        /// sonst wird die vorhandene Tabelle ersetzt, sofern keine Relation an ihr hängt.
        /// autoSetPK registriert <see cref="DataTableExtensions.RegisterAutoSetPK"/>.
        /// </summary>
        public static DataTable addDsTable(this DataSet daten, DataTable neu, bool keepObject, bool keepData, bool autoSetPK)
        {
            DataTable result;
            DataTable existing = daten.Tables.Contains(neu.TableName) ? daten.Tables[neu.TableName] : null;

            if (existing == neu)
                result = existing;
            else if (existing != null && (keepObject || keepData || !daten.Tables.CanRemove(existing)))
            {
                if (!keepData)
                    existing.Clear();
                existing.Merge(neu, false, MissingSchemaAction.Add);
                result = existing;
            }
            else
            {
                if (existing != null)
                    daten.Tables.Remove(existing);
                if (neu.DataSet != null)
                    neu = neu.Copy();
                daten.Tables.Add(neu);
                result = neu;
            }

            if (autoSetPK)
                result.RegisterAutoSetPK();
            return result;
        }
    }
}
