/*
 * Builds file names that embed a Guid key. Client names keep the original name and extension
 * around the key and are shortened to fit under LocalStandardDocumentPath.LocalPath. Server names
 * keep only the key and extension. A null key formats as empty text, so "report.pdf" becomes
 * "report_.pdf".
 */
using System;

namespace ValnoVio.DocumentManagerBase
{
    public static class FilenameGenerator
    {
        public static string GenerateClientFilename(Guid? pk, string filename)
        {
            string newFilename = string.Empty;
            string fOnlyFilename = null;
            string contentType = null;

            // The extension is the text after the last dot: "report.v2.pdf" with key k gives
            // "report.v2_k.pdf".
            string[] fileParts = filename.Split('.');
            if (fileParts.Length > 1)
            {
                contentType = fileParts[(fileParts.Length - 1)];
                int contentTypePosition = filename.LastIndexOf(contentType);
                // Remove at position - 1 drops the dot together with the extension.
                fOnlyFilename = filename.Remove(contentTypePosition - 1);

                newFilename = string.Format("{0}_{1}.{2}", fOnlyFilename, pk, contentType);
            }
            else
            {
                // Without a dot the key is appended: "readme" gives "readme_k".
                newFilename = string.Format("{0}_{1}", filename, pk);
            }

            // The whole local path, LocalPath plus this name, is held to 260 characters, the
            // classic Windows path limit.
            if ((LocalStandardDocumentPath.LocalPath + newFilename).Length > 260)
            {
                if (fOnlyFilename != null && 260 - LocalStandardDocumentPath.LocalPath.Length - Convert.ToString(pk).Length - 2 - contentType.Length - 2 >= 1)
                {
                    // Example: a path of 40 characters, a 36-character key and "pdf" give 260 - 40
                    // - 36 - 2 - 3 - 2 = 177. The name becomes its first 176 characters plus "~",
                    // so the full path is 40 + 177 + 1 + 36 + 1 + 3 = 258.
                    int newMaxLength = 260 - LocalStandardDocumentPath.LocalPath.Length - Convert.ToString(pk).Length - 2 - contentType.Length - 2;
                    fOnlyFilename = fOnlyFilename.Substring(0, newMaxLength - 1) + "~";
                    newFilename = string.Format("{0}_{1}.{2}", fOnlyFilename, pk, contentType);
                }
                else
                {
                    // Cuts the whole name with the same budget minus the extension term, again
                    // marking the cut with "~".
                    int newMaxLength = 260 - LocalStandardDocumentPath.LocalPath.Length - Convert.ToString(pk).Length - 2 - 2;
                    filename = filename.Substring(0, newMaxLength - 1) + "~";
                    newFilename = string.Format("{0}_{1}", filename, pk);
                }
            }

            return newFilename;
        }

        public static string GenerateServerFilename(Nullable<Guid> pk, string filename)
        {
            string newFilename = string.Empty;

                string[] fileParts = filename.Split('.');
            if (fileParts.Length > 1)
            {
                string contentType = fileParts[(fileParts.Length - 1)];
                // With an extension the original name is dropped: "a.b.docx" with key k gives
                // "k.docx".
                newFilename = string.Format("{0}.{1}", pk, contentType);
            }
            else
            {
                newFilename = string.Format("{0}_{1}", filename, pk);
            }

            return newFilename;
        }

        public static string GenerateServerFilenameFromContentType(Nullable<Guid> pk, string contentType)
        {
            return string.Format("{0}.{1}", pk, contentType);
        }
    }
}
