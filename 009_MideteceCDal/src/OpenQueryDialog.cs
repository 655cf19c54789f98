/*
 * Returns the full result of the Sel_OpenQueryDialog stored procedure, which takes no parameters,
 * as a keyed table named OpenQueryDialog. Nothing is set up for writing back.
 */
using System;
using DataAccessLayerBase;
using System.Data;

namespace Midetec.eCDal
{
    public class OpenQueryDialog:Dal
    {
        public OpenQueryDialog()
        {
        }

        protected override void InitUpdateCommands()
        {
        }

        /// <summary>
        /// param is never read, so callers may pass any array, including null or an empty one.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_OpenQueryDialog";
                DataAccessBaseObject.FillData(DataAdapter, table);
                table.TableName = "OpenQueryDialog";
                SetPK(table);

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return table;
        }
    }
}
