/*
 * Returns the rows of Get_JahrKonZertDienstleistungZuKunde for one customer key as a table named
 * JahrKonZertDienstleistungZuKunde. The select command is cleared, bound with param[0] as
 * @FK_Kunde, and filled through DataAccessBaseObject. CleanUp runs afterwards whether the fill
 * succeeds or throws.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using DataAccessLayerBase;
using System.Windows.Forms;
using Midetec.Core;
using Midetec.eCDal;


namespace Midetec.eCDal
{
    //*****************************************************
    //Stored Procedures
    //*****************************************************

    public class Get_JahrKonZertDienstleistungZuKunde : Dal 
    {
        
        public Get_JahrKonZertDienstleistungZuKunde()
        {
        }
        protected override void InitUpdateCommands()
        {
        }
    
        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {                                
                DataAdapter.SelectCommand.Parameters.Clear(); 
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Get_JahrKonZertDienstleistungZuKunde";
                // Only param[0] is read and any further entries are ignored. An empty array throws
                // here, before the fill.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kunde", param[0]);
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "JahrKonZertDienstleistungZuKunde";
            }

            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return dt;
        }
    }
    
         
}
