/*
 * Keeps an in-memory index of custom field sets loaded from a DataTable and writes their result
 * sets back to it. LoadFromTable fills two dictionaries: one maps a row key to its field set, the
 * other maps each result's id to that result, so a single result can be reached without knowing
 * which row owns it. SaveToTable, TryGet and TryGetResult only read those dictionaries. The caller
 * names the DataTable columns each time, so the same class can serve tables with different
 * layouts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Data.SqlClient;
using Midetec.Core;

namespace ValnoVio.Shared.CustomFields
{
    public class CustomFieldSetDict : IDisposable
    {
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Row key to field set, as read from the key column of the loaded table.
        /// </summary>
        Dictionary<Guid, CustomFieldSet> dictByKey = new Dictionary<Guid, CustomFieldSet>();
        /// <summary>
        /// Result id to result, covering the results of every loaded set, so TryGetResult can
        /// search without a row key.
        /// </summary>
        Dictionary<Guid, CustomFieldResult> dictByResultKey = new Dictionary<Guid, CustomFieldResult>();

        public CustomFieldSetDict()
        {
        }

        /// <summary>
        /// Empties both indexes and clears IsLoaded; the instance can be loaded again afterwards.
        /// </summary>
        public void Dispose()
        {
            this.dictByKey.Clear();
            this.dictByResultKey.Clear();
            this.IsLoaded = false;
        }



        /// <summary>
        /// Rebuilds both indexes from scratch. Rows that CustomFieldFactory cannot load are
        /// skipped. If two rows share a key, the later row's set replaces the earlier one.
        /// </summary>
        public void LoadFromTable(DataTable dt, string keyCol, string idFieldSetCol, string fieldSetCol, string idResultSetCol, string resultSetCol)
        {
            var rows = dt.Select();
            this.dictByKey.Clear();
            this.dictByResultKey.Clear();
            for (int i = 0; i < rows.Length; i++)
            {
                var row = rows[i];
                Guid key = row[keyCol].GuidFromValue();
                var idFieldSet = row[fieldSetCol];
                var idResultSet = row[resultSetCol];
                CustomFieldSet values;
                if (CustomFieldFactory.LoadFromDataRow(row, idFieldSetCol, fieldSetCol, idResultSetCol, resultSetCol, out values))
                {
                    if (this.dictByKey.ContainsKey(key))
                    {
                        this.dictByKey[key] = values;
                    }
                    else
                    {
                        this.dictByKey.Add(key, values);
                    }
                    foreach (var result in values.GetResultSet().Results)
                    {
                        // Indexer assignment, so a repeated result id keeps the last result seen
                        // instead of throwing.
                        this.dictByResultKey[result.IDCustomFieldResult] = result;
                    }
                }
            }
            // Set even when the table has no rows or every row failed to load, so it only means a
            // load has run.
            this.IsLoaded = true;
        }

        /// <summary>
        /// Writes back into rows whose key was loaded. Other rows are left untouched, and the
        /// indexes themselves do not change.
        /// </summary>
        public void SaveToTable(DataTable dt, string keyCol, string fieldSetCos, string resultSetCol, string validCol)
        {

            var rows = dt.Select();
            for (int i = 0; i < rows.Length; i++)
            {
                var row = rows[i];
                Guid key = row[keyCol].GuidFromValue();
                if (this.dictByKey.ContainsKey(key))
                {
                    CustomFieldFactory.WriteResultSetToRow(this.dictByKey[key].GetResultSet(), row, null, resultSetCol, validCol);
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown key rather than throwing, as TryGetResult does for an
        /// unknown result id.
        /// </summary>
        public CustomFieldSet TryGet(Guid key)
        {
            if (dictByKey.ContainsKey(key))
            {
                return dictByKey[key];
            }
            return null;
        }

        public CustomFieldResult TryGetResult(Guid idResult)
        {
            if (dictByResultKey.ContainsKey(idResult))
            {
                return this.dictByResultKey[idResult];
            }
            return null;
        }
    }

}
