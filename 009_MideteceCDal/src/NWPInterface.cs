/*
 * Returns a new DataTable with no columns or rows: InitUpdateCommands configures no commands, and
 * GetDaten runs no query, only passing the empty table to SetPK before CleanUp runs in finally.
 */
using Midetec.Core;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class NWPInterface : Dal
    {

        public NWPInterface()
        {
        }

        protected override void InitUpdateCommands()
        {
        }


        public override DataTable GetDaten(string[] param)
        {
            DataTable result = new DataTable();

            try
            {
                SetPK(result);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.CleanUp();
            }

            return result;
        }
    }
}
