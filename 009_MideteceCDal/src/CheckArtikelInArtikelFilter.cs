/*
 * Read-only lookup that runs Sel_CheckArtikelInArtikelFilter for an FK_Artikel and an FK_Rechnung
 * value. It returns the rows as a table named CheckArtikelInArtikelFilter with SetPK applied.
 * InitUpdateCommands configures nothing, so no write procedures are set up here.
 */
using System;
using System.Data;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    public class CheckArtikelInArtikelFilter : Dal
    {
        #region create Methoden

        public CheckArtikelInArtikelFilter()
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
                DataAdapter.SelectCommand.CommandText = "Sel_CheckArtikelInArtikelFilter";
                // param[0] and param[1] fill @FK_Artikel and @FK_Rechnung in that order. With
                // fewer than two elements the method throws before the procedure runs, and CleanUp
                // still runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Artikel", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Rechnung", param[1]);
             
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "CheckArtikelInArtikelFilter";



                SetPK(dt);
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
