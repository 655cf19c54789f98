/*
 * Wraps a caller-supplied stream so that reading Data returns that stream run through the
 * inherited Decompress helper.
 */
using System.IO;
using System.IO.Compression;

namespace ValnoVio.DocumentManagerBase
{
   public class DecompressStreamDocumentContent : DocumentContentDecorator
    {
        //Operationen
        public DecompressStreamDocumentContent(Stream stream)
        {
            documentContent = new StreamDocumentContent(stream);
        }

        ~DecompressStreamDocumentContent()
        {
        }

        public override void Dispose()
        {
        }

        public override byte[] Data
        {
            get
            {
                // The cast relies on the constructor having stored a StreamDocumentContent; this
                // class neither opens nor disposes the stream.
                return Decompress(((StreamDocumentContent)documentContent).Stream_);
            }
        }
    }
}
