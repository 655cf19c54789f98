/*
 * Holds two helpers. CustomFieldDataProvider is a static slot for one data and localization
 * source, which callers set once and then use through DataProvider.
 * LocalizedTypeDescriptionProvider wraps the default type descriptor of T, so property
 * descriptions for T instances can be localized.
 */
using System;
using System.Data;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Data.SqlClient;
using Midetec.Core;

namespace ValnoVio.Shared.CustomFields
{
    public abstract class CustomFieldDataProvider
    {
        /// <summary>
        /// Single shared instance for the whole process; it is null until something assigns it.
        /// </summary>
        public static CustomFieldDataProvider DataProvider { set; get; }
        public abstract DataTable GetStArtRows();
        public abstract DataTable GetStRows( Int32 FK_STart );
        public abstract String GetLocalizedText(String objectName, String attributeName, String defaultValue);
    }


    public sealed class LocalizedTypeDescriptionProvider<T> : TypeDescriptionProvider
    {

        /// <summary>
        /// Captured once for each closed generic type, so every
        /// LocalizedTypeDescriptionProvider&lt;T&gt; with the same T wraps the same default
        /// provider.
        /// </summary>
        private static TypeDescriptionProvider defaultTypeProviders =
            TypeDescriptor.GetProvider(typeof(T));

        public LocalizedTypeDescriptionProvider()
            : base(defaultTypeProviders)
        {
        }

        /// <summary>
        /// Requests about the type alone (a null instance) get the default descriptor. Requests
        /// about an instance get that descriptor wrapped in a LocalizedCustomTypeDescriptor.
        /// </summary>
        public override ICustomTypeDescriptor GetTypeDescriptor(
            Type objectType, object instance)
        {
            if (instance == null)
                return base.GetTypeDescriptor(objectType, null);
            return new LocalizedCustomTypeDescriptor(
                base.GetTypeDescriptor(objectType, instance), instance);
        }

        
    }

}
