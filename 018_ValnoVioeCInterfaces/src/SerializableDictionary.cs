using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValnoVio.eCInterfaces
{
    /// <summary>
    /// Dictionary that Settings can store: the data contract serializer writes it as a collection
    /// of key/value pairs (see the KnownType list of Settings).
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SerializableDictionary()
        {
        }

        protected SerializableDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
