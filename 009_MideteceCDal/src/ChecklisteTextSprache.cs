/*
 * Read-only lookup that runs Sel_ChecklisteTextSprache for one PK_CheckListeText and returns the
 * rows as a table named ChecklisteTextSprache. No write commands are configured, and SetPK is not
 * called.
 */
using System;
using System.Data;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    public class ChecklisteTextSprache : Dal
    {
        #region create Methoden

        public ChecklisteTextSprache()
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
                DataAdapter.SelectCommand.CommandText = "Sel_ChecklisteTextSprache";
                // Only param[0] is read, so extra elements are ignored; an empty array throws, and
                // the exception is rethrown after CleanUp.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_CheckListeText", param[0]);
                
            
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "ChecklisteTextSprache";
                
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
