/*
 * Read-only lookup that runs Sel_Checkgebiet for an FK_Kontrollor and a PLZ value and returns the
 * rows as a table named Checkgebiet. No write commands are configured, and no key is set on the
 * result.
 */
using System;
using System.Data;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    public class Checkgebiet : Dal
    {
        #region create Methoden

        public Checkgebiet()
        { }

        #endregion

        #region Basis Methoden

        protected override void InitUpdateCommands()
        {
           
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Checkgebiet";
                // param[0] and param[1] are required in that order and both go as strings; a
                // shorter array throws, and CleanUp still runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kontrollor", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PLZ", param[1]);

                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "Checkgebiet";
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { CleanUp(); }

            return dt;
        }
      
        #endregion
        
       
        
    }
}
