/*
 * Chooses the IFileInfo implementation by name length: names of 260 characters or more get
 * ExtendedFileInfo, shorter ones FileInfoFacade.
 */
namespace Ecert.Onsite.Core.Data.Classes
{
    public static class FileInfoFactory
    {
        public static IFileInfo Create(string filename)
        {
            if (filename.Length < 260)
                return new FileInfoFacade(filename);
            return new ExtendedFileInfo(filename);
        }
    }
}
