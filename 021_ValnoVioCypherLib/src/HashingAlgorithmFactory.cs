/*
 * Turns a HashingAlgorithmEnum value into a new algorithm instance, falling back to MD5 for
 * unknown values. The concrete types match the names HashingAlgorithmBitLength recognises, so
 * Verify gets the right hash size.
 */
using System.Security.Cryptography;

namespace ValnoVio.CypherLib
{
	internal static class HashingAlgorithmFactory
	{
		public static HashAlgorithm CreateHashingAlgorithm(HashingAlgorithmEnum hashingAlgorithm)
		{
			switch (hashingAlgorithm)
			{
				case HashingAlgorithmEnum.MD5:
					return new MD5CryptoServiceProvider();
				case HashingAlgorithmEnum.SHA1:
					return new SHA1Managed();
				case HashingAlgorithmEnum.SHA256:
					return new SHA256Managed();
				case HashingAlgorithmEnum.SHA384:
					return new SHA384Managed();
				case HashingAlgorithmEnum.SHA512:
					return new SHA512Managed();
				default:
					return new MD5CryptoServiceProvider();
			}
		}
	}
}
