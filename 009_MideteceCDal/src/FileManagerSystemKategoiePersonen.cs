/*
 * Prepares a data adapter that writes only through its insert command, and reads rows for one file
 * category and one assigned person. Inserts go through Ins_FileManagerSystemKategoiePersonen with
 * row-bound parameters plus a fixed FK_User. The update and delete commands call UP_Dummy and
 * Del_Dummy without any parameters. GetDaten fills a DataTable named
 * FileManagerSystemKategoiePersonen and calls CleanUp in every case.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class FileManagerSystemKategoiePersonen : Midetec.eCDal.Dal
    {
        public FileManagerSystemKategoiePersonen()
        {
        }

        protected override void InitUpdateCommands()
        {
            this.DataAdapter.InsertCommand.Parameters.Clear();
            this.DataAdapter.InsertCommand.CommandText = "Ins_FileManagerSystemKategoiePersonen";
            this.DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            this.DataAdapter.InsertCommand.Parameters.Add("@PK_Plaene", SqlDbType.UniqueIdentifier, 0, "PK_Plaene");
            // PK_Systemfileart is bound as Int here, while GetDaten sends its value as a string.
            this.DataAdapter.InsertCommand.Parameters.Add("@PK_Systemfileart", SqlDbType.Int, 0, "PK_Systemfileart");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_ZugeordnetePerson", SqlDbType.UniqueIdentifier, 0, "FK_ZugeordnetePerson");
            this.DataAdapter.InsertCommand.Parameters.Add("@Filename", SqlDbType.NVarChar, 0, "Filename");
            this.DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_Document", SqlDbType.UniqueIdentifier, 0, "FK_Document");
            this.DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", base.User);
            this.DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            this.DataAdapter.UpdateCommand.Parameters.Clear();
            // Update and delete get no parameters at all, so nothing the procedures do on those
            // paths is driven by the row's values.
            this.DataAdapter.UpdateCommand.CommandText = "UP_Dummy";
            this.DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            this.DataAdapter.DeleteCommand.Parameters.Clear();
            this.DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
            this.DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable tb = new DataTable();

            try
            {
                this.DataAdapter.SelectCommand.Parameters.Clear();
                this.DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                this.DataAdapter.SelectCommand.CommandText = "Sel_FileManagerSystemKategoiePersonen";

                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Systemfileart", param[0]);
                // param[1] must parse as a Guid, for example in the 32-hex-digit hyphenated form.
                // Anything else throws FormatException and null throws ArgumentNullException, both
                // inside the try, so CleanUp still runs.
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_ZugeordnetePerson", new System.Guid(param[1]));

                DataAccessBaseObject.FillData(this.DataAdapter, tb);
                tb.TableName = "FileManagerSystemKategoiePersonen";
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
