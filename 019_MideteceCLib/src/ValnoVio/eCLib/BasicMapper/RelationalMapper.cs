/*
 * Implements PersistanceMapper by passing each call unchanged to the RelationalAccessor created in
 * the base constructor.
 */
using System;

namespace ValnoVio.eCLib.BasicMapper
{
    public class RelationalMapper : PersistanceMapper
    {
        public RelationalMapper()
            : base()
        {
        }


        public override ITransaction CreateTransaction()
        {
            return relationalAccessor.CreateTransaction();
        }
       public  override object Load(ObjectIdentifier objectIdentfier, System.Type typeOfObject)
        {
            return relationalAccessor.Load(objectIdentfier, typeOfObject);
        }
       public  override void Save(object objectToSave)
        {
            relationalAccessor.Save(objectToSave);
        }
        public override void Delete(object objectToDelete)
        {
            relationalAccessor.Delete(objectToDelete);
        }
       public override object Create(ObjectIdentifier objectIdentfier, System.Type typeOfObject)
        {
            return relationalAccessor.Create(objectIdentfier, typeOfObject);
        }

    }
}
