/*
 * Loads Get_TiergruppeTsGveDGve rows for a Tierstamm key, a Landwirt key and a GVEFaktor key, and
 * returns them as TiergruppeTsGveDGve. Before binding, the third entry is normalised to the text
 * of a Guid and written back into the caller's array, so the caller sees the changed value.
 * CleanUp runs in finally.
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

    public class Get_TiergruppeTsGveDGve : Dal 
    {

        public Get_TiergruppeTsGveDGve()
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
                DataAdapter.SelectCommand.CommandText = "Get_TiergruppeTsGveDGve";
                // Only the Tierstamm key passes through convert; the Landwirt key is bound as the
                // raw string.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Tierstamm", convert(param[0]));
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Landwirt", param[1]);
                // An empty string is replaced by the text of Guid.Empty so that the parse below
                // succeeds.
                if (param[2] == "")
                    param[2] = Guid.Empty.ToString();
                // Any text that the Guid constructor rejects, including null, falls back to
                // Guid.Empty. A valid value is rewritten in the default hyphenated form, so an
                // input wrapped in braces comes back without them.
                try
                {
                    param[2] = new Guid(param[2]).ToString();
                }
                catch
                {

                    param[2] = Guid.Empty.ToString();
                }
                // The key is sent as a string, not as a Guid value.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_GVEFaktor", param[2]);

                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "TiergruppeTsGveDGve";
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
