/*
 * Hashtable that remembers the order in which keys were first added and enumerates in that order.
 * A private key list runs beside the base table: Add, the indexer setter, Remove and Clear keep
 * both in step, and the enumerator, Keys, Values and Clone all walk that list. The enumerator
 * reads the live list and the table, looking up each value by key as it goes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ecert.Onsite.Core.Data
{
    public class OrderedHashtable : Hashtable
    {
        // List with keys
        private List<object> m_keys = new List<object>();

        public OrderedHashtable() : base()
        {
        }

        public OrderedHashtable( IDictionary d ) : base(d) 
        { 
        }

        public OrderedHashtable( IEqualityComparer equalityComparer ) : base(equalityComparer)
        {
        }

        public OrderedHashtable( int capacity ) : base(capacity) 
        {
        }

        public OrderedHashtable( IDictionary d, float loadFactor ) : base(d, loadFactor)
        {
        }

        public OrderedHashtable( IDictionary d, IEqualityComparer equalityComparer ) : base(d, equalityComparer)
        {
        }

        public OrderedHashtable( int capacity, float loadFactor ) : base(capacity, loadFactor) 
        {
        }

        public OrderedHashtable( int capacity, IEqualityComparer equalityComparer ) : base( capacity, equalityComparer ) 
        {
        }

        protected OrderedHashtable( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) : base( info, context ) 
        { 
        }

        public OrderedHashtable( IDictionary d, float loadFactor, IEqualityComparer equalityComparer ) : base( d, loadFactor, equalityComparer ) 
        { 
        }

        /// <summary>
        /// Copies entries by enumeration, so the new table gets the same key order; values are
        /// shared by reference, not copied.
        /// </summary>
        public override object Clone()
        {
            OrderedHashtable newTable = new OrderedHashtable();

            foreach (DictionaryEntry entry in this)
            {
                newTable.Add(entry.Key, entry.Value);
            }
            return newTable;
        }

        public override IDictionaryEnumerator GetEnumerator()
        {
            return new OrderedHashtableEnumerator(this, m_keys);
        }

        /// <summary>
        /// A key already in the list is ignored silently, so a second Add keeps the first value
        /// instead of throwing as Hashtable.Add does.
        /// </summary>
        public override void Add(object key, object value)
        {
            if (!m_keys.Contains(key))
            {
                m_keys.Add(key);
                base.Add(key, value);
            }
        }

        /// <summary>
        /// Removing a key that is not present changes neither collection.
        /// </summary>
        public override void Remove(object key)
        {
            m_keys.Remove(key);
            base.Remove(key);
        }

        public override void Clear()
        {
            m_keys.Clear();
            base.Clear();
        }

        public override object this[object key]
        {
            get
            {
                return base[key];
            }
            
            set
            {
                // Only a new key is appended, so overwriting an existing key keeps its original
                // position.
                if (!this.ContainsKey(key)) m_keys.Add(key);
                base[key] = value;
            }
        }

        /// <summary>
        /// Returns a new ArrayList snapshot in insertion order; later changes to the table do not
        /// show in it.
        /// </summary>
        public override ICollection Keys
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (DictionaryEntry entry in this)
                {
                    list.Add(entry.Key);
                }

                return list;
            }
        }

        /// <summary>
        /// Uses the same snapshot approach as Keys, with values in key order.
        /// </summary>
        public override ICollection Values
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (DictionaryEntry entry in this)
                {
                    list.Add(entry.Value);
                }

                return list;
            }
        }
    }

    /// <summary>
    /// Walks the table's own key list by index; Current builds a DictionaryEntry and looks up the
    /// value on each access.
    /// </summary>
    public class OrderedHashtableEnumerator : IDictionaryEnumerator
    {
        private OrderedHashtable m_ht;
        private List<object> m_keys;
        private int m_index;

        public OrderedHashtableEnumerator(OrderedHashtable ht, List<object> keys)
        {
            m_ht = ht;
            m_keys = keys;
            // Index -1 means before the first entry, where Current, Key and Value give null and
            // Entry gives an empty DictionaryEntry.
            m_index = -1;
        }

        public DictionaryEntry Entry
        {
            get
            {
                if (this.Current != null) return (DictionaryEntry)this.Current;
                return default(DictionaryEntry);
            }
        }

        public object Key
        {
            get
            {
                if (this.Current != null) return ((DictionaryEntry)this.Current).Key;
                return null;
            }
        }

        public object Value
        {
            get
            {
                if (this.Current != null) return ((DictionaryEntry)this.Current).Value;
                return null;
            }
        }

        public object Current
        {
            get
            {
                if (m_index < 0) return null;
                object key = m_keys[m_index];
                return new DictionaryEntry(key, m_ht[key]);
            }
        }

        /// <summary>
        /// Advances only while another key exists: with keys a and b the index goes -1, 0, 1, and
        /// the third call returns false with the index left on b, so Current still gives b.
        /// </summary>
        public bool MoveNext()
        {
            if (m_index < m_keys.Count - 1)
            {
                m_index += 1; return true;
            }
            else return false;
        }

        public void Reset()
        {
            m_index = -1;
        }
    }
}
