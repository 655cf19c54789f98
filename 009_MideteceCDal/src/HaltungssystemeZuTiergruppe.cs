/*
 * Moves rows that assign an FK_HaltungsSystemZuTierstamm entry to an FK_Tiergruppe between a
 * DataTable and stored procedures. Each row also carries a stall count, recorded and inactive
 * dates with their uniqueidentifier references, two text codes and a Del flag. InitUpdateCommands
 * gives the insert and update procedures the same thirteen parameters, and gives the delete
 * procedure the key plus the current User. GetDaten selects rows by an FK_Landwirt and
 * FK_Konzertsaison pair, taken from the first two entries of param, and passes the named table to
 * SetPKConstraints.
 */
using System;
using System.Data;
using Midetec.eCDal;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class HaltungssystemeZuTiergruppe : Dal
    {
        
     
        #region implements abstracts
       
    
        /// <summary>
        /// The insert and update lists are written out separately. A column added to the table must
        /// be added in both regions to reach both procedures.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            #region InsertCommand
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_HaltungssystemeZuTiergruppe";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.InsertCommand.Parameters.Add("@PK_HaltungssystemeZuTiergruppe", SqlDbType.UniqueIdentifier, 0, "PK_HaltungssystemeZuTiergruppe");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Tiergruppe", SqlDbType.UniqueIdentifier, 0, "FK_Tiergruppe");
            DataAdapter.InsertCommand.Parameters.Add("@FK_HaltungsSystemZuTierstamm", SqlDbType.UniqueIdentifier, 0, "FK_HaltungsSystemZuTierstamm");
            DataAdapter.InsertCommand.Parameters.Add("@Stallplaetze", SqlDbType.Int, 0, "Stallplaetze");
            // DateTime parameters take their value from the row, so a DBNull in ErfasstAm or
            // NichtAktivSeit is sent as SQL NULL.
            DataAdapter.InsertCommand.Parameters.Add("@ErfasstAm", SqlDbType.DateTime, 0, "ErfasstAm");
            DataAdapter.InsertCommand.Parameters.Add("@FK_ErfasstDurch", SqlDbType.UniqueIdentifier, 0, "FK_ErfasstDurch");
            DataAdapter.InsertCommand.Parameters.Add("@NichtAktivSeit", SqlDbType.DateTime, 0, "NichtAktivSeit");
            DataAdapter.InsertCommand.Parameters.Add("@FK_ErfasstNichtAktivSeit", SqlDbType.UniqueIdentifier, 0, "FK_ErfasstNichtAktivSeit");
            // Both code columns are NVarChar with size 0, so each value is sent at its own length.
            DataAdapter.InsertCommand.Parameters.Add("@NachweisplusCode", SqlDbType.NVarChar, 0, "NachweisplusCode");
            DataAdapter.InsertCommand.Parameters.Add("@BTSCode", SqlDbType.NVarChar, 0, "BTSCode");
            // Del is sent as a bit, so the row column must hold a value convertible to a boolean,
            // or DBNull.
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            // The current User is sent in addition to the row's own FK_ErfasstDurch and
            // FK_ErfasstNichtAktivSeit columns.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            // After the procedure runs, the adapter copies the returned TimeStamp back into the
            // row.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            #endregion

            #region UpdateCommand
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_HaltungssystemeZuTiergruppe";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_HaltungssystemeZuTiergruppe", SqlDbType.UniqueIdentifier, 0, "PK_HaltungssystemeZuTiergruppe");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Tiergruppe", SqlDbType.UniqueIdentifier, 0, "FK_Tiergruppe");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_HaltungsSystemZuTierstamm", SqlDbType.UniqueIdentifier, 0, "FK_HaltungsSystemZuTierstamm");
            DataAdapter.UpdateCommand.Parameters.Add("@Stallplaetze", SqlDbType.Int, 0, "Stallplaetze");
            DataAdapter.UpdateCommand.Parameters.Add("@ErfasstAm", SqlDbType.DateTime, 0, "ErfasstAm");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ErfasstDurch", SqlDbType.UniqueIdentifier, 0, "FK_ErfasstDurch");
            DataAdapter.UpdateCommand.Parameters.Add("@NichtAktivSeit", SqlDbType.DateTime, 0, "NichtAktivSeit");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ErfasstNichtAktivSeit", SqlDbType.UniqueIdentifier, 0, "FK_ErfasstNichtAktivSeit");
            DataAdapter.UpdateCommand.Parameters.Add("@NachweisplusCode", SqlDbType.NVarChar, 0, "NachweisplusCode");
            DataAdapter.UpdateCommand.Parameters.Add("@BTSCode", SqlDbType.NVarChar, 0, "BTSCode");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            // As with the insert, the TimeStamp held in the row is both sent and replaced by the
            // procedure's output.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            #endregion

            #region DeleteCommand
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_HaltungssystemeZuTiergruppe";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.DeleteCommand.Parameters.Add("@PK_HaltungssystemeZuTiergruppe", SqlDbType.UniqueIdentifier, 0, "PK_HaltungssystemeZuTiergruppe");
            // This is the value User had when InitUpdateCommands ran.
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);

            #endregion
        }



        public override DataTable GetDaten(string[] param)
        {
            DataTable MyTable = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_HaltungssystemeZuTiergruppe";
                // Both filters are sent as nvarchar strings, and the server converts them.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Landwirt", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Konzertsaison", param[1]);
                // Only reached once both parameters are in place. The table's columns come from
                // the procedure's result.
                FillData(DataAdapter, MyTable);
                MyTable.TableName = "HaltungssystemeZuTiergruppe";
                SetPKConstraints(MyTable);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }

          
            return MyTable;
        }

        #endregion
    
        
    }
}
