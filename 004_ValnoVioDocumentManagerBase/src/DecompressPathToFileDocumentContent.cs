/*
 * Reading Data opens the wrapped file path and returns its stream passed through the inherited
 * Decompress helper.
 */
using System.IO;
using System.IO.Compression;

namespace ValnoVio.DocumentManagerBase
{
  public class DecompressPathToFileDocumentContent : DocumentContentDecorator
    {
        //Operationen
        public  DecompressPathToFileDocumentContent(string pathToFile)
        {
            documentContent = new PathToFileDocumentContent(pathToFile);

        }

        ~DecompressPathToFileDocumentContent()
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
                using (FileStream fileStream = new FileStream(((PathToFileDocumentContent)documentContent).PathToFile, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return Decompress(fileStream);
                }
            }
        }
    }
}
