/*
 * Runs a read-only check query for control orders, filtered by season, kind, service and customer,
 * and returns the result as a named DataTable. InitUpdateCommands is left empty, so this class
 * sets up no write commands.
 */
using System;
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
    public class KontAuftraegeCheck : Dal
    {
        #region Constructors
        public KontAuftraegeCheck()
            : base()
        {

        }


        #endregion

        #region Private Methodes

        protected override void InitUpdateCommands()
        {
        }

        #endregion

        #region Methodes



        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                // Clearing drops the filters left from an earlier call before the four new ones
                // are added.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KontAuftraegeCheck";
                //Filtern
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonZertSaison", param[0]);
                // The filters are taken from param by position: season, kind, service, customer.
                // An array with fewer than four entries throws IndexOutOfRangeException, which is
                // rethrown after CleanUp.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonZertArt", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonZertDienstleistung", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kunde", param[3]);

                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "KontAuftraegeCheck";
                SetPK(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs after both a successful fill and a failed one.
                CleanUp();
            }
            return dt;
        }

        #endregion

        #region Properties
        #endregion

        #region Events
        #endregion
    }

}
