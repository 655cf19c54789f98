/*
 * Maps a hash algorithm to its output size in bits by its runtime type name. Any other type,
 * including differently named subclasses, is treated as 128.
 */
using System.Security.Cryptography;

namespace ValnoVio.CypherLib
{
	internal static class HashingAlgorithmBitLength
	{
		public static int GetBitLength(HashAlgorithm hashingAlgorithm)
		{
			switch (hashingAlgorithm.GetType().Name)
			{
				case "MD5CryptoServiceProvider":
					return 128;
				case "SHA1Managed":
					return 160;
				case "SHA256Managed":
					return 256;
				case "SHA384Managed":
					return 384;
				case "SHA512Managed":
					return 512;
				default:
					return 128;
			}
		}
	}
}
