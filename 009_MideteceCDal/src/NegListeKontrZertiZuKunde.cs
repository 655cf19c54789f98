/*
 * Reads and writes NegListeKontrZertiZuKunde rows through stored procedures. InitUpdateCommands
 * binds insert and update to the same nine parameters: eight from row columns and @FK_User from
 * the current User. Delete gets the key plus @FK_User. GetDaten selects by FK_Kunde and Art, fills
 * a new table and passes it to SetPKConstraints, with CleanUp in finally.
 */
using Midetec.Core;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class NegListeKontrZertiZuKunde : Dal
    {

        public NegListeKontrZertiZuKunde()
        {
        }

        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_NegListeKontrZertiZuKunde";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // Both the parameter and its source column are named PK_NegListePersonZuOrgan, so the
            // rows must expose their key under that column name for insert, update and delete to
            // read it. The key is input only, so new rows need it set before insertion.
            DataAdapter.InsertCommand.Parameters.Add("@PK_NegListePersonZuOrgan", SqlDbType.UniqueIdentifier, 0, "PK_NegListePersonZuOrgan");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Kunde", SqlDbType.UniqueIdentifier, 0, "FK_Kunde");
            DataAdapter.InsertCommand.Parameters.Add("@FK_KontrZertif", SqlDbType.UniqueIdentifier, 0, "FK_KontrZertif");
            DataAdapter.InsertCommand.Parameters.Add("@Grund", SqlDbType.Int, 0, "Grund");
            DataAdapter.InsertCommand.Parameters.Add("@Beginn", SqlDbType.DateTime, 0, "Beginn");
            DataAdapter.InsertCommand.Parameters.Add("@Ende", SqlDbType.DateTime, 0, "Ende");
            // Art is bound as NVarChar; it is the same column GetDaten filters on through
            // param[1].
            DataAdapter.InsertCommand.Parameters.Add("@Art", SqlDbType.NVarChar, 0, "Art");
            // The returned TimeStamp is copied back into the row after each insert, and the update
            // command below does the same.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // User is captured by value when this method runs, not read again for each row.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_NegListeKontrZertiZuKunde";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_NegListePersonZuOrgan", SqlDbType.UniqueIdentifier, 0, "PK_NegListePersonZuOrgan");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Kunde", SqlDbType.UniqueIdentifier, 0, "FK_Kunde");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KontrZertif", SqlDbType.UniqueIdentifier, 0, "FK_KontrZertif");
            DataAdapter.UpdateCommand.Parameters.Add("@Grund", SqlDbType.Int, 0, "Grund");
            DataAdapter.UpdateCommand.Parameters.Add("@Beginn", SqlDbType.DateTime, 0, "Beginn");
            DataAdapter.UpdateCommand.Parameters.Add("@Ende", SqlDbType.DateTime, 0, "Ende");
            DataAdapter.UpdateCommand.Parameters.Add("@Art", SqlDbType.NVarChar, 0, "Art");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_NegListeKontrZertiZuKunde";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.DeleteCommand.Parameters.Add("@PK_NegListePersonZuOrgan", SqlDbType.UniqueIdentifier, 0, "PK_NegListePersonZuOrgan");
            // Unlike NaehrstoffBedarfZuKulturstamm, deletes here also send the current User.
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }


        public override DataTable GetDaten(string[] param)
        {
            DataTable result = new DataTable();

            try
            {
                // Clearing first keeps any parameters from an earlier select on this command out
                // of the new call.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_NegListeKontrZertiZuKunde";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kunde", param[0]);
                // param needs at least two elements. With fewer, indexing throws, the exception is
                // rethrown and CleanUp still runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[1]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result);
                result.TableName = "NegListeKontrZertiZuKunde";

                SetPKConstraints(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.CleanUp();
            }

            return result;
        }
    }
}
