/*
 * Holds named sets of keyed value bags and rebuilds a whole set from a byte array. A set carries
 * identity fields and a list of elements, and each element pairs a key with a dictionary of named
 * values. Each of the three classes writes its fields in GetObjectData under the same names that
 * its serialization constructor reads back. Load deserializes through a binder that admits only
 * listed types, and the set's indexer then finds an element by its key.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

#endregion

namespace Midetec.eCLib.AutoFill
{
    [Serializable]
    public class AutoFillElement : ISerializable
    {
        #region Constructors

        public AutoFillElement(string key)
        {
            Key = key;
            Data = new AutoFillElementData();
        }

        /// <summary>
        /// Chains to the key constructor, which creates an empty Data, and then replaces that with
        /// the stored one. The "Key" and "Data" names must match those written in GetObjectData.
        /// </summary>
        public AutoFillElement(SerializationInfo info, StreamingContext context)
            : this(info.GetString("Key"))
        {
            Data = (AutoFillElementData)info.GetValue("Data", typeof(AutoFillElementData));
        }

        #endregion

        #region Public Properties

        public string Key { get; private set; }

        public AutoFillElementData Data { get; private set; }

        #endregion

        #region Public Methods

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Key", Key);
            info.AddValue("Data", Data);
        }

        public override string ToString()
        {
            return Key;
        }

        #endregion
    }

    [Serializable]
    public class AutoFillElementData : ISerializable
    {
        #region Constructors

        public AutoFillElementData()
        {
            Values = new Dictionary<string, object>();
        }

        /// <summary>
        /// The empty dictionary created by this() is replaced by the stored dictionary read under
        /// "Values".
        /// </summary>
        public AutoFillElementData(SerializationInfo info, StreamingContext context)
            : this()
        {
            Values = (Dictionary<string, object>)info.GetValue("Values", typeof(Dictionary<string, object>));
        }

        #endregion

        #region Private Properties

        private Dictionary<string, object> Values { get; set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns a fresh copy of the keys, so callers can keep or change the array while values
        /// are added or removed. An empty bag gives a zero-length array.
        /// </summary>
        public string[] Keys
        {
            get
            {
                string[] keys = new string[Values.Count];
                Values.Keys.CopyTo(keys, 0);
                return keys;
            }
        }

        #endregion

        #region Public Methods

        public void Clear()
        {
            Values.Clear();
        }

        /// <summary>
        /// Merges rather than replaces: keys in data overwrite equal keys here, and keys found only
        /// here stay. A null data throws as soon as its Values is read.
        /// </summary>
        public void CopyFrom(AutoFillElementData data)
        {
            foreach (string key in data.Values.Keys)
            {
                SetValue(key, data.Values[key]);
            }
        }

        /// <summary>
        /// Returns null both for a missing name and for a stored null, so the two cases look the
        /// same. Use Keys to check whether a name is present.
        /// </summary>
        public object GetValue(string name)
        {
            if (Values.ContainsKey(name))
                return Values[name];

            return null;
        }

        /// <summary>
        /// Falls back to defaultValue when the name is missing or holds null. Otherwise it casts,
        /// which throws InvalidCastException on a type mismatch, for example when a boxed int 5 is
        /// read as long.
        /// </summary>
        public T GetValue<T>(string name, T defaultValue)
        {
            if (!Values.ContainsKey(name))
                return defaultValue;

            if (Values[name] == null)
                return defaultValue;

            return (T)Values[name];
        }

        /// <summary>
        /// Adds the name or overwrites its existing value, and null values are allowed.
        /// </summary>
        public void SetValue(string name, object value)
        {
            Values[name] = value;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Values", Values);
        }

        #endregion
    }

    [Serializable]
    public class AutoFillNamedSet : ISerializable
    {
        #region Constructors

        public AutoFillNamedSet()
        {
            Elements = new List<AutoFillElement>();
        }

        /// <summary>
        /// Each field name must match GetObjectData below. The Elements list created by this() is
        /// replaced by the stored list.
        /// </summary>
        public AutoFillNamedSet(SerializationInfo info, StreamingContext context)
            : this()
        {
            ID          = (Guid)info.GetValue("ID", typeof(Guid));
            Name        = info.GetString("Name");
            Description = info.GetString("Description");
            OwnerKey    = info.GetString("OwnerKey");
            CreateDate  = info.GetDateTime("CreateDate");

            Elements = (List<AutoFillElement>)info.GetValue("Elements", typeof(List<AutoFillElement>));
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// The binder is set before Deserialize, so every type named in the stream passes through
        /// BindToType. A type outside the list ends the load with SerializationException, and a
        /// null array throws from the MemoryStream constructor.
        /// </summary>
        public static AutoFillNamedSet Load(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                BinaryFormatter binForm = new BinaryFormatter();
                binForm.Binder = new AutoFillBinder();
                return (AutoFillNamedSet)binForm.Deserialize(ms);
            }
        }

        /// <summary>
        /// Reads only the types of a set's own graph: the set, its elements, their value
        /// dictionary with the collections behind it, and Guid. Plain values (bool, string,
        /// numbers, DateTime) are read without the binder; any other type stops the load.
        /// </summary>
        private sealed class AutoFillBinder : SerializationBinder
        {
            /// <summary>
            /// Matched with Array.IndexOf, which compares exact Type objects, so a subclass of a
            /// listed type is refused. The comparer entry covers the comparer object that a
            /// serialized string-keyed dictionary stores.
            /// </summary>
            private static readonly Type[] allowedTypes = new Type[]
            {
                typeof(AutoFillNamedSet), typeof(AutoFillElement), typeof(AutoFillElementData),
                typeof(List<AutoFillElement>), typeof(Dictionary<string, object>),
                typeof(KeyValuePair<string, object>), EqualityComparer<string>.Default.GetType(), typeof(Guid)
            };

            /// <summary>
            /// Joins the type name and assembly name into an assembly-qualified name. A name that
            /// does not resolve gives null and is refused in the same way as a type that is not on
            /// the list.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || Array.IndexOf(allowedTypes, type) < 0)
                    throw new SerializationException("Type not allowed in an AutoFill set: " + typeName);
                return type;
            }
        }

        #endregion

        #region Public Properties

        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string OwnerKey { get; set; }
        public DateTime CreateDate { get; set; }

        public List<AutoFillElement> Elements { get; private set; }
        /// <summary>
        /// Searches the list in order and returns the first element whose Key equals key by ordinal
        /// comparison, or null when none matches. Because Elements can hold duplicate keys, any
        /// later duplicates are unreachable here.
        /// </summary>
        public AutoFillElement this[string key]
        {
            get
            {
                AutoFillElement el = Elements.Find(
                delegate(AutoFillElement match)
                {
                    return match.Key == key;
                });

                return el;
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ID", ID);
            info.AddValue("Name", Name);
            info.AddValue("Description", Description);
            info.AddValue("OwnerKey", OwnerKey);
            info.AddValue("CreateDate", CreateDate);

            info.AddValue("Elements", Elements);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Joins OwnerKey and Name with a dot, so "u7" and "Home" give "u7.Home". A null part
        /// becomes empty text, which gives ".Home".
        /// </summary>
        public override string ToString()
        {
            return OwnerKey + "." + Name;
        }

        #endregion
    }


}
