/*
 * Reads rows from Sel_KonZertDienstleistungZuKundeStart for the @FK_Kunde key in param[0] and the
 * @FK_Konzertsaison key in param[1], with the inherited Sprache, and returns them under a fixed
 * table name; nothing is written back.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class KonZertDienstleistungZuKundeStart : Dal
    {
        public KonZertDienstleistungZuKundeStart()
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
                DataAdapter.SelectCommand.CommandText = "Sel_KonZertDienstleistungZuKundeStart";

                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kunde", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Konzertsaison", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

                DataAccessBaseObject.FillData(DataAdapter, DT);
                // Neither SetPK nor SetPKConstraints follows the fill here, so the only change
                // this method makes to the filled table is its name.
                DT.TableName = "KonZertDienstleistungZuKundeStart";                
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
