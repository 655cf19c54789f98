/*
 * Concrete configurator that fixes the algorithm to Rijndael and the cipher mode to ECB. The
 * optional constructor argument picks which key text the base Configurator hands to Cypher.
 */
using System.Security.Cryptography;

namespace ValnoVio.CypherLib
{
	public class AESConfigurator:Configurator
	{
		private CipherMode cipherMode_;

        private SymethricAlgorithmEnum symethricAlgorithm = SymethricAlgorithmEnum.Rijndael;
		protected const int guidEncryptionLength = 64;
		public override SymethricAlgorithmEnum SymethricAlgorithm
		{
			get { return symethricAlgorithm; }
		}

		public override System.Security.Cryptography.CipherMode cipherMode
		{
			get { return cipherMode_; }
		}

		public AESConfigurator()
		{
			cipherMode_ = CipherMode.ECB;


		}
		public AESConfigurator(KeyType keyType)
		{
			cipherMode_ = CipherMode.ECB;
			this.keyType = keyType;
		}
		
	}
}
