/*
 * Document content backed by a file path. The path is only stored and is not opened until a
 * property asks. FinishedEditing treats the file as done when it can be opened exclusively, and
 * Data reads the whole file under the same exclusive open, so both fail while another process
 * holds the file.
 */
using System.IO;

namespace ValnoVio.DocumentManagerBase
{
    public class PathToFileDocumentContent : DocumentContent
    {
        private string pathToFile;

        #region properties

        public string PathToFile
        {
            get
            {
                return pathToFile;
            }

            set
            {
                pathToFile = value;
            }
        }

        #endregion

        public PathToFileDocumentContent(string pathToFile)
        {
            this.pathToFile = pathToFile;
        }

        #region Destructor

        ~PathToFileDocumentContent()
        {
        }

        public override void Dispose()
        {
        }

        #endregion

        #region DocumentContent

        /// <summary>
        /// mindestens ein Lockversuch, der negativ abgelaufen ist
        /// </summary>
        public override bool FinishedEditing
        {
            get
            {
                try
                {
                    // A read-only file opened for ReadWrite would throw, so such files are opened
                    // for Read only.
                    FileAccess acc = FileAccess.ReadWrite;
                    FileInfo fileInfo = new FileInfo(pathToFile);

                    if (fileInfo.IsReadOnly)
                        acc = FileAccess.Read;

                    // FileShare.None fails if any other handle is open on the file, so success
                    // means no one else is using it; the stream is closed at once.
                    using (Stream lockStream = fileInfo.Open(FileMode.Open, acc, FileShare.None))
                    {
                    }

                    return true;
                }
                catch
                {
                    // Any failure, such as a missing file, denied access or a file in use, is
                    // reported as not finished.
                    return false;
                }
            }
        }

        public override byte[] Data
        {
            get
            {
                byte[] dataByteArray = null;

                FileAccess acc = FileAccess.ReadWrite;
                FileInfo fileInfo = new FileInfo(pathToFile);

                if (fileInfo.IsReadOnly)
                    acc = FileAccess.Read;

                // Unlike FinishedEditing, this open is not guarded, so a missing or busy file
                // throws to the caller.
                using (Stream stream = fileInfo.Open(FileMode.Open, acc, FileShare.None))
                {
                    dataByteArray = new byte[stream.Length];
                    int offset = 0;
                    int read;
                    // Read may return fewer bytes than asked, so offset advances until the array
                    // is full or Read returns 0.
                    while (offset < dataByteArray.Length && (read = stream.Read(dataByteArray, offset, dataByteArray.Length - offset)) > 0)
                        offset += read;
                }

                return dataByteArray;
            }
        }

        #endregion
    }
}
