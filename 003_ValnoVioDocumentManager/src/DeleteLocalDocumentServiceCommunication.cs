/*
 * Deletes the local client copy of a document as a transfer step. Perform resolves the item's
 * Clientfilename through FileInfoFactory, clears the read-only flag if it is set, then deletes the
 * file; an absent file yields LocalNotFound. Compensate does nothing.
 */
using System.IO;

using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace ValnoVio.DocumentManager {

    internal class DeleteLocalDocumentServiceCommunication<T> : DocumentServiceCommunication<T> where T : KeyItem {
        public DeleteLocalDocumentServiceCommunication() {
        }

        ~DeleteLocalDocumentServiceCommunication() {
        }
        
        public override void Dispose() {
        }

        
        public override Result Perform(TransferItemComposite<T> transferItemComposite) {

            IFileInfo fileInfo;

            fileInfo = FileInfoFactory.Create(transferItemComposite.TransferItem_.Document_.Clientfilename);

            if (fileInfo.Exists()) {
                if ((fileInfo.GetAttributes() & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                    // XOR removes only ReadOnly here because the enclosing check guarantees that
                    // bit is set; all other attributes are kept.
                    fileInfo.SetAttributes(fileInfo.GetAttributes() ^ FileAttributes.ReadOnly);
                }
                fileInfo.Delete();
                return new Result();
            }
            else {
                return new Result(TransferArtErrors.LocalNotFound);
            }
        }   


        public override Result Compensate(TransferItemComposite<T> transferItemComposite) {
            return new Result();
        }
    }
}
