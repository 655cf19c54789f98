/*
 * Returns the animal category statistics from one stored procedure as a DataTable, passing only
 * the inherited Sprache value. param is never read, and InitUpdateCommands configures no write
 * commands.
 */
using System;
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
    public class KontrollAuftragsTierkategorienStatistik : Dal
    {

        #region Constructors
        public KontrollAuftragsTierkategorienStatistik()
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

                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KontrollAuftragsTierkategorienStatistik";
                // Sprache is taken when GetDaten runs, so changing it between calls changes the
                // next result.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "KontrollAuftragsTierkategorienStatistik";
                // Called only after the fill and the naming, so it works on the loaded columns.
                SetPK(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs after both success and failure, before the table is returned or the
                // exception leaves.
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
