/*
 * Calls Get_Zertifizierer with a code, a last name and a first name taken from the first three
 * entries of param, and returns the rows as Zertifizierer without SetPK. CleanUp runs in finally
 * whether the fill succeeds or throws.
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

    public class Get_Zertifizierer : Dal 
    {

        public Get_Zertifizierer()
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
                DataAdapter.SelectCommand.CommandText = "Get_Zertifizierer";
                // All three entries must be present, because fewer than three throws before the
                // fill. The values are sent exactly as given, with no trimming and no special
                // handling of empty strings.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Code", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Nachname", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Vorname", param[2]);

                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "Zertifizierer";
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
