/*
 * Reads Sel_FillAZAuftrag rows for the FK_Konzertsammelauftrag given in param[0] into a DataTable
 * named FillAZAuftrag. The table is read-only, and no update commands are configured.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    public class FillAZAuftrag : Midetec.eCDal.Dal
    {
        public FillAZAuftrag()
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
                this.DataAdapter.SelectCommand.CommandText = "Sel_FillAZAuftrag";

                // param needs at least two entries, both sent as strings; the user comes from
                // base.User, not from param. Unlike the FileManager classes, this method does not
                // call SetPK on the result.
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Konzertsammelauftrag", param[0]);
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@NrArt ", param[1]);
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", base.User);

                DataAccessBaseObject.FillData(this.DataAdapter, tb);
                tb.TableName = "FillAZAuftrag";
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
