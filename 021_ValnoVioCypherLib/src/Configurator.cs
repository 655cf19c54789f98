/*
 * Abstract base from which a Cypher reads its key text, algorithm and cipher mode. Subclasses fix
 * algorithm and mode, while keyType chooses between two constant key strings.
 */
using System.Security.Cryptography;

namespace ValnoVio.CypherLib
{
	public abstract class  Configurator
	{
		
		public enum KeyType
		{
			Default, Mobile
		}

        protected const string cryptokeyrawDefault = "DEFAULT_CRYPTO_KEY_PLACEHOLDER";
        protected const string cryptokeyrawMobile = "MOBILE_CRYPTO_KEY_PLACEHOLDER";
		
        protected KeyType keyType = KeyType.Default;
        /// <summary>
        /// Mobile selects the mobile key text; Default and any other value fall back to the default
        /// one.
        /// </summary>
        public string Cryptokey
        {
            get
            {
                switch (keyType)
                {
                    case KeyType.Mobile:
                        return cryptokeyrawMobile;
                    default:
                        return cryptokeyrawDefault;
                }
            }
        }

        public abstract SymethricAlgorithmEnum SymethricAlgorithm { get; }
        public abstract CipherMode cipherMode {get;}
	}
}
