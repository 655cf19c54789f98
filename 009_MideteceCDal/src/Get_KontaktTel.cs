/*
 * Fetches the rows of Sel_KontaktTel for one person key and returns them as a table named
 * Get_KontaktTel. SetPK is applied to the filled table before it is returned. CleanUp runs in
 * finally on success and failure alike.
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

    public class Get_KontaktTel : Dal 
    {

        public Get_KontaktTel()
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
                DataAdapter.SelectCommand.CommandText = "Sel_KontaktTel";
                // The key is sent as @PK_Person, not as @FK_Person as in Get_KontrollorZuPerson
                // and Get_KundeZuPerson. Only param[0] is used.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Person", param[0]);
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "Get_KontaktTel";
                SetPK(dt);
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
