using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace Midetec.Core.Web
{
    /// <summary>
    /// Ein signiertes JWT (HS256) für einen direkten Link in die Web-Anwendung: Ziel-Art und Schlüssel des
    /// Ziels als Claims "type" und "key", gültig <see cref="ValidDays"/> Tage. Der Schlüssel zum Signieren
    /// steht in appSettings unter <see cref="SecretSettingKey"/>.
    /// </summary>
    public class JwtWebRedirectInfo
    {
        /// <summary>appSettings-Schlüssel des Signierschlüssels.</summary>
        public const string SecretSettingKey = "JwtWebRedirectSecret";

        /// <summary>Gültigkeit eines Tokens in Tagen.</summary>
        public const int ValidDays = 30;

        /// <summary>
        /// Art des Weiterleitungsziels; die Werte kommen als Zahl aus der Datenbank (JwtRedirectType).
        /// </summary>
        public enum RedirectionType
        {
            None = 0
        }

        public JwtWebRedirectInfo(RedirectionType type, Guid key)
        {
            Type = type;
            Key = key;
        }

        public RedirectionType Type { get; private set; }

        public Guid Key { get; private set; }

        /// <summary>Grund, warum <see cref="GenerateToken"/> kein Token liefern konnte.</summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Das Token "header.payload.signature" (Base64url); null, wenn es nicht erstellt werden konnte
        /// (siehe <see cref="ErrorMessage"/>).
        /// </summary>
        public string GenerateToken()
        {
            ErrorMessage = null;
            string secret = ConfigurationManager.AppSettings[SecretSettingKey];
            if (string.IsNullOrEmpty(secret))
            {
                ErrorMessage = "appSettings '" + SecretSettingKey + "' is not set";
                return null;
            }
            if (Type == RedirectionType.None || Key == Guid.Empty)
            {
                ErrorMessage = "redirect type or key missing";
                return null;
            }

            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            string header = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            string payload = Base64Url(Encoding.UTF8.GetBytes(string.Format(
                "{{\"type\":{0},\"key\":\"{1}\",\"iat\":{2},\"exp\":{3}}}", (int)Type, Key, now, now + ValidDays * 86400L)));
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
            {
                string signature = Base64Url(hmac.ComputeHash(Encoding.ASCII.GetBytes(header + "." + payload)));
                return header + "." + payload + "." + signature;
            }
        }

        private static string Base64Url(byte[] data)
        {
            return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
