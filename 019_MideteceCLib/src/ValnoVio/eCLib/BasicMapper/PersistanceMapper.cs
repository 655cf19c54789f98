/*
 * Defines the persistence operations that a session calls, and gives each mapper instance its own
 * RelationalAccessor for subclasses to delegate to.
 */
using System;

namespace ValnoVio.eCLib.BasicMapper
{
    public abstract class PersistanceMapper
    {
        protected RelationalAccessor relationalAccessor;

        public PersistanceMapper()
        {
            this.relationalAccessor = new RelationalAccessor();
        }
        public abstract ITransaction CreateTransaction();
        public abstract object Load(ObjectIdentifier objectIdentfier, System.Type typeOfObject);
        public abstract void Save(object objectToSave);
        public abstract void Delete(object objectToDelete);
        public abstract object Create(ObjectIdentifier objectIdentfier, System.Type typeOfObject);
    }
}
