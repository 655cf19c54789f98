/*
 * Runs Sel_CheckSpezialgebiet with three or four positional values and returns a new table named
 * CheckSpezialgebiet. InitUpdateCommands is empty, so no write procedures are set. Unlike several
 * other Check DALs, this one does not call SetPK on the result. The table is only filled and
 * named, and CleanUp runs in finally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle CheckSpezialgebiet
    /// </summary>
    public class CheckSpezialgebiet : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des CheckSpezialgebiet DAL.
        /// </summary>
        public CheckSpezialgebiet() : base()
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
                DataAdapter.SelectCommand.CommandText = "Sel_" + "CheckSpezialgebiet";
                // param[0] to param[2] are required. An array with fewer than three entries throws
                // IndexOutOfRangeException before the fill.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kunde", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[2]);

                // Only a length of exactly 4 adds @FK_Client. Three entries send three parameters
                // and four entries send four, but five or more send three again and param[3] is
                // dropped.
                if (param.Length == 4)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Client", param[3]);
            
                DataAccessBaseObject.FillData(DataAdapter, t);
                t.TableName = "CheckSpezialgebiet";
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
