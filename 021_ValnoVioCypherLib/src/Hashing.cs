using System;
using System.Security.Cryptography;
using System.Text;

namespace ValnoVio.CypherLib
{
	/// <summary>
	/// https://msdn.microsoft.com/en-us/magazine/ee291699.aspx 
	/// https://social.msdn.microsoft.com/Forums/office/en-US/f47a17b9-27af-4a57-a883-f162ca19d197/get-salt-and-hash-from-encrypted-key?forum=csharpgeneral
	/// https://msdn.microsoft.com/en-us/library/ee260682.aspx
	/// </summary>
	public class Hashing
	{
		/// <summary>
		/// Holds SHA1 unless an algorithm is chosen through HashingAlgorithmFactory.
		/// </summary>
		private HashAlgorithm hashAlgorithm;

		public Hashing()
		{
			hashAlgorithm = new SHA1Managed();
		}

		public Hashing(HashingAlgorithmEnum hashingAlgorithm)
		{
			hashAlgorithm = HashingAlgorithmFactory.CreateHashingAlgorithm(hashingAlgorithm);
		}

		/// <summary>
		/// Lowercases the text and uses the fixed salt from GenerateStatic, so equal input always
		/// yields the same hash.
		/// </summary>
		public string Compute(string plainText)
		{
			HashingSaltGenerator hashingSaltGenerator = new HashingSaltGenerator();
			byte[] salt = hashingSaltGenerator.GenerateStatic();
			string copy = plainText.ToLower();
			return Compute(copy, salt);
		}
		
		/// <summary>
		/// Only ToLower mode lowercases the text. Other modes hash it as given.
		/// </summary>
		public string Compute(string plainText, HashingModeEnum hashingMode)
        {
			HashingSaltGenerator hashingSaltGenerator = new HashingSaltGenerator();
			byte[] salt = hashingSaltGenerator.GenerateStatic();
			if (hashingMode == HashingModeEnum.ToLower)
			{
				return Compute(plainText.ToLower(), salt);
			}
            return Compute(plainText, salt);
        }

		/// <summary>
		/// Theoretically a more exact name is for Compute is "Salt Salted Hash", as the
		/// salt used to create the final salted hash is stored inside the salted hash itself.
		/// </summary>
		/// <param name="plainText">The text to be hashed.</param>
		/// <param name="salt">The salt to be used for hashing.</param>
		/// <returns>The hashed value as string.</returns>
		private string Compute(string plainText, byte[] salt)
		{
			// The result is the hash bytes followed by the salt bytes, Base64 encoded. For
			// example, SHA1 with a 16-byte salt gives 36 bytes, or 48 characters.
			byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);

			// Prepare hash input - append salt at the end
			byte[] hashInput = new byte[plainBytes.Length + salt.Length];
			for (int i = 0; i < plainBytes.Length; i++)
			{
				hashInput[i] = plainBytes[i];
			}
			for (int i = 0; i < salt.Length; i++)
			{
				hashInput[plainBytes.Length + i] = salt[i];
			}

			// Compute hash value
			byte[] hashBytes = hashAlgorithm.ComputeHash(hashInput);

			// Prepare result - hash value + salt as salted hashed value
			byte[] result = new byte[hashBytes.Length + salt.Length];

			for (int i = 0; i < hashBytes.Length; i++)
			{
				result[i] = hashBytes[i];
			}
			for (int i = 0; i < salt.Length; i++)
			{
				result[hashBytes.Length + i] = salt[i];
			}

			return Convert.ToBase64String(result);
		}

		public bool Verify(string plainText, string hashedValue)
		{
			// Hash bit length divided by bits per byte
			int hashSize = HashingAlgorithmBitLength.GetBitLength(hashAlgorithm) / 8;

			// Input that is not Base64 throws FormatException.
			byte[] hashBytes = Convert.FromBase64String(hashedValue);

			// If the length of the string is less than the combined hashed algorithm and salt algorithm length.. it can't be valid
			if (hashBytes.Length < hashSize)
			{
				return false;
			}

			// Extract the salt from the salted hash value
			byte[] saltBytes = new byte[hashBytes.Length - hashSize];
			// The salt is everything after the first hashSize bytes, so this instance's algorithm
			// must match the one that made hashedValue. The text is not lowercased here.
			for (int i = 0; i < saltBytes.Length; i++)
			{
				saltBytes[i] = hashBytes[hashSize + i];
			}

			string expectedHashString = Compute(plainText, saltBytes);

			// Identical salt and hash give an identical Base64 string, so comparing the strings is
			// enough.
			return (hashedValue == expectedHashString);
		}

		/// <summary>
		/// Lowercases only in ToLower mode. The salt used for checking comes from hashedValue.
		/// </summary>
		public bool Verify(string plainText, string hashedValue, HashingModeEnum hashingMode)
		{
			HashingSaltGenerator hashingSaltGenerator = new HashingSaltGenerator();
			byte[] salt = hashingSaltGenerator.GenerateStatic();
			if (hashingMode == HashingModeEnum.ToLower)
			{
				return Verify(plainText.ToLower(), hashedValue);
			}
			return Verify(plainText, hashedValue);
		}
	}
}
