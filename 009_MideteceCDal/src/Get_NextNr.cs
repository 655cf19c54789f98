/*
 * Calls Sel_NextNr and returns its result as hilNextNr. GetDaten binds @Bezeichnung and
 * @FK_NrKreisArt from param and fixes @Nr and @SelectReturn. If a third entry exists, it also adds
 * @FK_Objekt before the fill. CleanUp runs in finally.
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

    public class Get_NextNr : Dal 
    {

        public Get_NextNr()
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
                DataAdapter.SelectCommand.CommandText = "Sel_NextNr";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Bezeichnung", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_NrKreisArt", param[1]);
                // @Nr is always an empty string and @SelectReturn is always true. Only
                // @Bezeichnung, @FK_NrKreisArt and the optional @FK_Objekt vary from call to call.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Nr",string.Empty);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@SelectReturn", true);
                // @FK_Objekt is bound only when a third entry is present. For example, {"A","B"}
                // sends no @FK_Objekt at all, while {"A","B","xyz"} sends Guid.Empty.
                if (param.Length > 2)
                {
                    Guid ff = Guid.Empty;
                    // The result of TryParse is ignored. When parsing fails, including for null,
                    // ff holds Guid.Empty, and that value is sent.
                    Guid.TryParse(Convert.ToString(param[2]), out ff);
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Objekt", ff);
                }
                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "hilNextNr";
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
