/*
 * Loads and saves stored queries. GetDaten fills a table from Sel_Datenbankexplorer without
 * parameters, and InitUpdateCommands binds the insert and update procedures to that table's
 * columns by name. The write commands read the same column names that the select returns, so the
 * two have to match.
 */
#region namespaces

using System;
using System.Data;
using DataAccessLayerBase;

#endregion

namespace Midetec.eCDal
{
    public class Datenbankexplorer : Dal
    {
        #region constructor
        public Datenbankexplorer()
        {

        }
        #endregion

        #region Im- Export

        /// <summary>
        /// Each Add with a source column maps the parameter to that column of the row being
        /// written; a size of 0 leaves the length to follow from the value.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Datenbankexplorer";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

			DataAdapter.InsertCommand.Parameters.Add("@PK_Query", SqlDbType.UniqueIdentifier, 0, "PK_Query");
			DataAdapter.InsertCommand.Parameters.Add("@Query_Name", SqlDbType.NVarChar, 0, "Query_Name");
			DataAdapter.InsertCommand.Parameters.Add("@SQL_Query", SqlDbType.NVarChar, 0, "SQL_Query");
			DataAdapter.InsertCommand.Parameters.Add("@QueryBuilder_Query", SqlDbType.NText, 0, "QueryBuilder_Query");
			DataAdapter.InsertCommand.Parameters.Add("@PK_Person_Query", SqlDbType.Bit, 0, "PK_Person_Query");
			// As InputOutput, TimeStamp sends the row's value and receives the procedure's value,
			// which the adapter copies back into the row's TimeStamp column.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// FK_User is not bound to a column; it holds the User value current when this method
			// runs.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_Datenbankexplorer";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

			DataAdapter.UpdateCommand.Parameters.Add("@PK_Query", SqlDbType.UniqueIdentifier, 0, "PK_Query");
			DataAdapter.UpdateCommand.Parameters.Add("@Query_Name", SqlDbType.NVarChar, 0, "Query_Name");
			DataAdapter.UpdateCommand.Parameters.Add("@SQL_Query", SqlDbType.NVarChar, 0, "SQL_Query");
			DataAdapter.UpdateCommand.Parameters.Add("@QueryBuilder_Query", SqlDbType.NText, 0, "QueryBuilder_Query");
			DataAdapter.UpdateCommand.Parameters.Add("@PK_Person_Query", SqlDbType.Bit, 0, "PK_Person_Query");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.DeleteCommand.Parameters.Clear();
			// Deleted rows go to Del_Dummy, which receives no parameters from this method.
			DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

        }

        /// <summary>
        /// param is ignored, and the procedure is called without parameters.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable result = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Datenbankexplorer";
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result);
				result.TableName = "Datenbankexplorer";
				SetPK(result);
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
