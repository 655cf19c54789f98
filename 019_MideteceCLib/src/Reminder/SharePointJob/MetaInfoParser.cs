/*
 * Substitutes {name} tokens in a format string with values from a dictionary that holds a list of
 * values per token. BuildSubject builds a single string from the first value of each token.
 * BuildFileTypeMaps builds one string per combination of all values. Both find the tokens in the
 * original format first and look each one up with its braces as the dictionary key.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Midetec.eCLib.Reminder.SharePointJob
{
    /// <summary>
    ///     Fills a format string by replacing its {placeholder} tokens with metadata values.
    ///     IMPORTANT: Keep in mind that the metadata values are saved in a list per placeholder!!
    /// </summary>
    public class MetaInfoParser
    {
        public string BuildSubject(Dictionary<string, List<string>> metaData, string format)
        {
            string subject = format;
            // Non-greedy, so "{a}x{b}" gives two matches, "{a}" and "{b}", rather than one match
            // spanning both.
            string pattern = @"\{(.*?)\}";

            MatchCollection matches = Regex.Matches(subject, pattern);

            foreach (Match match in matches)
            {
                // The key is the full match with braces, e.g. "{Name}", not the captured group. A
                // missing key or an empty list removes the token.
                string meta = match.Value;
                string metaValue = string.Empty;
                if (metaData.ContainsKey(meta) && metaData[meta].Count > 0)
                {
                    metaValue = metaData[meta][0];
                }
                subject = subject.Replace(meta, metaValue);
            }
            return subject;
        }

        public List<string> BuildFileTypeMaps(Dictionary<string, List<string>> metaData, string format)
        {
            List<string> fileTypeStandardsList = new List<string>();
            string subject = format;
            string pattern = @"\{(.*?)\}";
            MatchCollection matches = Regex.Matches(subject, pattern);

            // The list starts with the raw format and grows with each token. Example: "{a}-{b}"
            // with a=[x,y] and b=[1,2] becomes [x-{b}, y-{b}], then [x-1, x-2, y-1, y-2].
            fileTypeStandardsList.Add(subject);

            foreach (Match match in matches)
            {
                string meta = match.Value;
                string metaValue = string.Empty;
                List<string> standards = new List<string>();
                foreach (string item in fileTypeStandardsList)
                {
                    // Without usable values, each item still yields one copy with the token
                    // removed, so the list never shrinks.
                    if (metaData.ContainsKey(meta) && metaData[meta].Count > 0)
                    {
                        foreach (string value in metaData[meta])
                        {
                            String standard = item.Replace(meta, value);
                            standards.Add(standard);
                        }
                    }
                    else
                    {
                        // Without a value the placeholder is replaced by an empty string
                        String standard = item.Replace(meta, metaValue);
                        standards.Add(standard);
                    }
                }
                fileTypeStandardsList = standards;
            }
            return fileTypeStandardsList;
        }
    }
}
