/*
 * Reads the totals of one invoice from a stored procedure into a DataTable named
 * RechnungGesamtWerte. It has no write path: InitUpdateCommands adds nothing to the adapter, and
 * no key is set on the returned table.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class RechnungGesamtWerte : Dal
    {
        public RechnungGesamtWerte() { }

        protected override void InitUpdateCommands() {  }

        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_RechnungGesamtWerte";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Rechnung", param[0]);


                // @Temp is always sent. With exactly two elements, param[1] is passed on as given,
                // so {key, "True"} sends "True". One element, or three or more, sends "False".
                string Temp = "False";
                if (param.Length == 2)
                    Temp = param[1];
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Temp", Temp);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, table);

                table.TableName = "RechnungGesamtWerte";
            }
            catch (Exception ex) { throw ex; }
            finally { CleanUp(); }

            return table;
        }
    }
}
