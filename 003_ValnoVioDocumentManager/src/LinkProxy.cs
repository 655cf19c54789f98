/*
 * Reads, writes, checks and deletes the file that a document link points to. Save and Load act
 * only when the transfer is not packaged and the document is marked as a link. Delete and
 * CheckDocument use the link path without checking IsLink.
 */
using ValnoVio.DocumentManagerBase;
using System.IO;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace ValnoVio.DocumentManager
{
    public class LinkProxy
    {
        public void Delete(TransferItem transferItem)
        {
            // A missing target file is not an error here, so deleting an already removed link does
            // nothing.
            IFileInfo fileInfo = FileInfoFactory.Create(transferItem.Document_.Link_.DocumentLink);
            if (fileInfo.Exists())
            {
                fileInfo.Delete();
            }
        }

        public bool CheckDocument(TransferItem transferItem)
        {
            IFileInfo fileInfo = FileInfoFactory.Create(transferItem.Document_.Link_.DocumentLink);
            if (fileInfo.Exists())
            {
                return true;
            }

            return false;
        }

        public void Save(TransferItem transferItem)
        {
            if (transferItem.PackageAttitude_.PackageMode_ == DocumentManagerBase.PackageMode.NoPackage)
            {
                if (transferItem.Document_.Link_.IsLink)
                {
                    // FileMode.Create replaces any existing file at the link path with the
                    // document's current bytes.
                    using (FileStream fs = new FileStream(transferItem.Document_.Link_.DocumentLink,
                       FileMode.Create,
                       FileAccess.Write))
                    {
                        fs.Write(transferItem.Document_.DocumentContent_.Data, 0,
                                 transferItem.Document_.DocumentContent_.Data.Length);
                    }
                }
            }
        }

        public void Load(TransferItem transferItem)
        {
            if (transferItem.PackageAttitude_.PackageMode_ == PackageMode.NoPackage)
            {
                if (transferItem.Document_.Link_.IsLink)
                {
                    using (FileStream fs = new FileStream(transferItem.Document_.Link_.DocumentLink,
                                   FileMode.Open,
                                   FileAccess.Read))
                    {
                        // The file at the link becomes the document's content, whatever it held before.
                        byte[] data = new byte[fs.Length];
                        int offset = 0;
                        int read;
                        // The loop keeps reading until the buffer is full or Read returns 0,
                        // because one FileStream.Read call may return fewer bytes than asked for.
                        while (offset < data.Length && (read = fs.Read(data, offset, data.Length - offset)) > 0)
                            offset += read;
                        transferItem.Document_.DocumentContent_ = new BinaryDocumentContent(data);
                    }
                }
            }
        }
    }

}
