using System;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// Each session owns its own RelationalMapper and so its own accessor.
    /// </summary>
    public class Session:ISession
    {
        private PersistanceMapper persistanceMapper = new RelationalMapper();
        private ITransaction transaction;

        /// <summary>
        /// The created transaction is kept for Flush/Close; it is not tied to later Load, Save or
        /// Delete calls.
        /// </summary>
        public void BeginTransaction()
        {
            transaction = persistanceMapper.CreateTransaction();
        }

        /// <summary>Commits the transaction begun with BeginTransaction.</summary>
        public void Flush()
        {
            var t = transaction; transaction = null;
            if (t != null) t.Commit();
        }

        /// <summary>Ends the session; a transaction not flushed is rolled back.</summary>
        public void Close()
        {
            var t = transaction; transaction = null;
            if (t != null) t.Rollback();
        }
        public object Load(ObjectIdentifier objectIdentifier, System.Type typeOfObject)
        {
            return persistanceMapper.Load(objectIdentifier, typeOfObject);
        }
        public void Save(object obj)
        {
            persistanceMapper.Save(obj);
        }
        public void Delete(object obj)
        {
            persistanceMapper.Delete(obj);
        }

        public object Create(ObjectIdentifier objectIdentifier, System.Type typeOfObject)
        {
            return persistanceMapper.Create(objectIdentifier, typeOfObject);
        }

    }
}
