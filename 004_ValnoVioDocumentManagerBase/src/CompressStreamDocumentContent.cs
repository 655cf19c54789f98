/*
 * Wraps a caller-supplied stream so that reading Data returns that stream run through the
 * inherited Compress helper.
 */
using System.IO;
using System.IO.Compression;

namespace ValnoVio.DocumentManagerBase
{
    public class CompressStreamDocumentContent : DocumentContentDecorator
    {
        //Operationen
        public CompressStreamDocumentContent(Stream stream)
        {
            documentContent = new StreamDocumentContent(stream);
        }

        ~CompressStreamDocumentContent()
        {
        }

        public override void Dispose()
        {
        }

        public override byte[] Data
        {
            get
            {
                // The cast relies on the constructor having stored a StreamDocumentContent; the
                // stream is neither opened nor disposed here.
                return Compress(((StreamDocumentContent)documentContent).Stream_);
            }
        }
    }
}
