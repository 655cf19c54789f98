/*
 * Deletes files in the local document folder whose names end in a GUID, as long as they are not
 * checked out to this computer. For each file, a GUID is taken from the name, the document is
 * loaded through CheckDocument, and a Delete transfer is handed to DeleteLocalAllCheckedInFiles.
 * Files whose names hold no GUID, or whose document has no filename in the database, are left
 * alone.
 */
using System;
using System.IO;
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManager.DataLib;

namespace ValnoVio.DocumentManager
{
    public class DeleteLocalAllCheckedinDocuments
    {
        public void Delete()
        {
            string localPath = LocalStandardDocumentPath.LocalPath;

            DirectoryInfo directoryInfo = new DirectoryInfo(localPath);

            foreach (FileInfo fileInfo in directoryInfo.GetFiles())
            {
                Guid guid;
                // Files without a GUID part in their name are skipped, so other files in the
                // folder survive.
                if (GenerateGuidOutofFilename(fileInfo.Name, out guid))
                {
                    Document document = DocumentFactory.Create(guid);

                    if (new CheckDocument().Check(document))
                    {
                        if (!string.IsNullOrEmpty(document.Filename))
                        {
                            // A file is kept only when its document is checked out and the
                            // checked-out computer name equals this machine's name. A document
                            // checked out on another machine is still deleted locally.
                            if (document.Status != DocumentStatus.CheckedOut || document.CheckedOutInformation_.CheckedOutComputerName != Environment.MachineName)
                            {
                                var transferItem = new TransferItem(document, TransferArt.Delete);
                                var transferItemComposite = new TransferItemComposite<KeyItem>(transferItem);

                                DeleteLocalAllCheckedInFiles<KeyItem> deleteAllCheckedInFiles = new DeleteLocalAllCheckedInFiles<KeyItem>();
                                deleteAllCheckedInFiles.Perform(transferItemComposite);
                            }
                        }
                    }
                }
            }
        }

        private bool GenerateGuidOutofFilename(string filename, out Guid guid)
        {
            guid = Guid.Empty;

            string[] splittedFilename = filename.Split('_');

            //sind mindestens 2 Teile vorhanden?
            if (splittedFilename.Length > 1)
            {

                //das letzte Element muss das PK sein
                string _guid = splittedFilename[splittedFilename.Length - 1];

                //wenn das _guid größer als 36 ist, dann kann es auch noch die Extension einer Datei sein.
                if (_guid.Length > 36)
                {
                    // For example, "report_<36-character GUID>.pdf" gives the last part
                    // "<GUID>.pdf". Splitting on '.' leaves the GUID text. A bare 36-character
                    // GUID without an extension does not pass the length check, so it is not
                    // parsed.
                    string[] splittedGuid = _guid.Split('.');
                    string pk = splittedGuid[0];

                    if (Guid.TryParse(pk, out guid))
                    {
                        return true;
                    }

                }
            }

            return false;
        }
    }
}
