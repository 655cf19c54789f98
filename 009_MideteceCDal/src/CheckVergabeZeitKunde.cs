/*
 * Reads CheckVergabeZeitKunde rows for a customer key and a time range, and names the Ins_, UP_
 * and Del_ procedures for writing. The write commands get only a procedure name and a command
 * type, with no row columns bound. GetDaten clears the select command and binds three positional
 * values, with both time bounds passed through SafeConvertValue. It then fills a new table, names
 * it and calls SetPK, with CleanUp in finally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle CheckVergabeZeitKunde
    /// </summary>
    public class CheckVergabeZeitKunde : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des CheckVergabeZeitKunde DAL.
        /// </summary>
        public CheckVergabeZeitKunde() : base()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialisiert die UpdateCommands
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //INSERT
            DataAdapter.InsertCommand.Parameters.Clear();
            // The parameter list is cleared and left empty, so no row value is mapped to this
            // procedure.
            DataAdapter.InsertCommand.CommandText = "Ins_" + "CheckVergabeZeitKunde";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

          

            //UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_" + "CheckVergabeZeitKunde";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

           

            //DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();
            // Delete is set up the same way, with a name and a type but no parameters.
            DataAdapter.DeleteCommand.CommandText = "Del_" + "CheckVergabeZeitKunde";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            
        }

        /// <summary>
        /// Gibt die Daten des DataAdapters gefüllt in eine neue DataTable zurück.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable t = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_" + "CheckVergabeZeitKunde";
                // Here the first entry is the customer key, not a generic @PK, so param[0] to
                // param[2] are customer, start and end. Fewer than three entries throw
                // IndexOutOfRangeException.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Kunde", param[0]);
                // Only the time bounds are converted with SafeConvertValue; the customer key is
                // sent as the raw string.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@VonZeit", SafeConvertValue(SqlDbType.DateTime, param[1]));
                DataAdapter.SelectCommand.Parameters.AddWithValue("@BisZeit", SafeConvertValue(SqlDbType.DateTime, param[2]));
        
        
                DataAccessBaseObject.FillData(DataAdapter, t);
                t.TableName = "CheckVergabeZeitKunde";

                // SetPK runs only when the fill succeeded.
                SetPK(t);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }

            return t;
        }

        #endregion
    }
}
