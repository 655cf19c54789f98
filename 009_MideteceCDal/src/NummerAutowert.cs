/*
 * Fetches the result of Sel_NummerAutowert for one Nummerart into a table named NummerAutowert.
 * The class configures no insert, update or delete commands and calls neither SetPK nor
 * SetPKConstraints.
 */
using Midetec.Core;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class NummerAutowert : Dal
    {

        public NummerAutowert()
        {
        }

        protected override void InitUpdateCommands()
        {
        }


        public override DataTable GetDaten(string[] param)
        {
            DataTable result = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_NummerAutowert";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Nummerart", param[0]);
                // @peek is sent only when a second element exists. With a single-element param,
                // the call omits it and its value is left to the procedure.
                if (param.Length > 1)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@peek", param[1]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result);

                result.TableName = "NummerAutowert";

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
