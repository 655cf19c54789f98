/*
 * Runs Sel_CheckVergabeZeit for a key, a time range and an Art value, and returns the rows as a
 * new table named CheckVergabeZeit. No write procedures are set. GetDaten clears the inherited
 * select command, binds four values by position, and passes the two time bounds through
 * SafeConvertValue first. It then fills the table, names it and calls SetPK, with CleanUp in
 * finally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle CheckVergabeZeit
    /// </summary>
    public class CheckVergabeZeit : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des CheckVergabeZeit DAL.
        /// </summary>
        public CheckVergabeZeit() : base()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialisiert die UpdateCommands
        /// </summary>
        protected override void InitUpdateCommands()
        {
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
                DataAdapter.SelectCommand.CommandText = "Sel_" + "CheckVergabeZeit";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                // The two time bounds go through SafeConvertValue with a DateTime target before
                // binding, while @PK and @Art are passed as raw strings. The types of these two
                // parameters therefore follow whatever SafeConvertValue returns.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@VonZeit", SafeConvertValue(SqlDbType.DateTime, param[1]));
                DataAdapter.SelectCommand.Parameters.AddWithValue("@BisZeit", SafeConvertValue(SqlDbType.DateTime, param[2]));
                // @Art is read from index 3, after the time bounds, so param must hold at least
                // four entries.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[3]);
        
        
                DataAccessBaseObject.FillData(DataAdapter, t);
                t.TableName = "CheckVergabeZeit";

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
