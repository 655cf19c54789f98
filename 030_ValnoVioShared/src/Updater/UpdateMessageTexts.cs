/*
 * Supplies German or English user messages for the updater, keyed by the UpdateMessageText enum.
 */
using System.Collections.Generic;
using System.Globalization;

namespace ValnoVio.Shared.Updater
{
    public static class UpdateMessageTexts
    {
        public enum UpdateMessageText
        {
            UpdatesAvailable = 0,
            UpdaterNotFound,
            UpdaterException,
            UpdaterUrlNotFound,
            ApplicationIsRunning
        }

        public static string GetText(UpdateMessageText text, CultureInfo culture)
        {
            // Only the two-letter language is checked, so any German culture, such as de-AT, gets
            // German, and every other language gets English.
            string cultureName = culture.TwoLetterISOLanguageName.ToLower();

            if (cultureName == "de") {                 
                return textDE[text];
            }

            return textEN[text];
        }

        /// <summary>
        /// Each dictionary must hold every enum member, because GetText indexes directly and a
        /// missing key throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<UpdateMessageText, string> textDE = new Dictionary<UpdateMessageText, string>()
            {
                {UpdateMessageText.UpdatesAvailable, "Eine neue Version wurde gefunden und wird nun installiert."},
                {UpdateMessageText.UpdaterNotFound, "Updater programm wurde nicht gefunden!"},
                {UpdateMessageText.UpdaterException, "Fehler beim Starten des Updater Programms!"},
                {UpdateMessageText.UpdaterUrlNotFound, "Update information konnte nicht geladen werden!"},
                {UpdateMessageText.ApplicationIsRunning, "Applikation kann nicht aktualisiert werden, da eine andere Instanz läuft!"}
            };

        private static Dictionary<UpdateMessageText, string> textEN = new Dictionary<UpdateMessageText, string>()
            {
                {UpdateMessageText.UpdatesAvailable, "A new version was found, update will be installed now."},
                {UpdateMessageText.UpdaterNotFound, "Updater application was not found!"},
                {UpdateMessageText.UpdaterException, "Error starting updater application!"},
                {UpdateMessageText.UpdaterUrlNotFound, "Update information could not be retrieved!"},
                {UpdateMessageText.ApplicationIsRunning, "Application cannot be updated because another instance is running!"}
            };
    }
}
