/*
 * Reads KriterienArtZuLeitfaden rows for one guide key into a new named DataTable, and names the
 * Ins_, UP_ and Del_ procedures for writing. The write commands get only a procedure name and a
 * command type, with no row columns bound. GetDaten clears the inherited select command, sends
 * @FK_Leitfaden from param[0], fills the table, names it and calls SetPK, with CleanUp in finally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle KriterienArtZuLeitfaden
    /// </summary>
    public class KriterienArtZuLeitfaden : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des KriterienArtZuLeitfaden DAL.
        /// </summary>
        public KriterienArtZuLeitfaden()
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
            // The parameter list stays empty after Clear, so no row values are mapped to this
            // procedure.
            DataAdapter.InsertCommand.CommandText = "Ins_" + "KriterienArtZuLeitfaden";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;


            //UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_" + "KriterienArtZuLeitfaden";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;



            //DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_" + "KriterienArtZuLeitfaden";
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
                DataAdapter.SelectCommand.CommandText = "Sel_" + "KriterienArtZuLeitfaden";
                // Only param[0] is used and any extra entries are ignored. An empty array throws
                // IndexOutOfRangeException here.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Leitfaden", param[0]);

                DataAccessBaseObject.FillData(DataAdapter, t);
                t.TableName = "KriterienArtZuLeitfaden";

                // SetPK runs only on a table that was filled without error.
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
