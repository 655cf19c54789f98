using System.IO;

namespace DocumentManager
{
    /// <summary>
    /// Gives a repeated zip entry name a number: the first use keeps the name, each further one
    /// becomes "name (n).ext".
    /// </summary>
    public class FileNameCounter
    {
        private string filename;
        private int counter;

        public string Filename
        {
            get
            {
                if (counter == 0)
                    return filename;
                return Path.GetFileNameWithoutExtension(filename) + " (" + counter + ")" + Path.GetExtension(filename);
            }
            set { filename = value; }
        }

        public void IncreaseCounter()
        {
            counter++;
        }
    }
}
