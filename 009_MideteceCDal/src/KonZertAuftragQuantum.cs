/*
 * Reads rows from the stored procedure Sel_KonZertAuftragQuantum into a new DataTable through the
 * adapter inherited from Dal. It sends @PK_Kontrollor from param[0] and @Art from param[1], and it
 * sets up no insert, update or delete commands.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class KonZertAuftragQuantum : Dal
    {
        public KonZertAuftragQuantum()
        {

        }

        protected override void InitUpdateCommands()
        {
            
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable DT = new DataTable();
            

            try
            {
                // Clearing first stops parameters from an earlier call on the shared select
                // command from being sent again.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KonZertAuftragQuantum";

                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Kontrollor", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[1]);

                DataAccessBaseObject.FillData(DataAdapter, DT);
                DT.TableName = "KonZertAuftragQuantum";
                SetPK(DT);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return DT;
        }


    }
}
