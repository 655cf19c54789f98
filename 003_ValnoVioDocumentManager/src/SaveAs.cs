/*
 * Writes a document's in-memory content to disk at a path given when the action is created. The
 * path may name an existing folder, and then the document's own Filename is used inside it. It may
 * also be a full file path whose folder already exists. If neither holds, nothing is written.
 */
using System.IO;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class SaveAs : Action
    {
        private string pathToSave;

        public SaveAs(string pathToSave)
        {
            this.pathToSave = pathToSave;
        }

        public override void Execute(Document document)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(pathToSave);
            if (dirInfo.Exists)
            {
                // Here the path is a folder: the file keeps the document's name inside it.
                string filename = document.Filename;
                Save(document, filename, pathToSave);
            }
            else
            {
                // Example: "C:\out\a.pdf" splits into folder "C:\out" and name "a.pdf"; if C:\out
                // does not exist, the call returns without writing.
                string directoryPath = Path.GetDirectoryName(pathToSave);
                string filename = Path.GetFileName(pathToSave);
                dirInfo = new DirectoryInfo(directoryPath);
                if (dirInfo.Exists)
                {
                    Save(document, filename, directoryPath);
                }
            }
        }

        private void Save(Document document, string filename, string pathToSave)
        {
            // FileMode.Create overwrites a file of the same name, and the whole Data array is
            // written.
            using (FileStream fileStream = new FileStream(pathToSave + "\\" + filename, FileMode.Create, FileAccess.Write))
            {
                fileStream.Write(document.DocumentContent_.Data, 0, document.DocumentContent_.Data.Length);
            }
        }
    }
}
