/*
 * Checks that Hashing verifies only the exact hashed input for each algorithm, and that only
 * ToLower mode ignores case. It also checks that DBHashing.encryptLogin gives the same hash as
 * SHA1 in ToLower mode over the user name followed by the password, when the user name is passed
 * padded with spaces.
 */
using ValnoVio.CypherLib;
using Xunit;

namespace Tests.CypherLibTests
{
    public class HashingTests
    {
        [Theory]
        [InlineData(HashingAlgorithmEnum.MD5)]
        [InlineData(HashingAlgorithmEnum.SHA1)]
        [InlineData(HashingAlgorithmEnum.SHA256)]
        [InlineData(HashingAlgorithmEnum.SHA384)]
        [InlineData(HashingAlgorithmEnum.SHA512)]
        public void HashedPasswordVerifiesOnlyTheSamePassword(HashingAlgorithmEnum algorithm)
        {
            Hashing hashing = new Hashing(algorithm);

            // User name and password are hashed as one concatenated string, and Verify must be
            // given that same combined string.
            string hash = hashing.Compute("jdoe" + "Secret#1", HashingModeEnum.Standard);

            Assert.True(hashing.Verify("jdoeSecret#1", hash, HashingModeEnum.Standard));
            Assert.False(hashing.Verify("jdoeSecret#2", hash, HashingModeEnum.Standard));
        }

        [Theory]
        [InlineData(HashingModeEnum.Standard, false)]
        [InlineData(HashingModeEnum.ToLower, true)]
        public void OnlyToLowerIgnoresTheCase(HashingModeEnum mode, bool verified)
        {
            Hashing hashing = new Hashing(HashingAlgorithmEnum.SHA512);

            string hash = hashing.Compute("jdoeSecret#1", mode);

            // The upper-cased input verifies only in ToLower mode, because the hash was computed
            // in the same mode.
            Assert.Equal(verified, hashing.Verify("JDOESECRET#1", hash, mode));
        }

        [Fact]
        public void DatabaseHashMatchesTheLoginHash()
        {
            // The SQL CLR function hashes as a login does with SHA1 and ToLower.
            Assert.Equal(new Hashing(HashingAlgorithmEnum.SHA1).Compute("jdoe" + "Secret#1", HashingModeEnum.ToLower),
                DBHashing.encryptLogin(" jdoe ", "Secret#1"));
        }
    }
}
