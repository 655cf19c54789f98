/*
 * Searches CheckListeText rows through Sel_CheckListeTextSuche and returns them as a table named
 * CheckListeTextSuche with SetPK applied. InitUpdateCommands names insert, update and delete
 * procedures but adds no parameters, so nothing from a row reaches them.
 */
using System;
using System.Data;
using Midetec.eCDal;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    public class CheckListeTextSuche : Dal
    {
        #region create Methoden

        public CheckListeTextSuche()
        { }

        #endregion

        #region Basis Methoden

        protected override void InitUpdateCommands()
        {
            
            // This first block has no region markers, unlike the update and delete blocks, but is
            // set up the same way: cleared, then only the procedure name and type are set.
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_CheckListeTextSuche";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
           
            #region
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_CheckListeTextSuche";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
            #endregion

            #region
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_CheckListeTextSuche";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
            #endregion
           
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_CheckListeTextSuche";
                // param supplies @Text, @Art and @StandardSprache in that order, so it needs at
                // least three elements; the fourth value, @Sprache, comes from the Sprache
                // property instead.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Text", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@StandardSprache", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", this.Sprache);
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "CheckListeTextSuche";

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
