/*
 * Loads the rows of Sel_PositionZuMitarbeiter for one FK_Mitarbeiter, with an optional
 * ArtBezeichnung value. Changes are saved through UP_PositionZuMitarbeiter, which receives the
 * JaNein and Stv flags, FK_Mitarbeiter, FK_ST and TimeStamp from each changed row, plus the
 * current user. Inserts and deletes point at Ins_dummy and Del_dummy, which take no parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using DataAccessLayerBase;

namespace Midetec.eCDal 
{
    public class PositionZuMitarbeiter:Dal
    {
        public PositionZuMitarbeiter()
            : base()
        { }

        protected override void InitUpdateCommands()
        {


            DataAdapter.InsertCommand.Parameters.Clear();  
            
            DataAdapter.InsertCommand.CommandText = "Ins_dummy";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Clear(); 

            DataAdapter.UpdateCommand.CommandText = "UP_PositionZuMitarbeiter";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
            DataAdapter.UpdateCommand.Parameters.Add("@Stv", SqlDbType.Bit, 0, "Stv");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Mitarbeiter", SqlDbType.UniqueIdentifier , 0, "FK_Mitarbeiter");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ST", SqlDbType.Int , 0, "FK_ST");
            // TimeStamp is read back from the procedure, so the row can carry the returned value
            // into its next save.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.DeleteCommand.Parameters.Clear();  

            DataAdapter.DeleteCommand.CommandText = "Del_dummy";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
        }

        public override System.Data.DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_PositionZuMitarbeiter";
                // With a single element, ArtBezeichnung stays null. SqlClient treats a parameter
                // whose Value is null, unlike DBNull.Value, as not supplied, so the procedure
                // falls back on its own default for it if it declares one. A null param[1] throws
                // at ToString.
                string strArtBezeichnung = null;
                if (param.Length > 1)
                    strArtBezeichnung = param[1].ToString();


                    
                
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Mitarbeiter", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@ArtBezeichnung", strArtBezeichnung);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

                DataAccessBaseObject.FillData(DataAdapter, dt);

                dt.TableName = "PositionZuMitarbeiter";

                // The first result column becomes the primary key before SetPK runs. Duplicate or
                // null values in that column make this assignment throw.
                dt.PrimaryKey=new DataColumn[]{dt.Columns[0]};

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
