/*
 * Encrypts an appSettings element with ConfigurationProtectionProvider and decrypts it again,
 * expecting the same child element back.
 */
using System.Xml;
using Ecert.Onsite.Core.Configuration;
using Xunit;

namespace Tests.EcertOnsiteCore
{
    public class ConfigurationProtectionProviderTests
    {
        [Fact]
        public void AnEncryptedSectionDecryptsToItsSettings()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<appSettings><add key=\"ServiceTimeout\" value=\"120\" /></appSettings>");
            var provider = new ConfigurationProtectionProvider();

            XmlNode encrypted = provider.Encrypt(doc.DocumentElement);
            Assert.Equal("EncryptedData", encrypted.Name);
            // The setting's key must not appear in clear text anywhere inside the encrypted node.
            Assert.DoesNotContain("ServiceTimeout", encrypted.InnerText);

            XmlNode decrypted = provider.Decrypt(encrypted);
            Assert.Equal("<add key=\"ServiceTimeout\" value=\"120\" />", decrypted.InnerXml);
        }
    }
}
