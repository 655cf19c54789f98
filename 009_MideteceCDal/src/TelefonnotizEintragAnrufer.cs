/*
 * Reads rows through Sel_TelefonnotizEintragAnrufer for the value in param[0], and can also pass a
 * second value as @FK_PersonList. InitUpdateCommands only sets procedure names on the shared
 * DataAdapter's insert, update and delete commands and binds no parameters to them. The result is
 * named TelefonnotizEintragAnrufer and passed through SetPK.
 */
namespace Midetec.eCDal
{
    using System;
    using System.Data;

    using DataAccessLayerBase;


    public class TelefonnotizEintragAnrufer: Dal
    {
        public TelefonnotizEintragAnrufer()
        {
        }

        #region Initialisierung

        /// <summary>
        /// Update-/Insert-/Deletebefehlen zuweisen
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //--> Insert
            DataAdapter.InsertCommand.Parameters.Clear();

            // No parameters are added to any of these three commands, so whichever procedure runs
            // receives no row column values.
            DataAdapter.InsertCommand.CommandText = "Ins_TelefonnotizEintragAnrufer";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            //<-- Insert

            //--> Update
            DataAdapter.UpdateCommand.Parameters.Clear();

            DataAdapter.UpdateCommand.CommandText = "UP_TelefonnotizEintragAnrufer";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            //<-- Update

            //--> Delete
            DataAdapter.DeleteCommand.Parameters.Clear();

            DataAdapter.DeleteCommand.CommandText = "Del_TelefonnotizEintragAnrufer";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            //<-- Delete
        }

        #endregion



        #region Daten

        /// <summary>
        /// Daten holen
        /// </summary>
        /// <param name="param">Eine string[] mit den Parametern welche zum Abfragen der Daten nötig sind</param>
        /// <returns>DataTable</returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable d = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_TelefonnotizEintragAnrufer";
                // param[0] must exist and goes to @FK_Person.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[0]);

                // The second value is sent only when the array has exactly two elements. {"a"}
                // sends @FK_Person alone, {"a","b"} sends both, and {"a","b","c"} again sends only
                // @FK_Person.
                if (param.Length == 2)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_PersonList", param[1]);

                DataAccessBaseObject.FillData(DataAdapter, d);

                d.TableName = "TelefonnotizEintragAnrufer";

                SetPK(d);

                return d;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CleanUp runs after the return and after a rethrown exception alike.
                CleanUp();
            }
        }

        #endregion
    }
}
