/*
 * Reads LeitfadenSpracheZugeordnet rows for one guide key into a new named DataTable, and names
 * the Ins_, UP_ and Del_ procedures for writing. The write commands get a name and a command type
 * but no bound parameters. GetDaten clears the inherited select command, sends @PK_Leitfaden from
 * param[0], fills the table, names it and calls SetPK, with CleanUp in finally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle LeitfadenSpracheZugeordnet
    /// </summary>
    public class LeitfadenSpracheZugeordnet : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des LeitfadenSpracheZugeordnet DAL.
        /// </summary>
        public LeitfadenSpracheZugeordnet()
            : base()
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
            // The parameters are cleared and none are added, so this command carries no row
            // values.
            DataAdapter.InsertCommand.CommandText = "Ins_" + "LeitfadenSpracheZugeordnet";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            //UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_" + "LeitfadenSpracheZugeordnet";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            //DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_" + "LeitfadenSpracheZugeordnet";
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
                DataAdapter.SelectCommand.CommandText = "Sel_" + "LeitfadenSpracheZugeordnet";
                // The guide key goes in as @PK_Leitfaden. Only param[0] is read, and an empty
                // array throws IndexOutOfRangeException before the fill.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Leitfaden", param[0]);

                DataAccessBaseObject.FillData(DataAdapter, t);
                t.TableName = "LeitfadenSpracheZugeordnet";

                // SetPK is reached only after a successful fill.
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
