using System;
using System.Data.Common;
using System.Globalization;
using System.Xml;

namespace Midetec.DataServices
{
    public static class ConnectionHelper
    {
        /// <summary>
        /// Opens a connection of the given ADO.NET provider invariant name (T itself when none is
        /// given); the caller disposes it.
        /// </summary>
        public static T OpenConnection<T>(string provider, string connectionString) where T : DbConnection, new()
        {
            DbConnection conn = string.IsNullOrEmpty(provider) ? new T() : DbProviderFactories.GetFactory(provider).CreateConnection();
            T typed = conn as T;
            try
            {
                if (typed == null)
                    throw new InvalidOperationException("Provider " + provider + " does not create a " + typeof(T).Name);

                typed.ConnectionString = connectionString;
                typed.Open();
                return typed;
            }
            catch
            {
                conn.Dispose();
                throw;
            }
        }
    }

    public static class XmlHelper
    {
        /// <summary>
        /// The value as XML text (xsd formats, invariant culture), as SQL Server's xml type reads it.
        /// </summary>
        public static string ToString(object value)
        {
            if (value == null || value is DBNull)
                return "";
            if (value is DateTime)
                return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
            if (value is DateTimeOffset)
                return XmlConvert.ToString((DateTimeOffset)value);
            if (value is bool)
                return XmlConvert.ToString((bool)value);
            if (value is TimeSpan)
                return XmlConvert.ToString((TimeSpan)value);
            if (value is byte[])
                return Convert.ToBase64String((byte[])value);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
