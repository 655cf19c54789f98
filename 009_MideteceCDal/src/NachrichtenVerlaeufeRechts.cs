/*
 * Reads the rows for one @PK key into a DataTable named NachrichtenVerlaeufeRechts through the
 * Sel_NachrichtenVerlaeufeRechts procedure. InitUpdateCommands sets the procedure names and types
 * for insert, update and delete and leaves their parameter lists empty. The only difference from
 * NachrichtenVerlaeufeLinks is that it takes one filter value instead of two.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Midetec.eCDal;

namespace Midetec.eCDal
{
    public class NachrichtenVerlaeufeRechts : Dal
    {
        

        #region abstract impements

        /// <summary>
        /// Each Clear empties the list, and no parameters are added afterwards.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            #region INSERT
            this.DataAdapter.InsertCommand.Parameters.Clear();
            this.DataAdapter.InsertCommand.CommandText = "Ins_NachrichtenVerlaeufeRechts";
            this.DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            #endregion

            #region UPDATE
            this.DataAdapter.UpdateCommand.Parameters.Clear();
            this.DataAdapter.UpdateCommand.CommandText = "UP_NachrichtenVerlaeufeRechts";
            this.DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
            #endregion

            #region DELETE
            this.DataAdapter.DeleteCommand.Parameters.Clear();
            this.DataAdapter.DeleteCommand.CommandText = "Del_NachrichtenVerlaeufeRechts";
            this.DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
            #endregion
        }



        /// <summary>
        /// Only param[0] is used. An empty array throws before the fill, and the exception leaves
        /// the method after CleanUp.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable MyTable = new DataTable();

            try
            {
                this.DataAdapter.SelectCommand.Parameters.Clear();
                this.DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                this.DataAdapter.SelectCommand.CommandText = "Sel_NachrichtenVerlaeufeRechts";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                // Called through DataAccessLayerBase.DataAccessBaseObject. The table's rows and
                // columns are whatever the procedure returns.
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, MyTable);
                MyTable.TableName = "NachrichtenVerlaeufeRechts";
                SetPK(MyTable);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }

            return MyTable;
        }
        #endregion
    }
}
