/*
 * Reads rows from Sel_KonZertDienstLeistungZuKontrollStelle for one @FK_KontrollStelle key and
 * adds optional parameters according to how many items param holds.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class KonZertDienstLeistungZuKontrollStelle : Dal
    {
        public KonZertDienstLeistungZuKontrollStelle()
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
                DataAdapter.SelectCommand.CommandText = "Sel_KonZertDienstLeistungZuKontrollStelle";

                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KontrollStelle", param[0]);
                // Array length decides what is sent: one item sends only the key; two or more add
                // @FK_Konzertsaison from param[1]; exactly four add @AuchDel from param[3];
                // exactly five add @AuchDel and @FK_Mandant from param[4]. param[2] is never read,
                // so a three-item array sends the same as a two-item one, e.g. {ks, saison, x}
                // sends two parameters.
                if (param.Length > 1) DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Konzertsaison", param[1]);
                if (param.Length == 4) DataAdapter.SelectCommand.Parameters.AddWithValue("@AuchDel", param[3]);
                if (param.Length == 5)
                {
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@AuchDel", param[3]);
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Mandant", param[4]);
                    
                }

                
                DataAccessBaseObject.FillData(DataAdapter, DT);
                DT.TableName = "KonZertDienstLeistungZuKontrollStelle";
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
