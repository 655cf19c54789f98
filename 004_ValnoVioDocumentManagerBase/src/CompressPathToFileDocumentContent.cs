/*
 * Reading Data opens the wrapped file path and returns its stream passed through the inherited
 * Compress helper.
 */
using System.IO;
using System.IO.Compression;

namespace ValnoVio.DocumentManagerBase
{
    public class CompressPathToFileDocumentContent: DocumentContentDecorator
    {
        //Operationen
        public CompressPathToFileDocumentContent(string pathToFile)
        {
            documentContent = new PathToFileDocumentContent(pathToFile);

        }

        ~CompressPathToFileDocumentContent()
        {
        }

        public override void Dispose()
        {
        }

        public override byte[] Data
        {
            get
            {
                // The cast holds since the constructor stores a PathToFileDocumentContent;
                // FileShare.None locks the file while it is read, so a file open elsewhere or a
                // missing file throws here.
                using (FileStream originalFileStream = new FileStream(((PathToFileDocumentContent)documentContent).PathToFile, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return Compress(originalFileStream);
                }
                
            }
        }
    }
}
