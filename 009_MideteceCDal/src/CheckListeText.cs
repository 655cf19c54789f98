/*
 * Moves CheckListeText rows, including a Sprache column, between a DataTable and stored
 * procedures. GetDaten loads rows for one PK_CheckListeText, in a given Sprache or with an empty
 * one. InitUpdateCommands binds Ins_CheckListeText, UP_CheckListeText and Del_CheckListeText to
 * the same column names. Insert and update share their first fourteen parameters.
 */
using System;
using System.Data;
using Midetec.eCDal;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class CheckListeText : Dal
    {
        #region create Methoden

        public CheckListeText()
        { }



        #endregion

        #region Basis Methoden

        protected override void InitUpdateCommands()
        {
            #region
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_CheckListeText";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // PK_CheckListeText and ID_CheckListeText are plain input, so the row must already
            // hold both before the insert; of all insert parameters only TimeStamp is InputOutput
            // and written back.
            DataAdapter.InsertCommand.Parameters.Add("@PK_CheckListeText", SqlDbType.UniqueIdentifier, 0, "PK_CheckListeText");
            DataAdapter.InsertCommand.Parameters.Add("@ID_CheckListeText", SqlDbType.UniqueIdentifier, 0, "ID_CheckListeText");
            DataAdapter.InsertCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            // Text, Beschreibung, CheckpointComment2 and Referenz are NVarChar with size 0, so
            // each value's length sets the size sent.
            DataAdapter.InsertCommand.Parameters.Add("@Text", SqlDbType.NVarChar, 0, "Text");
            DataAdapter.InsertCommand.Parameters.Add("@Beschreibung", SqlDbType.NVarChar, 0, "Beschreibung");
            DataAdapter.InsertCommand.Parameters.Add("@CheckpointComment2", SqlDbType.NVarChar, 0, "CheckpointComment2");
            // Art, Version1 and Version2 go as Int and Akt as Bit, so their columns must hold
            // values convertible to those types.
            DataAdapter.InsertCommand.Parameters.Add("@Art", SqlDbType.Int, 0, "Art");
            DataAdapter.InsertCommand.Parameters.Add("@Version1", SqlDbType.Int, 0, "Version1");
            DataAdapter.InsertCommand.Parameters.Add("@Version2", SqlDbType.Int, 0, "Version2");
            DataAdapter.InsertCommand.Parameters.Add("@Akt", SqlDbType.Bit, 0, "Akt");
            DataAdapter.InsertCommand.Parameters.Add("@Referenz", SqlDbType.NVarChar, 0, "Referenz");
            // @FK_User is fixed to User when the commands are built, the same for every row.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", this.User);
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            // On writes Sprache comes from the row, while GetDaten takes it from param.
            DataAdapter.InsertCommand.Parameters.Add("@Sprache", SqlDbType.NVarChar, 0, "Sprache");
            #endregion

            #region
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_CheckListeText";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // The update takes the same fourteen parameters as the insert, in the same order,
            // followed by two more.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_CheckListeText", SqlDbType.UniqueIdentifier, 0, "PK_CheckListeText");
            DataAdapter.UpdateCommand.Parameters.Add("@ID_CheckListeText", SqlDbType.UniqueIdentifier, 0, "ID_CheckListeText");
            DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.UpdateCommand.Parameters.Add("@Text", SqlDbType.NVarChar, 0, "Text");
            DataAdapter.UpdateCommand.Parameters.Add("@Beschreibung", SqlDbType.NVarChar, 0, "Beschreibung");
            DataAdapter.UpdateCommand.Parameters.Add("@CheckpointComment2", SqlDbType.NVarChar, 0, "CheckpointComment2");
            DataAdapter.UpdateCommand.Parameters.Add("@Art", SqlDbType.Int, 0, "Art");
            DataAdapter.UpdateCommand.Parameters.Add("@Version1", SqlDbType.Int, 0, "Version1");
            DataAdapter.UpdateCommand.Parameters.Add("@Version2", SqlDbType.Int, 0, "Version2");
            DataAdapter.UpdateCommand.Parameters.Add("@Akt", SqlDbType.Bit, 0, "Akt");
            DataAdapter.UpdateCommand.Parameters.Add("@Referenz", SqlDbType.NVarChar, 0, "Referenz");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", this.User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@Sprache", SqlDbType.NVarChar, 0, "Sprache");
            // These two go only to UP_CheckListeText, so updated rows need PK_CheckListeTextLoc
            // and TextArt columns while inserted rows do not.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_CheckListeTextLoc", SqlDbType.UniqueIdentifier, 0, "PK_CheckListeTextLoc");
            DataAdapter.UpdateCommand.Parameters.Add("@TextArt", SqlDbType.NVarChar, 0, "TextArt");
            #endregion

            #region
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_CheckListeText";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // Delete passes only the key.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_CheckListeText", SqlDbType.UniqueIdentifier, 0, "PK_CheckListeText");
            #endregion
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_CheckListeText";
                // param[0] is always read, so an empty array throws before the procedure runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_CheckListeText", param[0]);
                // With one element the procedure gets an empty Sprache. With two or more it gets
                // param[1] and ignores the rest. For { "k" } the procedure gets @Sprache = "", and
                // for { "k", "x" } it gets "x".
                if (param.Length == 1)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", "");
                else
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", param[1]);
                    
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "CheckListeText";
                // SetPK runs after the table is named and on both the one-element and the
                // two-element paths.
                SetPK(dt);
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { CleanUp(); }

            return dt;
        }

        #endregion

    }

}
