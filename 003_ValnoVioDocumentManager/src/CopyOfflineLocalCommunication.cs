/*
 * Copies a document's local file next to the original, with the key item's key added to the name.
 * It reports NotFoundInFileSystem when the source file does not exist. Compensate does nothing, so
 * a copy made here stays on disk if a later step fails.
 */
using System;
using ValnoVio.DocumentManagerBase;
using System.IO;

namespace ValnoVio.DocumentManager
{
    internal class CopyOfflineLocalCommunication<T> : DatabaseCommunication<T> where T : KeyItem
    {

        #region Constructor
        public CopyOfflineLocalCommunication()
        {
        }

        ~CopyOfflineLocalCommunication()
        {
        }
        #endregion

        #region ICommunication-Member
        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            FileInfo fileInfo = new FileInfo(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath);
            if (fileInfo.Exists)
            {
                // Strips "." + ContentType from Filename, then appends "_" + Key and the
                // extension. For example, "report.pdf" with ContentType "pdf" and Key 7 becomes
                // "report_7.pdf".
                string newFilename = transferItemComposite.TransferItem_.Document_.Filename.Replace(
                    "." + transferItemComposite.TransferItem_.Document_.ContentType, string.Empty) + "_" + transferItemComposite.KeyItem_.Key + "." + transferItemComposite.TransferItem_.Document_.ContentType;

                newFilename = fileInfo.DirectoryName + "\\" + newFilename;

                // FileInfo.CopyTo(string) does not overwrite an existing file; it throws
                // IOException when the target name is already taken.
                FileInfo copyFileInfo = fileInfo.CopyTo(newFilename);
                if (copyFileInfo.Exists)
                    return new Result();

            }

            return new Result(TransferArtErrors.NotFoundInFileSystem);
        }

        public override DocumentManagerBase.Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return new Result();
        }
        #endregion
    }
}
