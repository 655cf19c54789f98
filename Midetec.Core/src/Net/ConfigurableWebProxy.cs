/*
 * Builds one proxy when constructed, from an optional settings file beside the program, and
 * forwards every IWebProxy call to it. CreateProxy reads the file's appSettings through a mapped
 * configuration, and Get falls back to a default whenever the file or a key is missing. With no
 * file, the result is the system proxy with the default credentials. Setting Credentials on this
 * object changes them on the inner proxy.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;

namespace Midetec.Core.Net
{
    /// <summary>
    /// Web-Proxy mit den Einstellungen aus der Datei <see cref="ConfigFilePath"/> (appSettings
    /// UseSystemDefault, UseDefaultCredentials, ProxyUrl, ProxyUsername, ProxyPassword in Base64 von UTF-8).
    /// Ohne Datei oder mit UseSystemDefault gilt der System-Proxy.
    /// </summary>
    public class ConfigurableWebProxy : IWebProxy
    {
        /// <summary>
        /// Fixed at construction: edits to the settings file only take effect in a new instance.
        /// </summary>
        private readonly IWebProxy m_proxy;

        /// <summary>
        /// Die Einstellungsdatei im Programmverzeichnis.
        /// </summary>
        public static string ConfigFilePath
        {
            // Resolved against the application base directory, not the current working directory,
            // and rebuilt on each access.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Proxy.config"); }
        }

        public ConfigurableWebProxy()
        {
            m_proxy = CreateProxy();
        }

        public ICredentials Credentials
        {
            get { return m_proxy.Credentials; }
            set { m_proxy.Credentials = value; }
        }

        public Uri GetProxy(Uri destination)
        {
            return m_proxy.GetProxy(destination);
        }

        public bool IsBypassed(Uri host)
        {
            return m_proxy.IsBypassed(host);
        }

        private static IWebProxy CreateProxy()
        {
            KeyValueConfigurationCollection settings = null;
            // Without the file, settings stays null and every Get call returns its default.
            if (File.Exists(ConfigFilePath))
            {
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap { ExeConfigFilename = ConfigFilePath };
                settings = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None).AppSettings.Settings;
            }

            IWebProxy proxy;
            // An explicit proxy is used only when UseSystemDefault is not "true" (in any letter
            // case) and ProxyUrl is non-empty; for example, UseSystemDefault "false" with no
            // ProxyUrl still gives the system proxy. The second WebProxy argument makes local
            // addresses bypass the proxy.
            if (Get(settings, "UseSystemDefault", "true").ToLower() == "true" || Get(settings, "ProxyUrl", "").Length == 0)
                proxy = WebRequest.GetSystemWebProxy();
            else
                proxy = new WebProxy(Get(settings, "ProxyUrl", ""), true);

            // A missing UseDefaultCredentials counts as "true". Otherwise the password is
            // Base64-decoded; a value that is not valid Base64 makes the constructor throw a
            // FormatException.
            if (Get(settings, "UseDefaultCredentials", "true").ToLower() == "true")
                proxy.Credentials = CredentialCache.DefaultCredentials;
            else
                proxy.Credentials = new NetworkCredential(Get(settings, "ProxyUsername", ""),
                    Encoding.UTF8.GetString(Convert.FromBase64String(Get(settings, "ProxyPassword", ""))));
            return proxy;
        }

        private static string Get(KeyValueConfigurationCollection settings, string key, string defaultValue)
        {
            KeyValueConfigurationElement element = settings == null ? null : settings[key];
            return element == null ? defaultValue : element.Value;
        }
    }
}
