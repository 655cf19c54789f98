/*
 * Holds one process-wide local folder path, by default WinApp\Temp under local application data,
 * with a trailing backslash; FilenameGenerator measures it against 260 characters.
 */
using System;

namespace ValnoVio.DocumentManagerBase
{
    public static class LocalStandardDocumentPath
    {
        private static string localPath;

        static LocalStandardDocumentPath()
        {
            LocalStandardDocumentPath.localPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                + @"\WinApp\Temp\";
        }

        public static string LocalPath
        {
            get
            {
                return localPath;
            }

            set
            {
                localPath = value;
            }
        }   
    }
}
