/*
 * Makes a local document file's read-only attribute match the document's ReadOnly flag, and does
 * nothing if the file is absent.
 */
namespace ValnoVio.DocumentManager
{
    using System.IO;
    using ValnoVio.DocumentManagerBase;
    using ValnoVio.DocumentManagerBase.ExtendedFile;

    public class ReadOnlyMode
    {
        public void SetReadOnlyMode<T>(TransferItemComposite<T> transferItemComposite) where T : KeyItem
        { 
            IFileInfo fileInfo = FileInfoFactory.Create(transferItemComposite.TransferItem_.Document_.LocalFileNameWithPath);
 
            if (fileInfo.Exists())
            {
                if (transferItemComposite.TransferItem_.Document_.ReadOnly)
                {
                    //Dateiattribut ReadOnly auf true setzen
                    FileAttributes attributes = fileInfo.GetAttributes();
                    // OR adds the flag and keeps every other attribute.
                    fileInfo.SetAttributes(attributes | FileAttributes.ReadOnly);
                }
                else
                {
                    //Dateiattribut ReadOnly auf false setzen
                    if ((fileInfo.GetAttributes() & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        // XOR clears the bit here only because the check above confirmed it is
                        // set; without that check it would turn read-only on. Example:
                        // Archive|ReadOnly becomes Archive.
                        fileInfo.SetAttributes(fileInfo.GetAttributes() ^ FileAttributes.ReadOnly);
                    }
                }
            }
        }
    }
}
