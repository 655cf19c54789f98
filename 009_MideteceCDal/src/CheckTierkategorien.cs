/*
 * Runs Sel_CheckTierkategorien with four positional values and returns a new table of the same
 * name. InitUpdateCommands is empty, so this DAL only sets up a select. GetDaten clears the
 * inherited select command, binds @PK, @PK_Person, @Art and @Fk_Konzertsaison from param[0] to
 * param[3], fills the table, names it and calls SetPK, with CleanUp in finally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle CheckTierkategorien
    /// </summary>
    public class CheckTierkategorien : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des CheckTierkategorien DAL.
        /// </summary>
        public CheckTierkategorien() : base()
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
                DataAdapter.SelectCommand.CommandText = "Sel_" + "CheckTierkategorien";
                // All four entries are required. A shorter array throws IndexOutOfRangeException
                // here, and entries after index 3 are ignored.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Person", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Fk_Konzertsaison", param[3]);
                   
                DataAccessBaseObject.FillData(DataAdapter, t);
                t.TableName = "CheckTierkategorien";

                // SetPK runs only after a successful fill.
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
