/*
 * Builds a regular expression string that requires a minimum length and a number of character
 * kinds among digits, lower-case letters, upper-case letters and non-word characters. The
 * constructors put the chosen kinds into lettergroups and then call one of two builders. The
 * specific builder chains one lookahead per chosen kind. The alternatives builder makes several
 * groups of n kinds each, taken along the list, joins them with pipes and fills them in through
 * string.Format. Both builders leave the result in RegexString_. Property setters change fields
 * only, and RegexString_ changes only when a Calculate method runs again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace ValnoVio.CypherLib.PasswordComplexityChecker
{
    public class PasswordConventionRegexGenerator
    {
        /// <summary>
        /// The format string has one alternative per kind, whatever lettergroups holds (two more
        /// when two of four kinds are required), and Shift indexes lettergroups with it.
        /// </summary>
        private static int absoluteCategoriesNumber = 4;
        private string[] lettergroups;
        /// <summary>
        /// Each lookahead asserts that its kind occurs somewhere after the position the match
        /// starts at. \p{Ll} and \p{Lu} are the Unicode lower-case and upper-case letter
        /// categories, and \W also matches whitespace.
        /// </summary>
        public readonly string DIGITS = "(?=.*\\d)";

        public readonly string SMALLLETTERS = "(?=.*\\p{Ll})";
        public readonly string BIGLETTERS = "(?=.*\\p{Lu})";
        public readonly string SPEZIALLETTERS = "(?=.*\\W)";

        private string OPENBRACKET = "(";
        private string CLOSEBRACKET = ")";
        private string OPENBCURLYRACKET = "{";
        private string CLOSECURLYBRACKET = "}";
        private string PIPE = "|";

        private bool includesDigits = false;
        private bool includesSmallletters = false;
        private bool incudesBigletters = false;
        private bool includesSpezialletters = false;
        private int mustMatchCategoriesNumber = 3;
        private int passwordLength = 6;
        private string regexString_ = null;

        /// <summary>
        /// Fills lettergroups from the flags in the fixed order digits, lower, upper, non-word,
        /// then uses the alternatives builder. For example, digits and upper with n = 2 give the
        /// alternatives digits+upper, upper+digits, digits+upper, upper+digits.
        /// </summary>
        public PasswordConventionRegexGenerator(
        int passwordLength = 6,
        int mustMatchCategoriesNumber = 3,
        bool includesDigits = false,
        bool includesSmallletters = false,
        bool incudesBigletters = false,
        bool includesSpezialletters = false)
        {
            this.includesDigits = includesDigits;
            this.includesSmallletters = includesSmallletters;
            this.incudesBigletters = incudesBigletters;
            this.includesSpezialletters = includesSpezialletters;

            List<string> lettergroups = new List<string>();

            if (includesDigits)
                lettergroups.Add(DIGITS);
            if (includesSmallletters)
                lettergroups.Add(SMALLLETTERS);
            if (incudesBigletters)
                lettergroups.Add(BIGLETTERS);
            if (includesSpezialletters)
                lettergroups.Add(SPEZIALLETTERS);

            this.lettergroups = lettergroups.ToArray();
            this.passwordLength = passwordLength;
            this.mustMatchCategoriesNumber = mustMatchCategoriesNumber;
            this.CalculatePasswordConventionRegexGenerator();
        }

        /// <summary>
        /// Requires every chosen kind: n becomes the count of true flags, and the specific builder
        /// chains one lookahead per kind with no alternation.
        /// </summary>
        public PasswordConventionRegexGenerator(
         int passwordLength = 6,
        bool includesDigits = false,
        bool includesSmallletters = false,
        bool incudesBigletters = false,
        bool includesSpezialletters = false)
        {
            this.includesDigits = includesDigits;
            this.includesSmallletters = includesSmallletters;
            this.incudesBigletters = incudesBigletters;
            this.includesSpezialletters = includesSpezialletters;

            List<string> lettergroups = new List<string>();
            int mustMatchCategoriesNumber = 0;

            if (includesDigits)
            {
                lettergroups.Add(DIGITS);
                mustMatchCategoriesNumber++;
            }

            if (includesSmallletters)
            {
                lettergroups.Add(SMALLLETTERS);
                mustMatchCategoriesNumber++;
            }
                
            if (incudesBigletters)
            {
                lettergroups.Add(BIGLETTERS);
                mustMatchCategoriesNumber++;
            }

            if (includesSpezialletters)
            {
                lettergroups.Add(SPEZIALLETTERS);
                mustMatchCategoriesNumber++;
            }

            this.lettergroups = lettergroups.ToArray();
            this.passwordLength = passwordLength;
            this.mustMatchCategoriesNumber = mustMatchCategoriesNumber;
            this.CalculatePasswordConventionRegexGeneratorSpecificCategories();
        }

        /// <summary>
        /// Takes all four kinds but leaves the four Include flags false, so setting any Include
        /// property later rebuilds lettergroups from the flags alone and keeps only the kinds set
        /// so far.
        /// </summary>
        public PasswordConventionRegexGenerator(int passwordLength = 6, 
        int mustMatchCategoriesNumber = 3)
        {
            lettergroups = new string[] { DIGITS, SMALLLETTERS, BIGLETTERS, SPEZIALLETTERS };
            this.passwordLength = passwordLength;
            this.mustMatchCategoriesNumber = mustMatchCategoriesNumber;
            this.CalculatePasswordConventionRegexGenerator();
        }

        /// <summary>
        /// The setter only stores the value; RegexString_ keeps the old pattern until a Calculate
        /// method runs.
        /// </summary>
        public int MustMatchCategoriesNumber
        {
            get { return mustMatchCategoriesNumber; }
            set { mustMatchCategoriesNumber = value; }
        }

        public int PasswordLength
        {
            get { return passwordLength; }
            set { passwordLength = value; }
        }

        /// <summary>
        /// Writing this replaces the pattern directly, and the next Calculate call overwrites it.
        /// </summary>
        public string RegexString_ { get => regexString_; set => regexString_ = value; }

        /// <summary>
        /// Each setter rebuilds lettergroups but not the pattern, so call a Calculate method after
        /// changing the flags.
        /// </summary>
        public bool IncludesDigits { get => includesDigits; set { includesDigits = value; RebuildLettergroups(); } }
        public bool IncludesSmallletters { get => includesSmallletters; set { includesSmallletters = value; RebuildLettergroups(); } }
        public bool IncudesBigletters { get => incudesBigletters; set { incudesBigletters = value; RebuildLettergroups(); } }
        public bool IncludesSpezialletters { get => includesSpezialletters; set { includesSpezialletters = value; RebuildLettergroups(); } }

        /// <summary>
        /// Uses the same order as the constructors, so Shift's indices keep pointing at the same
        /// kinds.
        /// </summary>
        private void RebuildLettergroups()
        {
            List<string> groups = new List<string>();
            if (includesDigits)
                groups.Add(DIGITS);
            if (includesSmallletters)
                groups.Add(SMALLLETTERS);
            if (incudesBigletters)
                groups.Add(BIGLETTERS);
            if (includesSpezialletters)
                groups.Add(SPEZIALLETTERS);
            this.lettergroups = groups.ToArray();
        }

        /// <summary>
        /// Ignores mustMatchCategoriesNumber and requires every kind currently in lettergroups.
        /// </summary>
        public void CalculatePasswordConventionRegexGeneratorSpecificCategories()
        {
            Calculator calculator = new Calculator();
             
            // Calculator is a struct, so it goes by ref; without ref the builder would be assigned
            // to a copy and FormatStringBuilder would still be null on the next line.
            BuildFormatStringSpecificCategories(ref calculator);

            this.regexString_ = calculator.FormatStringBuilder.ToString();
        }

        private void BuildFormatStringSpecificCategories(ref Calculator calculator)
        {
            //Example: (?=.*\\d)(?=.*\\p{Lu}).{6,}

            StringBuilder formatStringBuilder = new StringBuilder();

            // With no kinds chosen only the length part remains, for example ".{6,}".
            foreach (string sliced in lettergroups)
            {
                formatStringBuilder.Append(sliced);
            }

            formatStringBuilder.Append(".{" + passwordLength.ToString()+",}");


            calculator.FormatStringBuilder = formatStringBuilder;

        }


        /// <summary>
        /// The steps must run in this order: format string and matrix, then the argument array read
        /// from the matrix, then the formatting. With four kinds, n = 3 and length 6, the result is
        /// (D L U|L U W|U W D|W D L).{6,}, where D, L, U and W name the digit, lower, upper and
        /// non-word lookaheads.
        /// </summary>
        public void CalculatePasswordConventionRegexGenerator()
        {
            Calculator calculator = new Calculator();

            BuildFormatString(ref calculator);

            object[] parameters = BuildParameters(ref calculator);

            object resultObj = ExecuteFormatMethod(calculator.FormatStringBuilder, parameters);

            this.regexString_ = resultObj.ToString();
        }

        /// <summary>
        /// The fragments are passed as arguments, not written into the format text, because \p{Ll},
        /// \p{Lu} and .{n,} contain braces that string.Format would read as placeholders. The call
        /// is built as an expression tree, compiled and invoked without parameters, and returns the
        /// same string as calling string.Format(format, objects) directly.
        /// </summary>
        private object ExecuteFormatMethod(StringBuilder formatStringBuilder, object[] objects)
        {
            List<ConstantExpression> constantExpressions = new List<ConstantExpression>();
            ConstantExpression formatString = Expression.Constant(formatStringBuilder.ToString(), typeof(string));
            constantExpressions.Add(formatString);
            ConstantExpression formatArguments = Expression.Constant(objects, typeof(object[]));
            constantExpressions.Add(formatArguments);

            var methodCall = Expression.Call(
                    typeof(string).GetMethod("Format", new[] { typeof(string), typeof(object[]) }),
                    constantExpressions.ToArray());

            var lambda = Expression.Lambda(methodCall);
            var lambdaCompile = lambda.Compile();
            var result = lambdaCompile.DynamicInvoke();

            return result;
        }

        private object[] BuildParameters(ref Calculator calculator)
        {
            // This is the last argument and sets a minimum of passwordLength characters. The
            // pattern has no ^ or $ anchors.
            string lengthTag = "." + OPENBCURLYRACKET + this.passwordLength.ToString() + ","
                + CLOSECURLYBRACKET;

            // For 3 required kinds this is 12 pattern slots, filled as objects[i*3+j] =
            // Matrix[i,j], in the order of the placeholders.
            int stringParamterLength = calculator.Matrix.GetLength(0) * this.mustMatchCategoriesNumber;

            // Holds one slot per matrix cell plus one for the length tag.
            object[] objects = new object[stringParamterLength + 1];

            int current = 0;

            // Walks the matrix row by row, in the same order in which BuildFormatString numbered
            // the placeholders.
            for (int i = 0; i < calculator.Matrix.GetLength(0); i++)
            {
                for (int j = 0; j < this.mustMatchCategoriesNumber; j++)
                {
                    objects[current] = calculator.Matrix[i, j];

                    current++;
                }
            }

            // The last index holds the length tag, matching the trailing placeholder.
            objects[stringParamterLength] = lengthTag;

            return objects;
        }

        /// <summary>
        /// For n = 3 the format is "({0}{1}{2}|{3}{4}{5}|{6}{7}{8}|{9}{10}{11}){12}". That is four
        /// alternatives of n lookaheads each, followed by the length tag. For four kinds with
        /// n = 2 two more alternatives hold the pairs that are not neighbours.
        /// </summary>
        private void BuildFormatString(ref Calculator calculator)
        {
            StringBuilder formatString = new StringBuilder(OPENBRACKET);

            int current = 0;

            // The windows of n neighbouring kinds cover every choice of n kinds but the pairs two
            // apart, which four kinds with n = 2 also need.
            int alternatives = absoluteCategoriesNumber + (this.lettergroups.Length == 4 && this.mustMatchCategoriesNumber == 2 ? 2 : 0);

            // Rows are alternatives and columns are the n kinds of each. With n = 0 every
            // alternative is empty and the result is (|||).{6,}, which any six characters match.
            string[,] calculatedMatrix = new string[alternatives, this.mustMatchCategoriesNumber];

            for (int i = 0; i < alternatives; i++)
            {
                for (int j = 0; j < this.mustMatchCategoriesNumber; j++)
                {
                    // current counts across rows, so placeholder {i*n+j} lines up with the index
                    // BuildParameters gives Matrix[i,j].
                    formatString.Append(OPENBCURLYRACKET + current + CLOSECURLYBRACKET);

                    // Matrix[i,j] holds the kind found j positions along from kind i, wrapping
                    // around the list; for the pairs two apart 2j positions along.
                    calculatedMatrix[i, j] = i < absoluteCategoriesNumber ? this.Shift(i, j) : this.Shift(i - absoluteCategoriesNumber, 2 * j);

                    current++;                    
                }

                formatString.Append(PIPE);
            }

            // The loop appends at least four pipes, and this drops the one after the last
            // alternative.
            formatString.Remove(formatString.Length - 1, 1);

            // The closing placeholder index, alternatives*n, is the last index of the argument
            // array, which holds the length tag.
            formatString.Append(CLOSEBRACKET + OPENBCURLYRACKET 
                + (alternatives*this.mustMatchCategoriesNumber) +
                CLOSECURLYBRACKET);

            calculator.FormatStringBuilder = formatString;
            calculator.Matrix = calculatedMatrix;
        }

        /// <summary>
        /// Wraps around as often as needed. For four kinds, Shift(3,2) returns lettergroups[1].
        /// </summary>
        private string Shift(int position, int add)
        {
            // With no kinds every slot becomes an empty string, so each alternative is empty and
            // only the length part restricts the match.
            if (this.lettergroups.Length == 0)
                return string.Empty;
            if (position + add >= this.lettergroups.Length)
            {
                // When n is larger than the number of kinds, the modulo repeats kinds inside one
                // alternative. For example, two kinds with n = 3 give g0 g1 g0, so both kinds
                // together satisfy it.
                int x = (position + add) % this.lettergroups.Length;
                return this.lettergroups[x];
            }
            else
            {
                return this.lettergroups[position + add];
            }
        }

        /// <summary>
        /// Carries the format string and the matrix from BuildFormatString to the later steps, and
        /// each Calculate call creates a new one.
        /// </summary>
        private struct Calculator
        {
            private string[,] matrix_;

            public string[,] Matrix { get => matrix_; set => matrix_ = value; }
            public StringBuilder FormatStringBuilder { get => formatStringBuilder_; set => formatStringBuilder_ = value; }

            private StringBuilder formatStringBuilder_;
        }
    }
}
