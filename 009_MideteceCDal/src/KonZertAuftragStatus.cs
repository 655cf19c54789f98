/*
 * Reads rows from Sel_KonZertAuftragStatus for one @fk_konzertauftrag key in param[0] together
 * with the inherited Sprache value, then names the table; no write commands are set up.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class KonZertAuftragStatus : Dal
    {
        public KonZertAuftragStatus()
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
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KonZertAuftragStatus";

                DataAdapter.SelectCommand.Parameters.AddWithValue("@fk_konzertauftrag", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

               
                DataAccessBaseObject.FillData(DataAdapter, DT);
                DT.TableName = "KonZertAuftragStatus";
                // This reader calls SetPKConstraints after the fill, where most other readers in
                // these files call SetPK.
                SetPKConstraints(DT);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CleanUp runs in finally, so it follows both a successful fill and an exception.
                CleanUp();
            }
            return DT;
        }


    }
}
