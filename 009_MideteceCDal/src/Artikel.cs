/*
 * Loads and saves articles through stored procedures. Inserts and updates both go to InsUp_Artikel
 * with matching parameter lists, and most values are read from like-named row columns. Deletes go
 * to Del_Artikel with the key and the User value. GetDaten fills a new table for one @PK_Artikel
 * value, names it, passes it to SetPK and always ends with CleanUp.
 */
using System;
using System.Data;

namespace Midetec.eCDal
{
    public class Artikel : Dal
    {
        public Artikel() { }

        protected override void InitUpdateCommands()
        {
            // Each command's parameters are cleared first, so calling this again rebuilds the
            // lists instead of adding every name twice.
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "InsUp_Artikel";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.InsertCommand.Parameters.Add("@PK_Artikel", SqlDbType.UniqueIdentifier, 0, "PK_Artikel");
            // Size 0 on NVarChar parameters lets SqlParameter take the length from each value
            // sent.
            DataAdapter.InsertCommand.Parameters.Add("@Nummer", SqlDbType.NVarChar, 0, "Nummer");
            DataAdapter.InsertCommand.Parameters.Add("@Artikel", SqlDbType.NVarChar, 0, "Artikel");
            DataAdapter.InsertCommand.Parameters.Add("@Beschreibung", SqlDbType.NVarChar, 0, "Beschreibung");
            // SqlDbType.Float is a double-precision floating-point value, so Preis is sent as a
            // binary fraction, not as a fixed decimal.
            DataAdapter.InsertCommand.Parameters.Add("@Preis", SqlDbType.Float, 0, "Preis");
            // InputOutput lets the adapter copy the TimeStamp returned by the procedure back into
            // the saved row.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // @FK_User is bound to the User value instead of a column, so all rows sent by this
            // command carry the same user.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.InsertCommand.Parameters.Add("@Inaktiv", SqlDbType.Bit, 0, "Inaktiv");

            DataAdapter.UpdateCommand.Parameters.Clear();
            // Update calls the same procedure as insert with the same parameters in the same
            // order, so the two lists must change together.
            DataAdapter.UpdateCommand.CommandText = "InsUp_Artikel";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Add("@PK_Artikel", SqlDbType.UniqueIdentifier, 0, "PK_Artikel");
            DataAdapter.UpdateCommand.Parameters.Add("@Nummer", SqlDbType.NVarChar, 0, "Nummer");
            DataAdapter.UpdateCommand.Parameters.Add("@Artikel", SqlDbType.NVarChar, 0, "Artikel");
            DataAdapter.UpdateCommand.Parameters.Add("@Beschreibung", SqlDbType.NVarChar, 0, "Beschreibung");
            DataAdapter.UpdateCommand.Parameters.Add("@Preis", SqlDbType.Float, 0, "Preis");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@Inaktiv", SqlDbType.Bit, 0, "Inaktiv");

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Artikel";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Artikel", SqlDbType.UniqueIdentifier, 0, "PK_Artikel");
            // Here the delete takes @FK_User from the User value, as insert and update do.
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }

        public override DataTable GetDaten(string[] param)
        {
            var tbl = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Artikel";

                // param must hold at least one element; param[0] is sent as a string under
                // @PK_Artikel.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Artikel", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tbl);
                tbl.TableName = "Artikel";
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
