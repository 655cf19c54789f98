/*
 * Reads rows from Sel_CheckKundenGruppen for four positional values and returns them as a table
 * named CheckKundenGruppen with SetPK applied. InitUpdateCommands names insert, update and delete
 * procedures but binds no parameters to them, so a write through the adapter would send those
 * procedures no row values.
 */
using System;
using System.Data;
using Midetec.eCDal;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class CheckKundenGruppen : Dal
    {
        #region create Methoden

        public CheckKundenGruppen()
        { }



        #endregion

        #region Basis Methoden



        protected override void InitUpdateCommands()
        {
            #region
            // Each command is cleared and given only its procedure name and type.
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_CheckKundenGruppen";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
            #endregion

            #region
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_CheckKundenGruppen";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
            #endregion

            #region
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_CheckKundenGruppen";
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
                DataAdapter.SelectCommand.CommandText = "Sel_CheckKundenGruppen";
                // The four values are read as @PK, @FK_Person, @Art and @Fk_Konzertsaison. A
                // shorter array throws IndexOutOfRangeException, which is rethrown after CleanUp
                // runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Fk_Konzertsaison", param[3]);
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "CheckKundenGruppen";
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
