/*
 * Writes and reads KontrollZeitZuOrgan rows through stored procedures: per FK_Organ, a date range,
 * a text time range and seven Bit columns. Insert and update bind identical column lists, so a row
 * saves the same fields either way, and both return TimeStamp into the row. The delete needs only
 * the key. GetDaten loads all rows for one FK_Organ into a new named table and calls SetPK on it.
 */
using System;
using System.Data;
using System.Resources;
using DataAccessLayerBase;
using Midetec.eCDal.Properties;

namespace Midetec.eCDal
{
    /// <summary>
    ///     Summary description for KontrollZeitZuOrgan.
    /// </summary>
    public class KontrollZeitZuOrgan : Dal
    {
        /// <summary>Standardkonstruktor</summary>
        public KontrollZeitZuOrgan()
        {
        }

        /// <summary>
        ///     SqlCommands für die UDPATE Methode initialisieren
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //Insert Commands User
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_KontrollZeitZuOrgan";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // The key is input only, so the row must carry its PK_KontrollZeitZuOrgan before it is
            // inserted.
            DataAdapter.InsertCommand.Parameters.Add("@PK_KontrollZeitZuOrgan", SqlDbType.UniqueIdentifier, 0,
                "PK_KontrollZeitZuOrgan");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
            DataAdapter.InsertCommand.Parameters.Add("@DatumVon", SqlDbType.DateTime, 0, "DatumVon");
            DataAdapter.InsertCommand.Parameters.Add("@DatumBis", SqlDbType.DateTime, 0, "DatumBis");
            // UhrzeitVon and UhrzeitBis travel as NVarChar with size 0, so SqlClient takes the
            // length from each value. No time format is checked in this class.
            DataAdapter.InsertCommand.Parameters.Add("@UhrzeitVon", SqlDbType.NVarChar, 0, "UhrzeitVon");
            DataAdapter.InsertCommand.Parameters.Add("@UhrzeitBis", SqlDbType.NVarChar, 0, "UhrzeitBis");
            // The seven Bit parameters map one to one onto row columns of the same names. A DBNull
            // in a row column is sent as NULL.
            DataAdapter.InsertCommand.Parameters.Add("@Mo", SqlDbType.Bit, 0, "Mo");
            DataAdapter.InsertCommand.Parameters.Add("@Di", SqlDbType.Bit, 0, "Di");
            DataAdapter.InsertCommand.Parameters.Add("@Mi", SqlDbType.Bit, 0, "Mi");
            DataAdapter.InsertCommand.Parameters.Add("@Do", SqlDbType.Bit, 0, "Do");
            DataAdapter.InsertCommand.Parameters.Add("@Fr", SqlDbType.Bit, 0, "Fr");
            DataAdapter.InsertCommand.Parameters.Add("@Sa", SqlDbType.Bit, 0, "Sa");
            DataAdapter.InsertCommand.Parameters.Add("@So", SqlDbType.Bit, 0, "So");
            // User is captured now, so all rows saved through these commands share the user value
            // from initialisation time.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp");
            // The procedure's TimeStamp comes back into the inserted row.
            DataAdapter.InsertCommand.Parameters["@TimeStamp"].Direction = ParameterDirection.InputOutput;

            //Update Commands User
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_KontrollZeitZuOrgan";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            // The update list repeats the insert list column for column. A column added to only
            // one of them would make inserts and updates store different fields.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_KontrollZeitZuOrgan", SqlDbType.UniqueIdentifier, 0,
                "PK_KontrollZeitZuOrgan");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
            DataAdapter.UpdateCommand.Parameters.Add("@DatumVon", SqlDbType.DateTime, 0, "DatumVon");
            DataAdapter.UpdateCommand.Parameters.Add("@DatumBis", SqlDbType.DateTime, 0, "DatumBis");
            DataAdapter.UpdateCommand.Parameters.Add("@UhrzeitVon", SqlDbType.NVarChar, 0, "UhrzeitVon");
            DataAdapter.UpdateCommand.Parameters.Add("@UhrzeitBis", SqlDbType.NVarChar, 0, "UhrzeitBis");
            DataAdapter.UpdateCommand.Parameters.Add("@Mo", SqlDbType.Bit, 0, "Mo");
            DataAdapter.UpdateCommand.Parameters.Add("@Di", SqlDbType.Bit, 0, "Di");
            DataAdapter.UpdateCommand.Parameters.Add("@Mi", SqlDbType.Bit, 0, "Mi");
            DataAdapter.UpdateCommand.Parameters.Add("@Do", SqlDbType.Bit, 0, "Do");
            DataAdapter.UpdateCommand.Parameters.Add("@Fr", SqlDbType.Bit, 0, "Fr");
            DataAdapter.UpdateCommand.Parameters.Add("@Sa", SqlDbType.Bit, 0, "Sa");
            DataAdapter.UpdateCommand.Parameters.Add("@So", SqlDbType.Bit, 0, "So");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp");
            // After each update, the returned TimeStamp overwrites the row's value, so the
            // following save of the same row sends the newest one.
            DataAdapter.UpdateCommand.Parameters["@TimeStamp"].Direction = ParameterDirection.InputOutput;

            //Delete Commands User
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_KontrollZeitZuOrgan";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            // The delete identifies the row by its key only and passes no user.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_KontrollZeitZuOrgan", SqlDbType.UniqueIdentifier, 0,
                "PK_KontrollZeitZuOrgan");
        }

        /// <summary>
        ///     Gibt die gesamten Daten der KontrollZeitZuOrgan-Tabelle zurück.
        /// </summary>
        /// <param name="param">eine Liste von Werte</param>
        /// <returns>ein DataTable mit den KontrollZeitZuOrgan</returns>
        public override DataTable GetDaten(string[] param)
        {
            var ds = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KontrollZeitZuOrgan";
                // The FK_Organ value is taken from param[0] and sent as a string.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Organ", param[0]);

                DataAccessBaseObject.FillData(DataAdapter, ds);
                ds.TableName = "KontrollZeitZuOrgan";

                // SetPK is applied only after the fill and naming, once the columns exist.
                SetPK(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CleanUp runs after success and after a rethrown exception alike.
                CleanUp();
            }
            return ds;
        }
    }
}
