/*
 * Loads the discount tier rows of one article into a DataTable named Rabattstaffel, and binds the
 * data adapter's insert, update and delete commands to stored procedures. Those three are the
 * commands the adapter runs when changed rows are written back. The adapter is shared between
 * reading and writing, so GetDaten rebuilds the select parameters on every call and
 * InitUpdateCommands rebuilds the other three.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class Rabattstaffel : Dal
    {
        public Rabattstaffel() { }

        /// <summary>
        /// Each parameter collection is cleared first, so that calling this method again does not
        /// add every parameter name a second time. Each Add that names a source column makes the
        /// adapter copy that column of the row being saved into the parameter. A size of 0 leaves
        /// the length of text values to be inferred from the value itself.
        /// </summary>
        protected override void InitUpdateCommands()
        {   // INSERT
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Rabattstaffel";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.InsertCommand.Parameters.Add("@PK_ArtikelRabattstaffel", SqlDbType.UniqueIdentifier, 0, "PK_ArtikelRabattstaffel");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Artikel", SqlDbType.UniqueIdentifier, 0, "FK_Artikel");
            DataAdapter.InsertCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.InsertCommand.Parameters.Add("@VonBetrag", SqlDbType.Money, 0, "VonBetrag");
            DataAdapter.InsertCommand.Parameters.Add("@BisBetrag", SqlDbType.Money, 0, "BisBetrag");
            DataAdapter.InsertCommand.Parameters.Add("@Rabatt", SqlDbType.Float, 0, "Rabatt");

            // InputOutput sends the row's TimeStamp and lets the value the procedure returns in it
            // be written back into the row. A later update of the same row therefore carries the
            // stamp from the last save.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // AddWithValue stores the value User has when this method runs; it is not read from
            // the row. If User changes afterwards, this method has to run again before the new
            // value is sent.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            // UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "Up_Rabattstaffel";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_ArtikelRabattstaffel", SqlDbType.UniqueIdentifier, 0, "PK_ArtikelRabattstaffel");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Artikel", SqlDbType.UniqueIdentifier, 0, "FK_Artikel");
            DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.UpdateCommand.Parameters.Add("@VonBetrag", SqlDbType.Money, 0, "VonBetrag");
            DataAdapter.UpdateCommand.Parameters.Add("@BisBetrag", SqlDbType.Money, 0, "BisBetrag");
            DataAdapter.UpdateCommand.Parameters.Add("@Rabatt", SqlDbType.Float, 0, "Rabatt");

            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            // DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Rabattstaffel";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.DeleteCommand.Parameters.Add("@PK_ArtikelRabattstaffel", SqlDbType.UniqueIdentifier, 0, "PK_ArtikelRabattstaffel");
            // Unlike insert and update, delete takes @FK_User from the deleted row's FK_User
            // column and not from User.
            DataAdapter.DeleteCommand.Parameters.Add("@FK_User", SqlDbType.UniqueIdentifier, 0, "FK_User");
        }

        /// <summary>
        /// param[0] must hold the article key. An empty array throws IndexOutOfRangeException
        /// before any query runs, and any further elements are ignored.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Rabattstaffel";
                // The key goes out as a string parameter, so converting it to the procedure's
                // parameter type is left to the server.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Artikel", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, table);

                table.TableName = "Rabattstaffel";
                SetPK(table);
            }
            catch (Exception ex) { throw ex; }
            finally { CleanUp(); }

            return table;
        }
    }
}
