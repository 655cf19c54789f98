/*
 * Reads rows through the Sel_PosteingangMitFileKategorien stored procedure into a new table named
 * Posteingang. The procedure gets seventeen caller-supplied strings and the current User as its
 * parameters. GetDaten rebuilds the adapter's select parameters on each call, fills the table,
 * names it and passes it to SetPK, and CleanUp runs whether or not this succeeds.
 * InitUpdateCommands points the adapter's insert, update and delete commands at their own stored
 * procedures but binds no parameters to them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;




namespace Midetec.eCDal
{
	public class PosteingangMitFileKategorien : Dal
	{
		/// <summary>
		/// Contructor
		/// </summary>
		public PosteingangMitFileKategorien()
		{
		}


        /// <summary>
        /// Each command's parameters are cleared before its procedure name is set, so calling this
        /// again leaves nothing behind. None are added back, so no column of a changed row is
        /// passed to these three procedures.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            // INSERT
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_PosteingangMitFileKategorien";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			



            // UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();            
            DataAdapter.UpdateCommand.CommandText = "UP_PosteingangMitFileKategorien";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;            
           


            // DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();            
            DataAdapter.DeleteCommand.CommandText = "Del_PosteingangMitFileKategorien";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;            
            

        } // protected void InitUpdateCommands()






        /// <summary>
        /// Gibt die Posteingangsdaten als DataSet (DataTable) zurück
        /// </summary>
        /// <param name="param">Parameter für den SelectCommand</param>
        /// <returns>Datenquelle in Form eines Datatables</returns>
        public override System.Data.DataTable GetDaten(string[] param)
        {
			DataTable tblPosteingang = new DataTable();
			try
			{
				// Setzen der Parameter für die Posteingang-SP.

				
				DataAdapter.SelectCommand.Parameters.Clear();
				// The adapter's select command is reused across calls, so its parameters are
				// cleared and its procedure set anew each time. Without Clear, a second call would
				// send every parameter name twice.
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_PosteingangMitFileKategorien";               
                // param must hold at least 17 strings, mapped by position from param[0] to
                // @Nameabsender up to param[16] to @PersonenEinschliessen. A shorter array throws
                // IndexOutOfRangeException, which the catch passes on. AddWithValue sends each
                // value as a string, so any conversion to the procedure's date or number types
                // happens on the server.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Nameabsender", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Nameempfaenger", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PostDatumVon", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PostDatumBis", param[3]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Prioritaet", param[4]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Kategorie", param[5]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@BetreffNachricht", param[6]);
				// @FK_User is taken from the User member, not from param, so the index sequence
				// continues unbroken: param[7] goes to @Filename.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", User);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filename", param[7]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Systemfileart", param[8]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@DatumVon", param[9]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@DatumBis", param[10]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@ZugeordnetePerson", param[11]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Kategorien", param[12]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FileExtention", param[13]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FileSize", param[14]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@KategorieEinschliessen", param[15]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PersonenEinschliessen", param[16]);



                // Fill Table
                DataAccessBaseObject.FillData(DataAdapter, tblPosteingang);
				// The name is set only after the fill, and SetPK runs only when the fill
				// succeeded.
				tblPosteingang.TableName = "Posteingang";

				SetPK(tblPosteingang);

			}
			catch (Exception exp)
			{
				// The exception reaches the caller only after CleanUp in the finally block has
				// run.
				throw exp;
			}
			finally
			{
				// Free Resources
				this.CleanUp();
			}
        // This line is reached only when no exception was thrown, and the table is returned after
        // CleanUp.
        return tblPosteingang;
        } // public override DataTable GetDaten(string[] param)
	}
}
