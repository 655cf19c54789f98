/*
 * Returns the CheckListeZuKontrollErgebnisZugeordnet rows for one checklist key as a new named
 * DataTable, and names the Ins_, UP_ and Del_ procedures for writing. The write commands get a
 * procedure name and a command type but no parameters, so no row column is bound to them. The
 * select takes a single @FK_CheckListe value from param[0] and, unlike
 * CheckListeZuKontrollErgebnis, sends no language value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle CheckListeZuKontrollErgebnisZugeordnet
    /// </summary>
    public class CheckListeZuKontrollErgebnisZugeordnet : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des CheckListeZuKontrollErgebnisZugeordnet DAL.
        /// </summary>
        public CheckListeZuKontrollErgebnisZugeordnet() : base()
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
            // The parameters are cleared and none are added, so whatever was on the command before
            // is removed.
            DataAdapter.InsertCommand.CommandText = "Ins_" + "CheckListeZuKontrollErgebnisZugeordnet";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

          

            //UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_" + "CheckListeZuKontrollErgebnisZugeordnet";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

           

            //DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();
            // Delete is set up like insert and update: a Del_ procedure name with an empty
            // parameter list.
            DataAdapter.DeleteCommand.CommandText = "Del_" + "CheckListeZuKontrollErgebnisZugeordnet";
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
                DataAdapter.SelectCommand.CommandText = "Sel_" + "CheckListeZuKontrollErgebnisZugeordnet";
                // Only param[0] is read and any further entries are ignored. An empty array throws
                // here, before the fill.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_CheckListe", param[0]);

                DataAccessBaseObject.FillData(DataAdapter, t);
                t.TableName = "CheckListeZuKontrollErgebnisZugeordnet";

                // SetPK runs only after a successful fill.
                SetPK(t);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CleanUp runs in finally, whether the fill succeeded or threw.
                CleanUp();
            }

            return t;
        }

        #endregion
    }
}
