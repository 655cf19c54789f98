using System;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using Midetec.Core;

namespace Midetec.eCLib.Allgemein.Exceptions
{
	/// <summary>
	/// WebRequestDetailProvider is used to generate additional information for a log file.
	/// </summary>
	public class WebRequestDetailProvider : IExceptionDetailProvider
	{
		#region Implementation of IExceptionDetailProvider

		/// <summary>
		/// Gets the detail provider name. Used by startup code to check whether the class is 
		/// listed in a custom configuration section.
		/// </summary>
		public string Name
		{
			get { return "Request"; }
		}

		/// <summary>
		/// Writes the web request details into the XML log 
		/// </summary>
		/// <param name="element">XML root node</param>
		/// <param name="exception">The exception.</param>
		public void Write(XElement element, Exception exception)
		{
			// Outside a web request there is no HttpContext, so nothing is written.
			if (HttpContext.Current != null && HttpContext.Current.Request != null)
			{
				HttpRequest request = HttpContext.Current.Request;

				element.Add(new XElement("Url", request.Url.ToString()));
				element.Add(new XElement("Path", request.QueryString["Path"]));
				element.Add(new XElement("QueryString", request.QueryString.ToString()));
				element.Add(new XElement("UserHostAddress", request.UserHostAddress));
				element.Add(new XElement("UserAgent", request.UserAgent));

				if (request.Form != null)
				{
					XElement requestFormElement = new XElement("Form");
					element.Add(requestFormElement);

					// Form keys become element names, so each key is escaped first; values of
					// password-like fields are masked with "***".
					foreach (string formKey in request.Form.Keys)
						requestFormElement.Add(new XElement(EscapeElementString(formKey), IsSecretKey(formKey) ? "***" : request.Form[formKey]));
				}
			}
		}

		/// <summary>
		/// Checks for invalid XML element names and replaces their characters.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>Validated/Escaped XML element name.</returns>
		private string EscapeElementString(string key)
		{
			// Colons are removed because XML element names may not contain a namespace prefix
			// separator.
			return XmlConvert.EncodeLocalName(key.Replace(":", ""));
		}

		/// <summary>
		/// Checks whether a form field holds a password, whose value must not be logged.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>true if the value has to be hidden.</returns>
		private static bool IsSecretKey(string key)
		{
			// Matches any key containing "passw" or "pwd" in any case, for example "UserPassword"
			// or "txtPwd"; a null key is never treated as secret.
			return key != null
				&& (key.IndexOf("passw", StringComparison.OrdinalIgnoreCase) >= 0
					|| key.IndexOf("pwd", StringComparison.OrdinalIgnoreCase) >= 0);
		}

		#endregion
	}
}
