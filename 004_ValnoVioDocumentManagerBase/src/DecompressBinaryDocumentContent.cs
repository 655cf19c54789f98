/*
 * Decorates an in-memory byte array so that reading Data yields the array passed through the
 * inherited Decompress helper.
 */
using System.IO.Compression;

namespace ValnoVio.DocumentManagerBase
{
   public class DecompressBinaryDocumentContent : DocumentContentDecorator
    {
        //Operationen

        public DecompressBinaryDocumentContent(byte[] data)
        {
            documentContent = new BinaryDocumentContent(data);
        }

        ~DecompressBinaryDocumentContent()
        {
        }

        public override void Dispose()
        {
        }

        public override byte[] Data
        {
            get
            {
                // Decompression runs anew on every read, so repeated reads repeat the work.
                return Decompress(documentContent.Data);
            }
        }
    }
}
