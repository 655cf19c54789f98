/*
 * Stores named values of a fixed set of types in one list, which DataContract serialization writes
 * as Items. Set adds or replaces a value by exact, case-sensitive name, and Get returns the stored
 * value or the caller's default. The KnownType attributes let the serializer handle those types
 * when they sit in the object-typed Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ValnoVio.eCInterfaces
{
    [DataContract(Name = "Settings", Namespace = "http://www.vendor.example")]
    [KnownType(typeof(System.Drawing.Size))]
    [KnownType(typeof(System.Windows.Forms.FormWindowState))]
    [KnownType(typeof(List<int>))]
    [KnownType(typeof(List<bool>))]
    [KnownType(typeof(SerializableDictionary<int, bool>))]
    public class Settings: IDisposable
    {
        [DataMember(Name = "Items")]
        private List<SettingItem> m_values = new List<SettingItem>();
        /// <summary>
        /// The type check runs before the lookup, so an unsupported T throws even when the name is
        /// absent. Example: after Set("Width", 5), Get("Width", 0) gives 5 and Get("Height", 7)
        /// gives 7.
        /// </summary>
        public T Get<T>(string name, T defaultValue)
        {
            if (!SupportsType(typeof(T)))
                throw new NotSupportedException("Specified type (" + typeof(T).Name + ") is not supported!");

            return (T)GetInternal(name, defaultValue);
        }

        public void Set<T>(string name, T value)
        {
            SetInternal(name, value);
        }

        public bool HasSetting(string name)
        {
            return m_values.FirstOrDefault(i => i.Name == name) != null;
        }

        public int Count
        {
            get
            {
                return m_values.Count;
            }
        }

        /// <summary>
        /// Matches exact types only, so a long, a subclass, or any List other than List&lt;int&gt;
        /// and List&lt;bool&gt; is rejected.
        /// </summary>
        public bool SupportsType(Type type)
        {
            return
                type == typeof(Int32)
                || type == typeof(Guid)
                || type == typeof(String)
                || type == typeof(float)
                || type == typeof(double)
                || type == typeof(System.Drawing.Size)
                || type == typeof(DateTime)
                || type == typeof(Boolean)
                || type == typeof(Int32)
                || type == typeof(System.Windows.Forms.FormWindowState)
                || type == typeof(Settings)
                || type == typeof(System.Object)
                || type == typeof(List<int>)
                || type == typeof(List<bool>)
                || type == typeof(Decimal)
                || type == typeof(SerializableDictionary<int, bool>);
        }

        private void SetInternal(string name, object value)
        {

            // A value of an unsupported runtime type is dropped without error. Null passes the
            // check and is stored as the value.
            if (value != null && !SupportsType(value.GetType()))
                return;

            // Updating an existing item keeps one entry per name and keeps its position in the
            // list.
            SettingItem item = m_values.FirstOrDefault(i => i.Name == name);
            if (item == null)
                m_values.Add(new SettingItem() { Name = name, Value = value });
            else
                item.Value = value;
        }

        private object GetInternal(string name, object defaultValue)
        {
            SettingItem item = m_values.FirstOrDefault(i => i.Name == name);
            if (item == null)
                return defaultValue;
            else
                return item.Value;
        }


        #region IDisposable Members

        public void Dispose()
        {
            // Members that read m_values must not be called after this.
            m_values = null;
        }

        #endregion
    }

    [DataContract(Name = "SettingItem", Namespace = "http://www.vendor.example")]
    public class SettingItem
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public object Value { get; set; }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
