/*
 * Loads the published project list. The connection string comes from the MS_DB_Project app
 * setting. GetDaten runs a fixed text query with no parameters and fills a new table through
 * FillData. It then names the table and passes it to SetPK, and CleanUp runs in finally whether
 * the query succeeds or throws.
 */
using Midetec.Core;
using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;

namespace Midetec.eCDal
{
    public class MSProject : Dal
    {
        public override string ConnectionString
        {
            get
            {
                // AppSettings returns null when this key is missing; MSProjectTasks reads the same
                // key.
                return ConfigurationManager.AppSettings["MS_DB_Project"];
            }
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable result = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();

                DataAdapter.SelectCommand.CommandType = CommandType.Text;
                // param is ignored. Only rows whose PROJ_Version is the literal 'Veröffentlicht'
                // and whose PROJ_ID is not negative are returned.
                DataAdapter.SelectCommand.CommandText = "Select " +
                            "PROJ_ID," +
                            "PROJ_NAME," +
                            "PROJ_CREATION_DATE," +
                            "PROJ_PROP_COMPANY " +
                         " from MSP_Projects " +
                         " where PROJ_Version = 'Veröffentlicht' and " +
                         " PROJ_ID >= 0 ";

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result);

                result.TableName = "MSProject";

                SetPK(result);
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
