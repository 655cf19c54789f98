/*
 * Moves BerichtBenutzer rows, keyed by PK_BerichtUser, between a DataTable and stored procedures.
 * GetDaten loads rows from Sel_BerichtBenutzer, either unfiltered or filtered by a value passed as
 * @FK_BerichtArt. InitUpdateCommands binds Ins_, UP_ and Del_BerichtBenutzer to the same column
 * names, so a loaded and edited table can be written back. The Del flag goes to insert, update and
 * delete alike.
 */
using System;
using System.Data;
using Midetec.eCDal;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class BerichtBenutzer : Dal
    {
        #region create Methoden

        public BerichtBenutzer()
        { }



        #endregion

        #region Basis Methoden



        protected override void InitUpdateCommands()
        {
            #region
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_BerichtBenutzer";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // PK_BerichtUser is InputOutput, so a key set by Ins_BerichtBenutzer is written back
            // into the row after the insert.
            DataAdapter.InsertCommand.Parameters.Add("@PK_BerichtUser", SqlDbType.UniqueIdentifier, 0, "PK_BerichtUser").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@FK_Bericht", SqlDbType.UniqueIdentifier, 0, "FK_Bericht");
            DataAdapter.InsertCommand.Parameters.Add("@StandardDrucker", SqlDbType.NVarChar, 0, "StandardDrucker");
            DataAdapter.InsertCommand.Parameters.Add("@StandardSchacht", SqlDbType.NVarChar, 0, "StandardSchacht");
            DataAdapter.InsertCommand.Parameters.Add("@ExportFormat", SqlDbType.NVarChar, 0, "ExportFormat");
            // AnzahlAusdruecke is the only Int parameter; the other row values go as
            // UniqueIdentifier, NVarChar or Bit.
            DataAdapter.InsertCommand.Parameters.Add("@AnzahlAusdruecke", SqlDbType.Int, 0, "AnzahlAusdruecke");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            // @FK_User is fixed to User when these commands are built rather than read from each
            // row.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", this.User);
            // TimeStamp is InputOutput, so the server's value replaces the row's after the insert.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            // PersonName and Del are bound to row columns as well, so the table being saved needs
            // them besides the key fields.
            DataAdapter.InsertCommand.Parameters.Add("@PersonName", SqlDbType.NVarChar, 0, "PersonName");
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            #endregion

            #region
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_BerichtBenutzer";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // The update uses exactly the insert's parameter set; only the procedure name differs.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_BerichtUser", SqlDbType.UniqueIdentifier, 0, "PK_BerichtUser").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Bericht", SqlDbType.UniqueIdentifier, 0, "FK_Bericht");
            DataAdapter.UpdateCommand.Parameters.Add("@StandardDrucker", SqlDbType.NVarChar, 0, "StandardDrucker");
            DataAdapter.UpdateCommand.Parameters.Add("@StandardSchacht", SqlDbType.NVarChar, 0, "StandardSchacht");
            DataAdapter.UpdateCommand.Parameters.Add("@ExportFormat", SqlDbType.NVarChar, 0, "ExportFormat");
            DataAdapter.UpdateCommand.Parameters.Add("@AnzahlAusdruecke", SqlDbType.Int, 0, "AnzahlAusdruecke");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", this.User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@PersonName", SqlDbType.NVarChar, 0, "PersonName");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            #endregion

            #region
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_BerichtBenutzer";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // Besides the key, this delete also passes the row's Del flag.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_BerichtUser", SqlDbType.UniqueIdentifier, 0, "PK_BerichtUser");
            DataAdapter.DeleteCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            #endregion
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            // Any exception is rethrown, and CleanUp runs in the finally block on both paths.
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_BerichtBenutzer";
                // The filter is added only when param[0] is null, and then param[1] supplies
                // @FK_BerichtArt, so the array needs at least two elements in that case. For {
                // null, "x" } the procedure gets @FK_BerichtArt = "x". For { "a", "x" } or an
                // empty array it runs with no parameters.
                if (param.Length > 0 && param[0] == null )
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_BerichtArt", param[1]);
                DataAccessBaseObject.FillData(DataAdapter, dt);
                // The table is named after the class before SetPK runs.
                dt.TableName = "BerichtBenutzer";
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
