/*
 * Loads the unfiltered result of Sel_Pers into a DataTable named Person and passes it to SetPK.
 * InitUpdateCommands has an empty body, so this class sets no procedure names or parameters for
 * insert, update or delete.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Midetec.eCDal;

namespace Midetec.eCDal
{
    public class Pers : Dal
    {
        #region implements abstracts


        public Pers()
        {
        }

        protected override void InitUpdateCommands()
        {

        }


        /// <summary>
        /// param is not read, and any exception is rethrown after CleanUp.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable MyTable = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Pers";
                FillData(DataAdapter, MyTable);
                // The table is named Person, not after the class.
                MyTable.TableName = "Person";
                SetPK(MyTable);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }

            return MyTable;
        }
        #endregion
    }
}
