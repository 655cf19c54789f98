/*
 * Wraps one DataRow so derived classes can read and write its columns as typed values, with a
 * missing row, a missing column or DBNull turned into caller-supplied defaults instead of
 * exceptions. Setters write into the same row, store DBNull for null, do nothing while the
 * container is read-only, and raise PropertyChanged with the column name. Lookup helpers follow a
 * key value into another table of the row's DataSet, either by primary-key Find or by a Select
 * filter. List and add helpers wrap other rows by calling a constructor of T that takes a single
 * DataRow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace ValnoVio.Shared
{
    public class DataRowContainer : IDisposable, INotifyPropertyChanged
    {
        [System.Runtime.Serialization.IgnoreDataMember()]
        private DataRow m_Row = null;
        public DataRowContainer(DataRow row)
        {
            m_Row = row;
        }

        protected void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            //copy the event first for thread safety
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged; 
             
            if (handler != null) 
            { 
                handler(this, e); 
            }

        }

        /// <summary>
        /// Public entry so outside code can raise PropertyChanged for a name, for example after
        /// changing the row directly through Row.
        /// </summary>
        public void FirePropertyChagned(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
        
        protected void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged; 

        /// <summary>
        /// When true, SetValue, SetValueNullable, SetNull and the indexer setter return before
        /// touching the row or raising PropertyChanged.
        /// </summary>
        public bool isReadOnly { get; protected set; }
        public void SetReadOnly(bool readOnly = true)
        {
            isReadOnly = readOnly;
        }

        /// <summary>
        /// Uses DataRow.Delete, so the row is only marked deleted until changes are accepted; the
        /// Select calls below pass CurrentRows and therefore skip it.
        /// </summary>
        public void Delete()
        {
            m_Row.Delete();
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Bindable(false)]
        [System.Runtime.Serialization.IgnoreDataMember()]
        public System.Data.DataRow Row
        {
            get { return m_Row; }
            set { m_Row = value; }
        }

        /// <summary>
        /// Returns null for no row, a missing column or DBNull. Otherwise the stored value is
        /// unboxed straight to T, so the column type must match T exactly, since there is no
        /// Convert fallback here as in GetValue.
        /// </summary>
        protected Nullable<T> GetValueNullable<T>(DataRow row, string name) where T : struct
        {
            if (row == null)
            {
                return null;
            }
            if (!row.Table.Columns.Contains(name))
            {
                return null;
            }
            if (row.IsNull(name))
            {
                return null;
            }
            return new Nullable<T>((T)row[name]);
        }

        /// <summary>
        /// Unlike SetValue, this never raises PropertyChanged; a null value is stored as DBNull.
        /// </summary>
        protected void SetValueNullable<T>(DataRow row, string name, Nullable<T> value) where T : struct
        {
            if (isReadOnly)
            {
                return;
            }

            if (row == null)
            {
                return;
            }
            if (!row.Table.Columns.Contains(name))
            {
                return;
            }
            if (value == null || !value.HasValue)
            {
                row[name] = System.DBNull.Value;
            }
            else
            {
                row[name] = value.Value;
            }
        }

        protected T GetValueRef<T, TV>(string name, TV valueIfNull, string table, string fkColumn, string column, T valueRefIfNull, bool useFind = false)
        {
            return GetValueRef<T, TV>(m_Row, name, valueIfNull, table, fkColumn, column, valueRefIfNull, useFind);
        }

        /// <summary>
        /// Reads the key from column name of this row (valueIfNull if DBNull), locates the matching
        /// row in the DataSet table named table, and returns that row's column as T, or
        /// valueRefIfNull when there is no row, no key column or no match.
        /// </summary>
        protected T GetValueRef<T, TV>(DataRow row, string name, TV valueIfNull, string table, string fkColumn, string column, T valueRefIfNull, bool useFind)
        {
            if (row == null)
            {
                return valueRefIfNull;
            }
            if (!row.Table.Columns.Contains(name))
            {
                return valueRefIfNull;
            }
            if (useFind)
            {
                // Rows.Find searches on the target table's primary key, so that table must have
                // one defined.
                DataRow rw = row.Table.DataSet.Tables[table].Rows.Find(GetValue<TV>(row, name, valueIfNull));
                if (rw != null)
                {
                    return GetValue<T>(rw, column, valueRefIfNull);
                }
                else
                {
                    return valueRefIfNull;
                }
            }
            else
            {
                // Strings and Guids are quoted in the filter expression and other types are not.
                // For a TV of int with key 42 and fkColumn OwnerId the filter is "OwnerId = 42".
                bool addQuotes = (typeof(TV) == typeof(String) || typeof(TV) == typeof(Guid));
                string quote = addQuotes ? "'" : "";
                // Doubling apostrophes keeps the quoted literal intact: the key O'Brien becomes
                // 'O''Brien'.
                string filterValue = Convert.ToString(GetValue<TV>(row, name, valueIfNull)).Replace("'", "''");
                string filter = string.Format("{0} = {1}{2}{1}", fkColumn, quote, filterValue);
                // Only the first matching current row is used, and no sort order is given.
                DataRow[] rows = row.Table.DataSet.Tables[table].Select(filter, "", DataViewRowState.CurrentRows);
                if (rows.Length > 0)
                {
                    return GetValue<T>(rows[0], column, valueRefIfNull);
                }
                else
                {
                    return valueRefIfNull;
                }
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember()]
        public object this[string columnName]
        {
            get
            {
                // Yields null for DBNull, a missing column or no row; the setter goes through
                // SetValue, so read-only and change notification apply.
                return GetValue<object>(columnName, null);
            }
            set
            {
                SetValue<object>(columnName, value);
            }
        }

        protected T GetValue<T>(string name)
        {
            return GetValue<T>(name, default(T));
        }
        protected T GetValue<T>(string name, T valueIfNull)
        {
            return GetValue<T>(m_Row, name, valueIfNull);
        }
        protected T GetValue<T>(string name, T valueIfNull, T valueIfNoRow)
        {
            return GetValue<T>(m_Row, name, valueIfNull, valueIfNoRow);
        }
        protected T GetValue<T>(DataRow row, string name, T valueIfNull)
        {
            return GetValue<T>(row, name, valueIfNull, valueIfNull);
        }
        /// <summary>
        /// A missing row or column gives valueIfNoRow, while a DBNull cell gives valueIfNull, so
        /// callers can tell the two apart.
        /// </summary>
        protected T GetValue<T>(DataRow row, string name, T valueIfNull, T valueIfNoRow)
        {
            if (row == null)
            {
                return valueIfNoRow;
            }
            if (!row.Table.Columns.Contains(name))
            {
                return valueIfNoRow;
            }
            if (row.IsNull(name))
            {
                return valueIfNull;
            }

            try
            {
                return (T)row[name];
            }
            catch
            {
                // Fallback when a direct unbox fails: an Int32 cell read as long fails the cast,
                // and ChangeType then returns 42L for a stored 42. A value ChangeType cannot
                // convert still throws.
                return (T)Convert.ChangeType(row[name], typeof(T));
            }
        }

        protected void SetValue<T>(string name, T value, bool propertyChanged = true)
        {
            SetValue<T>(m_Row, name, value, propertyChanged);
        }

        protected void SetValue<T>(DataRow row, string name, T value, bool propertyChanged = true)
        {
            if (isReadOnly)
            {
                return;
            }
            if (row == null)
            {
                return;
            }
            if (!row.Table.Columns.Contains(name))
            {
                return;
            }
            if (value == null)
            {
                row[name] = System.DBNull.Value;
            }
            else
            {
                row[name] = value;
            }
            // The event carries the column name, not the name of any wrapping property.
            if (propertyChanged)
            {
                OnPropertyChanged(name);
            }
        }

        /// <summary>
        /// DBNull.Value is not null, so it reaches the else branch and is written as is, with the
        /// same result as passing null.
        /// </summary>
        protected void SetNull(string name)
        {
            SetValue<System.DBNull>(name, System.DBNull.Value);
        }

        protected List<T> BuildObjectListFromRows<T>(string tableName, string rowFilter, string sort)
        {
            // Looks in the DataSet that owns this container's row.
            return BuildObjectListFromRows<T>(this.Row.Table.DataSet, tableName, rowFilter, sort);
        }

        protected List<T> BuildObjectListFromRows<T>(DataSet ds, string tableName, string rowFilter = "", string sort = "")
        {
            List<T> objList = new List<T>();
            // An unknown table gives an empty list; an empty filter selects every current row.
            if (!ds.Tables.Contains(tableName))
            {
                return objList;
            }

            DataRow[] rows = ds.Tables[tableName].Select(rowFilter, sort, DataViewRowState.CurrentRows);
            foreach (DataRow row in rows)
            {
                object[] param = { row };
                // T needs a public constructor taking one DataRow, or Activator throws.
                var item = (T)Activator.CreateInstance(typeof(T), param);
                
                objList.Add(item);
            }
            return objList;
        }

        /// <summary>
        /// The row is added to its table before it is wrapped, so it is in the Added state with
        /// column defaults, and Rows.Add throws if it breaks a table constraint.
        /// </summary>
        public T AddObjectToRows<T>(DataSet ds, string tableName)
        {
            DataRow row = ds.Tables[tableName].NewRow();
            ds.Tables[tableName].Rows.Add(row);

            object[] param = { row };
            return (T)Activator.CreateInstance(typeof(T), param);
        }

        public T AddObjectToRows<T>(DataTable dataTable)
        {
            DataRow row = dataTable.NewRow();
            dataTable.Rows.Add(row);

            object[] param = { row };
            return (T)Activator.CreateInstance(typeof(T), param);
        }

        public T AddObjectToRows<T>(DataTable dataTable, string pkName, Guid pkValue)
        {
            DataRow row = dataTable.NewRow();
            // The key is set before Rows.Add so the table's constraints check the given value
            // rather than the column default.
            row[pkName] = pkValue;
            dataTable.Rows.Add(row);

            object[] param = { row };
            return (T)Activator.CreateInstance(typeof(T), param);
        }

        public T AddObjectToRows<T>(DataTable dataTable, string pkName, int pkValue)
        {
            DataRow row = dataTable.NewRow();
            row[pkName] = pkValue;
            dataTable.Rows.Add(row);

            object[] param = { row };
            return (T)Activator.CreateInstance(typeof(T), param);
        }

        /// <summary>
        /// Only drops the reference; the row stays in its table.
        /// </summary>
        public virtual void Dispose()
        {
            this.m_Row = null;
        }
    }
}
