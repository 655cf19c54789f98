using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle CheckNegListe
    /// </summary>
    public class CheckNegListe : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des CheckNegListe DAL.
        /// </summary>
        public CheckNegListe() : base()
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
            // This class only reads and needs three values: key, person and type.
            DataTable t = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_" + "CheckNegListe";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[1]);
                // No primary key is set on this table.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[2]);
            
            // The fill runs only after all three parameters are bound.
            DataAccessBaseObject.FillData(DataAdapter, t);
                t.TableName = "CheckNegListe";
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
