/*
 * Runs the person search through Sel_PersonSuche and returns a keyed table named PersonSuche whose
 * Offline column callers may edit. The insert command is configured as in PersonSucheInfoPortal,
 * binding PK_Person and FK_User from each new row.
 */
using System;

using System.Data;
using System.Data.SqlClient;

using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class PersonSucheOld : Dal
    {
        public PersonSucheOld()
            : base()
        { }

        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear(); 
            DataAdapter.InsertCommand.CommandText = "Ins_TempPersonSucheEx";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.InsertCommand.Parameters.Add("@PK_Person", SqlDbType.UniqueIdentifier, 0, "PK_Person");
            DataAdapter.InsertCommand.Parameters.Add("@FK_User", SqlDbType.UniqueIdentifier, 0, "FK_User");

        }
 

        public override System.Data.DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_PersonSuche";

                DataAdapter.SelectCommand.Parameters.AddWithValue("@FilterText", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", User);
                                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Gruppe", param[1]);
                // With fewer than three elements, all three flags get defaults. Otherwise elements
                // 2 to 4 must all be present, so a three- or four-element array throws at param[3]
                // or param[4]. For example, {text, group} sends delFlag "false", allFlag "true"
                // and isMdiChild "false" as strings, which the server converts to the procedure's
                // types.
                if (param.Length < 3)
                   
                {
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@delFlag", "false");
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@allFlag", "true");
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@isMdiChild", "false");
                  }
                else
                {
                    
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@delFlag", param[2]);
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@allFlag", param[3]);
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@isMdiChild", param[4]);

                    // @All is added only for six or more elements; with exactly five it is not
                    // added at all.
                    if (param.Length > 5)
                        DataAdapter.SelectCommand.Parameters.AddWithValue("@All", param[5]);

                }
                DataSet ds = new DataSet();
                
                // BeginLoadData turns off notifications, index upkeep and constraint checks during
                // the fill. EndLoadData turns them back on and checks the loaded rows.
                dt.BeginLoadData();
                   
                DataAccessBaseObject.FillData(DataAdapter, dt);

                dt.EndLoadData();

                dt.TableName = "PersonSuche";

                // Columns["Offline"] returns null when the result has no Offline column, in which
                // case this line throws. Clearing ReadOnly lets that column be edited in the
                // returned table.
                dt.Columns["Offline"].ReadOnly = false;

                this.SetPKConstraints(dt);
              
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
