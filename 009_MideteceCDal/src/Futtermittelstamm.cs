/*
 * Reads Futtermittelstamm rows for a given key and writes changed rows back through stored
 * procedures, using the adapter inherited from Dal. InitUpdateCommands ties Ins_Futtermittelstamm,
 * Up_Futtermittelstamm and Del_Futtermittelstamm to the adapter's insert, update and delete
 * commands. Their parameters are drawn from the same-named columns of each changed row, plus the
 * current User. GetDaten runs Sel_Futtermittelstamm for the key in param[0], fills a new table,
 * names it Futtermittelstamm and passes it to SetPKConstraints. CleanUp runs after each GetDaten
 * call, whether the fill succeeded or threw.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Futtermittelstamm : Dal
    {
        #region eigene Methoden

        public Futtermittelstamm()
            : base()
        {
        }

        /// <summary>
        /// Each of the three blocks clears its command's parameters before adding, so a second call
        /// rebuilds the list instead of appending duplicate names.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            #region Insert

            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Futtermittelstamm";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // Every parameter but @FK_User names its source column, so the adapter reads each
            // changed row's key, Code, Bezeichnung, type keys, TS values, Bio flags and the rest
            // directly from the DataRow. The row's table therefore needs a column of each of these
            // names.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Futtermittelstamm", SqlDbType.UniqueIdentifier, 0, "PK_Futtermittelstamm");
            // Code, Bezeichnung and Anmerkung go as NVarChar with size 0, so the length sent
            // follows each value rather than a fixed limit.
            DataAdapter.InsertCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
            DataAdapter.InsertCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Futtermittelart", SqlDbType.Int, 0, "FK_Futtermittelart");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Grundfuttertyp", SqlDbType.Int, 0, "FK_Grundfuttertyp");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Futterkategorie", SqlDbType.Int, 0, "FK_Futterkategorie");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Ausgabekategorie", SqlDbType.Int, 0, "FK_Ausgabekategorie");
            // TSGehaltNormal and TSGehaltExtensiv go as Float and BioAnteil as Int, so the row
            // values must convert to those types when the command runs.
            DataAdapter.InsertCommand.Parameters.Add("@TSGehaltNormal", SqlDbType.Float, 0, "TSGehaltNormal");
            DataAdapter.InsertCommand.Parameters.Add("@TSGehaltExtensiv", SqlDbType.Float, 0, "TSGehaltExtensiv");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Hersteller", SqlDbType.UniqueIdentifier, 0, "FK_Hersteller");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Inverkehrbringer", SqlDbType.UniqueIdentifier, 0, "FK_Inverkehrbringer");
            DataAdapter.InsertCommand.Parameters.Add("@BioAnteil", SqlDbType.Int, 0, "BioAnteil");
            DataAdapter.InsertCommand.Parameters.Add("@BioBerechnung", SqlDbType.Bit, 0, "BioBerechnung");
            DataAdapter.InsertCommand.Parameters.Add("@BiolandbauErlaubt", SqlDbType.Bit, 0, "BiolandbauErlaubt");
            DataAdapter.InsertCommand.Parameters.Add("@ZukaufGenehmPfl", SqlDbType.Bit, 0, "ZukaufGenehmPfl");
            DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            // @FK_User has no source column. It holds the User value from the moment this method
            // runs, and that value is shared by every row these commands write.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            // As an InputOutput parameter bound to TimeStamp, it sends the row's current value and
            // can carry the value the procedure sets back into that column.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            #endregion

            #region Update

            // Update takes the same nineteen parameters as the insert, bound to the same columns;
            // only the procedure name differs.
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "Up_Futtermittelstamm";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Add("@PK_Futtermittelstamm", SqlDbType.UniqueIdentifier, 0, "PK_Futtermittelstamm");
            DataAdapter.UpdateCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
            DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Futtermittelart", SqlDbType.Int, 0, "FK_Futtermittelart");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Grundfuttertyp", SqlDbType.Int, 0, "FK_Grundfuttertyp");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Futterkategorie", SqlDbType.Int, 0, "FK_Futterkategorie");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Ausgabekategorie", SqlDbType.Int, 0, "FK_Ausgabekategorie");
            DataAdapter.UpdateCommand.Parameters.Add("@TSGehaltNormal", SqlDbType.Float, 0, "TSGehaltNormal");
            DataAdapter.UpdateCommand.Parameters.Add("@TSGehaltExtensiv", SqlDbType.Float, 0, "TSGehaltExtensiv");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Hersteller", SqlDbType.UniqueIdentifier, 0, "FK_Hersteller");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Inverkehrbringer", SqlDbType.UniqueIdentifier, 0, "FK_Inverkehrbringer");
            DataAdapter.UpdateCommand.Parameters.Add("@BioAnteil", SqlDbType.Int, 0, "BioAnteil");
            DataAdapter.UpdateCommand.Parameters.Add("@BioBerechnung", SqlDbType.Bit, 0, "BioBerechnung");
            DataAdapter.UpdateCommand.Parameters.Add("@BiolandbauErlaubt", SqlDbType.Bit, 0, "BiolandbauErlaubt");
            DataAdapter.UpdateCommand.Parameters.Add("@ZukaufGenehmPfl", SqlDbType.Bit, 0, "ZukaufGenehmPfl");
            DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            #endregion

            #region Delete

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Futtermittelstamm";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            // Deleting a row passes only its key and the current User to Del_Futtermittelstamm.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Futtermittelstamm", SqlDbType.UniqueIdentifier, 0, "PK_Futtermittelstamm");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);

            #endregion
        }

        #endregion

        #region overrides

        /// <summary>
        /// Only param[0] is read. A null or empty array throws before FillData; the catch passes
        /// that exception on to the caller and CleanUp still runs.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable dtDaten = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Futtermittelstamm";
                // The key goes as a string, so the procedure's own parameter type decides how it
                // is converted. A null element leaves the parameter without a value.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Futtermittelstamm", param[0]);

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "Futtermittelstamm";
                // Reached only after a successful fill and naming, on the same table that is then
                // returned.
                SetPKConstraints(dtDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return dtDaten;
        }

        #endregion
    }
}
