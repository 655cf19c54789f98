/*
 * Reads category information for one file category, in the language held by base.Sprache, into a
 * DataTable named FileManagerSystemKategorienInfo; nothing is written back.
 */
using System;
using System.Data;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    public class FileManagerSystemKategorienInfo : Midetec.eCDal.Dal
    {
        public FileManagerSystemKategorienInfo()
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
                this.DataAdapter.SelectCommand.CommandText = "Sel_FileManagerSystemKategorienInfo";

                // param[0] is converted to Int32 before it is sent. "7" becomes 7 and null becomes
                // 0, while a non-numeric or out-of-range string throws FormatException or
                // OverflowException, after which CleanUp still runs.
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Systemfileart", Convert.ToInt32(param[0]));
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", base.Sprache);

                DataAccessBaseObject.FillData(this.DataAdapter, tb);
                tb.TableName = "FileManagerSystemKategorienInfo";
                this.SetPK(tb);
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
