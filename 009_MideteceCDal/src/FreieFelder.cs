/*
 * Builds insert, update and delete stored-procedure commands for rows holding a FeldWert linked to
 * FK_Einstiegsseite and FK_LeitfadenZuFreieFelder, and loads those rows for one FK_Einstiegsseite.
 * Column-bound parameters pull values from each changed row when the adapter runs, and the user is
 * fixed from base.User when the commands are built. GetDaten fills a DataTable named FreieFelder
 * and calls CleanUp whether or not the fill succeeds.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class FreieFelder : Midetec.eCDal.Dal
    {
        public FreieFelder()
        {
        }

        /// <summary>
        /// Insert and update send the same seven parameters in the same order. Each list is cleared
        /// first, so a rebuild does not append duplicates.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            this.DataAdapter.InsertCommand.Parameters.Clear();
            this.DataAdapter.InsertCommand.CommandText = "Ins_FreieFelder";
            this.DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            this.DataAdapter.InsertCommand.Parameters.Add("@PK_FreieFelder", SqlDbType.UniqueIdentifier, 0, "PK_FreieFelder");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_Einstiegsseite", SqlDbType.UniqueIdentifier, 0, "FK_Einstiegsseite");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_LeitfadenZuFreieFelder", SqlDbType.UniqueIdentifier, 0, "FK_LeitfadenZuFreieFelder");
            this.DataAdapter.InsertCommand.Parameters.Add("@FeldWert", SqlDbType.NVarChar, 0, "FeldWert");
            // Del is an ordinary Bit column sent with insert and update. It is separate from the
            // delete command below, which removes a row by PK_FreieFelder alone.
            this.DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            this.DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", base.User);
            this.DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            this.DataAdapter.UpdateCommand.Parameters.Clear();
            this.DataAdapter.UpdateCommand.CommandText = "UP_FreieFelder";
            this.DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            this.DataAdapter.UpdateCommand.Parameters.Add("@PK_FreieFelder", SqlDbType.UniqueIdentifier, 0, "PK_FreieFelder");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_Einstiegsseite", SqlDbType.UniqueIdentifier, 0, "FK_Einstiegsseite");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_LeitfadenZuFreieFelder", SqlDbType.UniqueIdentifier, 0, "FK_LeitfadenZuFreieFelder");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FeldWert", SqlDbType.NVarChar, 0, "FeldWert");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            this.DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", base.User);
            // The procedure's TimeStamp output can be copied back into the row, which keeps the
            // row's value current for its next update.
            this.DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            this.DataAdapter.DeleteCommand.Parameters.Clear();
            this.DataAdapter.DeleteCommand.CommandText = "Del_FreieFelder";
            this.DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            this.DataAdapter.DeleteCommand.Parameters.Add("@PK_FreieFelder", SqlDbType.UniqueIdentifier, 0, "PK_FreieFelder");
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable tb = new DataTable();

            try
            {
                this.DataAdapter.SelectCommand.Parameters.Clear();
                this.DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                this.DataAdapter.SelectCommand.CommandText = "Sel_FreieFelder";

                // Only param[0] is read, and it is sent as a string. An empty array throws
                // IndexOutOfRangeException inside the try, and CleanUp still runs.
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Einstiegsseite", param[0]);

                DataAccessBaseObject.FillData(this.DataAdapter, tb);
                tb.TableName = "FreieFelder";
                this.SetPK(tb);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.CleanUp();
            }

            return tb;
        }
    }
}
