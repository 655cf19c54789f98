using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Xml;


namespace Ecert.Onsite.Core.Configuration
{
    /// <summary>
    /// Decrypt is the exact inverse of Encrypt. Both only convert between UTF-8 XML text and
    /// Base64.
    /// </summary>
    public class ConfigurationProtectionProvider : ProtectedConfigurationProvider
  {
      /// <summary>
      /// The inner text is Base64 decoded to a byte array,
      /// which is UTF8 decoded to a string and written back
      /// as the inner XML of the node.
      /// </summary>
      /// <param name="encryptedNode"></param>
      /// <returns></returns>
      public override XmlNode Decrypt(XmlNode encryptedNode)
      {
          // Throws FormatException when the inner text is not valid Base64.
          byte[] baCipherText = Convert.FromBase64String(encryptedNode.InnerText);

          // RemoveAll also drops the node's attributes. The same node instance is refilled and
          // returned.
          encryptedNode.RemoveAll();
          // Throws XmlException when the decoded text is not well-formed XML.
          encryptedNode.InnerXml = Encoding.UTF8.GetString(baCipherText);

          return encryptedNode;
      }

      /// <summary>
      /// The inner XML is UTF8 byte encoded, then this byte
      /// array is Base64 encoded for storage into the .config
      /// file as the text of an EncryptedData element.
      /// </summary>
      /// <param name="node"></param>
      /// <returns></returns>
      public override XmlNode Encrypt(XmlNode node)
      {
          var baPlainText = Encoding.UTF8.GetBytes(node.InnerXml);
          XmlElement newNode = node.OwnerDocument.CreateElement("EncryptedData");
          // Example: inner XML "<a/>" gives 4 UTF-8 bytes, stored as the 8 characters "PGEvPg==".
          newNode.InnerText = Convert.ToBase64String(baPlainText);

          return newNode;
      }
  }
}
