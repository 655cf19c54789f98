/*
 * Checks passwords against a rule set and builds a readable explanation of which rules a password
 * breaks. PasswordConvention hands its length and category settings to a
 * PasswordConventionRegexGenerator. It compiles the generator's combined pattern once for
 * CheckPasswordConvention and reuses the generator's per-category patterns in Message. The
 * PasswordComplexity struct carries the caller's choice of categories to report and the text
 * templates used to word the explanation. Because that struct is passed by value, Message fills
 * only its own copy, so the caller gets the text from the return value alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ValnoVio.CypherLib.PasswordComplexityChecker
{
    /// <summary>
    /// Settings passed into PasswordConvention.Message: IsChecked gates the whole message, the
    /// Includes flags choose which categories are tested, and the Text members supply the wording.
    /// A default instance has every flag false and every text null.
    /// </summary>
    public struct PasswordComplexity
    {

        /// <summary>
        /// Password check is null or false
        /// </summary>
        private bool isChecked;
        /// <summary>
        /// When false, Message skips every test and returns Message as it was passed in, which is
        /// null on a default instance.
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }

        /// <summary>
        /// The Password Length
        /// </summary>
        private int minPasswordLength;
        /// <summary>
        /// Message does not read this value; the length it enforces is the PasswordLength of the
        /// convention's generator.
        /// </summary>
        public int MinPasswordLength
        {
            get { return minPasswordLength; }
            set { minPasswordLength = value; }
        }

        /// <summary>
        /// The text for PasswordComplexityMinPasswordLength
        /// </summary>
        private string passwordComplexityMinPasswordLengthText;
        /// <summary>
        /// Format string for the length failure, where {0} receives the required length: "at least
        /// {0} characters" with length 8 gives "at least 8 characters".
        /// </summary>
        public string PasswordComplexityMinPasswordLengthText
        {
            get { return passwordComplexityMinPasswordLengthText; }
            set { passwordComplexityMinPasswordLengthText = value; }
        }

        /// <summary>
        /// The text for PasswordComplexityMustContains
        /// </summary>
        private string passwordComplexityMustContainText;
        /// <summary>
        /// Lead-in written before the list of missing categories, followed by one space.
        /// </summary>
        public string PasswordComplexityMustContainText
        {
            get { return passwordComplexityMustContainText; }
            set { passwordComplexityMustContainText = value; }
        }

        /// <summary>
        /// ReasonText must contain a number (Digit)
        /// </summary>
        private bool includesDigits;
        /// <summary>
        /// When true, Message adds PasswordComplexityIncludesDigitsText if the generator's DIGITS
        /// pattern finds no match in the password.
        /// </summary>
        public bool IncludesDigits
        {
            get { return includesDigits; }
            set { includesDigits = value; }
        }

        /// <summary>
        /// The Text for PasswordReasonMustContainNumber
        /// </summary>
        private string passwordComplexityIncludesDigitsText;
        public string PasswordComplexityIncludesDigitsText
        {
            get { return passwordComplexityIncludesDigitsText; }
            set { passwordComplexityIncludesDigitsText = value; }
        }

        /// <summary>
        /// ReasonText must contain a small letter (Smallletters)
        /// </summary>
        private bool includesSmallletters;
        /// <summary>
        /// Tested first among the categories, so its text leads the list when it fails.
        /// </summary>
        public bool IncludesSmallletters
        {
            get { return includesSmallletters; }
            set { includesSmallletters = value; }
        }

        /// <summary>
        /// The Text for PasswordReasonMustContainSmallletters
        /// </summary>
        private string passwordComplexityIncludesSmalllettersText;
        public string PasswordComplexityIncludesSmalllettersText
        {
            get { return passwordComplexityIncludesSmalllettersText; }
            set { passwordComplexityIncludesSmalllettersText = value; }
        }

        /// <summary>
        /// ReasonText must contain a big letter (Biglletters)
        /// </summary>
        private bool incudesBigletters;
        /// <summary>
        /// Tested third, after small letters and digits, so its text follows theirs in the list.
        /// </summary>
        public bool IncudesBigletters
        {
            get { return incudesBigletters; }
            set { incudesBigletters = value; }
        }

        /// <summary>
        /// The Text for PasswordReasonMustContainBiglletters
        /// </summary>
        private string passwordComplexityIncudesBiglettersText;
        public string PasswordComplexityIncudesBiglettersText
        {
            get { return passwordComplexityIncudesBiglettersText; }
            set { passwordComplexityIncudesBiglettersText = value; }
        }

        /// <summary>
        /// ReasonText must contain a special letter(Spezialletters)
        /// </summary>
        private bool includesSpezialletters;
        /// <summary>
        /// Tested last, so its text ends the list just before the trailing separator is cut off.
        /// </summary>
        public bool IncludesSpezialletters
        {
            get { return includesSpezialletters; }
            set { includesSpezialletters = value; }
        }

        /// <summary>
        /// The Text for PasswordReasonMustContainSpezialletters
        /// </summary>
        private string passwordComplexityIncludesSpeciallettersText;
        public string PasswordComplexityIncludesSpeciallettersText
        {
            get { return passwordComplexityIncludesSpeciallettersText; }
            set { passwordComplexityIncludesSpeciallettersText = value; }
        }

        /// <summary>
        /// the message
        /// </summary>
        private string message;
        /// <summary>
        /// Output slot written by PasswordConvention.Message on its own copy of the struct; setting
        /// it beforehand only decides what a call with IsChecked false returns.
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }

        }
    }


    /// <summary>
    /// Wraps one compiled pattern from the generator for pass/fail checks, and explains failures
    /// rule by rule through Message.
    /// </summary>
    public class PasswordConvention
    {
        private Regex passwordConverntionRegex = null;
        private PasswordConventionRegexGenerator passwordConventionRegexGenerator;

        /// <summary>
        /// Builds the rule from a minimum length and a count of categories that must match; how
        /// that count becomes a pattern is up to the generator.
        /// </summary>
        public PasswordConvention(int passwordLength = 8, int mustmatchCategorieNumber = 3)
        {
            this.passwordConventionRegexGenerator = new PasswordConventionRegexGenerator(passwordLength, mustmatchCategorieNumber);
            this.passwordConverntionRegex = new Regex(this.passwordConventionRegexGenerator.RegexString_);
        }

        /// <summary>
        /// Generates Regex for PasswordConvention
        /// </summary>
        /// <param name="passwordLength">MinimumPasswordLength</param>
        /// <param name="includesDigits">Password must include Digits</param>
        /// <param name="includesSmallletters">Password must include Smallletters</param>
        /// <param name="incudesBigletters">Password must include Bigletters</param>
        /// <param name="includesSpezialletters">Password muss include Spezialletters</param>
        public PasswordConvention(
           int passwordLength = 8,
           bool includesDigits = false,
           bool includesSmallletters = false,
           bool incudesBigletters = false,
           bool includesSpezialletters = false)
        {
            this.passwordConventionRegexGenerator = new PasswordConventionRegexGenerator(passwordLength, includesDigits, includesSmallletters, incudesBigletters, includesSpezialletters);
            // The generator's combined pattern is compiled once here and reused by every
            // CheckPasswordConvention call.
            this.passwordConverntionRegex = new Regex(this.passwordConventionRegexGenerator.RegexString_);
        }

        /// <summary>
        /// Exposes the generator so Message and callers can read its PasswordLength and
        /// per-category pattern strings.
        /// </summary>
        public PasswordConventionRegexGenerator PasswordConventionRegexGenerator
        {
            get
            {
                return passwordConventionRegexGenerator;
            }
        }


        /// <summary>
        /// Check a Password with regex
        /// </summary>
        /// <param name="password">The Password to check</param>
        /// <returns>TRUE if regex math</returns>
        public bool CheckPasswordConvention(string password)
        {
            // Regex.Match throws ArgumentNullException for a null password; otherwise the result
            // is whatever the generator's combined pattern accepts.
            return this.passwordConverntionRegex.Match(password).Success;
        }


        /// <summary>
        /// Generates A Converntion Password Message
        /// </summary>
        /// <param name="password">Tha password</param>
        /// <param name="passwordComplexity">the password complexity for password message</param>
        /// <returns>If All is okay = "" else the message</returns>
        public string Message(string password, PasswordComplexity passwordComplexity)
        {

            // Collects the length failure and then the must-contain clause; it stays empty when
            // nothing fails, so a passing password yields an empty string.
            StringBuilder stringbuilder = new StringBuilder();

            if (passwordComplexity.IsChecked)
            {

                bool ConvertionWrong = false;
                bool minPasswordLengthWrong = false;

                // A null password throws here. With a required length of 8, "abc" (length 3) fails
                // and "abcdefgh" (length 8) passes.
                if (this.PasswordConventionRegexGenerator.PasswordLength > password.Length)
                {
                    stringbuilder.Append(String.Format(passwordComplexity.PasswordComplexityMinPasswordLengthText,this.PasswordConventionRegexGenerator.PasswordLength));
                    minPasswordLengthWrong = true;
                }

                // Gathers each missing category's text followed by ", "; the final separator is
                // trimmed once the clause is assembled.
                StringBuilder mustContains = new StringBuilder();
                if (passwordComplexity.IncludesSmallletters)
                {
                    // A fresh Regex is built from the category pattern on every call, and a match
                    // anywhere in the password counts as present.
                    if (!new Regex(passwordConventionRegexGenerator.SMALLLETTERS).Match(password).Success)
                    {
                        mustContains.Append(passwordComplexity.PasswordComplexityIncludesSmalllettersText);
                        mustContains.Append(", ");
                        ConvertionWrong = true;
                    }
                }

                if (passwordComplexity.IncludesDigits)
                {
                    if (!new Regex(passwordConventionRegexGenerator.DIGITS).Match(password).Success)
                    {
                        mustContains.Append(passwordComplexity.PasswordComplexityIncludesDigitsText);
                        mustContains.Append(", ");
                        ConvertionWrong = true;
                    }
                }
                if (passwordComplexity.IncudesBigletters)
                {
                    if (!new Regex(passwordConventionRegexGenerator.BIGLETTERS).Match(password).Success)
                    {
                        mustContains.Append(passwordComplexity.PasswordComplexityIncudesBiglettersText);
                        mustContains.Append(", ");
                        ConvertionWrong = true;
                    }
                }
                if (passwordComplexity.IncludesSpezialletters)
                {
                    if (!new Regex(passwordConventionRegexGenerator.SPEZIALLETTERS).Match(password).Success)
                    {
                        mustContains.Append(passwordComplexity.PasswordComplexityIncludesSpeciallettersText);
                        mustContains.Append(", ");
                        ConvertionWrong = true;
                    }
                }

                string resultString = String.Empty;

                // The lead-in and list are added only when some category failed; a length failure
                // alone is returned without trimming.
                if (ConvertionWrong)
                {

                    // Joins the length text and the must-contain clause so both failures read as
                    // one sentence.
                    if (minPasswordLengthWrong)
                        stringbuilder.Append(", ");

                    stringbuilder.Append(passwordComplexity.PasswordComplexityMustContainText);
                    stringbuilder.Append(" ");
                    stringbuilder.Append(mustContains.ToString());
                    resultString = stringbuilder.ToString();
                    // Drops the trailing ", " left by the last category. With length text "at
                    // least 8 chars", lead-in "must contain", password "abc", and missing texts "a
                    // digit" and "a capital", the string "at least 8 chars, must contain a digit,
                    // a capital, " becomes "at least 8 chars, must contain a digit, a capital".
                    passwordComplexity.Message = resultString.Remove(resultString.Length - 2, 2);
                }
                else
                {
                    passwordComplexity.Message = stringbuilder.ToString();
                }
            }

            // Returns the incoming Message unchanged when IsChecked is false; otherwise it returns
            // the text built above, which is empty when every check passes.
            return passwordComplexity.Message;
        }
    }
}
