/*
 * Runs the Sel_ProjektSuche search and returns its rows in a DataTable named ProjektSuche.
 * InitUpdateCommands is left empty, so no insert, update or delete commands are prepared.
 */
namespace Midetec.eCDal
{
	public class ProjektSuche : Dal
	{
        #region Methods
        public ProjektSuche()
        {
        }

        protected override void InitUpdateCommands()
        {
        }

        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable table = new System.Data.DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_ProjektSuche";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@filterText", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@kundenText", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_ProjektStatus", param[2]);
                FillData(DataAdapter, table);
                table.TableName = "ProjektSuche";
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
