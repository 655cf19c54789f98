using System;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// Each session owns its own RelationalMapper and so its own accessor.
    /// </summary>
    public class Session:ISession
    {
        private PersistanceMapper persistanceMapper = new RelationalMapper();

        /// <summary>
        /// The created transaction is discarded and not tied to later Load, Save or Delete calls.
        /// </summary>
        public void BeginTransaction()
        {
            persistanceMapper.CreateTransaction();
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
