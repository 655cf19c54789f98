/*
 * Read-only access that fills a table from Sel_CheckVorjahrskontrollen for a key, a customer key
 * and a kind value, with no write commands configured.
 */
#region namespaces

using System;
using System.Data;
using DataAccessLayerBase;

#endregion

namespace Midetec.eCDal
{
    public class CheckVorjahrskontrollen : Dal

    {
        #region constructor

        public CheckVorjahrskontrollen()
        {
        }

        #endregion

        #region Im- Export

        /// <summary>
        /// Left empty, so this class sets up none of the adapter's write commands.
        /// </summary>
        protected override void InitUpdateCommands()
        {
        }

        public override DataTable GetDaten(string[] param)
        {
           DataTable result = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_CheckVorjahrskontrollen";
         
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Kunde", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@art", param[2]);
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result);
                result.TableName = "CheckVorjahrskontrollen";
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

        #region public methods
        #endregion
    }
}
