/*
 * Writes a freshly loaded document version to its local target and removes it again on
 * compensation. Perform replaces the local file, or overwrites the caller's stream, only when
 * HashcodeChanged is set. Afterwards it applies ReadOnlyMode to file documents whether or not
 * content was written. Compensate deletes the local file and reports an error when there is none
 * to delete.
 */
using System.IO;
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace ValnoVio.DocumentManager
{
  internal class GetLatestVersionLocalCommunication<T> : LocalCommunication<T> where T : KeyItem
  {
    public override Result Perform(TransferItemComposite<T> transferItemComposite)
    {     
      // An unchanged hashcode leaves the local file or stream untouched.
      if (transferItemComposite.HashcodeChanged)
      {
        if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.File)
        {
          // The old file is deleted first and FileMode.Create then writes a fresh one, so no bytes
          // of a previous, longer version remain.
          DeleteLocalFile(transferItemComposite);

          using (FileStream fileStream = new FileStream(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath, FileMode.Create, FileAccess.Write))
          {
            fileStream.Write(transferItemComposite.TransferItem_.Document_.DocumentContent_.Data, 0, transferItemComposite.TransferItem_.Document_.DocumentContent_.Data.Length);
          }
        }
        else if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.Stream)
        {
          // The stream is overwritten from the start, truncated to the length of the new
          // content and rewound.
          transferItemComposite.TransferItem_.Document_.Stream_.Position = 0;
          transferItemComposite.TransferItem_.Document_.Stream_.Write(transferItemComposite.TransferItem_.Document_.DocumentContent_.Data, 0, transferItemComposite.TransferItem_.Document_.DocumentContent_.Data.Length);
          transferItemComposite.TransferItem_.Document_.Stream_.SetLength(transferItemComposite.TransferItem_.Document_.DocumentContent_.Data.Length);
          transferItemComposite.TransferItem_.Document_.Stream_.Position = 0;
        }
      }

      // ReadOnlyMode nur bei File Transfer
      if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.File)
      {
        // Runs on every Perform of a file document, even when nothing was written; streams get no
        // read-only handling.
        ReadOnlyMode readOnlyMode = new ReadOnlyMode();
        readOnlyMode.SetReadOnlyMode(transferItemComposite);
      }
      
      return new Result();
    }

    public override Result Compensate(TransferItemComposite<T> transferItemComposite)
    {
      if (transferItemComposite.TransferItem_.Document_.ContentType_ == ContentType.File)
      {
        // falls latestVersion im lokalen Filesystem existiert => löschen
        IFileInfo fileInfo = FileInfoFactory.Create(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath);
        if (fileInfo.Exists())
        {
          fileInfo.Delete();
          return new Result();
        }

        // A missing local file is reported as ErrorServiceNotOkay, while stream documents always
        // compensate successfully.
        return new Result(TransferArtErrors.ErrorServiceNotOkay);
      }

      return new Result();
    }
  }
}
