using ValnoVio.CypherLib;
using ValnoVio.CypherLib.PasswordComplexityChecker;
using Xunit;

namespace Tests.CypherLibTests
{
    public class PasswordCheckerTests
    {
        // Each password breaks one rule of a strong password: 20 points off, and the convention's
        // message names the rule when it is one of its own.
        [Theory]
        [InlineData("Xk7#mQ2!pLw9", 100, "")]
        [InlineData("Xk7#mQ", 80, "at least 8")]
        [InlineData("xk7#mq2!plw9", 80, "must contain capitals")]
        [InlineData("XK7#MQ2!PLW9", 80, "must contain small letters")]
        [InlineData("Xkz#mQy!pLwv", 80, "must contain digits")]
        [InlineData("Xk7hmQ2rpLw9", 80, "must contain special characters")]
        [InlineData("Xk7#samplename", 80, "")]
        [InlineData("Xk7#mQ2!pppLw", 80, "")]
        [InlineData("Xk7#mQ2!abcLw", 80, "")]
        public void PasswordBreakingOneRuleIsMarkedDown(string password, int value, string message)
        {
            PasswordComplexity complexity = new PasswordComplexity
            {
                IsChecked = true,
                IncludesDigits = true,
                IncludesSmallletters = true,
                IncudesBigletters = true,
                IncludesSpezialletters = true,
                PasswordComplexityMinPasswordLengthText = "at least {0}",
                PasswordComplexityMustContainText = "must contain",
                PasswordComplexityIncludesDigitsText = "digits",
                PasswordComplexityIncludesSmalllettersText = "small letters",
                PasswordComplexityIncudesBiglettersText = "capitals",
                PasswordComplexityIncludesSpeciallettersText = "special characters"
            };

            Assert.Equal(value, new PasswordChecker().CheckValue(password));
            Assert.Equal(message, new PasswordConvention(8, 3).Message(password, complexity));
        }

        // A run of three repeated or ascending characters costs 20 points at the end of the
        // password too.
        [Theory]
        [InlineData("Xk7#mQ2!Lwppp")]
        [InlineData("Xk7#mQ2!Lwabc")]
        public void RunAtTheEndIsMarkedDown(string password)
        {
            Assert.Equal(80, new PasswordChecker().CheckValue(password));
        }

        // Any two of the four kinds are enough, not only neighbours in the list of kinds.
        [Theory]
        [InlineData("AB12CD34")]
        [InlineData("ab#cd!ef")]
        public void TwoOfFourKindsAcceptEveryPair(string password)
        {
            Assert.True(new PasswordConvention(8, 2).CheckPasswordConvention(password));
        }
    }
}
