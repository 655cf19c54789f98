/*
 * Stores and loads Kontrollor rows for one FK_Organ through four stored procedures on the shared
 * data adapter. Insert and update bind the same list of row columns plus the user, and both return
 * TimeStamp into the row. The delete sends the key and the user. GetDaten returns the filled table
 * from inside its try block, and the finally block still runs CleanUp before the caller gets the
 * table.
 */
using System;
using System.Data;
using System.Resources;
using DataAccessLayerBase;
using Midetec.eCDal.Properties;

namespace Midetec.eCDal
{
    /// <summary>
    ///     Summary description for Kontrollor.
    /// </summary>
    public class Kontrollor : Dal
    {
        /// <summary>Standardkonstruktor</summary>
        public Kontrollor()
        {
        }

        /// <summary>
        ///     SqlCommands für die UDPATE Methode initialisieren
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //Insert Commands Controller
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Kontrollor";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // The key is input only, so the row must hold PK_Kontrollor before the insert.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Kontrollor", SqlDbType.UniqueIdentifier, 0, "PK_Kontrollor");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
            DataAdapter.InsertCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
            DataAdapter.InsertCommand.Parameters.Add("@Aktiv", SqlDbType.Bit, 0, "Aktiv");
            // There are six Int counts in Min, Soll and Max pairs for Jahr and Zeit. Nothing in
            // this class checks their order, so any combination the procedure accepts is stored.
            DataAdapter.InsertCommand.Parameters.Add("@MinKontrollenJahr", SqlDbType.Int, 0, "MinKontrollenJahr");
            DataAdapter.InsertCommand.Parameters.Add("@MinKontrollenZeit", SqlDbType.Int, 0, "MinKontrollenZeit");
            DataAdapter.InsertCommand.Parameters.Add("@SollKontrollenJahr", SqlDbType.Int, 0, "SollKontrollenJahr");
            DataAdapter.InsertCommand.Parameters.Add("@SollKontrollenZeit", SqlDbType.Int, 0, "SollKontrollenZeit");
            DataAdapter.InsertCommand.Parameters.Add("@MaxKontrollenJahr", SqlDbType.Int, 0, "MaxKontrollenJahr");
            DataAdapter.InsertCommand.Parameters.Add("@MaxKontrollenZeit", SqlDbType.Int, 0, "MaxKontrollenZeit");
            DataAdapter.InsertCommand.Parameters.Add("@MehrtaegKontrMoegl", SqlDbType.Bit, 0, "MehrtaegKontrMoegl");
            DataAdapter.InsertCommand.Parameters.Add("@externalAuditor", SqlDbType.Bit,0, "externalAuditor");
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            // User is captured when the commands are built, not when each row is saved.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp");
            // The TimeStamp set by the procedure is copied back into the new row.
            DataAdapter.InsertCommand.Parameters["@TimeStamp"].Direction = ParameterDirection.InputOutput;

            //Update Commands Controller
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_Kontrollor";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            // The update mirrors the insert column for column. Keep both lists in step when a
            // column is added.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Kontrollor", SqlDbType.UniqueIdentifier, 0, "PK_Kontrollor");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
            DataAdapter.UpdateCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
            DataAdapter.UpdateCommand.Parameters.Add("@Aktiv", SqlDbType.Bit, 0, "Aktiv");
            DataAdapter.UpdateCommand.Parameters.Add("@MinKontrollenJahr", SqlDbType.Int, 0, "MinKontrollenJahr");
            DataAdapter.UpdateCommand.Parameters.Add("@MinKontrollenZeit", SqlDbType.Int, 0, "MinKontrollenZeit");
            DataAdapter.UpdateCommand.Parameters.Add("@SollKontrollenJahr", SqlDbType.Int, 0, "SollKontrollenJahr");
            DataAdapter.UpdateCommand.Parameters.Add("@SollKontrollenZeit", SqlDbType.Int, 0, "SollKontrollenZeit");
            DataAdapter.UpdateCommand.Parameters.Add("@MaxKontrollenJahr", SqlDbType.Int, 0, "MaxKontrollenJahr");
            DataAdapter.UpdateCommand.Parameters.Add("@MaxKontrollenZeit", SqlDbType.Int, 0, "MaxKontrollenZeit");
            DataAdapter.UpdateCommand.Parameters.Add("@MehrtaegKontrMoegl", SqlDbType.Bit, 0, "MehrtaegKontrMoegl");
            DataAdapter.UpdateCommand.Parameters.Add("@externalAuditor", SqlDbType.Bit, 0, "externalAuditor");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp");
            // The returned TimeStamp replaces the row's value, so the next update sends the newest
            // one.
            DataAdapter.UpdateCommand.Parameters["@TimeStamp"].Direction = ParameterDirection.InputOutput;

            //Delete Commands Controller
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Kontrollor";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.DeleteCommand.Parameters.Add("@PK_Kontrollor", SqlDbType.UniqueIdentifier, 0, "PK_Kontrollor");
            // Unlike the ZuOrgan classes, the delete also passes FK_User.
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }

        /// <summary>
        ///     Gibt die gesamten Daten der Kontroller-Tabelle zurück.
        /// </summary>
        /// <param name="param">eine Liste von Werte</param>
        /// <returns>ein DataTable mit den Kontrolloren</returns>
        public override DataTable GetDaten(string[] param)
        {
            var ds = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Kontrollor";

                // param[0] is the FK_Organ filter. A null or empty array throws before the query
                // runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Organ", param[0]);

                DataAccessBaseObject.FillData(DataAdapter, ds);

                ds.TableName = "Kontrollor";

                SetPK(ds);

                // Returning here still runs the finally block: CleanUp executes after the table is
                // chosen as the return value and before the caller receives it.
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CleanUp also runs when the catch block rethrows.
                CleanUp();
            }
        }
    }
}
