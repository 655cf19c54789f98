/*
 * Packs the latest versions of several documents into one in-memory ZIP archive, and can write
 * that archive to a file. Combine first checks the configured count and size limits, which may
 * throw. For each key it then fetches the latest content, builds the entry name from a template
 * setting, makes the name file-system safe, and tracks repeated names before adding the entry.
 * SaveToPath rewinds the given stream and writes all its bytes to the path. The exception types
 * carry the values shown in the limit messages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValnoVio.DocumentManagerBase;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ValnoVio.DocumentManager.DataLib;

namespace ValnoVio.DocumentManager
{
    public class DocumentCombinator
    {
        public MemoryStream Combine(List<Guid> PK_Documents)
        {
            CheckPrequisits(PK_Documents);

            Dictionary<string, global::DocumentManager.FileNameCounter> duplicateFilenames = new Dictionary<string, global::DocumentManager.FileNameCounter>();
            MemoryStream outputMemStream = new MemoryStream();
            ZipOutputStream zipStream = new ZipOutputStream(outputMemStream);

            DataLib.DocumentCombinator documentCombinator = new DataLib.DocumentCombinator();
            // The date format used for {dateofchange} is read once from settings, before the loop.
            string dateFormatForFilename = documentCombinator.LoadEinstellung("DateFormatddmmYY");

            foreach (var guid in PK_Documents)
            {
                MemoryStream memStream = new MemoryStream();
                DocumentManager documentManager = new DocumentManager();

                Stream stream = memStream;
                // Each document's latest version is transferred into its own MemoryStream, passed
                // by ref as the target.
                Document document = documentManager.Transfer<Document>(TransferArt.GetLatestVersion, guid, ref stream);

                documentCombinator.GetDaten(new string[] { document.PK.ToString() });

                var documentRow = documentCombinator.DsDaten.Tables["documentCombinator"].Rows[0];

                string dateOfChange = "";
                // The change date is formatted only when the column is not empty. Otherwise
                // {dateofchange} becomes an empty string.
                if (!string.IsNullOrEmpty(string.Format("{0}", documentRow["Aenderungsdatum"])))
                {
                    var dateTime = DateTime.Parse(documentRow["Aenderungsdatum"].ToString());
                    dateOfChange = dateTime.ToString(dateFormatForFilename);
                }

                // The default template "{filename}" gives the name without its extension, and the
                // original extension is always appended. For example, a template
                // "{lfdnr}_{filename}" with LfdNr 12 and Filename "Offer.docx" gives
                // "12_Offer.docx".
                string entryName = documentCombinator.LoadEinstellung("Filemanager.FileNameForExport", "{filename}")
                    .Replace("{filename}", Path.GetFileNameWithoutExtension(document.Filename))
                    .Replace("{betreff}", document.Subject_.Subject_)
                    .Replace("{betreffdatum}", document.Subject_.SubjectDate_.HasValue ? document.Subject_.SubjectDate_.Value.ToString("yyyyMMdd") : "")
                    .Replace("{lfdnr}", documentRow["LfdNr"].ToString())
                    .Replace("{systemfileart}", documentRow["SystemFileArtName"].ToString())
                    .Replace("{dateofchange}", dateOfChange)
                    .Replace("{person1}", documentRow["Person1"].ToString())
                    + Path.GetExtension(document.Filename);

                // Each character that Path.GetInvalidFileNameChars lists is replaced by '_', so a
                // subject like "A/B" becomes "A_B".
                entryName = Path.GetInvalidFileNameChars().Aggregate(entryName, (current, c) => current.Replace(c, '_'));

                byte[] data = new byte[memStream.Length];
                memStream.Position = 0;
                memStream.Read(data, 0, (int)memStream.Length);

                // A repeated name increases its FileNameCounter instead of adding a second
                // dictionary key. The entry below is then named from that counter's Filename.
                if (duplicateFilenames.ContainsKey(entryName))
                    duplicateFilenames[entryName].IncreaseCounter();
                else
                    duplicateFilenames.Add(entryName, new global::DocumentManager.FileNameCounter { Filename = entryName });

                // IsUnicodeText stores the entry name as UTF-8 in the archive.
                ZipEntry zipEntry = new ZipEntry(duplicateFilenames[entryName].Filename) { DateTime = DateTime.Now, IsUnicodeText = true };
                zipStream.PutNextEntry(zipEntry);

                zipStream.Write(data, 0, data.Length);
                memStream.Close();
            }

            zipStream.Finish();
            // Finish writes the archive's central directory but leaves outputMemStream open and
            // positioned at its end. A caller that reads it directly must rewind it first, as
            // SaveToPath does.
            return outputMemStream;
        }

        public void SaveToPath(Stream zipStream, string path)
        {
            using (FileStream tmpFile = new FileStream(path, FileMode.Create))
            {
                byte[] tmpByteData = new byte[zipStream.Length];
                zipStream.Position = 0;
                // The whole stream is read with one Read call into a buffer the size of Length,
                // starting from position 0.
                zipStream.Read(tmpByteData, 0, tmpByteData.Length);

                tmpFile.Write(tmpByteData, 0, tmpByteData.Length);
            }
        }

        private void CheckPrequisits(List<Guid> PK_Documents)
        {
            var documentCombinator = new DataLib.DocumentCombinator();
            // Defaults apply when a setting is missing: at most 5 files, and no unlimited
            // download. For example, 6 keys with the default limit throw
            // FileCountExceededException(6, 5).
            int maxFilecountForZip = documentCombinator.LoadEinstellung<int>("Filemanager.MaxCountForZip", 5);
            var currentFilecountForZip = PK_Documents.Count;
            var zipDownloadUnlimited = documentCombinator.LoadEinstellung<bool>("Filemanager.ZipDownloadUnlimited", false);

            if (!zipDownloadUnlimited && currentFilecountForZip > maxFilecountForZip)
            {
                throw new FileCountExceededException(currentFilecountForZip, maxFilecountForZip);
            }

            // Each document's FileSize is compared with MaxFilesizeForZip, which defaults to
            // 1048576. Keys without a database row are not size-checked here.
            foreach (Guid guid in PK_Documents)
            {
                documentCombinator.GetDaten(new string[] { guid.ToString() });

                if (documentCombinator.DsDaten.Tables["DocumentCombinator"].Rows.Count > 0)
                {
                    var fileSize = documentCombinator.DsDaten.Tables["DocumentCombinator"].Rows[0].Field<int>("FileSize");
                    var fileName = documentCombinator.DsDaten.Tables["DocumentCombinator"].Rows[0].Field<string>("FileName");

                    if (!zipDownloadUnlimited && fileSize > documentCombinator.LoadEinstellung<int>("Filemanager.MaxFilesizeForZip", 1048576))
                    {
                        throw new FileSizeExceededException(fileName);
                    }
                }
            }
        }
    }

    public class FileCountExceededException : ExceededException
    {
        private readonly int fileCount;
        private readonly int fileMaxCount;

        public FileCountExceededException(int fileCount, int fileMaxCount)
        {
            this.fileCount = fileCount;
            this.fileMaxCount = fileMaxCount;
        }

        /// <summary>
        /// The message text comes from a status-text lookup and is filled with the actual count and
        /// the allowed maximum.
        /// </summary>
        public override string Message
        {
            get
            {
                var result = Midetec.eCMessages.StatusTexte.StatusText(Midetec.eCMessages.StatusMessages.ZipFehler_Zeimende_Exceeded);

                return Format(result, fileCount, fileMaxCount);
            }
        }
    }

    public class FileSizeExceededException : ExceededException
    {
        private readonly string fileName;

        public FileSizeExceededException(string fileName)
        {
            this.fileName = fileName;
        }

        public override string Message
        {
            get
            {
                var result = Midetec.eCMessages.StatusTexte.StatusText(Midetec.eCMessages.StatusMessages.ZipFehler_Zeimende_Groeße);

                return Format(result, fileName);
            }
        }
    }

    /// <summary>
    /// Base class for the limit exceptions. Its Format helpers fall back to the unformatted text
    /// when string.Format throws, for example when the text has a placeholder that does not match
    /// the values given.
    /// </summary>
    public class ExceededException : Exception
    {
        public string Format<T>(string formatString, T item)
        {
            try
            {
                return string.Format(formatString, item);
            }
            catch
            {
                return formatString;
            }
        }

        public string Format<T, T1>(string formatString, T item, T1 item1)
        {
            try
            {
                return string.Format(formatString, item, item1);
            }
            catch
            {
                return formatString;
            }
        }
    }

}
