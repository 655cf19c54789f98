/*
 * Gives decorator subclasses GZip compression and decompression of document content, wrapping
 * another DocumentContent in the protected field. Each helper runs bytes through a GZipStream over
 * a MemoryStream and then copies that buffer into a new array of exactly its length. Either
 * Compress overload produces GZip data that either Decompress overload reads back, so streams and
 * arrays can be mixed. FinishedEditing reports true unconditionally, and Dispose and the finalizer
 * do nothing.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace ValnoVio.DocumentManagerBase
{
    public abstract class DocumentContentDecorator : DocumentContent
    {
        /// <summary>
        /// Chunk size used when reading decompressed output, so data of any length is copied
        /// through in pieces.
        /// </summary>
        private const int bufferSize = 4098;                // 4 KByte|
        /// <summary>
        /// Content being decorated; this class never assigns it, so subclasses set it.
        /// </summary>
        protected DocumentContent documentContent;

        /// <summary>
        /// komprimiert ein Stream und liefert Byte-Array
        /// </summary>
        protected byte[] Compress(Stream stream)
        {
            // Needs a seekable stream: Length sizes the buffer and Position is reset to 0, so the
            // whole stream is compressed wherever the caller left it.
            byte[] unCompressedData = new byte[stream.Length];
            stream.Position = 0;
            int offset = 0;
            int read;
            // Read may return fewer bytes than asked, so offset advances until the buffer is full
            // or Read returns 0.
            while (offset < unCompressedData.Length && (read = stream.Read(unCompressedData, offset, unCompressedData.Length - offset)) > 0)
                offset += read;
            // The caller's stream is closed here and cannot be read again after compression.
            stream.Close();
            byte[] compressedData;
            using (MemoryStream compressStream = new MemoryStream())
            {
                // leaveOpen is true so compressStream survives disposal of the GZipStream;
                // disposing it at the end of this block writes the last GZip bytes, which is why
                // Length is read only afterwards.
                using (GZipStream compressionStream =
                       new GZipStream(compressStream, System.IO.Compression.CompressionMode.Compress, true))
                {
                    // Kompression erfolgt
                    compressionStream.Write(unCompressedData, 0, unCompressedData.Length);
                }
                compressedData = new byte[compressStream.Length];
                compressStream.Position = 0;
                compressStream.Read(compressedData, 0, compressedData.Length);
            }
            return compressedData;
        }

        /// <summary>
        /// dekomprimiert ein Stream und liefert Byte-Array
        /// </summary>
        protected byte[] Decompress(Stream stream)
        {
            byte[] decompressedData;
            using (MemoryStream unCompressStream = new MemoryStream())
            {
                // leaveOpen is true, so the caller's stream stays open; decompression starts at
                // its current Position, which, unlike in Compress(Stream), is not reset.
                using (GZipStream decompressionStream =
                       new GZipStream(stream, System.IO.Compression.CompressionMode.Decompress, true))
                {
                    int bytesRead = 0;
                    byte[] dataBuffer = new byte[bufferSize];
                    do
                    {
                        // Reads until Read returns 0 at the end of the GZip data, so the output
                        // size need not be known in advance; each chunk holds at most bufferSize
                        // bytes.
                        bytesRead = decompressionStream.Read(dataBuffer, 0, dataBuffer.Length);
                        if (bytesRead != 0)
                        {
                            unCompressStream.Write(dataBuffer, 0, bytesRead);
                        }
                    } while (bytesRead != 0);

                    decompressedData = new byte[unCompressStream.Length];
                    unCompressStream.Position = 0;
                    unCompressStream.Read(decompressedData, 0, decompressedData.Length);
                }
            }

            return decompressedData;
        }
    
        /// <summary>
        /// Same GZip output as Compress(Stream), but taken from an array, so no Position or Length
        /// is needed and nothing is closed.
        /// </summary>
        protected byte[] Compress(byte[] data)
        {
            byte[] compressedData;
            using (MemoryStream compressStream = new MemoryStream())
            {
                using (GZipStream compressionStream =
                       new GZipStream(compressStream, System.IO.Compression.CompressionMode.Compress, true))
                {
                    //Kompression erfolgt
                    compressionStream.Write(data, 0, data.Length);
                }
                compressedData = new byte[compressStream.Length];
                compressStream.Position = 0;
                compressStream.Read(compressedData, 0, compressedData.Length);
            }

            return compressedData;
        }

        protected byte[] Decompress(byte[] data)
        {
            byte[] decompressedData;
            using (MemoryStream compressStream = new MemoryStream())
            {
                using (MemoryStream unCompressStream = new MemoryStream())
                {
                    compressStream.Write(data, 0, data.Length);
                    // Rewinds after the copy; otherwise the GZipStream would start reading at the
                    // end of the copied bytes.
                    compressStream.Position = 0;
                    using (GZipStream decompressionStream =
                           new GZipStream(compressStream, System.IO.Compression.CompressionMode.Decompress))
                    {
                        int bytesRead = 0;
                        byte[] dataBuffer = new byte[bufferSize];
                        do
                        {
                            bytesRead = decompressionStream.Read(dataBuffer, 0, dataBuffer.Length);
                            if (bytesRead != 0)
                            {
                                unCompressStream.Write(dataBuffer, 0, bytesRead);
                            }
                        } while (bytesRead != 0);

                        decompressedData = new byte[unCompressStream.Length];
                        unCompressStream.Position = 0;
                        unCompressStream.Read(decompressedData, 0, decompressedData.Length);
                    }
                }
            }

            return decompressedData;
        }

        #region Properties

        /// <summary>
        /// wird interpretiert
        /// </summary>
        public override bool FinishedEditing
        {
            get
            {
                // Reports true unconditionally, whereas the file- and stream-backed contents check
                // their source.
                return true;
            }
        }

        #endregion

        #region Destructor

        ~DocumentContentDecorator()
        {
        }

        public override void Dispose()
        {
        }

        #endregion
    }
}
