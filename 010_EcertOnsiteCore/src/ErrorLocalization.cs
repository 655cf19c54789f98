/*
 * Maps a service error message identifier to text the user can read. LocalizeErrorMessage first
 * asks the localization service, if one is registered, for a resource text for a few known
 * identifiers. It then falls back to a built-in table of texts per lowercase language code. Last,
 * it returns the identifier unchanged. The static table is only read after it is initialized, and
 * Exceptions.Handle passes exception messages through it.
 */
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Services;
using System;
using System.Collections.Generic;

namespace Ecert.Onsite.Core
{
    public static class ErrorLocalization
    {
        #region Public Contants

        /// <summary>
        /// MessageId corresponsing to text 
        /// "A new Ecert Version is available.\nDo you want to update?"
        /// </summary>
        public const string SysMsg_UpdateAvailable = "Ecert.UpdateAvailable";

        /// <summary>
        /// MessageId corresponsing to text 
        /// "Update kann nicht gestartet werden, eine andere Instanz der Applikation läuft"
        /// </summary>
        public const string SysMsg_UpdateNotPossibleAppRunning = "Ecert.UpdateNotPossibleAppRunning";

        #endregion

        #region Static Fields

        /// <summary>
        /// Keys are "ServiceException." plus a DataServiceExceptionCode name, or one of the SysMsg
        /// constants; values map language codes to text. Every entry has an "en" text, which
        /// LocalizeErrorMessage uses as its last fallback, so a new entry must include one.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> defaultTexts = new Dictionary<string, Dictionary<string, string>>()
        {
            {   // Login failed
                "ServiceException." + DataServiceExceptionCode.LoginFailed.ToString(),
                new Dictionary<string, string>()
                {
                    { "en", "Login failed." },
                    { "de", "Login fehlgeschlagen." },
                    { "es", "Error de ingreso." },
                    { "fr", "La connexion à échoué." },
                    { "pt", "Erro de login." }
                }
            },
            {   // Login with older Onsite version not possible
                "ServiceException." + DataServiceExceptionCode.LoginWithOlderVersion.ToString(), 
                new Dictionary<string, string>()
                {
                    { "en", "Login with older Onsite version not valid." },
                    { "de", "Login mit einer älteren Onsite Version ist nicht möglich"},
                    { "es", "El ingreso al sistema anterior de Ecert Onsite no es válido."},
                    { "fr", "La connexion avec l'ancienne version en ligne n'est pas valide."},
                    { "pt", "O login ao sistema anterior do Ecert Onsite não é válido."}
                }
            },
            {   // Operation during Release Mode not valid!
                "ServiceException." + DataServiceExceptionCode.ReleaseModeActive.ToString(), 
                new Dictionary<string, string>()
                {
                    { "en", "Operation during release mode not valid." },
                    { "de", "Operation während aktivem Release mode nicht möglich." },
                }
            },
            {   // Session is null or invalid
                "ServiceException." + DataServiceExceptionCode.SessionInvalid.ToString(),
                new Dictionary<string, string>()
                {
                    { "en", "Session is null or invalid, please perform a login before" },
                    { "de", "Session ist ungültig" }
                }
            },
            {   // Upload is invalid
                "ServiceException." + DataServiceExceptionCode.UploadNotFound.ToString(),
                new Dictionary<string, string>()
                {
                    { "en", "Upload is invalid." },
                    { "de", "Upload nicht mehr gültig." }
                }
            },
            {   // New Ecert-Version available for Update
                SysMsg_UpdateAvailable, 
                new Dictionary<string, string>()
                {
                    { "en", "A new Ecert Version is available.\nDo you want to update?" },
                    { "de", "Eine neue Version ist verfügbar.\nMöchten Sie aktualisieren?" }
                }
            },
            {   // Cannot update. Another instance of application is running.
                SysMsg_UpdateNotPossibleAppRunning, new Dictionary<string, string>()
                {
                    { "en", "Can not start update!\n An instance of Onsite is still running!" },
                    { "de", "Update kann nicht gestartet werden, eine andere Instanz der Applikation läuft." }
                }
            }
        };

        #endregion

        #region Public methods

        /// <summary>
        /// Localizes error message from service during login.
        /// </summary>
        /// <param name="message">Error message from service.</param>
        /// <returns></returns>
        public static string LocalizeErrorMessage(string message)
        {
            // When no service is returned, lang stays "en" and only the built-in table is
            // consulted.
            ILocalizationService locService = ServiceManager.Current.GetService<ILocalizationService>();
            string lang = "en";

            string retvalue = "";

            if (locService != null)
            {
                // The parent culture's name is used, so a parent named "de" selects the German
                // texts; a language an entry lacks falls back to "en" below.
                lang = locService.CurrentCultureUI.Parent.Name.ToLower();
                // Only these three identifiers are looked up in resources. The first literal
                // equals the ReleaseModeActive table key, so an empty resource text still reaches
                // the table entry.
                switch (message)
                {
                    // No login during release mode
                    case "ServiceException.ReleaseModeActive":
                        // If this lookup yields null or empty text, the check below falls through
                        // to the built-in table.
                        retvalue = locService.GetText("ReleaseModeWarning", "Resources.ERROR.NoLoginDuringReleaseMode", "");
                        break;
                    // Software update available
                    case SysMsg_UpdateAvailable:
                        retvalue = locService.GetText("StatusTexte", "UpdateAvailable", "");
                        break;
                    // Text: Update kann nicht gestartet werden, eine andere Instanz der Applikation läuft
                    case SysMsg_UpdateNotPossibleAppRunning:
                        retvalue = locService.GetText("StatusTexte", "UpdateNotPossibleAppRunning", "");
                        break;
                }
            }

            // Reached when no service exists, the message matches no case, or the resource text
            // was empty. A null message throws here, because ContainsKey rejects null keys. For
            // example, "ServiceException.SessionInvalid" with lang "fr" finds the entry but no
            // "fr" text, so the English text is used.
            if (string.IsNullOrEmpty(retvalue) && defaultTexts.ContainsKey(message))
            {
                var err = defaultTexts[message];
                if (err.ContainsKey(lang))
                    retvalue = err[lang];
                else
                    retvalue = err["en"];
            }

            // An unknown message is returned as given, so a non-null message never produces an
            // empty result.
            if (! string.IsNullOrEmpty(retvalue))
                return retvalue;

            // Nothing found. Return original message.
            return message;
        }
        #endregion
    }
}
