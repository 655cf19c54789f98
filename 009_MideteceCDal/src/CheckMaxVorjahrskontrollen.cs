/*
 * Runs Sel_CheckMaxVorjahrskontrollen with four positional values and returns the rows in a new
 * table of the same name. No write procedures are set, because InitUpdateCommands is empty. The
 * flow matches the other Check DALs: clear the select parameters, bind param[0] to param[3], fill,
 * name the table, call SetPK, and run CleanUp in finally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle CheckMaxVorjahrskontrollen
    /// </summary>
    public class CheckMaxVorjahrskontrollen : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des CheckMaxVorjahrskontrollen DAL.
        /// </summary>
        public CheckMaxVorjahrskontrollen() : base()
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
                DataAdapter.SelectCommand.CommandText = "Sel_" + "CheckMaxVorjahrskontrollen";
                // param needs four entries, mapped to @PK, @PK_Kunde, @art and @FK_KontrollArtArr.
                // A shorter array throws IndexOutOfRangeException and extra entries are ignored.
                // Each value is sent as the string it was given.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Kunde", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@art", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KontrollArtArr", param[3]);
                     
                DataAccessBaseObject.FillData(DataAdapter, t);
                t.TableName = "CheckMaxVorjahrskontrollen";

                // SetPK runs only when the fill did not throw.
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
