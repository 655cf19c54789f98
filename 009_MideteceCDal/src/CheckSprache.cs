using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle CheckSprache
    /// </summary>
    public class CheckSprache : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des CheckSprache DAL.
        /// </summary>
        public CheckSprache() : base()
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
            // This class only reads and needs three values: key, customer and type.
            DataTable t = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_" + "CheckSprache";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kunde", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[2]);
                // No primary key is set on the result.
                DataAccessBaseObject.FillData(DataAdapter, t);
                t.TableName = "CheckSprache";
            }
            catch (System.Exception ex)
            {
                // "throw ex" resets the stack trace.
                throw ex;
            }
            finally
            {
                // CleanUp always runs.
                CleanUp();
            }

            return t;
        }

        #endregion
    }
}
