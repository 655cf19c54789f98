/*
 * Document content that wraps a caller-supplied stream and takes ownership of it, because Dispose
 * disposes it. FinishedEditing only checks that the stream exists and is readable. Data rewinds
 * and reads Length bytes, so it needs a seekable stream.
 */
using System.IO;

namespace ValnoVio.DocumentManagerBase
{
    /// <summary>
    /// beinhaltet den Stream
    /// </summary>
    public class StreamDocumentContent : DocumentContent
    {
        #region members

        private Stream stream_;

        #endregion

        #region properties

        /// <summary>
        /// zugrunde liegendes Stream
        /// </summary>
        public Stream Stream_
        {
            get
            {
                return stream_;
            }

            set
            {
                stream_ = value;
            }
        }

        #endregion

        public StreamDocumentContent(Stream stream)
        {
            stream_ = stream;
        }

        #region Destructor

        ~StreamDocumentContent()
        {
        }

        public override void Dispose()
        {
            // Disposing this content closes the wrapped stream, so callers must not keep using it.
            stream_.Dispose();
        }

        #endregion

        #region DocumentContent

        /// <summary>
        /// was nicht null und lesbar ist, ist bearbeitet (bisher)
        /// </summary>
        public override bool FinishedEditing
        {
            get
            {
                return (stream_ != null && stream_.CanRead);
            }
        }

        public override byte[] Data
        {
            get
            {
                byte[] data = new byte[stream_.Length];

                // Rewinding makes every call return the same full content; afterwards the stream
                // is left at its end.
                stream_.Position = 0;
                int offset = 0;
                while (offset < data.Length)
                {
                    int read = stream_.Read(data, offset, data.Length - offset);
                    // Stops early if the stream ends before Length, leaving the rest of the array
                    // zero.
                    if (read <= 0)
                    {
                        break;
                    }
                    offset += read;
                }

                return data;
            }
        }

        #endregion
    }
}
