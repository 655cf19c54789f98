using System.Xml;
using System.Configuration;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Permissions;

namespace ValnoVio.CypherLib
{
	public class ConfigurationProtectionProvider : ProtectedConfigurationProvider
	{
		private Cypher cypher = new Cypher();

        public override XmlNode Decrypt(XmlNode encryptedNode)
        {
            string decryptNode = cypher.Decrypt(encryptedNode.InnerXml, true);
            encryptedNode.RemoveAll();
            encryptedNode.InnerXml = decryptNode;
            return encryptedNode;
        }


        public override XmlNode Encrypt(XmlNode node)
        {
            string encryptNode = cypher.Encrypt(node.InnerXml);
            
            XmlElement newNode = node.OwnerDocument.CreateElement("EncryptedData");
            newNode.InnerText = encryptNode;
            
            return newNode;
        }
		
        #region HelperMethods
        public static void UnprotectConfig()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration
                (ConfigurationUserLevel.None);
            UnprotectConfig(config);
        }
        public static void UnprotectConfig(string exePath)
        {
            ExeConfigurationFileMap exeFileMap = new ExeConfigurationFileMap
            {
                ExeConfigFilename = exePath
            };
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration
                (exeFileMap, ConfigurationUserLevel.None);

            UnprotectConfig(config);
        }
        static void UnprotectConfig(Configuration config)
        {
            foreach (string sectionName in
                new[] {"appSettings", "connectionStrings"})
            {
                ConfigurationSection section =
                    (ConfigurationSection)config.GetSection(sectionName);
                // Is it encrypted?
                if (section.SectionInformation.IsProtected)
                {
                    // Decrypt if encrypted
                    section.SectionInformation.UnprotectSection();
                    section.SectionInformation.ForceSave = true;
                }
            }
            config.Save(ConfigurationSaveMode.Full);
        }

        public static void ProtectConfig(string exePath, bool useFullqualifiedName)
        {
            ExeConfigurationFileMap exeFileMap = new ExeConfigurationFileMap
            {
                ExeConfigFilename = exePath
            };
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration
                (exeFileMap, ConfigurationUserLevel.None);

            ProtectConfig(config, useFullqualifiedName);
        }

        public static void ProtectConfig()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration
                (ConfigurationUserLevel.None);
            ProtectConfig(config, false);

        }

        static void ProtectConfig(Configuration config, bool useFullqualifiedName)
        {
            ProtectedConfigurationSection pSection =
                (ProtectedConfigurationSection)config
                .GetSection("configProtectedData");

            string providerName = typeof(ConfigurationProtectionProvider).Name;

            //check if already changed... improve performance
            if (pSection.DefaultProvider != providerName)
            {

                pSection.DefaultProvider = providerName;
                pSection.Providers.Clear();

                if (useFullqualifiedName)
                {
                    pSection.Providers.Add(new ProviderSettings(providerName,
                        typeof(ConfigurationProtectionProvider)
                        .AssemblyQualifiedName));
                }
                else
                {
                    pSection.Providers.Add(new ProviderSettings(providerName,
                        typeof(ConfigurationProtectionProvider).FullName +
                        ", " + typeof(ConfigurationProtectionProvider).Assembly.GetName().Name));
                }
            }

            foreach (string sectionName in
    new[] { "appSettings", "connectionStrings" })
            {
                ConfigurationSection section =
                    (ConfigurationSection)config.GetSection(sectionName);
                // Is it encrypted?
                if (!section.SectionInformation.IsProtected)
                {
                    // Encrypt if not encrypted
                    section.SectionInformation.ProtectSection(providerName);
                    section.SectionInformation.ForceSave = true;
                }
            }

            config.Save(ConfigurationSaveMode.Full);
        }
        #endregion
	}
}
