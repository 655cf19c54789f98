/*
 * Holds a private dictionary of objects keyed by Guid; Put accepts any object, whatever T is.
 */
using System;
using System.Collections.Generic;

namespace ValnoVio.eCLib.BasicMapper
{
    public class Cache<T>
    {
        private Dictionary<Guid, Object> cacheDictionary = new Dictionary<Guid, object>();

        public void Put(Object obj)
        {
        }
    }
}
