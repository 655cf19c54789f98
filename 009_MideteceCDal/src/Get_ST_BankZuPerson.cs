/*
 * Runs Get_ST_BankZuPerson for a person key and a BLZ value and returns the rows as BankZuPerson,
 * without SetPK. The select command is cleared and rebound on each call. CleanUp runs in finally
 * on success and on failure.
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

    public class Get_ST_BankZuPerson : Dal 
    {

        public Get_ST_BankZuPerson()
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
                DataAdapter.SelectCommand.CommandText = "Get_ST_BankZuPerson";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[0]);
                // param needs two entries: index 0 goes to @FK_Person and index 1 to @BLZ. A
                // single-entry array throws here after @FK_Person has already been added; the
                // Clear at the start of the next call removes it.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@BLZ", param[1]);
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "BankZuPerson";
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
