/*
 * Builds insert, update and delete stored-procedure commands for rows carrying Bezeichnung,
 * FeldlaengeMin, FeldlaengeMax, FK_FeldFormat, Pflichtfeld and Del, and loads the full table with
 * a parameterless select. The write commands take their values from same-named row columns when
 * the adapter runs them, except FK_User, which is fixed from base.User when the commands are
 * built. GetDaten fills a DataTable named FreieFelderArt, calls SetPK on it and runs CleanUp
 * whether or not the fill succeeds.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class FreieFelderArt : Midetec.eCDal.Dal
    {
        public FreieFelderArt()
        {
        }

        /// <summary>
        /// Clearing each parameter list first lets the method run again without doubling the
        /// parameters. Insert and update carry the same nine parameters in the same order.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            this.DataAdapter.InsertCommand.Parameters.Clear();
            this.DataAdapter.InsertCommand.CommandText = "Ins_FreieFelderArt";
            this.DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            this.DataAdapter.InsertCommand.Parameters.Add("@PK_FreieFelderArt", SqlDbType.UniqueIdentifier, 0, "PK_FreieFelderArt");
            this.DataAdapter.InsertCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            this.DataAdapter.InsertCommand.Parameters.Add("@FeldlaengeMin", SqlDbType.Int, 0, "FeldlaengeMin");
            this.DataAdapter.InsertCommand.Parameters.Add("@FeldlaengeMax", SqlDbType.Int, 0, "FeldlaengeMax");
            // FK_FeldFormat is bound as Int while this table's own key is UniqueIdentifier, so the
            // row's FK_FeldFormat column has to hold a value that converts to an integer.
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_FeldFormat", SqlDbType.Int, 0, "FK_FeldFormat");
            this.DataAdapter.InsertCommand.Parameters.Add("@Pflichtfeld", SqlDbType.Bit, 0, "Pflichtfeld");
            this.DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            this.DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", base.User);
            this.DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            this.DataAdapter.UpdateCommand.Parameters.Clear();
            this.DataAdapter.UpdateCommand.CommandText = "UP_FreieFelderArt";
            this.DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            this.DataAdapter.UpdateCommand.Parameters.Add("@PK_FreieFelderArt", SqlDbType.UniqueIdentifier, 0, "PK_FreieFelderArt");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FeldlaengeMin", SqlDbType.Int, 0, "FeldlaengeMin");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FeldlaengeMax", SqlDbType.Int, 0, "FeldlaengeMax");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_FeldFormat", SqlDbType.Int, 0, "FK_FeldFormat");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Pflichtfeld", SqlDbType.Bit, 0, "Pflichtfeld");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            // FK_User is a value captured when the commands are built, so rows saved after a
            // change of base.User still carry the earlier user until this method runs again.
            this.DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", base.User);
            this.DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            this.DataAdapter.DeleteCommand.Parameters.Clear();
            this.DataAdapter.DeleteCommand.CommandText = "Del_FreieFelderArt";
            this.DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            // Delete is keyed by PK_FreieFelderArt only and sends neither the user nor a
            // TimeStamp.
            this.DataAdapter.DeleteCommand.Parameters.Add("@PK_FreieFelderArt", SqlDbType.UniqueIdentifier, 0, "PK_FreieFelderArt");
        }

        /// <summary>
        /// param is not read, so the result is the same for any argument, including null.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable tb = new DataTable();

            try
            {
                this.DataAdapter.SelectCommand.Parameters.Clear();
                this.DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                this.DataAdapter.SelectCommand.CommandText = "Sel_FreieFelderArt";

                DataAccessBaseObject.FillData(this.DataAdapter, tb);
                tb.TableName = "FreieFelderArt";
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
