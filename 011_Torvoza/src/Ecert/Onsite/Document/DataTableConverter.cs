/*
 * Builds a DataTable schema from a type's public properties and copies an object's property values
 * into rows of such a table. Convert makes one column per property, and UpdateObjectInDataTable
 * fills only columns whose names match properties, so the two stay aligned by property name.
 */
using System;
using System.Linq;
using System.Data;
using System.Reflection;
using Ecert.Onsite.DocumentBase;

namespace Ecert.Onsite.Document
{
    public class DataTableConverter
    {
        /// <summary>
        /// Enum properties and any property named Error get string columns, because
        /// UpdateObjectInDataTable stores Status names and error messages as text. A
        /// Nullable&lt;T&gt; property gets a column of T, e.g. int? becomes an Int32 column, since
        /// DataTable columns hold a missing value as DBNull.
        /// </summary>
        public DataTable Convert(Type type, string tableName, string primaryKeyName)
        {
            var dataTable = new DataTable(tableName);

            foreach (var property in type.GetProperties())
            {
                DataColumn AddedColumn = null;
                if (property.Name == "Error")
                {
                    AddedColumn = dataTable.Columns.Add(property.Name, typeof(string));
                    
                }
                else if (!property.PropertyType.IsEnum)
                    AddedColumn = dataTable.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
                else
                    AddedColumn = dataTable.Columns.Add(property.Name, typeof(string));
                
                // Only a column whose name equals primaryKeyName becomes the key; if no property
                // matches, the table has no primary key.
                if(AddedColumn.ColumnName == primaryKeyName)
                    dataTable.PrimaryKey = new DataColumn[] { AddedColumn };
            }

            return dataTable;
        }

        /// <summary>
        /// Value-type and string properties are copied as they are. A Status property is stored as
        /// its name, e.g. Downloaded becomes "Downloaded", and an Error property as its message or
        /// an empty string. Other enums and reference types are skipped.
        /// </summary>
        public void UpdateObjectInDataTable(DataRow dataRow, object obj)
        {
            foreach (var property in obj.GetType().GetProperties())
            {
                if ((property.PropertyType.IsValueType || property.PropertyType == typeof(string)) &&
                    !property.PropertyType.IsEnum)
                {

                    var obValue = property.GetValue(obj, null);
                    // A null value, e.g. an unset int?, leaves the cell unchanged, so a fresh row
                    // keeps DBNull there.
                    if (dataRow.Table.Columns.Contains(property.Name) && obValue != null)
                    {
                        dataRow[property.Name] = System.Convert.ChangeType(obValue, obValue.GetType());
                    }
                }
                else if (property.PropertyType == typeof(Ecert.Onsite.DocumentBase.Status))
                {                    
                    var obValue = (Ecert.Onsite.DocumentBase.Status)property.GetValue(obj, null);
                    if (dataRow.Table.Columns.Contains(property.Name))
                    {
                        dataRow[property.Name] = Enum.GetName(typeof(Ecert.Onsite.DocumentBase.Status), obValue);                        
                    }
                }
                else if (property.Name == "Error")
                {
                    var obValue = (Ecert.Onsite.DocumentBase.Error)property.GetValue(obj, null);
                    if (dataRow.Table.Columns.Contains(property.Name))
                    {
                        if (obValue == null)
                            dataRow[property.Name] = string.Empty;
                        else
                            dataRow[property.Name] = obValue.ErrorMessage;
                    }
                }
            }
        }

        public void AddObjectToDataTable(DataTable dataTable, object obj)
        {
            var dataRow = dataTable.NewRow();
            UpdateObjectInDataTable(dataRow, obj);
            // Rows.Add checks the filled row against the table's constraints, so a duplicate
            // primary key throws here rather than while filling.
            dataTable.Rows.Add(dataRow);
        }
    }
}
