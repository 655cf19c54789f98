/*
 * Maps KontrollStelleZuOrgan rows to insert, update and delete stored procedures, and loads the
 * rows for one FK_Organ. Insert and update bind the same four Guid columns plus the user, and both
 * return TimeStamp into the row. The delete sends only the key. GetDaten refills a new table from
 * the shared select command on every call.
 */
using System;
using System.Data;
using System.Resources;
using DataAccessLayerBase;
using Midetec.eCDal.Properties;

namespace Midetec.eCDal
{
    /// <summary>
    ///     Summary description for KontrollStelleZuOrgan.
    /// </summary>
    public class KontrollStelleZuOrgan : Dal
    {
        /// <summary>Standardkonstruktor</summary>
        public KontrollStelleZuOrgan()
        {
        }

        /// <summary>
        ///     SqlCommands für die UDPATE Methode initialisieren
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //Insert Commands User
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_KontrollStelleZuOrgan";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // The row must already hold its PK_KontrollStelleZuOrgan, because the key is input
            // only.
            DataAdapter.InsertCommand.Parameters.Add("@PK_KontrollStelleZuOrgan", SqlDbType.UniqueIdentifier, 0,
                "PK_KontrollStelleZuOrgan");
            DataAdapter.InsertCommand.Parameters.Add("@FK_KontrollStelle", SqlDbType.UniqueIdentifier, 0,
                "FK_KontrollStelle");
            // FK_Person comes before FK_Organ here and after it in the update. With
            // CommandType.StoredProcedure, SqlClient passes parameters by name, so the order does
            // not matter.
            DataAdapter.InsertCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
            // User is read once here, so every saved row carries the value that was current when
            // the commands were initialised.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp");
            // Setting Direction through the indexer after Add has the same effect as the chained
            // form in KonZertAuftrag. The TimeStamp returned by the procedure replaces the row's
            // value, and the next update sends that value back.
            DataAdapter.InsertCommand.Parameters["@TimeStamp"].Direction = ParameterDirection.InputOutput;

            //Update Commands User
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_KontrollStelleZuOrgan";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Add("@PK_KontrollStelleZuOrgan", SqlDbType.UniqueIdentifier, 0,
                "PK_KontrollStelleZuOrgan");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KontrollStelle", SqlDbType.UniqueIdentifier, 0,
                "FK_KontrollStelle");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp");
            DataAdapter.UpdateCommand.Parameters["@TimeStamp"].Direction = ParameterDirection.InputOutput;

            //Delete Commands User
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_KontrollStelleZuOrgan";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            // The delete sends only the key, with no @FK_User, unlike Kontrollor's delete.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_KontrollStelleZuOrgan", SqlDbType.UniqueIdentifier, 0,
                "PK_KontrollStelleZuOrgan");
        }

        /// <summary>
        ///     Gibt die gesamten Daten der KontrollStelleZuOrgan-Tabelle zurück.
        /// </summary>
        /// <param name="param">eine Liste von Werte</param>
        /// <returns>ein DataTable mit den KontrollStelleZuOrgan</returns>
        public override DataTable GetDaten(string[] param)
        {
            var ds = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KontrollStelleZuOrgan";
                // param[0] is the FK_Organ filter. A null array or an empty one throws before any
                // query runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Organ", param[0]);

                DataAccessBaseObject.FillData(DataAdapter, ds);
                ds.TableName = "KontrollStelleZuOrgan";

                // This class calls SetPKConstraints on the filled table, where KontrollZeitZuOrgan
                // and Kontrollor call SetPK.
                SetPKConstraints(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CleanUp runs after both success and a rethrown exception.
                CleanUp();
            }
            return ds;
        }
    }
}
