/*
 * Decorates an in-memory byte array so that reading Data yields the array passed through the
 * inherited Compress helper.
 */
using System.IO.Compression;

namespace ValnoVio.DocumentManagerBase
{
    public class CompressBinaryDocumentContent: DocumentContentDecorator
    {
        //Operationen

        public CompressBinaryDocumentContent(byte[] data)
        {
            documentContent = new BinaryDocumentContent(data);
        }

        ~CompressBinaryDocumentContent()
        {
        }

        public override void Dispose()
        {
        }

        public override byte[] Data
        {
            get
            {
                // Compression runs anew on every read of Data; nothing is cached.
                return Compress(documentContent.Data);
            }
        }
    }
}
