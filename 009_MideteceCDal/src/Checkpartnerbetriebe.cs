/*
 * Runs a Sel_ procedure with four positional values and returns the rows in a new table named
 * Checkpartnerbetriebe. InitUpdateCommands is empty, so no write procedures are set. GetDaten
 * clears the inherited select command, binds @PK, @PK_Person, @Art and @Fk_Konzertsaison from
 * param[0] to param[3], fills the table, names it and calls SetPK, with CleanUp in finally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle Checkpartnerbetriebe
    /// </summary>
    public class Checkpartnerbetriebe : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des Checkpartnerbetriebe DAL.
        /// </summary>
        public Checkpartnerbetriebe() : base()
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
                // The procedure is Sel_CheckPartnerbetriebVorhanden rather than Sel_ plus the
                // table name, and the table is still named Checkpartnerbetriebe below. A search
                // for one name will not find the other.
                DataAdapter.SelectCommand.CommandText = "Sel_" + "CheckPartnerbetriebVorhanden";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Person", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[2]);
                // param must hold four entries. A shorter array throws IndexOutOfRangeException
                // before the fill.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Fk_Konzertsaison", param[3]);
                   
                DataAccessBaseObject.FillData(DataAdapter, t);
                t.TableName = "Checkpartnerbetriebe";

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
