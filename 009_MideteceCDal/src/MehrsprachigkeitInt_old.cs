/*
 * Reads Sel_MehrsprachigkeitIntEintraege into a table named MehrsprachigkeitInt for two key
 * values, then passes it to SetPK. For writes, only the update command has parameters: it calls
 * InsUp_MehrsprachigkeitIntEintraege with the row's columns. Insert and delete point at procedures
 * that receive no parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Midetec.Core;

namespace Midetec.eCDal
{
    public class MehrsprachigkeitInt_old : Dal
    {

        #region Construction and Destruction
        /// <summary>
        /// Konstruktor
        /// </summary>
        public MehrsprachigkeitInt_old()
        {
        }

        #endregion

        /// <summary>
        /// Initialisieren der Methoden für INSERT, UPDATE und DELETE und Hinzufügen der nötigen Parameter
        /// </summary>
        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            // The insert command gets a procedure name and type but no parameters, so no row
            // values reach it.
            DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "InsUp_MehrsprachigkeitIntEintraege";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			// InputOutput on the key means the row's PK_LocalisierungseintragInt is sent. Any key
			// the procedure sets in this parameter is written back into the row, along with
			// TimeStamp below.
			DataAdapter.UpdateCommand.Parameters.Add("@PK_LocalisierungseintragInt", SqlDbType.UniqueIdentifier, 0, "PK_LocalisierungseintragInt").Direction = ParameterDirection.InputOutput;
			// FK and FK_Art are bound as int, not uniqueidentifier, so those row columns must hold
			// values that convert to int.
			DataAdapter.UpdateCommand.Parameters.Add("@FK", SqlDbType.Int, 0, "FK");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Art", SqlDbType.Int, 0, "FK_Art");
            DataAdapter.UpdateCommand.Parameters.Add("@Sprache", SqlDbType.NVarChar, 0, "Sprache");
            DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            // Locked is sent as nvarchar with size 0, so its length is taken from each row's
            // value.
            DataAdapter.UpdateCommand.Parameters.Add("@Locked", SqlDbType.NVarChar, 0, "Locked");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.DeleteCommand.Parameters.Clear();
			// The delete command gets no parameters, so the procedure receives no key of the row
			// being deleted.
			DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

		}

        /// <summary>
        /// Methode zum Selektieren der Daten aus der Tabelle "MehrsprachigkeitIntEintraege"
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable DtbTemp = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_MehrsprachigkeitIntEintraege";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Eintrag", param[0]);
                // Both param[0] and param[1] are required. They become @PK_Eintrag and
                // @PK_LocalisierungsartInt, in that order.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_LocalisierungsartInt", param[1]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, DtbTemp);
                // The table is named MehrsprachigkeitInt, not after the procedure, so callers must
                // look it up under this name.
                DtbTemp.TableName = "MehrsprachigkeitInt";
                SetPK(DtbTemp);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return DtbTemp;
        }
    }
}
