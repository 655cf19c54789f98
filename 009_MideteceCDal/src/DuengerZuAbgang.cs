/*
 * Reads DuengerZuAbgang rows through Sel_DuengerZuAbgang, filtered by five positional parameters
 * and the current language. Rows are written back through Ins_, UP_ and Del_ procedures whose
 * parameters are bound to the table's columns. Insert and update share the same column mapping,
 * while delete needs only the key column and the user. Every write command receives FK_User as a
 * fixed value taken from User when the commands are set up.
 */
#region namespaces

using System;
using System.Data;
using DataAccessLayerBase;

#endregion

namespace Midetec.eCDal
{
    public class DuengerZuAbgang : Dal
    {
        #region constructor
        public DuengerZuAbgang()
        {

        }
        #endregion

        #region Im- Export

        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_DuengerZuAbgang";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

			// A parameter with a source column reads that column from the row being written; a
			// size of 0 leaves the length to follow from the value.
			DataAdapter.InsertCommand.Parameters.Add("@PK_DuengerZuAbgang", SqlDbType.UniqueIdentifier, 0, "PK_DuengerZuAbgang");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Landwirt", SqlDbType.UniqueIdentifier, 0, "FK_Landwirt");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Duengemittelstamm", SqlDbType.UniqueIdentifier, 0, "FK_Duengemittelstamm");
			DataAdapter.InsertCommand.Parameters.Add("@Menge", SqlDbType.Float, 0, "Menge");
			DataAdapter.InsertCommand.Parameters.Add("@FK_BioStatus", SqlDbType.Int, 0, "FK_BioStatus");
			DataAdapter.InsertCommand.Parameters.Add("@Zertifikat", SqlDbType.UniqueIdentifier, 0, "Zertifikat");
			DataAdapter.InsertCommand.Parameters.Add("@GenehmigtAm", SqlDbType.DateTime, 0, "GenehmigtAm");
			DataAdapter.InsertCommand.Parameters.Add("@GenehmigtDurch", SqlDbType.UniqueIdentifier, 0, "GenehmigtDurch");
			DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			// FK_User is a fixed value, not a column: the User string current when
			// InitUpdateCommands runs. Edit converts the same value to a Guid instead.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

			// As InputOutput, TimeStamp sends the row's current value and takes back the value the
			// procedure returns, which the adapter copies into the row's TimeStamp column.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;


            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_DuengerZuAbgang";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

			// Same mapping as the insert command, so a column added to one command needs the same
			// change here.
			DataAdapter.UpdateCommand.Parameters.Add("@PK_DuengerZuAbgang", SqlDbType.UniqueIdentifier, 0, "PK_DuengerZuAbgang");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Landwirt", SqlDbType.UniqueIdentifier, 0, "FK_Landwirt");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Duengemittelstamm", SqlDbType.UniqueIdentifier, 0, "FK_Duengemittelstamm");
			DataAdapter.UpdateCommand.Parameters.Add("@Menge", SqlDbType.Float, 0, "Menge");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_BioStatus", SqlDbType.Int, 0, "FK_BioStatus");
			DataAdapter.UpdateCommand.Parameters.Add("@Zertifikat", SqlDbType.UniqueIdentifier, 0, "Zertifikat");
			DataAdapter.UpdateCommand.Parameters.Add("@GenehmigtAm", SqlDbType.DateTime, 0, "GenehmigtAm");
			DataAdapter.UpdateCommand.Parameters.Add("@GenehmigtDurch", SqlDbType.UniqueIdentifier, 0, "GenehmigtDurch");
			DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_DuengerZuAbgang";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

			// The delete command identifies the row by PK_DuengerZuAbgang alone and sends the
			// user; no TimeStamp is passed.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_DuengerZuAbgang", SqlDbType.UniqueIdentifier, 0, "PK_DuengerZuAbgang");
			DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);

        }

        /// <summary>
        /// param needs five entries: [0] FK_Landwirt, [1] and [2] the date range, [3]
        /// FK_Duengemittelstamm and [4] TransArt. All are passed as strings without conversion,
        /// alongside the language from Sprache.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable result = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_DuengerZuAbgang";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Landwirt", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@DatumVon", param[1]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@DatumBis", param[2]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Duengemittelstamm", param[3]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@TransArt", param[4]);
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result);
				result.TableName = "DuengerZuAbgang";
				SetPK(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return result;
        }

        #endregion
    }
}
