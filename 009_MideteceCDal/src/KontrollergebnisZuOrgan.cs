/*
 * Loads the KontrollergebnisZuOrgan rows for one FK_Organ in the current Sprache, and saves
 * changes to them through a single update procedure. The insert and delete commands point at
 * procedures named Ins_Dummy and Del_Dummy with no parameters, so only modified rows send their
 * data to the database. GetDaten rebuilds the select command on every call.
 */
using System;
using System.Data;
using System.Resources;
using DataAccessLayerBase;
using Midetec.eCDal.Properties;

namespace Midetec.eCDal
{
    /// <summary>
    ///     Summary description for KontrollergebnisZuOrgan.
    /// </summary>
    public class KontrollergebnisZuOrgan : Dal
    {
        /// <summary>Standardkonstruktor</summary>
        public KontrollergebnisZuOrgan()
        {
        }

        /// <summary>
        ///     SqlCommands für die UpdateMethode initialisieren
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //Insert Commands (muss da sein wegen DataAdapterClasse!
            DataAdapter.InsertCommand.Parameters.Clear();
            // No parameters are bound, so an added row sends none of its values.
            DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            //Update Commands
            DataAdapter.UpdateCommand.Parameters.Clear();
            // No primary-key column is bound. Besides JaNein, the procedure receives only FK_Organ
            // and FK_ST, plus the user and timestamp, to work with for each modified row.
            DataAdapter.UpdateCommand.CommandText = "UP_KontrollergebnisZuOrgan";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
            // FK_ST is sent as Int, unlike the Guid keys used elsewhere.
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "FK_ST");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp");
            // The procedure's TimeStamp is written back into the updated row.
            DataAdapter.UpdateCommand.Parameters["@TimeStamp"].Direction = ParameterDirection.InputOutput;

            //Delete Commands (muss da sein wegen DataAdapterClasse!
            DataAdapter.DeleteCommand.Parameters.Clear();
            // As with the insert, no row values are sent when a row is deleted.
            DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
        }

        /// <summary>
        ///     Gibt die gesamten Daten der KontrollergebnisZuOrgan-Tabelle zurück.
        /// </summary>
        /// <param name="param">eine Liste von Werte</param>
        /// <returns>ein DataTable mit denKontrollergebnisZuOrgan</returns>
        public override DataTable GetDaten(string[] param)
        {
            var ds = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KontrollergebnisZuOrgan";

                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Organ", param[0]);
                // The language comes from the Sprache property, and the Organ key from param[0].
                // An empty array throws before the query runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

                DataAccessBaseObject.FillData(DataAdapter, ds);
                ds.TableName = "KontrollergebnisZuOrgan";

                // SetPKConstraints is used here, as in KontrollStelleZuOrgan.
                SetPKConstraints(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return ds;
        }
    }
}
