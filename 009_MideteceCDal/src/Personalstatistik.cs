/*
 * Loads the rows of Sel_Personalstatistik for one FK_Auftrag into a table named Personalstatistik.
 * InitUpdateCommands adds no save commands.
 */
using System;
using System.Data;
using System.Data.SqlClient ;

using DataAccessLayerBase;

namespace Midetec.eCDal 
{
    public class Personalstatistik : Dal
    {
        public Personalstatistik()
            : base()
        { }


        protected override void InitUpdateCommands()
        {
           
        }


       
        public override System.Data.DataTable GetDaten(string[] param)
        {
            
            DataTable dt = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Personalstatistik";

                // param[0] is the only input and must exist. No primary key is set on the loaded
                // table.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Auftrag", param[0]);

                 DataAccessBaseObject.FillData(DataAdapter, dt);

                dt.TableName = "Personalstatistik";

            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs whether the fill succeeds or throws.
                this.CleanUp();
            }

            return dt;
        }

    }
}
