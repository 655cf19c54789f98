/*
 * Reads and writes FuttermZuAbgang rows through stored procedures, using the adapter inherited
 * from Dal. InitUpdateCommands points the adapter's insert, update and delete commands at
 * procedures. Their parameters are filled from the same-named columns of each changed row, plus
 * the current User. GetDaten points the select command at Sel_FuttermZuAbgang with Sprache and
 * five positional filter strings, then fills a new table, names it and hands it to SetPK. CleanUp
 * runs after every GetDaten call, whether the fill succeeded or threw.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class FuttermZuAbgang : Dal
    {
        #region eigene Methoden

        public FuttermZuAbgang()
            : base()
        {
        }

        /// <summary>
        /// Builds all three write commands. Each block clears its parameter list first, so running
        /// this again replaces the parameters instead of adding a second copy of each name.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            #region Insert

            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_FuttermZuAbgang";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // Each Add binds a parameter to the row column named last, so when the adapter applies
            // a changed row the procedure receives that row's value. Menge goes as Float,
            // FK_BioStatus as Int, GenehmigtAm as DateTime and the keys as UniqueIdentifier.
            DataAdapter.InsertCommand.Parameters.Add("@PK_FuttermZuAbgang", SqlDbType.UniqueIdentifier, 0, "PK_FuttermZuAbgang");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Landwirt", SqlDbType.UniqueIdentifier, 0, "FK_Landwirt");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Futtermittelstamm", SqlDbType.UniqueIdentifier, 0, "FK_Futtermittelstamm");
            DataAdapter.InsertCommand.Parameters.Add("@Menge", SqlDbType.Float, 0, "Menge");
            DataAdapter.InsertCommand.Parameters.Add("@FK_BioStatus", SqlDbType.Int, 0, "FK_BioStatus");
            DataAdapter.InsertCommand.Parameters.Add("@Zertifikat", SqlDbType.UniqueIdentifier, 0, "Zertifikat");
            DataAdapter.InsertCommand.Parameters.Add("@GenehmigtAm", SqlDbType.DateTime, 0, "GenehmigtAm");
            DataAdapter.InsertCommand.Parameters.Add("@GenehmigtDurch", SqlDbType.UniqueIdentifier, 0, "GenehmigtDurch");
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            // @FK_User takes the value User has while these commands are built, not a column
            // value, so every row written through this command carries that same value.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            // InputOutput sends the row's TimeStamp in and lets the value the procedure leaves in
            // @TimeStamp come back into the TimeStamp column of the row.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            #endregion

            #region Update

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_FuttermZuAbgang";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            // The update procedure gets the same eleven parameters as the insert, bound to the
            // same columns; only the procedure name differs.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_FuttermZuAbgang", SqlDbType.UniqueIdentifier, 0, "PK_FuttermZuAbgang");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Landwirt", SqlDbType.UniqueIdentifier, 0, "FK_Landwirt");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Futtermittelstamm", SqlDbType.UniqueIdentifier, 0, "FK_Futtermittelstamm");
            DataAdapter.UpdateCommand.Parameters.Add("@Menge", SqlDbType.Float, 0, "Menge");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_BioStatus", SqlDbType.Int, 0, "FK_BioStatus");
            DataAdapter.UpdateCommand.Parameters.Add("@Zertifikat", SqlDbType.UniqueIdentifier, 0, "Zertifikat");
            DataAdapter.UpdateCommand.Parameters.Add("@GenehmigtAm", SqlDbType.DateTime, 0, "GenehmigtAm");
            DataAdapter.UpdateCommand.Parameters.Add("@GenehmigtDurch", SqlDbType.UniqueIdentifier, 0, "GenehmigtDurch");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            #endregion

            #region Delete

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_FuttermZuAbgang";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            // A delete sends only the row's key and the current User, so no other column of the
            // row reaches Del_FuttermZuAbgang.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_FuttermZuAbgang", SqlDbType.UniqueIdentifier, 0, "PK_FuttermZuAbgang");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);

            #endregion
        }

        #endregion

        #region overrides

        public override DataTable GetDaten(string[] param)
        {
            DataTable dtDaten = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_FuttermZuAbgang";

                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                // The values go in as strings, so the procedure's declared parameter types decide
                // how keys and dates are converted. A null element gives a parameter whose Value
                // is null, which SqlClient does not send as a value.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Landwirt", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@DatumVon", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@DatumBis", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Futtermittelstamm", param[3]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@TransArt", param[4]);
                
                // FillData runs the select into dtDaten; the table is named and passed to SetPK
                // only if this returns without throwing.
                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "FuttermZuAbgang";
                SetPK(dtDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            // The table returned is the one created at the start of this call, so each call hands
            // back a new table rather than a shared one.
            return dtDaten;
        }

        #endregion
    }
}
