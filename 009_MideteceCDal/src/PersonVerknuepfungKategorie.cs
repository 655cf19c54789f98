/*
 * Loads the rows of Sel_Zuordnungsart for one ArtLinksRechts value and names the table after that
 * value. InitUpdateCommands adds no commands here.
 */
using System;


using System.Data;
using System.Data.SqlClient;

using DataAccessLayerBase;

namespace Midetec.eCDal 
{
    public class PersonVerknuepfungKategorie:Dal 

    {
        public PersonVerknuepfungKategorie()
            : base()
        { }

        protected override void InitUpdateCommands()
        {
            
        }

        public override System.Data.DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Zuordnungsart";

                // Only param[1] is read, so the array needs at least two elements even though
                // param[0] is not used.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@ArtLinksRechts", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
              

                DataAccessBaseObject.FillData(DataAdapter, dt);

                // Each ArtLinksRechts value gives a different table name; for example, param[1]
                // "1" yields PersonVerknuepfungKategorie1.
                dt.TableName = "PersonVerknuepfungKategorie" + param[1];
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
