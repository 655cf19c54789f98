/*
 * Runs a person search through Sel_PersonSucheInfoPortal and returns the hits in a table named
 * PersonSuche. The insert command writes each new row's PK_Person and FK_User columns through
 * Ins_TempPersonSucheEx; the update and delete commands are not set up here.
 */
using System;

using System.Data;
using System.Data.SqlClient;

using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class PersonSucheInfoPortal : Dal
    {
        public PersonSucheInfoPortal()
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
                DataAdapter.SelectCommand.CommandText = "Sel_PersonSucheInfoPortal";

                DataAdapter.SelectCommand.Parameters.AddWithValue("@FilterText", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", User);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Gruppe", param[1]);
                // Callers may pass just the filter text and group, in which case delFlag defaults
                // to the string "0". A third element overrides that default, and any further
                // elements are ignored. Fewer than two elements throws at param[1].
                if (param.Length < 3)

                    DataAdapter.SelectCommand.Parameters.AddWithValue("@delFlag", "0");
                else
                {
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@delFlag", param[2]);
                }
                DataSet ds = new DataSet();

                // No primary key is applied to this result before it is returned.
                DataAccessBaseObject.FillData(DataAdapter, dt);

                dt.TableName = "PersonSuche";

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
