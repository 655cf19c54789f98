/*
 * Reads schema information from the connected SQL Server database: the output parameters of a
 * procedure, the column list of a table, and the names of user tables and procedures. Every method
 * reuses the inherited SelectCommand, clearing its parameters and replacing its text and type. The
 * two column methods append five Boolean flag columns, Ins, Up, Del, Where and Out, to the schema
 * rows. The ad-hoc queries against syscolumns and sysobjects switch the command to Text and set it
 * back to StoredProcedure after a successful fill.
 */
#region namespaces

using System;
using System.Data;
using DataAccessLayerBase;

#endregion

namespace Midetec.eCDal
{
    public class DB : Dal
    {
        #region constructor
        public DB()
        {

        }
        /// <summary>
        /// Returns the names in syscolumns with isoutparam = 1 for the object called table, which
        /// gives a stored procedure's output parameters. A null table is sent as DBNull, and an
        /// equality with NULL matches no sysobjects row, so the table comes back empty.
        /// </summary>
        public DataTable GetOutParam(string table)
        {
			var result = new DataSet();
            try
            {
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandText = "select name from syscolumns where id in(select id from sysobjects where name = @table) and isoutparam =1";
				DataAdapter.SelectCommand.CommandType = CommandType.Text;
				DataAdapter.SelectCommand.Parameters.AddWithValue("@table", (object)table ?? DBNull.Value);
				DataAdapter.Fill(result);
				// Restores StoredProcedure for later users of the shared command; this line is
				// reached only when Fill succeeds.
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

			}
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
			// Fill adds one table per result set, so Tables[0] holds the rows of this single
			// query.
			return result.Tables[0];
        }
        /// <summary>
        /// Calls sp_columns for table, drops most of its columns, renames Type_Name to Type and
        /// appends the five flag columns. It then replaces the contents of ds with that result,
        /// leaving the remaining schema columns such as COLUMN_NAME, PRECISION and LENGTH.
        /// </summary>
        public void GetColumns(string table, DataSet ds)
        {
            var result = new DataSet();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandText = "sp_columns";
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.Parameters.AddWithValue("@table_name ", table);
                DataAdapter.Fill(result);
                // If sp_columns returns no result set, the edits are skipped, and ds is still
                // cleared and merged with an empty DataSet.
                if (result.Tables.Count > 0)
                {
                    // Each Remove throws if the named column is absent, so this list has to match
                    // what sp_columns returns. Column lookups by name ignore case, which lets
                    // mixed-case names such as Table_Qualifier match the procedure's upper-case
                    // columns.
                    result.Tables[0].Columns.Remove("Table_Qualifier");
                    result.Tables[0].Columns.Remove("Table_Owner");
                    result.Tables[0].Columns.Remove("Table_Name");
                    result.Tables[0].Columns.Remove("Data_Type");
                    result.Tables[0].Columns["Type_Name"].ColumnName = "Type";
                    result.Tables[0].Columns.Remove("Scale");
                    result.Tables[0].Columns.Remove("Radix");
                    result.Tables[0].Columns.Remove("Nullable");
                    result.Tables[0].Columns.Remove("Remarks");
                    result.Tables[0].Columns.Remove("Column_Def");
                    result.Tables[0].Columns.Remove("Sql_Data_Type");
                    result.Tables[0].Columns.Remove("sql_DateTime_sub");
                    result.Tables[0].Columns.Remove("char_octet_length");
                    result.Tables[0].Columns.Remove("ordinal_position");
                    result.Tables[0].Columns.Remove("is_nullable");
                    result.Tables[0].Columns.Remove("ss_data_type");
                                                            
                    // The five flag columns are added with no default value, so every existing row
                    // holds DBNull in them.
                    result.Tables[0].Columns.Add("Ins", System.Type.GetType("System.Boolean"));
                    result.Tables[0].Columns.Add("Up", System.Type.GetType("System.Boolean"));
                    result.Tables[0].Columns.Add("Del", System.Type.GetType("System.Boolean"));
                    result.Tables[0].Columns.Add("Where", System.Type.GetType("System.Boolean"));
                    result.Tables[0].Columns.Add("Out", System.Type.GetType("System.Boolean"));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            // Runs only after the try block, so ds is left untouched when the query throws. Clear
            // empties the rows but keeps the schema, and Merge then adds the result's tables and
            // rows.
            ds.Clear();
            ds.Merge(result);
        }
        /// <summary>
        /// sp_help returns several result sets for a table, and the second one, Tables[1], lists
        /// its columns. That table is returned with the five flag columns added, or null when fewer
        /// than two result sets come back.
        /// </summary>
        public DataTable GetColumns(string table)
        {
            var result = new DataSet();
			
			try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandText = "sp_help";
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.Parameters.AddWithValue("@objname", table);
				result.Clear();
				DataAdapter.Fill(result);

				if (result.Tables.Count > 1)
				{
					result.Tables[1].Columns.Add("Ins", System.Type.GetType("System.Boolean"));
					result.Tables[1].Columns.Add("Up", System.Type.GetType("System.Boolean"));
					result.Tables[1].Columns.Add("Del", System.Type.GetType("System.Boolean"));
					result.Tables[1].Columns.Add("Where", System.Type.GetType("System.Boolean"));
					result.Tables[1].Columns.Add("Out", System.Type.GetType("System.Boolean"));

				}
			}
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
			if (result.Tables.Count > 1)
			{
				return result.Tables[1];
			}
			else
			{
				return null;
			}
        }
		
		
		/// <summary>
		/// Lists user tables (type U) from sysobjects, leaving out names that start with dt and
		/// sorting by name; the result has the columns type and object.
		/// </summary>
		public DataTable GetTables()
        {
            var result = new DataTable();
			
			DataAdapter.SelectCommand.Parameters.Clear();
			DataAdapter.SelectCommand.CommandText = "select type,  object_name(id) object from sysobjects where type in (N'U') and left(object_name(id) ,2) <> 'dt' order by object";
			DataAdapter.SelectCommand.CommandType = CommandType.Text;
			try
            {
                DataAccessBaseObject.FillData(DataAdapter, result);
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
			}
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return result;
        }

        /// <summary>
        /// Same query as GetTables but for stored procedures (type P), with the same dt filter and
        /// ordering.
        /// </summary>
        public DataTable GetProcedures()
        {
            var result = new DataTable();

            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "select type,  object_name(id) object from sysobjects where type in (N'P') and left(object_name(id) ,2) <> 'dt' order by object";
            DataAdapter.SelectCommand.CommandType = CommandType.Text;
            try
            {
                DataAccessBaseObject.FillData(DataAdapter, result);
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return result;
        }
        #endregion

    }
}
