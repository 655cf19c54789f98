/*
 * Runs Sel_CheckMaxKontrollen with four values from the caller and returns the result as a new
 * table named CheckMaxKontrollen. InitUpdateCommands is left empty, so this DAL sets up no write
 * procedures. GetDaten clears the inherited select command, binds param[0] to param[3] by
 * position, fills the table, names it and calls SetPK, with CleanUp in finally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle CheckMaxKontrollen
    /// </summary>
    public class CheckMaxKontrollen : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des CheckMaxKontrollen DAL.
        /// </summary>
        public CheckMaxKontrollen() : base()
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
                DataAdapter.SelectCommand.CommandText = "Sel_" + "CheckMaxKontrollen";
                // Positions are fixed: param must hold at least four entries, in the order PK,
                // Art, Konzertsaison, KontrollArtArr. A shorter array throws
                // IndexOutOfRangeException before the fill, and any entries after index 3 are
                // ignored.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Fk_Konzertsaison", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KontrollArtArr", param[3]);
                            
                DataAccessBaseObject.FillData(DataAdapter, t);
                t.TableName = "CheckMaxKontrollen";

                // SetPK is reached only if the fill succeeded.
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
