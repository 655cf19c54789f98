/*
 * Loads the rows of Get_KundeZuPerson for one person key into a new table named KundeZuPerson. It
 * follows the same sequence of reset, bind, fill and CleanUp as Get_KontrollorZuPerson, and it
 * sets no primary key on the result.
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

    public class Get_KundeZuPerson : Dal 
    {

        public Get_KundeZuPerson()
        {
        }
        protected override void InitUpdateCommands()
        {
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try{
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Get_KundeZuPerson";
                // param[0] is a string, so AddWithValue sends it as NVarChar. Any conversion to
                // the key column's type is left to the server.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[0]);

                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "KundeZuPerson";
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
