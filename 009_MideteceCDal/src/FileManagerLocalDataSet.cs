/*
 * Loads a table from the parameterless procedure Sel_FileManagerLocalDataSet into a DataTable
 * named FileManagerLocalDataSet; no insert, update or delete commands are set up here.
 */
using System;
using System.Data;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    public class FileManagerLocalDataSet : Midetec.eCDal.Dal
    {
        public FileManagerLocalDataSet()
        {
        }

        protected override void InitUpdateCommands()
        {

        }

        /// <summary>
        /// param is never read, so any array, or null, can be passed. CleanUp runs whether the fill
        /// succeeds or throws.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable tb = new DataTable();

            try
            {
                this.DataAdapter.SelectCommand.Parameters.Clear();
                this.DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                this.DataAdapter.SelectCommand.CommandText = "Sel_FileManagerLocalDataSet";

                DataAccessBaseObject.FillData(this.DataAdapter, tb);
                tb.TableName = "FileManagerLocalDataSet";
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
