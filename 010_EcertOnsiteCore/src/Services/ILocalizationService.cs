/*
 * Contract for localization that looks up texts by name and attribute with a default value. It
 * keeps three separate cultures, one each for the user interface, spell checking and the system.
 * It imports localization files and spell check dictionaries. Separate events report changes to
 * the UI culture, changes to the spell check culture, and refreshes of the service.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Modules;
using Ecert.Onsite.Core.Hooks;
using torvoZa.UI.Localization;


namespace Ecert.Onsite.Core.Services
{
    public interface ILocalizationService
    {
        event EventHandler CultureChanged;

        event EventHandler SpellCheckCultureChanged;

        event EventHandler ServiceRefresh;

        bool HasLocalizationFile();

        string GetText(string name, string attribute, string defaultValue);

        CultureInfo CurrentCultureUI
        {
            get;
        }

        /// <summary>
        /// Each of the three cultures has its own getter and its own setter, so changing one leaves
        /// the others as they are.
        /// </summary>
        void SetCultureUI(CultureInfo culture);

        CultureInfo CurrentCultureSpellCheck
        {
            get;
        }

        void SetCultureSpellCheck(CultureInfo culture);

        CultureInfo CurrentCultureSystem
        {
            get;
        }

        void SetCultureSystem(CultureInfo culture);

        void Reset();

        void Refresh();

        /// <summary>
        /// Imports from a FileInfo without naming a language, while the stream overload below needs
        /// the language passed in.
        /// </summary>
        void ImportFile(FileInfo file);

        void ImportFile(Stream stream, string language);

        /// <summary>
        /// Kopiert die gegebenen Bytes des Spellings in die
        /// Basis
        /// </summary>
        /// <param name="spellCheckData">Byte-Array des Dictionaryfiles</param>
        /// <param name="language">Sprache</param>
        void ImportSpellCheck(string language, byte[] spellCheckData);

        /// <summary>
        /// UI languages and spell check languages are listed separately.
        /// </summary>
        CultureInfo[] GetSupportedLanguages();

        CultureInfo[] GetSupportedSpellCheckLanguages(bool filterExistingFiles);

        /// <summary>
        /// Get a spell check dictionaryfile
        /// </summary>
        /// <param name="language">language</param>
        string GetSpellCheckDictionary(string language);

        LocalizedObject GetObject(string name);

        /// <summary>
        /// Exposes the underlying LocalizationDataSet directly.
        /// </summary>
        torvoZa.UI.Localization.LocalizationDataSet Data { get; }
    }
}
