/*
 * Builds the stored-procedure commands that a data adapter uses to insert, update and delete rows
 * of a document table, and loads that table through a four-value lookup. InitUpdateCommands binds
 * each procedure parameter to a same-named DataRow column, so the adapter reads the values from
 * each changed row when it runs the command. GetDaten reuses the adapter's select command, fills a
 * new DataTable named FileManager and calls CleanUp whether or not the fill succeeds. Both methods
 * work on the DataAdapter inherited from Dal, which is shared by every call on the same instance.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class FileManager : Midetec.eCDal.Dal
    {
        public FileManager()
        {
        }

        /// <summary>
        /// Each parameter list is cleared before it is filled, so running this again replaces the
        /// list instead of appending duplicate names. Insert and update send the same fifteen
        /// parameters in the same order, while delete needs only the key and the user.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            this.DataAdapter.InsertCommand.Parameters.Clear();
            this.DataAdapter.InsertCommand.CommandText = "Ins_FileManager";
            this.DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // Size 0 plus a source column name means the value is read from the row's PK_Document
            // column when the adapter runs the command, not fixed here. The same pattern holds for
            // every column-bound parameter below.
            this.DataAdapter.InsertCommand.Parameters.Add("@PK_Document", SqlDbType.UniqueIdentifier, 0, "PK_Document");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_Objekt", SqlDbType.UniqueIdentifier, 0, "FK_Objekt");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            this.DataAdapter.InsertCommand.Parameters.Add("@Filename", SqlDbType.NVarChar, 0, "Filename");
            this.DataAdapter.InsertCommand.Parameters.Add("@UNCPfad", SqlDbType.NVarChar, 0, "UNCPfad");
            this.DataAdapter.InsertCommand.Parameters.Add("@FileSize", SqlDbType.Int, 0, "FileSize");
            this.DataAdapter.InsertCommand.Parameters.Add("@ContentType", SqlDbType.NVarChar, 0, "ContentType");
            this.DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            this.DataAdapter.InsertCommand.Parameters.Add("@CheckedOut", SqlDbType.Int, 0, "CheckedOut");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_PersonCheckedOutUser", SqlDbType.UniqueIdentifier, 0, "FK_PersonCheckedOutUser");
            this.DataAdapter.InsertCommand.Parameters.Add("@DigitalerAkt", SqlDbType.Bit, 0, "DigitalerAkt");
            this.DataAdapter.InsertCommand.Parameters.Add("@Aenderungsdatum", SqlDbType.DateTime, 0, "Aenderungsdatum");
            this.DataAdapter.InsertCommand.Parameters.Add("@Systemfileart", SqlDbType.Int, 0, "Systemfileart");
            // Unlike the column-bound parameters, FK_User holds the value of base.User read when
            // this method runs, so every row in one update pass carries the same user, and a later
            // change to User is only seen once the commands are built again.
            this.DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", base.User);
            // InputOutput sends the row's current TimeStamp and allows the value the procedure
            // writes back to be copied into the row's TimeStamp column, so the next update of that
            // row carries the new value.
            this.DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            this.DataAdapter.UpdateCommand.Parameters.Clear();
            this.DataAdapter.UpdateCommand.CommandText = "Up_FileManager";
            this.DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            this.DataAdapter.UpdateCommand.Parameters.Add("@PK_Document", SqlDbType.UniqueIdentifier, 0, "PK_Document");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_Objekt", SqlDbType.UniqueIdentifier, 0, "FK_Objekt");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Filename", SqlDbType.NVarChar, 0, "Filename");
            this.DataAdapter.UpdateCommand.Parameters.Add("@UNCPfad", SqlDbType.NVarChar, 0, "UNCPfad");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FileSize", SqlDbType.Int, 0, "FileSize");
            this.DataAdapter.UpdateCommand.Parameters.Add("@ContentType", SqlDbType.NVarChar, 0, "ContentType");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            this.DataAdapter.UpdateCommand.Parameters.Add("@CheckedOut", SqlDbType.Int, 0, "CheckedOut");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_PersonCheckedOutUser", SqlDbType.UniqueIdentifier, 0, "FK_PersonCheckedOutUser");
            this.DataAdapter.UpdateCommand.Parameters.Add("@DigitalerAkt", SqlDbType.Bit, 0, "DigitalerAkt");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Aenderungsdatum", SqlDbType.DateTime, 0, "Aenderungsdatum");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Systemfileart", SqlDbType.Int, 0, "Systemfileart");
            this.DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", base.User);
            this.DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            this.DataAdapter.DeleteCommand.Parameters.Clear();
            this.DataAdapter.DeleteCommand.CommandText = "Del_FileManager";
            this.DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            this.DataAdapter.DeleteCommand.Parameters.Add("@PK_Document", SqlDbType.UniqueIdentifier, 0, "PK_Document");
            // The delete procedure receives the key and the current user only; no TimeStamp is
            // sent.
            this.DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", base.User);
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable tb = new DataTable();

            try
            {
                this.DataAdapter.SelectCommand.Parameters.Clear();
                this.DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                this.DataAdapter.SelectCommand.CommandText = "Sel_ServerFiles";

                // param must hold at least four entries, or indexing throws
                // IndexOutOfRangeException inside the try; the exception is passed on and CleanUp
                // still runs. All four values are sent as strings, and here FK_User comes from
                // param[3], not from base.User.
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Systemfileart", param[0]);
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Objekt", param[1]);
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[2]);
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", param[3]);

                DataAccessBaseObject.FillData(this.DataAdapter, tb);
                tb.TableName = "FileManager";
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
