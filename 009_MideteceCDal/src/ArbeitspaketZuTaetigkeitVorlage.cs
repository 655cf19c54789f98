/*
 * Loads and saves rows of the template link between order work packages and order activities
 * through the Vorlage stored procedures. The parameter names carry the Vorlage suffix, but they
 * read row columns without it, so rows saved through this class need the columns
 * PK_ArbeitspaketZuTaetigkeit, FK_AuftragZuArbeitspaket and FK_AuftragZuTaetigkeit. GetDaten fills
 * a new table for one @FK_AuftragVorlage value and ends with CleanUp.
 */
using System;
using System.Data;

namespace Midetec.eCDal
{
    public class ArbeitspaketZuTaetigkeitVorlage : Dal
    {
        public ArbeitspaketZuTaetigkeitVorlage() {}

        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_ArbeitspaketZuTaetigkeitVorlage";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // The parameter name and its source column differ here:
            // @PK_ArbeitspaketZuTaetigkeitVorlage reads the PK_ArbeitspaketZuTaetigkeit column,
            // and the two foreign keys below follow the same pattern.
            DataAdapter.InsertCommand.Parameters.Add("@PK_ArbeitspaketZuTaetigkeitVorlage", SqlDbType.UniqueIdentifier, 0, "PK_ArbeitspaketZuTaetigkeit");
            DataAdapter.InsertCommand.Parameters.Add("@FK_AuftragZuArbeitspaketVorlage", SqlDbType.UniqueIdentifier, 0, "FK_AuftragZuArbeitspaket");
            DataAdapter.InsertCommand.Parameters.Add("@FK_AuftragZuTaetigkeitVorlage", SqlDbType.UniqueIdentifier, 0, "FK_AuftragZuTaetigkeit");
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.UpdateCommand.Parameters.Clear();
            // Modified rows are sent to Up_Dummy with no parameters, so none of a changed row's
            // values reach the database through this command.
            DataAdapter.UpdateCommand.CommandText = "Up_Dummy";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_ArbeitspaketZuTaetigkeitVorlage";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // Unlike the insert, the delete passes no @FK_User, only the key read from
            // PK_ArbeitspaketZuTaetigkeit.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_ArbeitspaketZuTaetigkeitVorlage", SqlDbType.UniqueIdentifier, 0, "PK_ArbeitspaketZuTaetigkeit");
        }

        public override DataTable GetDaten(string[] param)
        {
            var tbl = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_ArbeitspaketZuTaetigkeitVorlage";

                // param[0] must exist; it is sent as a string under @FK_AuftragVorlage.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_AuftragVorlage", param[0]);

                // The table name is set after the fill, and CleanUp runs in finally on both the
                // success path and the failure path.
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tbl);
                tbl.TableName = "ArbeitspaketZuTaetigkeitVorlage";
                SetPK(tbl); 
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return tbl;
        }
    }
}
