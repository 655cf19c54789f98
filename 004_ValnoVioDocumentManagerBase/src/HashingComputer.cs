using System;
using System.IO;
using System.Security.Cryptography;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace ValnoVio.DocumentManagerBase
{
    /// <summary>
    /// Hashes are Base64 strings of an MD5 digest: 16 bytes give 24 characters.
    /// </summary>
    public static class HashingComputer
    {
        #region Methods

        /// <summary>
        /// computes the hash of a file's content
        /// </summary>
        /// <param name="stream"></param>
        /// <returns>hash</returns>
        public static string Compute(Stream stream)
        {
            string hash = string.Empty;

            // A null stream or any failure gives an empty string, so an empty string means no
            // hash.
            if (stream != null)
            {
                try
                {
                    // The hash covers the stream from its current position to the end, so callers
                    // rewind first if needed.
                    hash = ComputeStream(stream);
                }
                catch
                {
                }
            }

            return hash;
        }

        /// <summary>
        /// computes the hash of a file's content
        /// </summary>
        /// <param name="pathToFile">filename and path of the file</param>
        /// <returns>hash</returns>
        public static string Compute(string pathToFile)
        {
            string hash = string.Empty;

            // A missing file returns an empty string.
            IFileInfo fileProperty = FileInfoFactory.Create(pathToFile);
            if (fileProperty.Exists())
            {
                try
                {
                    using (FileStream stream = fileProperty.Open(FileMode.Open, FileAccess.Read))
                    {
                        hash = ComputeStream(stream);
                    }
                }
                catch (IOException ex)
                {
                    // An IOException, e.g. a locked file, reaches the caller. Any other exception
                    // yields an empty string.
                    throw ex;
                }
                catch
                {
                }
            }

            return hash;
        }

        /// <summary>
        /// Berechnung des Hashwertes über internen MD5CryptoServiceProvider
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private static string ComputeStream(Stream stream)
        {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            return Convert.ToBase64String(provider.ComputeHash(stream));
        }

        #endregion
    }
}
