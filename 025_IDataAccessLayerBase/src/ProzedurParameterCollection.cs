using System;
using System.Collections;



namespace IDataAccessLayerBase
{
	/// <remarks>
	/// A strongly typed collection of <see cref="ProzedurParameter"/> objects.
	/// </remarks>
    public class ProzedurParameterCollection :
        CollectionBase, IDictionary
    {
        /// <summary>Initializes a new empty instance of the <see cref="ProzedurParameterCollection"/> class.</summary>
        public ProzedurParameterCollection() { }

        /// <summary>Initializes a new instance of the <see cref="ProzedurParameterCollection"/> class.</summary>
        public ProzedurParameterCollection(SortedList value) { this.AddRange(value); }

        /// <summary>Initializes a new instance of the <see cref="ProzedurParameterCollection"/> class.</summary>
        public ProzedurParameterCollection(params ProzedurParameter[] value) { this.AddRange(value); }

        /// <summary>Initializes a new instance of the <see cref="ProzedurParameterCollection"/> class.</summary>
        public ProzedurParameterCollection(ProzedurParameterCollection value) { this.AddRange(value); }

        /// <summary>
		/// Represents the entry at the specified index of the <see cref="ProzedurParameter"/>.
		/// </summary>
		/// <param name="index">The zero-based index of the entry to locate in the collection.</param>
		/// <value>The entry at the specified index of the collection.</value>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is outside the valid range of indexes for the collection.</exception>
		public ProzedurParameter this[int index]
        {
            get { return ((ProzedurParameter)(this.List[index])); }
            set { this.List[index] = value; }
        }

        /// <summary>
		/// Represents the entry with the specified name of the <see cref="ProzedurParameterCollection"/>.
		/// </summary>
		/// <param name="Name">The name of the entry to locate in the collection, with or without a leading "@".</param>
		/// <value>The entry with the specified name, or null if none is found.</value>
		public ProzedurParameter this[string Name]
        {
            get
            {
                // Accepts the name with or without "@", so "Id" and "@Id" both find "@Id". A
                // parameter stored without the prefix (CheckParameterName false) is found only by
                // its exact name. If names repeat, the first match wins.
                foreach (ProzedurParameter P in List)
                    if (P.Name == Name || P.Name == "@" + Name) return P;
                return null;
            }
            set
            {
                // Replaces only the first matching entry. When no name matches, nothing is added
                // and no error is raised.
                for (int i = 0; i < this.List.Count; i++)
                    if (((ProzedurParameter)List[i]).Name == Name || ((ProzedurParameter)List[i]).Name == "@" + Name)
                    {
                        this.List[i] = value;
                        return;
                    }
            }
        }


        /// <summary>
		/// Adds a <see cref="ProzedurParameter"/> with the specified value to the 
		/// <see cref="ProzedurParameterCollection"/> .
		/// </summary>
		/// <param name="value">The <see cref="ProzedurParameter"/> to add.</param>
		/// <returns>The index at which the new element was inserted.</returns>
		/// <seealso cref="ProzedurParameterCollection.AddRange(ProzedurParameter[])"/>
		public int Add(ProzedurParameter value)
        {
            // CollectionBase validation rejects a null item with ArgumentNullException. Duplicate
            // names are accepted, and name lookups then return the first.
            return this.List.Add(value);
        }

        /// <summary>
		/// Copies the elements of an array to the end of the <see cref="ProzedurParameterCollection"/>.
		/// </summary>
		/// <param name="value">
		/// An array of type <see cref="ProzedurParameter"/> containing the objects to add to the collection.
		/// </param>
		/// <seealso cref="ProzedurParameterCollection.Add"/>
		public void AddRange(ProzedurParameter[] value)
        {
            for (int i = 0; (i < value.Length); i = (i + 1))
            {
                this.List.Add(value[i]);
            }
        }

        /// <summary>
		/// Copies the elements of an <see cref="ProzedurParameter"/> to the end of the <see cref="ProzedurParameterCollection"/>.
		/// </summary>
		/// <param name="value">
		/// An <see cref="ProzedurParameter"/> containing the objects to add to the collection.
		/// </param>
		/// <seealso cref="ProzedurParameterCollection.Add"/>
		public void AddRange(ProzedurParameterCollection value)
        {
            // Passing this same collection throws InvalidOperationException, because each Add
            // changes the list being enumerated.
            foreach (ProzedurParameter item in value)
            {
                this.List.Add(item);
            }
        }

        /// <summary>
		/// Copies the elements of an <see cref="SortedList"/> to the end of the <see cref="ProzedurParameterCollection"/>.
		/// <remarks> SortedLists can not provide the DBType parameter.</remarks>
		/// </summary>
		/// <param name="value">
		/// An <see cref="SortedList"/> containing the objects to add to the collection.
		/// </param>
		/// <seealso cref="ProzedurParameterCollection.Add"/>
		public void AddRange(SortedList value)
        {
            // Each entry becomes a parameter with default settings, so keys gain the "@" prefix
            // and DBType stays null. Entries arrive in the SortedList's key order.
            foreach (DictionaryEntry de in value)
                List.Add(new ProzedurParameter(de.Key.ToString(), de.Value));
        }

        /// <summary>
		/// Gets the zero-based index of the specified <see cref="ProzedurParameter"/> in the
		/// <see cref="ProzedurParameterCollection"/> .
		/// </summary>
		/// <param name="value">The <see cref="ProzedurParameter"/> to locate.</param>
		/// <returns>
		/// The zero-based index of the entry in the <see cref="ProzedurParameterCollection"/>, if found; otherwise, -1.
		/// </returns>
		/// <seealso cref="ProzedurParameterCollection.Contains"/>
		public int IndexOf(ProzedurParameter value)
        {
            // ArrayList.IndexOf uses Equals, which ProzedurParameter does not override, so only
            // the same instance is found. Contains matches by Name instead.
            return this.List.IndexOf(value);
        }

        /// <summary>
		/// Inserts a <see cref="ProzedurParameter"/> into the <see cref="ProzedurParameterCollection"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index where <paramref name="value"/> should be inserted.</param>
		/// <param name="value">The <see cref="ProzedurParameter"/> to insert.</param>
		/// <seealso cref="ProzedurParameterCollection.Add"/>
		public void Insert(int index, ProzedurParameter value)
        {
            this.List.Insert(index, value);
        }

        /// <summary>
		/// Removes the specified <see cref="ProzedurParameter"/> from the 
		/// <see cref="ProzedurParameterCollection"/> .
		/// </summary>
		/// <param name="value">The <see cref="ProzedurParameter"/> to remove from the <see cref="ProzedurParameterCollection"/> .</param>
		public void Remove(ProzedurParameter value)
        {
            List.Remove(value);
        }

        /// <summary>
		/// Determines whether a specified <see cref="ProzedurParameter"/> is in the 
		/// <see cref="ProzedurParameterCollection"/> .
		/// </summary>
		/// <param name="value">The <see cref="ProzedurParameter"/> to locate.</param>
		/// <returns>
		/// <see langword="true"/> if the <see cref="ProzedurParameter"/> is found in the 
		/// <see cref="ProzedurParameterCollection"/>; otherwise, <see langword="false"/>.
		/// </returns>
		/// <seealso cref="ProzedurParameterCollection.IndexOf"/>
		public bool Contains(ProzedurParameter value)
        {
            foreach (object item in List)
            {
                // Matches on the exact Name, so another instance with the same name counts as
                // contained, while "Id" does not match a stored "@Id".
                if (((ProzedurParameter)item).Name == value.Name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the complete <see cref="ProzedurParameterCollection"/> to a <see cref="SortedList"/>.
        /// <remarks>Notice: SortedLists can not provide the DBType parameter.</remarks>
        /// </summary>
        public SortedList ToSortetList()
        {
            SortedList list = new SortedList();
            foreach (ProzedurParameter item in List)
                list.Add(item.Name, item.Value);
            return list;
        }

        /// <summary>
        /// Copies the complete <see cref="ProzedurParameterCollection"/> to a <see cref="ProzedurParameter[]"/>.
        /// </summary>
        public ProzedurParameter[] ToArray()
        {
            System.Collections.Generic.List<ProzedurParameter> list =
                new System.Collections.Generic.List<ProzedurParameter>();
            foreach (ProzedurParameter item in List)
                list.Add(item);
            // The array is new but holds the same parameter instances, so changing an element's
            // fields changes the collection's entry.
            return list.ToArray();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="ProzedurParameterCollection"/>.
        /// </summary>
        public new System.Collections.IEnumerator GetEnumerator()
        {
            // Hides CollectionBase.GetEnumerator. foreach over this type walks the items in
            // insertion order.
            return this.InnerList.GetEnumerator();
        }

        /// <summary>
        /// Copies the complete <see cref="SortedList"/> to a new instance of <see cref="ProzedurParameterCollection"/>.
        /// </summary>
        public static explicit operator ProzedurParameterCollection(SortedList List)
        {
            ProzedurParameterCollection _List = new ProzedurParameterCollection();
            // Same conversion as the SortedList constructor: keys are turned into strings and
            // prefixed with "@".
            foreach (DictionaryEntry DE in List)
                _List.Add(new ProzedurParameter(DE.Key.ToString(), DE.Value));
            return _List;
        }

        /// <summary>
        /// Copies the complete <see cref="ProzedurParameter"/> to a new instance of <see cref="ProzedurParameterCollection"/>.
        /// </summary>
        public static explicit operator ProzedurParameterCollection(ProzedurParameter[] List)
        {
            ProzedurParameterCollection _List = new ProzedurParameterCollection();
            foreach (ProzedurParameter Item in List)
                _List.Add(Item);
            return _List;
        }

        /// <summary>
        /// Copies the complete <see cref="ProzedurParameterCollection"/> to a new instance of <see cref="SortedList"/>.
        /// <remarks>SortedLists can not provide the DBType parameter.</remarks>
        /// </summary>
        public static explicit operator SortedList(ProzedurParameterCollection List)
        {
            SortedList _List = new SortedList();
            foreach (ProzedurParameter item in List)
                _List.Add(item.Name, item.Value);
            return _List;
        }


        /// <summary>
        /// Copies the complete <see cref="ProzedurParameterCollection"/> to a new instance of <see cref="ProzedurParameter[]"/>.
        /// </summary>
        public static explicit operator ProzedurParameter[](ProzedurParameterCollection List)
        {
            System.Collections.Generic.List<ProzedurParameter> _List = new System.Collections.Generic.List<ProzedurParameter>();
            foreach (ProzedurParameter item in List)
                _List.Add(item);
            return _List.ToArray();
        }


        #region "IDictionary Member"

        /// <summary>
        /// Adds an element with the provided key and value to the <see cref="ProzedurParameterCollection"/>.
        /// </summary>
        /// <param name="key"> The Key of the element to add.</param>
        /// <param name="value">The Value of the element to add.</param>
        public void Add(object key, object value)
        {
            // The key goes through ToString and gets the default "@" prefix: Add("Id", 5) stores
            // "@Id" = 5. A null value becomes DBNull.Value.
            this.Add(new ProzedurParameter(key.ToString(), value));
        }

        /// <summary>
        /// Determines whether the <see cref="ProzedurParameterCollection"/> contains a specific Key.
        /// </summary>
        /// <param name="key">The key to locate in the <see cref="ProzedurParameterCollection"/> </param>
        public bool Contains(object key)
        {
            foreach (ProzedurParameter P in List)
            {
                // Same name rule as the string indexer: the key, with or without "@", must equal a
                // stored name.
                if (P.Name == key.ToString() || P.Name == "@" + key.ToString()) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an IDictionaryEnumerator for the <see cref="ProzedurParameterCollection"/> .
        /// </summary>
        System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
        {
            System.Collections.Specialized.ListDictionary dict = new System.Collections.Specialized.ListDictionary();
            foreach (ProzedurParameter P in List)
                if (!dict.Contains(P.Name)) dict.Add(P.Name, P);
            return dict.GetEnumerator();
        }

        /// <summary>
        /// Gets a value indicating whether the the <see cref="ProzedurParameterCollection"/> has a fixed size.
        /// </summary>
        public bool IsFixedSize
        {
            get { return List.IsFixedSize; }
        }

        /// <summary>
        /// Gets a value indicating whether the the <see cref="ProzedurParameterCollection"/> is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return List.IsReadOnly; }
        }

        /// <summary>
        /// Gets an ICollection containing the keys of the <see cref="ProzedurParameterCollection"/>.
        /// </summary>
        public ICollection Keys
        {
            get
            {
                ArrayList retVal = new ArrayList();
                // Names as stored, including any "@" prefix. The list is a copy, so changing it
                // does not affect the collection.
                foreach (ProzedurParameter P in List) retVal.Add(P.Name);
                return retVal;
            }
        }

        /// <summary>
        /// Removes the element with the specified key from the <see cref="ProzedurParameterCollection"/>.
        /// </summary>
        /// <param name="key">The key of the element to remove</param>
        public void Remove(object key)
        {
            foreach (ProzedurParameter P in List)
            {
                if (P.Name == key.ToString() || P.Name == "@" + key.ToString())
                {
                    // Stops at the first match. Removing from List ends the running enumerator's
                    // validity, and only one entry with the name is dropped.
                    List.Remove(P); break;
                }
            }
        }

        /// <summary>
        /// Gets an ICollection containing the values in the <see cref="ProzedurParameterCollection"/>.
        /// </summary>
        public ICollection Values
        {
            get
            {
                ArrayList retVal = new ArrayList();
                // Values in insertion order, with DBNull.Value wherever null was assigned.
                foreach (ProzedurParameter P in List)
                    retVal.Add(P.Value);
                return retVal;
            }
        }

        /// <summary>
		/// Represents the entry at the specified key of the <see cref="ProzedurParameterCollection"/>.
		/// </summary>
		/// <param name="key">The key of the entry to locate in the collection.</param>
		/// <value>The entry of the specified key of the collection.</value>
		public object this[object key]
        {
            get
            {
                foreach (ProzedurParameter P in List)
                    if (P.Name == key.ToString() || P.Name == "@" + key.ToString()) return P;
                return null;
            }
            set
            {
                // Puts the given object in place of the first match. With no match the collection
                // is left unchanged.
                for (int i = 0; i < this.List.Count; i++)
                    if (((ProzedurParameter)List[i]).Name == key.ToString() || ((ProzedurParameter)List[i]).Name == "@" + key.ToString())
                    {
                        this.List[i] = value;
                        return;
                    }
            }
        }

        #endregion
    }
} // namespace IDataAccessLayerBase
