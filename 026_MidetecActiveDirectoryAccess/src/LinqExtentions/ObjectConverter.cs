/*
 * Converts between sequences of T and DataTable rows by matching public field and property names
 * to column names. The constructor reads T's public fields and properties once, and every
 * conversion reuses them. Convert(DataView) creates a T for each visible row and sets the members
 * that have a matching column. Convert(IEnumerable<T>) either fills a single "Value" column when T
 * is primitive, or builds a schema with one column per member and loads one row per item between
 * BeginLoadData and EndLoadData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
namespace Midetec.ActiveDirectoryAccess.LinqExtentions
{
    public class ObjectConverter<T>
    {
        Type type;
        FieldInfo[] fieldInfos;
        PropertyInfo[] propertyInfos;

        public ObjectConverter()
        {
            type = typeof(T);
            fieldInfos = type.GetFields();
            propertyInfos = type.GetProperties();
        }

        /// <summary>
        /// Column name used when T is primitive, so a sequence of ints becomes one Int32 column
        /// with this name.
        /// </summary>
        const string PRIMITIVEVALUE = "Value";

        public IEnumerable<T> Convert(DataView source)
        {
            // Members without a column of the same name are left at their default value on every
            // created item.
            List<string> propertyList = GeneratePropertyList(source);
            List<string> fieldList = GenerateFieldList(source);

            // Iterates the rows visible in the view, in the view's order.
            foreach (DataRowView row in source)
            {
                // T must have a public parameterless constructor; value types always qualify.
                var item = (T)System.Activator.CreateInstance(typeof(T));

                foreach (string propertyName in propertyList)
                {
                    // The cell value is assigned as stored, so its type must be assignable to the
                    // member type; a DBNull cell cannot be assigned to, e.g., an int property.
                    typeof(T).GetProperty(propertyName).SetValue(item, row[propertyName], null);
                }

                foreach (string fieldName in fieldList)
                {
                    typeof(T).GetField(fieldName).SetValue(item, row[fieldName]);
                }

                yield return item;
            }
        }

        private List<string> GeneratePropertyList(DataView source)
        {
            var propertyList = new List<string>();

            foreach (var item in propertyInfos)
            {
                if (source.Table.Columns.Contains(item.Name))
                {
                    propertyList.Add(item.Name);
                }
            }

            return propertyList;
        }

        private List<string> GenerateFieldList(DataView source)
        {
            var fieldList = new List<string>();

            foreach (var item in fieldInfos)
            {
                if (source.Table.Columns.Contains(item.Name))
                {
                    fieldList.Add(item.Name);
                }
            }

            return fieldList;
        }



        public DataTable Convert(IEnumerable<T> source)
        {
            DataTable dataTable = new DataTable(type.Name);

            // The primitive path ignores the member lists and writes each item as a whole into the
            // Value column.
            if (type.IsPrimitive)
            {
                return ConvertPrimitive(source, null, null);
            }
            else
            {
                // Columns follow member order, fields first and then properties.
                dataTable = CreateDataTableSchema(dataTable, type);
                return ConvertComplex(source, dataTable, null);
            }
        }

        public DataTable Convert(IEnumerable<T> source, DataTable dataTable, LoadOption? loadOption)
        {
            if (type.IsPrimitive)
            {
                return ConvertPrimitive(source, dataTable, loadOption);
            }
            else
            {
                // A supplied table keeps its existing columns; a member column is added only if no
                // column of that name exists, so preconfigured column types are kept.
                dataTable = CreateDataTableSchema(dataTable, type);
                return ConvertComplex(source, dataTable, loadOption);
            }
        }

        public object[] ConvertObject(DataTable dataTable, T value)
        {
            // One slot per table column; a column not backed by a member stays null for every
            // loaded row.
            object[] values = new object[dataTable.Columns.Count];

            foreach (var item in fieldInfos)
            {
                // Relies on CreateDataTableSchema having added a column for each member; placing
                // by ordinal lets table column order differ from member order.
                values[dataTable.Columns[item.Name].Ordinal] = item.GetValue(value);
            }

            foreach (var item in propertyInfos)
            {
                values[dataTable.Columns[item.Name].Ordinal] = item.GetValue(value, null);
            }

            return values;
        }

        public DataTable ConvertComplex(IEnumerable<T> source, DataTable dataTable, LoadOption? loadOption)
        {
            // BeginLoadData suspends notifications, index maintenance and constraints until
            // EndLoadData, which re-checks constraints and can throw there.
            dataTable.BeginLoadData();
            var e = source.GetEnumerator();
            var args = new object[dataTable.Columns.Count];

            while (e.MoveNext())
            {
                if (loadOption.HasValue)
                {
                    // With a primary key, a row whose key matches an existing one is merged
                    // according to the option; otherwise the row is appended.
                    dataTable.LoadDataRow(ConvertObject(dataTable, e.Current), loadOption.Value);
                }
                else
                {
                    // Passing true accepts changes, so loaded rows end in the Unchanged state.
                    dataTable.LoadDataRow(ConvertObject(dataTable, e.Current), true);
                }
            }

            dataTable.EndLoadData();
            return dataTable;
        }

        public DataTable CreateDataTableSchema(DataTable dataTable, Type type)
        {
            foreach (var item in fieldInfos)
            {
                if (!(dataTable.Columns.Contains(item.Name)))
                {
                    // DataColumn does not accept Nullable<T> as its type, so an int? member gets
                    // an Int32 column and null values are stored as DBNull.
                    dataTable.Columns.Add(item.Name, Nullable.GetUnderlyingType(item.FieldType) ?? item.FieldType);
                }
            }

            foreach (var item in propertyInfos)
            {
                if (!(dataTable.Columns.Contains(item.Name)))
                {
                    dataTable.Columns.Add(item.Name, Nullable.GetUnderlyingType(item.PropertyType) ?? item.PropertyType);
                }
            }

            return dataTable;
        }


        public DataTable ConvertPrimitive(IEnumerable<T> source, DataTable dataTable, LoadOption? loadOption)
        {
            if (dataTable == null)
            {
                // A new table is named after T, e.g. "Int32" for int.
                dataTable = new DataTable(type.Name);
            }

            if (!(dataTable.Columns.Contains(PRIMITIVEVALUE)))
            {
                // The column takes T itself as its type.
                dataTable.Columns.Add(PRIMITIVEVALUE, type);
            }

            dataTable.BeginLoadData();
            var e = source.GetEnumerator();
            var args = new object[dataTable.Columns.Count];

            while (e.MoveNext())
            {
                // The same array is reused for every row and only the Value slot is overwritten,
                // so other columns of a supplied table stay null.
                args[dataTable.Columns[PRIMITIVEVALUE].Ordinal] = e.Current;

                if (loadOption.HasValue)
                {
                    dataTable.LoadDataRow(args, loadOption.Value);
                }
                else
                {
                    dataTable.LoadDataRow(args, true);
                }
            }

            dataTable.EndLoadData();
            return dataTable;
        }
    }
}
