/*
 * Reads rows from Sel_KonZertHauptBetreuer for the @PK_ST key in param[0] and the @FK_Client key
 * in param[1]. One overload fixes the table name, and the other lets the caller choose it. With no
 * catch, an exception from the fill reaches the caller after CleanUp runs.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class KonZertHauptBetreuer : Dal
    {
        public KonZertHauptBetreuer()
        {

        }
        public override DataTable GetDaten(string[] param)
        {
            return GetDaten(param, "KonZertHauptBetreuer");
        }
        public override DataTable GetDaten(string[] param, string TableName)
        {
            try
            {
                DataTable DT = new DataTable();
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KonZertHauptBetreuer";

                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_ST", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Client", param[1]);

               
                DataAccessBaseObject.FillData(DataAdapter, DT);

                // A null or empty name falls back to the default, so both overloads agree when no
                // name is given.
                if (String.IsNullOrEmpty(TableName))
                    DT.TableName = "KonZertHauptBetreuer";
                else
                    DT.TableName = TableName;

                SetPK(DT);
                return DT;
            }
            finally
            {
                CleanUp();
            }
        }


    }
}
