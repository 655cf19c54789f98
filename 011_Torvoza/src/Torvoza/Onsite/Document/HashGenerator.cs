using Torvoza.Onsite.Core.Data.Classes;

namespace Ecert.Onsite.Document
{
    /// <summary>
    /// Forwards to the core HashGenerator for both file-info types.
    /// </summary>
    public static class HashGenerator
    {
        public static byte[] CalculateHash(System.IO.FileInfo fileInfo)
        {
            return Torvoza.Onsite.Core.Data.Classes.HashGenerator.CalculateHash(fileInfo);
        }

        public static byte[] CalculateHash(IFileInfo fileInfo)
        {
            return Torvoza.Onsite.Core.Data.Classes.HashGenerator.CalculateHash(fileInfo);
        }
    }
}
