using System;
using ValnoVio.CypherLib;
using Xunit;

namespace Tests.CypherLibTests
{
    public class CypherTests
    {
        [Fact]
        public void EncryptedDocumentKeyDecryptsToTheKey()
        {
            string pk = Guid.NewGuid().ToString();

            string encrypted = new Cypher().Encrypt(pk);

            Assert.NotEqual(pk, encrypted);
            // A key passed in a URL arrives with its '+' turned into ' '.
            Assert.Equal(pk, new Cypher().Decrypt(encrypted.Replace('+', ' ')));
        }
    }
}
