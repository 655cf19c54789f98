/*
 * Supplies salt bytes for Hashing. GenerateStatic returns one fixed 16-byte array, so equal inputs
 * hash equally, while Generate returns 16 fresh non-zero bytes from the cryptographic generator.
 */
using System;
using System.Security.Cryptography;  //use non deterministic cryptographic number generator

namespace ValnoVio.CypherLib
{
	internal class HashingSaltGenerator
	{
		 private readonly int minSize = 8; //min = 64 bits
		 private readonly int maxSize = 16; //max = 128 bits

		 public int MinSize { get { return minSize; } }

		 public int MaxSize { get { return maxSize; } }
		
		private byte[] saltBytes = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00}; 
		 
		public byte[] Generate()
		 {
			var saltGenerator = new Random();
			int size = saltGenerator.Next(minSize, maxSize); //pseudo randomness
			byte[] saltByte = new byte[maxSize];
			new RNGCryptoServiceProvider().GetNonZeroBytes(saltByte); //add randmness (versatility)
			return saltByte;
		 }
         /// <summary>
         /// Returns the field itself, not a copy, so writing into the result changes what later
         /// calls on this instance return.
         /// </summary>
         public byte[] GenerateStatic()
        {
            return saltBytes;
        }
	}
}
