/*
 * Reads Sel_FillTaetigkeiten results for one FK_ArbeitspaketKategorie value into a DataTable named
 * FillTaetigkeiten; no write commands are configured.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class FillTaetigkeiten : Midetec.eCDal.Dal
    {
        public FillTaetigkeiten()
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
                this.DataAdapter.SelectCommand.CommandText = "Sel_FillTaetigkeiten";

                // Only param[0] is read, and it is sent as a string. No user parameter is passed,
                // and SetPK is not called on the result.
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_ArbeitspaketKategorie", param[0]);

                DataAccessBaseObject.FillData(this.DataAdapter, tb);
                tb.TableName = "FillTaetigkeiten";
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
