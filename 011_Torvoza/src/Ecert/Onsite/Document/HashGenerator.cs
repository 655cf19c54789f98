/*
 * Static pass-through: each overload hands its System.IO.FileInfo or IFileInfo to the core
 * HashGenerator overload of the same shape and returns that byte array unchanged, with no work of
 * its own.
 */
using Ecert.Onsite.Core.Data.Classes;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace Ecert.Onsite.Document
{
    /// <summary>
    /// Forwards to the core HashGenerator for both file-info types.
    /// </summary>
    public static class HashGenerator
    {
        public static byte[] CalculateHash(System.IO.FileInfo fileInfo)
        {
            return Ecert.Onsite.Core.Data.Classes.HashGenerator.CalculateHash(fileInfo);
        }

        public static byte[] CalculateHash(IFileInfo fileInfo)
        {
            return Ecert.Onsite.Core.Data.Classes.HashGenerator.CalculateHash(fileInfo);
        }
    }
}
