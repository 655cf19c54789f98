using System.Data.SqlClient;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// No SqlTransaction is begun here: each Save and Delete of the accessor writes through its own
    /// data object, which commits itself. Commit and Rollback end only a transaction that is set.
    /// </summary>
    public class RelationalTransaction : ITransaction
    {
        SqlTransaction sqlTransaction = null;
        public void Commit()
        {
            sqlTransaction?.Commit();
        }
        public void Rollback()
        {
            sqlTransaction?.Rollback();
        }
    }
}
