/*
 * Loads and saves work packages through stored procedures. Both new and modified rows go to the
 * single procedure InsUp_Arbeitspaket with identical parameter lists. Deletes go to
 * Del_Arbeitspaket. GetDaten fills a new table for one @PK_Arbeitspaket value, names it, passes it
 * to SetPK and always finishes with CleanUp.
 */
using System;
using System.Data;

namespace Midetec.eCDal
{
    public class Arbeitspakete : Dal
    {
        public Arbeitspakete() { }

        protected override void InitUpdateCommands()
        {
            // Clearing first keeps a second call from adding each parameter again to the same
            // command.
            DataAdapter.InsertCommand.Parameters.Clear();
            // Insert and update share this procedure and a parameter list in the same order, so a
            // column added to one list has to be added to the other as well.
            DataAdapter.InsertCommand.CommandText = "InsUp_Arbeitspaket";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
                      
            DataAdapter.InsertCommand.Parameters.Add("@PK_Arbeitspaket", SqlDbType.UniqueIdentifier, 0, "PK_Arbeitspaket");
            // Size 0 on the NVarChar parameters lets SqlParameter take the length from each value
            // it receives, so no column width is fixed here.
            DataAdapter.InsertCommand.Parameters.Add("@Nummer", SqlDbType.NVarChar, 0, "Nummer");
            DataAdapter.InsertCommand.Parameters.Add("@Arbeitspaket", SqlDbType.NVarChar, 0, "Arbeitspaket");
            // FK_ArbeitspaketKategorie is an Int key, unlike the UniqueIdentifier keys elsewhere
            // in this class.
            DataAdapter.InsertCommand.Parameters.Add("@FK_ArbeitspaketKategorie", SqlDbType.Int, 0, "FK_ArbeitspaketKategorie");
            // InputOutput lets the adapter copy the TimeStamp returned by the procedure back into
            // the saved row.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // @FK_User is bound to the User value instead of a row column, so each inserted row
            // carries the same user.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            // The four Bit flags below are read from like-named row columns.
            DataAdapter.InsertCommand.Parameters.Add("@DurationZero", SqlDbType.Bit, 0, "DurationZero");
            DataAdapter.InsertCommand.Parameters.Add("@IsInspectionDateRelated", SqlDbType.Bit, 0, "IsInspectionDateRelated");
            DataAdapter.InsertCommand.Parameters.Add("@IsConsideredInDuration", SqlDbType.Bit, 0, "IsConsideredInDuration");
            DataAdapter.InsertCommand.Parameters.Add("@IsRequired", SqlDbType.Bit, 0, "IsRequired");

            DataAdapter.UpdateCommand.Parameters.Clear();
            // Same procedure as the insert; the parameters below repeat the insert list one for
            // one.
            DataAdapter.UpdateCommand.CommandText = "InsUp_Arbeitspaket";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Arbeitspaket", SqlDbType.UniqueIdentifier, 0, "PK_Arbeitspaket");
            DataAdapter.UpdateCommand.Parameters.Add("@Nummer", SqlDbType.NVarChar, 0, "Nummer");
            DataAdapter.UpdateCommand.Parameters.Add("@Arbeitspaket", SqlDbType.NVarChar, 0, "Arbeitspaket");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ArbeitspaketKategorie", SqlDbType.Int, 0, "FK_ArbeitspaketKategorie");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@DurationZero", SqlDbType.Bit, 0, "DurationZero");
            DataAdapter.UpdateCommand.Parameters.Add("@IsInspectionDateRelated", SqlDbType.Bit, 0, "IsInspectionDateRelated");
            DataAdapter.UpdateCommand.Parameters.Add("@IsConsideredInDuration", SqlDbType.Bit, 0, "IsConsideredInDuration");
            DataAdapter.UpdateCommand.Parameters.Add("@IsRequired", SqlDbType.Bit, 0, "IsRequired");

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Arbeitspaket";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Arbeitspaket", SqlDbType.UniqueIdentifier, 0, "PK_Arbeitspaket");
            // Here @FK_User reads the row's FK_User column instead of the User value that insert
            // and update use, so a row being deleted must carry that column.
            DataAdapter.DeleteCommand.Parameters.Add("@FK_User", SqlDbType.UniqueIdentifier, 0, "FK_User");
        }

        public override DataTable GetDaten(string[] param)
        {
            var tbl = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Arbeitspakete";

                // param needs at least one element; param[0] is sent as a string under
                // @PK_Arbeitspaket.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Arbeitspaket", param[0]);

                // The name and SetPK are applied only after a successful fill; on any exception,
                // CleanUp in finally still runs before the exception reaches the caller.
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tbl);
                tbl.TableName = "Arbeitspakete";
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
