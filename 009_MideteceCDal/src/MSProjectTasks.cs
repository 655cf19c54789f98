/*
 * Loads the tasks of one project from the same MS_DB_Project setting as MSProject. GetDaten builds
 * a text query that unions two task selections and binds param[0] as the project id. It fills a
 * new table through FillData, names it and hands it to SetPK. CleanUp runs in finally whether the
 * query succeeds or throws.
 */
using Midetec.Core;
using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;

namespace Midetec.eCDal
{
    public class MSProjectTasks : Dal
    {
        public override string ConnectionString
        {
            get
            {
                return ConfigurationManager.AppSettings["MS_DB_Project"];
            }
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable result = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();

                // TASK_DUR is divided by the decimal literal 4800.00, so TASK_DUR_TAG keeps
                // fractions: a TASK_DUR of 7200 gives 1.5.
                DataAdapter.SelectCommand.CommandType = CommandType.Text;
                // The first branch takes tasks that are neither summary nor recurring and looks up
                // Kategorie with a correlated subquery, which must yield at most one row per task
                // or the query fails. The second branch takes recurring-summary tasks that are not
                // milestones, with an empty Kategorie. UNION drops duplicate rows, and the final
                // order by TASK_ID sorts the combined result.
                DataAdapter.SelectCommand.CommandText = "Select y.PROJ_ID, " +
                            "y.TASK_UID, " +
                            "y.TASK_ID, " +
                            "y.TASK_OUTLINE_NUM, " +
                            "y.TASK_NAME, " +
                            "y.TASK_START_DATE, " +
                            "y.TASK_FINISH_DATE, " +
                            "y.TASK_DUR / 4800.00 as TASK_DUR_TAG, " +
                            "y.TASK_WORK / 60000 as ARBEIT_H , " +
                            "(Select TEXT_VALUE From   " +
                            "		MSP_TEXT_FIELDS x, " +
                            "		MSP_FIELD_ATTRIBUTES a where  " +
                            "     x.PROJ_ID = @Proj_ID  and " +
                            "     a.PROJ_ID = x.PROJ_ID  and " +
                            "     a.ATTRIB_VALUE = -1  and " +
                            "     a.AS_ID = 1  and " +
                            "     a.ATTRIB_FIELD_ID = x.TEXT_FIELD_ID  and " +
                            "     x.TEXT_CATEGORY = 0  and " +
                            "     x.TEXT_REF_UID = y.TASK_UID " +
                            "  ) as Kategorie " +
                         " from MSP_Tasks y " +
                         " where " +
                         "  y.TASK_UID >= 0 and " +
                         "  y.PROJ_ID = @Proj_ID and " +
                            "  y.TASK_IS_SUMMARY = 0 and " +
                            "  y.TASK_IS_RECURRING = 0 " +
                            " UNION " +
                            " Select PROJ_ID, " +
                            "TASK_UID, " +
                            "TASK_ID, " +
                            "TASK_OUTLINE_NUM, " +
                            "TASK_NAME, " +
                            "TASK_START_DATE, " +
                            "TASK_FINISH_DATE, " +
                            "TASK_DUR / 4800.00 as TASK_DUR_TAG, " +
                            "TASK_WORK / 60000 as ARBEIT_H, " +
                            "'' as Kategorie " +
                         "  from MSP_Tasks " +
                         "  where " +
                         "  TASK_UID >= 0 and " +
                         "  PROJ_ID = @Proj_ID and " +
                         "  TASK_IS_MILESTONE = 0 and " +
                         "  TASK_IS_RECURRING_SUMMARY = 1 " +
                         "  order by TASK_ID ";
                // One @Proj_ID parameter serves all three places the name appears in the text.
                // param must hold at least one element; otherwise indexing throws and the
                // exception reaches the caller after CleanUp has run.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Proj_ID", param[0]);
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result);

                result.TableName = "MSProjectTasks";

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
