/*
 * Loads and saves KonZertDienstleistungZuSaison rows. GetDaten reads the rows for one
 * @FK_KonZertDienstleistung key, and InitUpdateCommands binds insert, update and delete stored
 * procedures to the row columns for the adapter inherited from Dal. Insert and update send the
 * same columns, while delete sends only the key and the user.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class KonZertDienstleistungZuSaison : Dal
    {

        public KonZertDienstleistungZuSaison()
        {

        }

        protected override void InitUpdateCommands()
        {



            #region insert

            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_KonZertDienstleistungZuSaison";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // Each parameter reads the same-named column of the row being saved; size 0 leaves the
            // size to the provider, which takes it from the value.
            DataAdapter.InsertCommand.Parameters.Add("@PK_KonZertDienstleistungZuSaison", SqlDbType.UniqueIdentifier, 0, "PK_KonZertDienstleistungZuSaison");
            DataAdapter.InsertCommand.Parameters.Add("@FK_KonZertDienstleistung", SqlDbType.UniqueIdentifier, 0, "FK_KonZertDienstleistung");
            DataAdapter.InsertCommand.Parameters.Add("@FK_KonZertSaison", SqlDbType.UniqueIdentifier, 0, "FK_KonZertSaison");
            DataAdapter.InsertCommand.Parameters.Add("@ZertGueltigBis", SqlDbType.DateTime, 0, "ZertGueltigBis");
            DataAdapter.InsertCommand.Parameters.Add("@Details", SqlDbType.Bit, 0, "Details");
            // @FK_User is fixed to the User value when the commands are built, so a later change
            // of User is not sent until InitUpdateCommands runs again.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            // InputOutput sends the row's TimeStamp and writes the value returned by the procedure
            // back into the row, so the next update of that row sends the new one.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            #endregion


            #region update

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_KonZertDienstleistungZuSaison";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_KonZertDienstleistungZuSaison", SqlDbType.UniqueIdentifier, 0, "PK_KonZertDienstleistungZuSaison");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KonZertDienstleistung", SqlDbType.UniqueIdentifier, 0, "FK_KonZertDienstleistung");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KonZertSaison", SqlDbType.UniqueIdentifier, 0, "FK_KonZertSaison");
            DataAdapter.UpdateCommand.Parameters.Add("@ZertGueltigBis", SqlDbType.DateTime, 0, "ZertGueltigBis");
            DataAdapter.UpdateCommand.Parameters.Add("@Details", SqlDbType.Bit, 0, "Details");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            #endregion


            #region delete

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_KonZertDienstleistungZuSaison";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // Delete maps no TimeStamp, so only the key and the user reach
            // Del_KonZertDienstleistungZuSaison.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_KonZertDienstleistungZuSaison", SqlDbType.UniqueIdentifier, 0, "PK_KonZertDienstleistungZuSaison");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
            #endregion



        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable DT = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KonZertDienstleistungZuSaison";


                // Only param[0] is read; further items are ignored.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonZertDienstleistung", param[0]);


                DataAccessBaseObject.FillData(DataAdapter, DT);
                DT.TableName = "KonZertDienstleistungZuSaison";
                SetPK(DT);

                // The primary key is set again after SetPK to the first column the procedure
                // returns, so whatever column comes first becomes the key used by Rows.Find and
                // Merge.
                DT.PrimaryKey = new DataColumn[]{DT.Columns[0]};
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return DT;
        }

    }
}
