using System;
using System.Web;
using System.Diagnostics.CodeAnalysis;

namespace WebApp.Interfaces.WebExtentions
{
    /// <summary>
    /// Represents a set of extension methods for the request object.
    /// </summary>
    public static class RequestExtensions
    {
        /// <summary>
        /// Returns a value indicating whether the specified HTTP request is an AJAX request.
        /// </summary>
        /// <param name="request">The HTTP request.</param>
        /// <returns>A value indicating whether the HTTP request is an AJAX request.</returns>
        public static bool IsAjaxRequest([SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Testing is pointless.")]this HttpRequest request)
        {
            // The null check throws ArgumentNullException before either lookup runs, even though
            // the parameter is marked to suppress the argument-validation warning.
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            // The indexer also searches query string, form, cookies and server variables, so a
            // client can flag AJAX without the header. The header check still catches requests
            // that lack those values. The match is case-sensitive.
            return request["X-Requested-With"] == "XMLHttpRequest" || (request.Headers["X-Requested-With"] == "XMLHttpRequest");
        }

        /// <summary>
        /// Returns a value indicating whether the specified HTTP request is an Internet Explorer 8 request.
        /// </summary>
        /// <param name="request">The HTTP request.</param>
        /// <returns>A value indicating whether the HTTP request is an Internet Explorer 8 request.</returns>
        public static bool IsIe8([SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Testing is pointless.")]this HttpRequest request)
        {
            // This has no null check, so a null request fails here with NullReferenceException
            // rather than ArgumentNullException.
            var browser = request.Browser;
            var isIE = browser.Browser.ToLower().StartsWith("ie");
            var majorVersion = browser.MajorVersion;
            // In compatibility view, IE reports itself as version 7. The Trident token in the user
            // agent shows the real engine, so only a reported 7 is re-examined.
            if (majorVersion == 7 && isIE)
            {
                bool isdef9 = false;
                bool isdef8 = false;
                    
                // Trident/5.0 is the IE9 engine. It is checked before Trident/4.0 so that IE9 in
                // compatibility view is never counted as IE8.
                if (request.UserAgent != null)
                    if (request.UserAgent.ToLower().Contains("trident/5.0"))
                        isdef9 = true;
                if (request.UserAgent != null)
                    if (request.UserAgent.ToLower().Contains("trident/4.0"))
                        isdef8 = true;

                if (isdef9 == true)
                    majorVersion = 9;
                else if (isdef8 == true)
                    majorVersion = 8;
            }
             
            // A reported version 7 with neither Trident token stays 7, so it is not counted as
            // IE8.
            return isIE && majorVersion == 8;
        }
    }
}
