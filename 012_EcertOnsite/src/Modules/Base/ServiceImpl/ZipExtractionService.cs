/*
 * Extracts every file entry of the given zip archives into one new GUID-named folder under
 * tempPath, and returns the written files together with that folder. Archives are read in the
 * order given. An entry whose path matches an earlier one overwrites that file on disk, but both
 * entries still appear in the result. Entries whose path resolves outside the folder are skipped
 * through IsWithinDirectory. Each entry is read fully into memory before it is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Ecert.Onsite.Core.Services;
using ICSharpCode.SharpZipLib.Zip;

namespace Ecert.Onsite.Modules.Base.ServiceImpl
{
    public class ZipExtractionService : IZipExtractionService
    {
        public ExtractionResult Extract(FileInfo[] zipFiles, string tempPath)
        {
            ExtractionResult result = new ExtractionResult();

            // create single temp directory for all zip files
            DirectoryInfo directory = new DirectoryInfo(Path.Combine(tempPath, Guid.NewGuid().ToString()));
            if (!directory.Exists) directory = Directory.CreateDirectory(directory.FullName);

            List<FileInfo> extractedFiles = new List<FileInfo>();

            foreach (FileInfo zipFile in zipFiles)
            {
                using (FileStream fileStreamIn = new FileStream(zipFile.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (ZipInputStream zipInStream = new ZipInputStream(fileStreamIn))
                    {
                        ZipEntry entry = zipInStream.GetNextEntry();
                        while (entry != null)
                        {
                            if (entry.IsFile)
                            {
                                // Slashes from zip entry names become backslashes, and GetFullPath
                                // resolves ".." segments, so the check below sees the real target.
                                // Example: the entry "../x.txt" resolves to tempPath\x.txt, which
                                // lies outside the GUID folder, so it is skipped.
                                string filepath = Path.GetFullPath(Path.Combine(directory.FullName, entry.Name).Replace("/", "\\"));
                                if (!IsWithinDirectory(directory.FullName, filepath))
                                {
                                    entry = zipInStream.GetNextEntry();
                                    continue;
                                }
                                FileInfo fileInfo = new FileInfo(filepath);
                                // Creates any nested folders implied by the entry's path.
                                if (!fileInfo.Directory.Exists) fileInfo.Directory.Create();

                                // read from zipfile, write to actual file
                                byte[] bytes = entry.Size >= 0 ? new byte[entry.Size] : ReadToEnd(zipInStream);
                                int totalRead = 0;
                                while (totalRead < bytes.Length)
                                {
                                    int read = zipInStream.Read(bytes, totalRead, bytes.Length - totalRead);
                                    // Stops if the stream returns no more data before the buffer
                                    // is full. The full buffer length is still written, so the
                                    // unread bytes stay zero.
                                    if (read <= 0) break;
                                    totalRead += read;
                                }
                                using (FileStream fileStreamOut = new FileStream(filepath, FileMode.Create, FileAccess.Write, FileShare.Read))
                                {
                                    fileStreamOut.Write(bytes, 0, bytes.Length);
                                }

                                extractedFiles.Add(new FileInfo(filepath));
                            }

                            entry = zipInStream.GetNextEntry();
                        }
                    }
                }
            }

            result.ExtractedFiles = extractedFiles.ToArray();
            result.TempDirectory = directory;

            return result;
        }

        /// <summary>
        /// A path counts as inside only if it starts with the base path plus one separator,
        /// compared without regard to case. Example: base "C:\tmp\abc" becomes "C:\tmp\abc\", so
        /// "C:\tmp\abc2\f" does not match it.
        /// </summary>
        private static bool IsWithinDirectory(string directoryPath, string path)
        {
            string basePath = Path.GetFullPath(directoryPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return path.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copies everything remaining in the stream into a new array.
        /// </summary>
        private static byte[] ReadToEnd(Stream stream)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
