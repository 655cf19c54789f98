using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle LeitfadenVersion
    /// </summary>
    public class LeitfadenVersion : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des LeitfadenVersion DAL.
        /// </summary>
        public LeitfadenVersion()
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
        }

        /// <summary>
        /// Gibt die Daten des DataAdapters gefüllt in eine neue DataTable zurück.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            // This class only reads; with InitUpdateCommands empty, no write commands are set.
            DataTable t = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_" + "LeitfadenVersion";
                // The parameter is named @ID_Leitfaden and takes the value from param[0].
                DataAdapter.SelectCommand.Parameters.AddWithValue("@ID_Leitfaden", param[0]);
                DataAccessBaseObject.FillData(DataAdapter, t);
                // No primary key is set here, unlike most siblings, so row lookups by key are not
                // available on this table.
                t.TableName = "LeitfadenVersion";
            }
            catch (System.Exception ex)
            {
                // "throw ex" resets the stack trace.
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
