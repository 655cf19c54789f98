/*
 * Returns the result of Get_KontrollorZuPerson for one person key as a table named
 * KontrollorZuPerson, without calling SetPK. On each call the inherited select command is cleared
 * and rebound, then filled through DataAccessBaseObject. CleanUp always runs before control leaves
 * GetDaten.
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

    public class Get_KontrollorZuPerson : Dal 
    {

        public Get_KontrollorZuPerson()
        {
        }
        protected override void InitUpdateCommands()
        {
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try{
                // Clearing first keeps a parameter left by a previous call on this object from
                // being sent a second time.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Get_KontrollorZuPerson";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[0]);
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "KontrollorZuPerson";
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
