/*
 * Typed read and untyped write helpers over ASP.NET session state, keyed by string.
 */
using System.Web;
using System.Web.SessionState;
using System.Diagnostics.CodeAnalysis;

namespace WebApp.Interfaces.WebExtentions
{
    /// <summary>
    /// Represents a set of extension methods for the session object.
    /// </summary>
    public static class SessionExtensions
    {
        public static T GetSessionValue<T>(this HttpSessionState session, string key, T defaultValue = default(T))
        {
            object value = session[key];
            // Missing or null entries return defaultValue; other values are cast directly, so a
            // stored int read as long throws InvalidCastException.
            if (value == null)
            {
                return defaultValue;
            }
            return (T)value;
        }
        public static void SetSessionValue(this HttpSessionState session, string key, object value)
        {
            session[key] = value;
        }
    }
}
