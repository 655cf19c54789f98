/*
 * Reads Sel_FillArbeitspaket results, filtered by three caller values and the current user, into a
 * DataTable named FillArbeitspaket with no write-back commands.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class FillArbeitspaket : Midetec.eCDal.Dal
    {
        public FillArbeitspaket()
        {
        }

        protected override void InitUpdateCommands()
        {

        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable tb = new DataTable();

            try
            {
                this.DataAdapter.SelectCommand.Parameters.Clear();
                this.DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                this.DataAdapter.SelectCommand.CommandText = "Sel_FillArbeitspaket";

                // param must hold at least three entries, sent as strings in the order @Nummer,
                // @Arbeitspaket, @ArbeitspaketKategorie; @FK_User is taken from base.User.
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@Nummer", param[0]);
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@Arbeitspaket", param[1]);
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@ArbeitspaketKategorie", param[2]);
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", base.User);

                DataAccessBaseObject.FillData(this.DataAdapter, tb);
                // SetPK is not called, so the returned table is left as the fill produced it.
                tb.TableName = "FillArbeitspaket";
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.CleanUp();
            }

            return tb;
        }
    }
}
