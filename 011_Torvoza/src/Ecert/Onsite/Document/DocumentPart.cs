/*
 * Exposes one shared, writable static length of 65536 (1024 * 64).
 */
namespace Ecert.Onsite.Document
{
    public static class DocumentPart
    {
        public static int LENGTH = 1024 * 64; 
    }
}
