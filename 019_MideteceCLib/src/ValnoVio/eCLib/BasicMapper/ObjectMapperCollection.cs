using System.Collections.Generic;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// Collects objects and saves them through the given session. Save calls ISession.Save once per
    /// entry in insertion order, so an object added twice is saved twice.
    /// </summary>
    public class ObjectMapperCollection<T>
    {
        private ISession iSession;
        private List<T> objectMapperList = new List<T>();

        public ObjectMapperCollection(ISession iSession)
        {
            this.iSession = iSession;
        }

        public void Add(T obj)
        {
            this.objectMapperList.Add(obj);
        
        }
        /// <summary>
        /// List.Remove drops only the first equal entry.
        /// </summary>
        public void Remove(T obj)
        {
            this.objectMapperList.Remove(obj);
        }

        public void Save()
        {
            foreach (T t in objectMapperList)
            {
                this.iSession.Save(t);
            }

        }

    }

}
