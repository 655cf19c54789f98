// Stand-in for Infragistics' UltraSpellChecker (Infragistics is not available here): checks the words
// of the text boxes it is set on against a word list (the dictionary file, one word per line, Hunspell
// affix flags after '/' ignored) plus the user dictionary; suggests known words one edit away.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSpellChecker
{
    public class UltraSpellChecker : Component
    {
        readonly HashSet<string> m_words = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
        readonly HashSet<string> m_userWords = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
        readonly HashSet<string> m_ignored = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
        readonly Dictionary<Control, SpellCheckerSettings> m_settings = new Dictionary<Control, SpellCheckerSettings>();
        string m_dictionary;
        string m_userDictionary;

        /// <summary>
        /// Mode is only stored in this stub, and words are checked only when GetErrorAtPoint is
        /// asked. Infragistics marks errors while the user types in AsTyped mode.
        /// </summary>
        public SpellCheckingMode Mode { get; set; }

        public string Dictionary
        {
            get { return m_dictionary; }
            set
            {
                m_dictionary = value;
                m_words.Clear();
                Read(value, m_words);
            }
        }

        public string UserDictionary
        {
            get { return m_userDictionary; }
            set
            {
                m_userDictionary = value;
                m_userWords.Clear();
                Read(value, m_userWords);
            }
        }

        static void Read(string path, HashSet<string> words)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path))
            {
                string word = line.Split('/')[0].Trim();
                int count;
                if (word.Length > 0 && !int.TryParse(word, out count))
                    words.Add(word);
            }
        }

        public void SetSpellCheckerSettings(Control control, SpellCheckerSettings settings)
        {
            m_settings[control] = settings;
        }

        public void AddWordToUserDictionary(string word)
        {
            if (!m_userWords.Add(word) || string.IsNullOrEmpty(m_userDictionary))
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(m_userDictionary));
            File.AppendAllText(m_userDictionary, word + Environment.NewLine);
        }

        public void IgnoreAll(string word)
        {
            m_ignored.Add(word);
        }

        /// <summary>
        /// The misspelt word under the point in the text box, or null.
        /// </summary>
        public Error GetErrorAtPoint(object control, Point point)
        {
            TextBoxBase textBox = control as TextBoxBase;
            SpellCheckerSettings settings;
            if (textBox == null || m_words.Count == 0 || !m_settings.TryGetValue(textBox, out settings) || !settings.SpellCheck)
                return null;
            string text = textBox.Text;
            int index = textBox.GetCharIndexFromPosition(point);
            if (index < 0 || index >= text.Length || !char.IsLetter(text[index]))
                return null;
            int start = index, end = index;
            while (start > 0 && char.IsLetter(text[start - 1]))
                start--;
            while (end < text.Length - 1 && char.IsLetter(text[end + 1]))
                end++;
            string word = text.Substring(start, end - start + 1);
            if (IsKnown(word))
                return null;
            return new Error(word, start, end, Suggest(word));
        }

        bool IsKnown(string word)
        {
            return m_words.Contains(word) || m_userWords.Contains(word) || m_ignored.Contains(word);
        }

        List<string> Suggest(string word)
        {
            List<string> suggestions = new List<string>();
            foreach (string known in m_words)
            {
                // Suggestions here are at most ten known words within one edit. Infragistics
                // builds its suggestions its own way.
                if (Math.Abs(known.Length - word.Length) <= 1 && Distance(known.ToLowerInvariant(), word.ToLowerInvariant()) <= 1)
                    suggestions.Add(known);
                if (suggestions.Count == 10)
                    break;
            }
            return suggestions;
        }

        static int Distance(string a, string b)
        {
            int[,] d = new int[a.Length + 1, b.Length + 1];
            for (int i = 0; i <= a.Length; i++) d[i, 0] = i;
            for (int j = 0; j <= b.Length; j++) d[0, j] = j;
            for (int i = 1; i <= a.Length; i++)
                for (int j = 1; j <= b.Length; j++)
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + (a[i - 1] == b[j - 1] ? 0 : 1));
            return d[a.Length, b.Length];
        }
    }

    public class SpellCheckerSettings
    {
        public SpellCheckerSettings(bool spellCheck)
        {
            this.SpellCheck = spellCheck;
        }

        public bool SpellCheck { get; private set; }
    }

    public class Error
    {
        internal Error(string word, int startIndex, int endIndex, IList<string> suggestions)
        {
            this.CheckedWord = word;
            this.StartIndex = startIndex;
            this.EndIndex = endIndex;
            this.Suggestions = suggestions;
        }

        public string CheckedWord { get; private set; }

        public int StartIndex { get; private set; }

        public int EndIndex { get; private set; }

        public IList<string> Suggestions { get; private set; }
    }

    public enum SpellCheckingMode
    {
        AsTyped,
        OnDemand
    }
}
