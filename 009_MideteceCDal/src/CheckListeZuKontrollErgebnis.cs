/*
 * Reads and writes CheckListeZuKontrollErgebnis rows through stored procedures that all work on
 * the inherited DataAdapter. InitUpdateCommands binds the Ins_, UP_ and Del_ procedures to row
 * columns, so an adapter update can send added, changed and deleted rows. GetDaten rebuilds the
 * select command on every call, fills a new table, names it and calls SetPK. The write commands
 * take the inherited User once, when they are built, and the select reads the inherited Sprache.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle CheckListeZuKontrollErgebnis
    /// </summary>
    public class CheckListeZuKontrollErgebnis : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des CheckListeZuKontrollErgebnis DAL.
        /// </summary>
        public CheckListeZuKontrollErgebnis() : base()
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
            // Each procedure name is a prefix plus the table name: Ins_ here, UP_ and Del_ below,
            // Sel_ in GetDaten. Renaming a procedure in the database means changing the matching
            // string.
            DataAdapter.InsertCommand.CommandText = "Ins_" + "CheckListeZuKontrollErgebnis";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // Each Add binds the parameter to the source column of the same name with size 0, so
            // during an adapter update every row supplies its own value. The key is InputOutput so
            // that the procedure can hand a value back for the row's PK column.
            DataAdapter.InsertCommand.Parameters.Add("@PK_CheckListeZuKontrollErgebnis", SqlDbType.UniqueIdentifier, 0, "PK_CheckListeZuKontrollErgebnis").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@FK_CheckListe", SqlDbType.UniqueIdentifier, 0, "FK_CheckListe");
            DataAdapter.InsertCommand.Parameters.Add("@FK_KontrollErgebnis", SqlDbType.Int, 0, "FK_KontrollErgebnis");
            DataAdapter.InsertCommand.Parameters.Add("@Standard", SqlDbType.Bit, 0, "Standard");
            // The insert also binds the hint-text columns (key, language and text), so a single
            // insert call receives both the link values and the hint values of the row.
            DataAdapter.InsertCommand.Parameters.Add("@PK_CheckListeZuKontrollErgebnisZuHinweisTexte", SqlDbType.UniqueIdentifier, 0, "PK_CheckListeZuKontrollErgebnisZuHinweisTexte");
            DataAdapter.InsertCommand.Parameters.Add("@SpracheHinweise", SqlDbType.NChar, 0, "SpracheHinweise");
            DataAdapter.InsertCommand.Parameters.Add("@HinweisText", SqlDbType.NChar, 0, "HinweisText");
            DataAdapter.InsertCommand.Parameters.Add("@PunkteValue", SqlDbType.Decimal, 0, "PunkteValue");
            DataAdapter.InsertCommand.Parameters.Add("@MeasurementField", SqlDbType.Bit, 0, "MeasurementField");
            DataAdapter.InsertCommand.Parameters.Add("@FK_DataType", SqlDbType.Int, 0, "FK_DataType");
            DataAdapter.InsertCommand.Parameters.Add("@Beschreibung", SqlDbType.NChar, 0, "Beschreibung");
            // TimeStamp is InputOutput as well, so the value the procedure returns can replace the
            // value held in the row.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // @FK_User is not bound to a column. AddWithValue fixes the User value at the moment
            // InitUpdateCommands runs, and every row written by this command sends that same value
            // until the commands are built again.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            //UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_" + "CheckListeZuKontrollErgebnis";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            // Besides the columns it shares with the insert, in the same order, the update binds
            // @JaNein from the JaNein column.
            DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_CheckListe", SqlDbType.UniqueIdentifier, 0, "FK_CheckListe");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KontrollErgebnis", SqlDbType.Int, 0, "FK_KontrollErgebnis");
            DataAdapter.UpdateCommand.Parameters.Add("@Standard", SqlDbType.Bit, 0, "Standard");
            DataAdapter.UpdateCommand.Parameters.Add("@PK_CheckListeZuKontrollErgebnisZuHinweisTexte", SqlDbType.UniqueIdentifier, 0, "PK_CheckListeZuKontrollErgebnisZuHinweisTexte");
            DataAdapter.UpdateCommand.Parameters.Add("@SpracheHinweise", SqlDbType.NChar, 0, "SpracheHinweise");
            DataAdapter.UpdateCommand.Parameters.Add("@HinweisText", SqlDbType.NChar, 0, "HinweisText");
            DataAdapter.UpdateCommand.Parameters.Add("@PunkteValue", SqlDbType.Decimal, 0, "PunkteValue");
            DataAdapter.UpdateCommand.Parameters.Add("@MeasurementField", SqlDbType.Bit, 0, "MeasurementField");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_DataType", SqlDbType.Int, 0, "FK_DataType");
            DataAdapter.UpdateCommand.Parameters.Add("@Beschreibung", SqlDbType.NChar, 0, "Beschreibung");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            //DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_" + "CheckListeZuKontrollErgebnis";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            // Delete binds only the key column, so a row marked deleted is identified to
            // Del_CheckListeZuKontrollErgebnis by its PK alone.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_CheckListeZuKontrollErgebnis", SqlDbType.UniqueIdentifier, 0, "PK_CheckListeZuKontrollErgebnis");
        }

        /// <summary>
        /// Gibt die Daten des DataAdapters gefüllt in eine neue DataTable zurück.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            // Each call creates a new table, so every caller gets its own rows and earlier results
            // are left untouched.
            DataTable t = new DataTable();

            try
            {
                // Clearing first removes any parameter left on the select command. The procedure
                // then receives exactly the parameters added below.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_" + "CheckListeZuKontrollErgebnis";
                // param[0] is required. An empty array throws IndexOutOfRangeException here,
                // before any database call.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_CheckListe", param[0]);
                // @Sprache comes from the inherited Sprache value, not from param.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

                // Only a length of exactly 2 adds @SpracheHinweise. For example, {id} sends two
                // parameters and {id, lang} sends three, but {id, lang, extra} falls back to two
                // and param[1] is dropped.
                if  (param.Length == 2)
                DataAdapter.SelectCommand.Parameters.AddWithValue("@SpracheHinweise", param[1]);
                
                DataAccessBaseObject.FillData(DataAdapter, t);
                // The name is set after the fill, so callers can look the table up as
                // CheckListeZuKontrollErgebnis.
                t.TableName = "CheckListeZuKontrollErgebnis";

                // SetPK runs only on a filled and named table. If the fill throws, this step is
                // skipped.
                SetPK(t);
            }
            catch (System.Exception ex)
            {
                // Any failure goes back to the caller, so no partly built table is returned.
                throw ex;
            }
            finally
            {
                // CleanUp sits in finally, so it runs after a successful fill and after an
                // exception alike.
                CleanUp();
            }

            return t;
        }

        #endregion
    }
}
