/*
 * Reads check data through the Sel_CheckVergabeZeitKundeZuOrgan stored procedure, and points the
 * adapter's insert, update and delete commands at the Ins_, UP_ and Del_ procedures of the same
 * name. Both members override hooks of Dal and act on the one DataAdapter inherited from it. Each
 * member clears the parameters of the commands it sets before using them. A filled result is named
 * and then passed through SetPK, which sets keys and column defaults.
 */
#region namespaces

using System;
using System.Data;
using DataAccessLayerBase;

#endregion

namespace Midetec.eCDal
{
    public class CheckVergabeZeitKundeZuOrgan : Dal

    {
        #region constructor

        public CheckVergabeZeitKundeZuOrgan()
        {
		}

        #endregion

        #region Im- Export

        /// <summary>
        /// Each write command gets only a procedure name and a command type here, and its parameter
        /// list is left empty after clearing.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_CheckVergabeZeitKundeZuOrgan";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_CheckVergabeZeitKundeZuOrgan";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_CheckVergabeZeitKundeZuOrgan";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
        }

        /// <summary>
        /// param must hold at least five entries: [0] PK, [1] PK_Kunde, [2] and [3] the time range,
        /// [4] Art. With fewer entries an IndexOutOfRangeException is thrown inside the try, so
        /// CleanUp still runs.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
           DataTable result = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_CheckVergabeZeitKundeZuOrgan";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Kunde",param[1]);
                // Only the two time bounds go through SafeConvertValue with SqlDbType.DateTime;
                // the other three values are passed as the raw strings.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@VonZeit", SafeConvertValue(SqlDbType.DateTime, param[2]));
                DataAdapter.SelectCommand.Parameters.AddWithValue("@BisZeit", SafeConvertValue(SqlDbType.DateTime, param[3]));
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[4]);
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result);
                // The table is named after the fill, and SetPK then makes an integer first column
                // a negative auto-increment and gives the other columns type-based defaults.
                result.TableName = "CheckVergabeZeitKundeZuOrgan";
                SetPK(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Sits in finally, so it runs whether the fill succeeds or throws.
                CleanUp();
            }
            return result;
        }

        #endregion

        #region public methods
        #endregion
    }
}
