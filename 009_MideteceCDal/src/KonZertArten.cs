/*
 * Loads the KonZertArten rows for one language through the Sel_KonZertArten stored procedure and
 * names the three stored procedures the shared data adapter calls when changes are written back.
 * InitUpdateCommands only sets procedure names and types. GetDaten rebuilds the select command on
 * every call before it fills a new table, so no parameter from an earlier call carries over.
 */
using System;
using System.Data;
using System.Resources;
using DataAccessLayerBase;
using Midetec.eCDal.Properties;


namespace Midetec.eCDal
{
    /// <summary>
    ///     Summary description for KonZertArten.
    /// </summary>
    public class KonZertArten : Dal
    {
        /// <summary>Standardkonstruktor</summary>
        public KonZertArten()
        {
        }

        /// <summary>
        ///     SqlCommands für die UDPATE Methode initialisieren
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //Insert Commands 
            DataAdapter.InsertCommand.Parameters.Clear();
            // No parameters are bound to the insert, update or delete commands here, so the
            // adapter calls each procedure without any row values.
            DataAdapter.InsertCommand.CommandText = "Ins_KonZertArten";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            //Update Commands 
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_KonZertArten";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            //Delete Commands 
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_KonZertArten";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
        }

        /// <summary>
        ///     Gibt die gesamten Daten der KonZertArten-Tabelle zurück.
        /// </summary>
        /// <param name="param">eine Liste von Werte</param>
        /// <returns>ein DataTable</returns>
        public override DataTable GetDaten(string[] param)
        {
            var ds = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KonZertArten";

                // Unlike the other GetDaten methods here, the language comes from param[0] and not
                // from the Sprache property. A null array throws NullReferenceException and an
                // empty one throws IndexOutOfRangeException before any query runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", param[0]);
                DataAccessBaseObject.FillData(DataAdapter, ds);
                ds.TableName = "KonZertArten";

                SetPK(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CleanUp runs whether the fill succeeds or the caught exception is rethrown.
                CleanUp();
            }
            return ds;
        }
    }
}
