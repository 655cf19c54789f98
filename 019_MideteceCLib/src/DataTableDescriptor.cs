/*
 * Builds a DataTable inside a DataSet from a table name, an optional primary-key column and a list
 * of column descriptors, and creates it only when the DataSet has no table by that name. The
 * instance method and the static overload that takes loose arguments both pass into the static
 * overload that takes a descriptor, so all creation logic lives there.
 */
using System;
using System.Data;
using System.Linq;

namespace Midetec.eCLib
{
  internal class DataTableDescriptor
  {
    public readonly string TableName;
    public readonly string PK_ColumnName;
    public readonly DataColumnDescriptor[] ColDescriptors;
    
    public DataTableDescriptor(string tableName, string pk_ColName, params DataColumnDescriptor[] colDescriptors)
    {
      TableName = tableName;
      PK_ColumnName = pk_ColName;
      ColDescriptors = colDescriptors;
    }

    public DataTable makeSureTableExists(DataSet ds) {
      return makeSureTableExists(ds, this);
    }
   
    public static DataTable makeSureTableExists(DataSet ds, string tableName, string pk_Col, params DataColumnDescriptor[] cols)
    {
      return makeSureTableExists(ds, new DataTableDescriptor(tableName, pk_Col, cols));
    }

    public static DataTable makeSureTableExists(DataSet ds, DataTableDescriptor tableDescriptor)
    {
      string tableName = tableDescriptor.TableName;
      DataColumnDescriptor[] cols = tableDescriptor.ColDescriptors;
      string pk_Col = tableDescriptor.PK_ColumnName;

      // An existing table is returned unchanged and its columns are not compared with the
      // descriptor, so a table created earlier with other columns keeps them.
      DataTable workTable = ds.Tables[tableName];
      if (workTable != null) return workTable;

      workTable = ds.Tables.Add(tableName);
      if (cols != null)
      {
        DataColumn col;
        for (int i = 0; i < cols.Length; i++)
        {
          col = workTable.Columns.Add(cols[i].ColName, cols[i].ColumnType);
          // A null default leaves the column's own default in place. A descriptor built with the
          // two-argument constructor always has null here.
          if (cols[i].DefaultValue != null)
            col.DefaultValue = cols[i].DefaultValue;
        }
      }
      // The key is set only when the named column is in the table. An empty or unknown name leaves
      // the table without a primary key.
      if (!String.IsNullOrEmpty(pk_Col) && workTable.Columns.Contains(pk_Col))
        workTable.PrimaryKey = new DataColumn[1] {workTable.Columns[pk_Col]};

      return workTable;
    }
  }

  internal struct DataColumnDescriptor
  {
    public readonly string ColName;
    public readonly object DefaultValue;
    public readonly Type ColumnType;

    public DataColumnDescriptor(string colName, Type colType)
      :this(colName, colType, null)
    {}

    public DataColumnDescriptor(string colName, Type colType, object defaultValue)
    {
      ColName = colName;
      ColumnType = colType;
      DefaultValue = defaultValue;
    }
  }
}
