/*
 * Reads KontrollErgebnisZuAbweichung rows for one checklist key in the current language, and names
 * the Ins_, UP_ and Del_ procedures for writing. The write commands have a name and a type but no
 * bound parameters. GetDaten clears the select command and sends @FK_CheckListe from param[0]
 * together with the inherited Sprache. It then fills a new table, names it and calls
 * SetPKConstraints, with CleanUp in finally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle KontrollErgebnisZuAbweichung
    /// </summary>
    public class KontrollErgebnisZuAbweichung : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des KontrollErgebnisZuAbweichung DAL.
        /// </summary>
        public KontrollErgebnisZuAbweichung() : base()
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
            // The parameters are cleared and none are added, so no row column reaches this
            // procedure.
            DataAdapter.InsertCommand.CommandText = "Ins_" + "KontrollErgebnisZuAbweichung";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

         

            //UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_" + "KontrollErgebnisZuAbweichung";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

        

            //DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_" + "KontrollErgebnisZuAbweichung";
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
                DataAdapter.SelectCommand.CommandText = "Sel_" + "KontrollErgebnisZuAbweichung";
                // Only param[0] is read. An empty array throws IndexOutOfRangeException before the
                // fill.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_CheckListe", param[0]);
                // @Sprache comes from the inherited Sprache value, so the same checklist key can
                // give rows in a different language depending on the instance's setting.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                DataAccessBaseObject.FillData(DataAdapter, t);
                t.TableName = "KontrollErgebnisZuAbweichung";

                // This DAL calls SetPKConstraints, where the other DALs here that set keys call
                // SetPK.
                SetPKConstraints(t);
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
