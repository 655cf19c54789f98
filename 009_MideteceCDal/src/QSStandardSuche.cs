/*
 * Runs the Sel_QSStandardSuche search with the single filter string in param[0] and returns the
 * rows in a DataTable named QSStandardSuche; InitUpdateCommands sets up nothing.
 */
namespace Midetec.eCDal
{
	public class QSStandardSuche : Dal
	{
        #region Methods
        public QSStandardSuche()
        {
        }

        protected override void InitUpdateCommands()
        {
        }

        /// <summary>
        /// An empty param array throws IndexOutOfRangeException before any query runs. The finally
        /// block still calls CleanUp, and the exception reaches the caller.
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable table = new System.Data.DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_QSStandardSuche";
                // The filter text is passed through unchanged; any matching rules belong to the
                // procedure.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FilterText", param[0]);
                FillData(DataAdapter, table);
                table.TableName = "QSStandardSuche";
                SetPK(table);

            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                CleanUp();
            }
            return table;
        }
        #endregion
    }
}
