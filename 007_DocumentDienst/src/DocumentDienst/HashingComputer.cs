/*
 * Computes a Base64-encoded MD5 digest of a file's contents, read through a read-only stream.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace DocumentDienst
{
	/// <summary>
	/// Zusammenfassung für HashingComputer.
	/// </summary>
	public static class HashingComputer
	{
		/// <summary>
		/// Hashcode für eine Datei erstellen.
		/// </summary>

		public static string Compute(string pathToFile)
		{
			// Stays empty when the file is missing or when opening or hashing throws, so an empty
			// string means no hash.
			string result = string.Empty;

			if (new FileInfo(pathToFile).Exists)
			{
				try
				{
					using (FileStream fs = new FileStream(pathToFile, FileMode.Open, FileAccess.Read))
					{
						result = ComputeStream(fs);
					}
				}
				catch
				{
				}
			}
			return result;
		}
		
		private static string ComputeStream(Stream stream)
		{
			MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
			return Convert.ToBase64String(hasher.ComputeHash(stream));
		}
	}
}
