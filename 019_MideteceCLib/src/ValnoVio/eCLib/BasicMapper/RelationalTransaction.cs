using System.Data.SqlClient;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// The SqlTransaction field is never assigned here, so Commit and Rollback dereference null.
    /// </summary>
    public class RelationalTransaction : ITransaction
    {
        SqlTransaction sqlTransaction = null;
        public void Commit()
        {
            sqlTransaction.Commit();
        }
        public void Rollback()
        {
            sqlTransaction.Rollback();
        }
    }
}
