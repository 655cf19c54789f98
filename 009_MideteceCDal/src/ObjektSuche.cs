/*
 * Runs the Sel_ObjektSuche stored procedure with one search value and returns the rows as a table
 * named ObjektSuche. No write commands are set up, and unlike the edit classes no key is set on
 * the result.
 */
using System;
using System.Data;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    public class ObjektSuche : Dal
    {
        public ObjektSuche()
        {

        }

        protected override void InitUpdateCommands()
        {
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_ObjektSuche";
                // param[0] is sent as a string. An empty array throws IndexOutOfRangeException,
                // which reaches the caller after CleanUp.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Objekt", param[0]);
                DataAccessBaseObject.FillData(DataAdapter, table);
                table.TableName = "ObjektSuche";

 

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
