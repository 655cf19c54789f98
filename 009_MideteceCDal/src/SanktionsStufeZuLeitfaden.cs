/*
 * Reads SanktionsStufeZuLeitfaden rows for one guide key in the current language and writes back
 * changes through UP_SanktionsStufeZuLeitfaden. Of the three write commands, only the update binds
 * row columns; insert and delete are pointed at Ins_Dummy and Del_Dummy with no parameters.
 * GetDaten clears the select command and sends @FK_Leitfaden, an optional second key and the
 * inherited Sprache. It then fills a new table, names it and calls SetPK, with CleanUp in finally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    /// <summary>
    /// DAL für die Tabelle SanktionsStufeZuLeitfaden
    /// </summary>
    public class SanktionsStufeZuLeitfaden : Dal
    {
        #region Construction

        /// <summary>
        /// Erstellt eine neue Instanz des SanktionsStufeZuLeitfaden DAL.
        /// </summary>
        public SanktionsStufeZuLeitfaden() : base()
        {
            
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialisiert die UpdateCommands
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //INSERT (not)
            DataAdapter.InsertCommand.Parameters.Clear();
            // Insert uses the fixed name Ins_Dummy with an empty parameter list, so added rows are
            // not mapped to any SanktionsStufeZuLeitfaden procedure.
            DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;


            //UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_" + "SanktionsStufeZuLeitfaden";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            // The key and TimeStamp are InputOutput, so the procedure can hand values back into
            // the row. The three FK columns carry the row's current references, each bound by
            // column name with size 0.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_SanktionsStufeZuLeitfaden", SqlDbType.UniqueIdentifier, 0, "PK_SanktionsStufeZuLeitfaden").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@FK_PersonMeldungAn", SqlDbType.UniqueIdentifier, 0, "FK_PersonMeldungAn");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Meldung", SqlDbType.UniqueIdentifier, 0, "FK_Meldung");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Verantwortlichkeit", SqlDbType.UniqueIdentifier, 0, "FK_Verantwortlichkeit");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // @FK_User takes the User value at the moment the commands are built, and every
            // updated row sends that same value.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            //DELETE (not)
            DataAdapter.DeleteCommand.Parameters.Clear();
            // Delete likewise uses the fixed name Del_Dummy with no parameters, so deleted rows
            // are not mapped to any SanktionsStufeZuLeitfaden procedure either.
            DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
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
                DataAdapter.SelectCommand.CommandText = "Sel_" + "SanktionsStufeZuLeitfaden";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Leitfaden", param[0]);
                
                // Any array with two or more entries adds @PK_KonZertSammelauftrag from param[1].
                // For example, {leitfaden} sends only @FK_Leitfaden and @Sprache, while
                // {leitfaden, auftrag, extra} sends all three parameters and ignores param[2].
                if(param.Length > 1)
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_KonZertSammelauftrag", param[1]);

                // @Sprache is added after the optional parameter. With
                // CommandType.StoredProcedure, SqlClient passes parameters by name, so the order
                // does not matter.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

                DataAccessBaseObject.FillData(DataAdapter, t);
                t.TableName = "SanktionsStufeZuLeitfaden";

                // SetPK runs only after a successful fill.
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
