/*
 * Reads rows filtered by two keys, @PK and @PK_Original, into a DataTable named
 * NachrichtenVerlaeufeLinks. InitUpdateCommands names the insert, update and delete procedures and
 * sets their command type, but adds no parameters to them. GetDaten fills the table through
 * DataAccessLayerBase.DataAccessBaseObject.FillData, then passes it to SetPK, with CleanUp running
 * in the finally block.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class NachrichtenVerlaeufeLinks : Dal
    {
      

        #region abstract impements

        /// <summary>
        /// After each Clear the command has an empty parameter list, so a call through it passes no
        /// row values to its procedure.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            #region INSERT
            this.DataAdapter.InsertCommand.Parameters.Clear();
            this.DataAdapter.InsertCommand.CommandText = "Ins_NachrichtenVerlaeufeLinks";
            this.DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            #endregion

            #region UPDATE
            this.DataAdapter.UpdateCommand.Parameters.Clear();
            this.DataAdapter.UpdateCommand.CommandText = "UP_NachrichtenVerlaeufeLinks";
            this.DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
            #endregion

            #region DELETE
            this.DataAdapter.DeleteCommand.Parameters.Clear();
            this.DataAdapter.DeleteCommand.CommandText = "Del_NachrichtenVerlaeufeLinks";
            this.DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
            #endregion
        }



        /// <summary>
        /// Reads param[0] and param[1]. Fewer than two entries throws IndexOutOfRangeException,
        /// which is rethrown after CleanUp.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable MyTable = new DataTable();

            try
            {
                this.DataAdapter.SelectCommand.Parameters.Clear();
                this.DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_NachrichtenVerlaeufeLinks";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Original", param[1]);
                // Filled through DataAccessLayerBase.DataAccessBaseObject rather than the
                // unqualified FillData call used by most other loaders.
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, MyTable);
                MyTable.TableName = "NachrichtenVerlaeufeLinks";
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
