/*
 * Reads and writes BerichtArt rows through stored procedures. GetDaten fills a table named
 * BerichtArt from Sel_BerichtArt with no filter. InitUpdateCommands points the adapter's insert,
 * update and delete commands at Ins_BerichtArt, UP_BerichtArt and Del_BerichtArt. Their parameters
 * are bound to the same column names, so a table loaded here and then edited matches what those
 * commands read.
 */
using System;
using System.Data;
using Midetec.eCDal;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class BerichtArt : Dal
    {
        #region create Methoden

        public BerichtArt()
        { }



        #endregion

        #region Basis Methoden

        protected override void InitUpdateCommands()
        {
            #region
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_BerichtArt";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // InputOutput lets a key set by the procedure flow back into the row's PK_BerichtArt
            // column after the insert; size 0 leaves the size to the value.
            DataAdapter.InsertCommand.Parameters.Add("@PK_BerichtArt", SqlDbType.UniqueIdentifier, 0, "PK_BerichtArt").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@BerichtArt", SqlDbType.NVarChar, 0, "BerichtArt");
            // @FK_User takes the User value present when these commands are built, not a row
            // column, so every row written through this adapter carries that same value.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", this.User);
            // TimeStamp is InputOutput, so the value the procedure returns replaces the row's
            // TimeStamp after each write.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            #endregion

            #region
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_BerichtArt";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_BerichtArt", SqlDbType.UniqueIdentifier, 0, "PK_BerichtArt").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@BerichtArt", SqlDbType.NVarChar, 0, "BerichtArt");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", this.User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            #endregion

            #region
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_BerichtArt";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // Delete sends only the key; none of the row's other columns reach Del_BerichtArt.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_BerichtArt", SqlDbType.UniqueIdentifier, 0, "PK_BerichtArt");
            #endregion
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            // Any failure is rethrown to the caller, and CleanUp in the finally block runs whether
            // the fill succeeds or not.
            try
            {
                // Clearing first drops parameters an earlier call left on the shared select
                // command; Sel_BerichtArt gets none, and param is never read here.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_BerichtArt";
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "BerichtArt";
                SetPK(dt);
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { CleanUp(); }

            return dt;
        }

        #endregion
    }
}
