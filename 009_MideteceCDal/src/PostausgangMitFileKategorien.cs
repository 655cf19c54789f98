/*
 * Runs Sel_PostausgangMitFileKategorien with seventeen caller-supplied criteria plus the current
 * user, and returns the hits in a table named Postausgang. InitUpdateCommands is empty, so no save
 * commands are set up here.
 */
using System;


using System.Data;
using System.Data.SqlClient;

using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class PostausgangMitFileKategorien : Dal
    {
        public PostausgangMitFileKategorien()
            : base()
        { }

        protected override void InitUpdateCommands()
        {

        }



        public override System.Data.DataTable GetDaten(string[] param)
        {
            DataTable dtPostausgang = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_PostausgangMitFileKategorien";

                



                // The elements are positional: indices 0 to 6 fill Nameabsender through
                // BetreffNachricht, and 7 to 16 fill Filename through PersonenEinschliessen.
                // FK_User is inserted between them from the User property. Each element is a
                // string that AddWithValue sends as NVarChar, leaving the server to convert dates,
                // sizes and flags to whatever types the procedure declares.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Nameabsender", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Nameempfaenger", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PostDatumVon", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PostDatumBis", param[3]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Prioritaet", param[4]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Kategorie", param[5]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@BetreffNachricht", param[6]);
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
                // An array shorter than seventeen elements throws IndexOutOfRangeException at the
                // first missing index, for example param[16] for a sixteen-element array. The
                // catch rethrows it and CleanUp still runs. The partly built parameter list is
                // cleared at the start of the next call.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PersonenEinschliessen", param[16]);
               

                DataAccessBaseObject.FillData(DataAdapter, dtPostausgang);

                dtPostausgang.TableName = "Postausgang";

                // The key is applied only after the table has been filled and named.
                this.SetPK(dtPostausgang);

            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                this.CleanUp();

            }
            return dtPostausgang;
        }
    }
}
