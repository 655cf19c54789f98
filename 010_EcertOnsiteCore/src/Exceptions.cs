/*
 * Shows an exception to the user in a message box through Utils.ShowError, after resetting the
 * cursor to default.
 */
using Ecert.Onsite.Core.Data;
using System;
using System.Text;

namespace Ecert.Onsite.Core
{
    /// <summary>
    /// Class to provide utilities to handle Exceptions.
    /// I.e. dealing with ServiceExceptions and other exceptions.
    /// </summary>
    public static class Exceptions
    {
        public static void Handle(Exception err)
        {
            Handle(err, "");
        }

        /// <summary>
        /// Without infotext, only the raw exception message is shown. With infotext, the box shows
        /// the infotext, a blank line, and the message localized through ErrorLocalization. After
        /// that come the messages of the inner exceptions, outermost first, separated by blank
        /// lines.
        /// </summary>
        public static void Handle(Exception err, string infotext)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(infotext))
                sb.AppendLine(err.Message);
            else
            {
                sb.AppendLine(infotext);
                sb.AppendLine();
                sb.AppendLine(ErrorLocalization.LocalizeErrorMessage(err.Message));

                for (var innerErr = err.InnerException; innerErr != null; innerErr = innerErr.InnerException)
                {
                    sb.AppendLine();
                    sb.AppendLine(innerErr.Message);
                }
            }

            Utils.ShowError(sb.ToString());
        }
    }
}
