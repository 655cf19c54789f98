/*
 * Loads the full result of Sel_PersonZuUserAll with no parameters and names it PersonZuUserAll.
 * Deletions go to Del_PersonZuUserAll, while insert and update point at procedures named Ins_Dummy
 * and UP_Dummy.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using DataAccessLayerBase;

namespace Midetec.eCDal 
{
    public class PersonZuUserAll : Dal 
    {
            
       
        public PersonZuUserAll()
            : base()
        { }

        protected override void InitUpdateCommands()
        {
        

            DataAdapter.InsertCommand.Parameters.Clear();  

            DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Clear();  

            DataAdapter.UpdateCommand.CommandText = "UP_Dummy";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;


            // No parameters are added to the delete command, so deleted rows pass none of their
            // column values to the procedure.
            DataAdapter.DeleteCommand.Parameters.Clear();

            DataAdapter.DeleteCommand.CommandText = "Del_PersonZuUserAll";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
        }

        /// <summary>
        /// The param array is never read, so any array is accepted, even an empty one or null.
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_PersonZuUserAll";

                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "PersonZuUserAll";
                this.SetPK(dt);

            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                this.CleanUp();
            }

            return dt;
        }
    }
}
