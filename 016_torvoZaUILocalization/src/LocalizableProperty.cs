using System.Reflection;
using torvoZa.UI.Localization.PropertyAccessor;

namespace torvoZa.UI.Localization
{
    /// <summary>
    /// A property of a tree item's source object that receives a translated value.
    /// </summary>
    public class LocalizableProperty
    {
        string m_alias;

        public LocalizableProperty(LocalizationTreeItem item, string name)
        {
            this.Item = item;
            this.Name = name;
        }

        public LocalizationTreeItem Item { get; private set; }

        /// <summary>
        /// Gets the name of the property on the source object.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets or sets the name used in the localization path; the property name when empty.
        /// </summary>
        public string Alias
        {
            get { return string.IsNullOrEmpty(m_alias) ? this.Name : m_alias; }
            set { m_alias = value; }
        }

        /// <summary>
        /// Gets or sets the accessor that reads and writes the property; null for plain reflection.
        /// </summary>
        public IPropertyAccessor Accessor { get; set; }

        /// <summary>
        /// Writes a property of the item's source through the accessor, else by reflection; a
        /// property the source type lacks is skipped.
        /// </summary>
        internal void SetValue(string property, object value)
        {
            if (this.Accessor != null)
            {
                this.Accessor.SetValue(this.Item.Source, property, value);
                return;
            }

            PropertyInfo info = ReflectionOptimizer.GetProperty(this.Item.Source.GetType(), property);
            if (info != null && info.CanWrite)
            {
                info.SetValue(this.Item.Source, value, null);
            }
        }
    }
}
