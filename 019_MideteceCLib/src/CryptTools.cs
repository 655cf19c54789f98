/*
 * Encrypts and decrypts strings with TripleDES for text transport. The key is the MD5 hash of the
 * UTF-8 key string, the mode is ECB, and the cipher bytes travel as Base64. The one-argument
 * overloads use DEFAULT_CRYPTOKEY, so one side can read the other's text only if both use the same
 * key string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for CryptTools.
	/// </summary>
	public class CryptTools
	{
		public const string DEFAULT_CRYPTOKEY = "CRYPTO_KEY_PLACEHOLDER" ;
		private CryptTools(){}

		public static string DES3EncryptString( string data ) 
		{
			return DES3EncryptString( data, DEFAULT_CRYPTOKEY ) ;
		}

		public static string DES3EncryptString( string data, string cryptokey ) 
		{
			TripleDESCryptoServiceProvider cryptService = new TripleDESCryptoServiceProvider();
			MD5CryptoServiceProvider hashService = new MD5CryptoServiceProvider();

			// MD5 yields 16 bytes, which TripleDES accepts as a two-part key. ECB needs no IV, so
			// the same plaintext with the same key always gives the same output.
			byte [] cryptHash = hashService.ComputeHash( Encoding.UTF8.GetBytes( cryptokey ) );
			cryptService.Key = cryptHash;
			cryptService.Mode = CipherMode.ECB;
			byte[] byteRawData = Encoding.UTF8.GetBytes( data ) ;

			ICryptoTransform enc = cryptService.CreateEncryptor();

			// The default PKCS7 padding rounds up to 8-byte blocks. For example, 17 UTF-8 bytes
			// become 24 cipher bytes and 32 Base64 characters.
			byte [] cryptedData = enc.TransformFinalBlock(  byteRawData, 0, byteRawData.Length ) ;

			return Convert.ToBase64String( cryptedData ) ;
		}

		public static string DES3DecryptString( string data )
		{
			return DES3DecryptString( data, DEFAULT_CRYPTOKEY ) ;
		}

		public static string DES3DecryptString( string data, string cryptokey )
		{
			TripleDESCryptoServiceProvider cryptService = new TripleDESCryptoServiceProvider();
			MD5CryptoServiceProvider hashService = new MD5CryptoServiceProvider();

			byte[] cryptHash = hashService.ComputeHash( Encoding.UTF8.GetBytes( cryptokey ) );

			cryptService.Key = cryptHash;
			cryptService.Mode = CipherMode.ECB;

			// Spaces are turned back into '+', because a Base64 '+' placed unencoded in a query
			// string arrives as a space after URL decoding.
			byte[] byteCryptedData =  Convert.FromBase64String( data.Replace(' ', '+') ) ;

			ICryptoTransform dec = cryptService.CreateDecryptor();

          // A wrong key or altered data usually fails the padding check and throws here. Confirm
          // catches that exception.
          byte [] decrypted = dec.TransformFinalBlock( byteCryptedData, 0, byteCryptedData.Length ) ;

          return Encoding.UTF8.GetString( decrypted ) ;
		}
	}
}
