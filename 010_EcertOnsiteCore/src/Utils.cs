/*
 * Static helpers shared across the client. They include message boxes captioned with the
 * application's product name, conversions of database values to Guid that do not throw, and null
 * checks that treat DBNull like null.
 */
using System;
using System.Windows.Forms;

namespace Ecert.Onsite.Core
{
    /// <summary>
    /// Class to provide utilities for common purposes across the projects
    /// </summary>
    public static class Utils
    {

        /// <summary>
        /// Determens wether Design mode is active.
        /// </summary>
        public static bool IsDesignMode { get; set; } = true;

        #region GUI Functions / Messages

        public static void ShowInfo(string message)
        {
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowWarn(string message)
        {
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Returns the button the user pressed, so callers can branch on a result such as
        /// DialogResult.Yes.
        /// </summary>
        public static DialogResult ShowWarn(string message, MessageBoxButtons buttons)
        {
            return MessageBox.Show(message, Application.ProductName, buttons, MessageBoxIcon.Exclamation);
        }

        public static DialogResult ShowInfoWarning(string message, MessageBoxButtons buttons)
        {
            return MessageBox.Show(message, Application.ProductName, buttons, MessageBoxIcon.Asterisk);
        }

        public static void ShowError(string message)
        {
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        #endregion

        #region Converter

        /// <summary>
        /// Null and DBNull give Guid.Empty, and a boxed Guid is unboxed directly. Any other value
        /// is parsed from its ToString text, so a string or any object printing a GUID also works.
        /// </summary>
        public static Guid GuidFromValue(object o)
        {           
            if (o == null || o == DBNull.Value)
            {
                return Guid.Empty;
            }

            if (o.GetType() == typeof(Guid))
            {
                return (Guid)o;
            }

            return GuidFromString(o.ToString());
        }


        public static Guid GuidFromString(string s)
        {
            if (!String.IsNullOrEmpty(s))
            {
                // Any parse failure is caught and yields Guid.Empty, the same result as an empty
                // string. For example, " not-a-guid " gives Guid.Empty, while a valid GUID with
                // spaces around it is trimmed and parsed.
                try
                {
                    s = s.Trim();
                    return new Guid(s);
                }
                catch (Exception)
                {
                }
            }
            return Guid.Empty;
        }
        #endregion

        #region Other
        
        public static bool IsNotNull(object val)
        {
            return val != null && val != DBNull.Value;
        }

        public static bool IsNull(object val)
        {
            return val == null || val == DBNull.Value;
        }

        #endregion



    }
}
