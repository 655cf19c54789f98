/*
 * Encrypts and decrypts strings, byte arrays and the string properties of objects, driven by a
 * Configurator. Every operation builds a fresh algorithm from the configurator's enum name,
 * derives a 16-byte key as the MD5 hash of the encoded key text, and applies the configured mode.
 * Ciphertext therefore decrypts only under the same configurator settings and encoding. String
 * methods add Base64, and Decrypt can first pad a short input with '+' until a candidate decrypts
 * to a parseable Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Reflection;

namespace ValnoVio.CypherLib
{
	public class Cypher
	{
		private Configurator configurator;
		
		/// <summary>
		/// Encodes both the key text and the data, so changing the encoding also changes the
		/// derived key.
		/// </summary>
		private Encoding encoding;
	
        public string Cryptokey
        {
            get { return configurator.Cryptokey; }
        }

        public SymethricAlgorithmEnum SymethricAlgorithm
        {
            get { return configurator.SymethricAlgorithm; }
        }


		/// <summary>
		/// Defaults are AESConfigurator with its default key type and ASCIIEncoding, which turns
		/// characters above 127 into '?' before encryption.
		/// </summary>
		public Cypher()
		{
			configurator = new AESConfigurator();
			encoding = new ASCIIEncoding();
		}
		public Cypher(Encoding encoding)
		{
			configurator = new AESConfigurator();
			this.encoding = encoding;
		}
		public Cypher(Configurator configurator)
		{
			this.configurator = configurator;
			encoding = new ASCIIEncoding();
		}
		public Cypher(Configurator configurator, Encoding encoding)
		{
			this.configurator = configurator;
			this.encoding = encoding;
		}
		
		


		public string Encrypt(string originaldata)
		{
			SymmetricAlgorithm cryptmethod = SymmetricAlgorithm.Create(Enum.GetName(typeof(SymethricAlgorithmEnum),configurator.SymethricAlgorithm));
			
			MD5CryptoServiceProvider hashmethod = new MD5CryptoServiceProvider();
			// MD5 always yields 16 bytes, so the key is 128 bits whatever the length of the key
			// text.
			byte[] key = hashmethod.ComputeHash(encoding.GetBytes(configurator.Cryptokey));
			
			cryptmethod.Key = key;
            cryptmethod.Mode = configurator.cipherMode;

			byte[] b_originaldata = encoding.GetBytes(originaldata);
			
			// With Rijndael's default 128-bit block and padding, a 5-byte input becomes one
			// 16-byte block, which is 24 Base64 characters.
			return Convert.ToBase64String(cryptmethod.CreateEncryptor().TransformFinalBlock(b_originaldata, 0, b_originaldata.Length)); ;
		}

		public  byte[] Encrypt(byte[] originaldata)
		{
			SymmetricAlgorithm cryptmethod = SymmetricAlgorithm.Create(Enum.GetName(typeof(SymethricAlgorithmEnum), configurator.SymethricAlgorithm));

			MD5CryptoServiceProvider hashmethod = new MD5CryptoServiceProvider();
			byte[] key = hashmethod.ComputeHash(encoding.GetBytes(configurator.Cryptokey));

			cryptmethod.Key = key;
            cryptmethod.Mode = configurator.cipherMode;

           
			return cryptmethod.CreateEncryptor().TransformFinalBlock(originaldata, 0, originaldata.Length);
		}

		/// <summary>
		/// Builds a new T through its parameterless constructor, which may be non-public, and
		/// copies each public property. Non-null strings are encrypted; null strings and all other
		/// values are copied as they are. Every public property needs a setter, or SetValue throws.
		/// </summary>
		public T EncryptObject<T>(T obj) 
		{
			Type t = typeof (T);
			T tempObject = (T) Activator.CreateInstance(t, true);
			
			t.GetProperties().Cast<PropertyInfo>().ToList().ForEach(
				propertyInfo =>
					{
						object valueToEncrypt = propertyInfo.GetValue(obj,null);
						if (valueToEncrypt is string)
						{
							string encpString = Encrypt(valueToEncrypt as string);
							propertyInfo.SetValue(tempObject, encpString, null);
						}
						else
						{
							propertyInfo.SetValue(tempObject,valueToEncrypt,null);
						}
					});
			return tempObject;
		}

		/// <summary>
		/// Unless ignorSkipSize is set, input shorter than the first legal block size's SkipSize
		/// (64 for Rijndael) first goes through the '+' search. For example, a 36-character Guid
		/// encrypts to 48 bytes, which is exactly 64 Base64 characters.
		/// </summary>
		public string Decrypt(string encrypteddata,bool ignorSkipSize=false)
		{
            

			SymmetricAlgorithm cryptmethod = SymmetricAlgorithm.Create(Enum.GetName(typeof(SymethricAlgorithmEnum), configurator.SymethricAlgorithm));

			MD5CryptoServiceProvider hashmethod = new MD5CryptoServiceProvider();
			int skipsize = cryptmethod.LegalBlockSizes[0].SkipSize;

			if (!ignorSkipSize)
			{
				if (skipsize > encrypteddata.Length)
				{
					Fillwithplus(ref encrypteddata, skipsize);
				}
			}

			byte[] key = hashmethod.ComputeHash(encoding.GetBytes(configurator.Cryptokey));

			cryptmethod.Key = key;
            cryptmethod.Mode = configurator.cipherMode;

			// Spaces become '+' again, since '+' is the Base64 character that URL and form
			// decoding turn into a space.
			byte[] b_encrypteddata = System.Convert.FromBase64String(encrypteddata.Replace(' ', '+'));
			
			return  encoding.GetString(cryptmethod.CreateDecryptor().TransformFinalBlock(b_encrypteddata, 0, b_encrypteddata.Length));
		}

		public byte[] Decrypt(byte[] encrypteddata)
		{
			SymmetricAlgorithm cryptmethod = SymmetricAlgorithm.Create(Enum.GetName(typeof(SymethricAlgorithmEnum), configurator.SymethricAlgorithm));

			MD5CryptoServiceProvider hashmethod = new MD5CryptoServiceProvider();
			

			byte[] key = hashmethod.ComputeHash(encoding.GetBytes(configurator.Cryptokey));

			cryptmethod.Key = key;
            cryptmethod.Mode = configurator.cipherMode;

         
			return cryptmethod.CreateDecryptor().TransformFinalBlock(encrypteddata, 0, encrypteddata.Length);
		}

		/// <summary>
		/// Same as Decrypt with ignorSkipSize set: no length check and no padding search, whatever
		/// the input length.
		/// </summary>
		public string DecryptVariableLength(string encrypteddata)
		{
			SymmetricAlgorithm cryptmethod = SymmetricAlgorithm.Create(Enum.GetName(typeof(SymethricAlgorithmEnum), configurator.SymethricAlgorithm));
			MD5CryptoServiceProvider hashmethod = new MD5CryptoServiceProvider();

			byte[] key = hashmethod.ComputeHash(encoding.GetBytes(configurator.Cryptokey));

			cryptmethod.Key = key;
            cryptmethod.Mode = configurator.cipherMode;

			byte[] b_encrypteddata = System.Convert.FromBase64String(encrypteddata.Replace(' ', '+'));

			return encoding.GetString(cryptmethod.CreateDecryptor().TransformFinalBlock(b_encrypteddata, 0, b_encrypteddata.Length));
		}

		/// <summary>
		/// Mirror of EncryptObject: string properties go through DecryptVariableLength, and
		/// everything else is copied unchanged.
		/// </summary>
		public T DecryptObject<T>(T obj)
		{
			Type t = typeof(T);
			T tempObject = (T)Activator.CreateInstance(t, true);

			t.GetProperties().Cast<PropertyInfo>().ToList().ForEach(
				propertyInfo =>
				{
					object valueToEncrypt = propertyInfo.GetValue(obj,null);
					if (valueToEncrypt is string)
					{
						string decpString = DecryptVariableLength(valueToEncrypt as string);
						propertyInfo.SetValue(tempObject, decpString, null);
					}
					else
					{
						propertyInfo.SetValue(tempObject, valueToEncrypt, null);
					}
				});
			return tempObject;
		}

		#region HelpMethods
		private void Fillwithplus(ref string encrypteddata,int blocksize) 
		{
			FillwithoneplusBack(ref encrypteddata,blocksize);
		}

		/// <summary>
		/// Appends one '+' and tests the result. While still shorter than blocksize it recurses to
		/// append more, then falls back to moving '+' to the front. The string is passed by ref, so
		/// whatever form it holds when the search returns is what Decrypt decodes.
		/// </summary>
		private bool FillwithoneplusBack(ref string encrypteddata, int blocksize)
		{
			encrypteddata += '+';
			if (CalculateGuid(encrypteddata))
				return true;

			if (encrypteddata.Length < blocksize)
			{
				if (FillwithoneplusBack(ref encrypteddata, blocksize))
					return true;
				if (FillwithoneplusFront(ref encrypteddata, blocksize))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Drops the last character and prepends '+', e.g. "AB+" becomes "+AB", and repeats while
		/// the new last character is still '+'.
		/// </summary>
		private bool FillwithoneplusFront(ref string encrypteddata, int blocksize)
		{
			encrypteddata = encrypteddata.Remove(encrypteddata.Length - 1,1);
			encrypteddata = '+' + encrypteddata;
			if (CalculateGuid(encrypteddata))
				return true;

			if (encrypteddata[encrypteddata.Length - 1] == '+')			
				if (FillwithoneplusFront(ref encrypteddata, blocksize))
					return true;

			

			return false;
		}

		/// <summary>
		/// Only the Guid parse is guarded: invalid Base64 or a failed decryption throws out of this
		/// method instead of returning false.
		/// </summary>
		private bool CalculateGuid(string encrypteddata)
		{
			SymmetricAlgorithm cryptmethod = SymmetricAlgorithm.Create(Enum.GetName(typeof(SymethricAlgorithmEnum),configurator.SymethricAlgorithm));

			MD5CryptoServiceProvider hashmethod = new MD5CryptoServiceProvider();
			
			byte[] key = hashmethod.ComputeHash(encoding.GetBytes(configurator.Cryptokey));

			cryptmethod.Key = key;
            cryptmethod.Mode = configurator.cipherMode;

			byte[] b_encrypteddata =	System.Convert.FromBase64String(encrypteddata.Replace(' ', '+'));
			
			string decryptedstring = encoding.GetString(cryptmethod.CreateDecryptor().TransformFinalBlock(b_encrypteddata,0,b_encrypteddata.Length));
			
			try
			{
				new Guid(decryptedstring);
			}
			catch
			{
				return false;
			}

			return true;
		}
		#endregion
	}
}
