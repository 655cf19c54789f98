/*
 * Reads and writes a file in fixed-size parts addressed by byte offset, so a document can be moved
 * in pieces. The file location is path and filename joined by plain concatenation. Each call
 * opens, uses and disposes its own FileStream, so no handle stays open between calls. The part
 * size defaults to 8192 bytes and the third constructor can change it.
 */
using System.IO;

namespace DocumentDienst
{
    public class FileAsync
    {
        /// <summary>
        /// Holds only the stream of the call in progress. Each method assigns it and disposes it
        /// through using.
        /// </summary>
        private FileStream fileStream;
        private string path_;
        private string filename_;

        /// <summary>
        /// Part size in bytes. Being readonly, only a constructor can replace the default.
        /// </summary>
        private readonly int dataPartLength_ = 8192;
        
        public FileAsync(string path)
        {
            this.path_ = path;
        }

        public FileAsync(string path, string filename)
            : this(path)
        {
            this.filename_ = filename;
        }

        public FileAsync(string path, string filename, int dataPartLength)
            : this(path, filename)
        {
            this.dataPartLength_ = dataPartLength;
        }


        public int DataPartLength
        {
            get
            {
                return this.dataPartLength_;
            }
        }

        /// <summary>
        /// Returning the current byte-package. Moveable to the next byte-array by position.
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public byte[] ReadCurrent(int position)
        {
            // FileShare.ReadWrite lets other readers and writers keep the file open while a part
            // is read.
            this.fileStream = File.Open(path_ + filename_, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            using (this.fileStream)
            {
                int readLength;

                // Example with a 20000-byte file and 8192-byte parts: position 8192 reads 8192
                // bytes. Position 16384 gives 16384 + 8192 >= 20000, so 20000 - 16384 = 3616 bytes
                // are read. Position 20000 or more returns null, which marks the end.
                if (position >= this.fileStream.Length)
                {
                    return null;
                }
                else if (position + this.dataPartLength_ >= this.fileStream.Length)
                {
                    readLength = ((int)this.fileStream.Length - position);
                }
                else
                {
                    readLength = this.dataPartLength_;
                }

                byte[] data = new byte[readLength];
                this.fileStream.Position = position;
                
                this.fileStream.Read(data, 0, readLength);

                return data;
            }
        }

        /// <summary>
        /// Writing the current byte-package. Position describes the position in the whole document.
        /// </summary>
        /// <param name="data"></param>
        public void WriteCurrent(int position, byte[] data)
        {
            // Offset 0 marks the first part of a new upload, so any existing file is removed
            // first. A shorter new document therefore keeps none of the old file's trailing bytes.
            if (position == 0)
            {
                File.Delete(path_ + filename_);
            }

            // OpenOrCreate keeps the parts already written, and each part is placed at its own
            // offset.
            this.fileStream = File.Open(path_ + filename_, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);

            using (this.fileStream)
            {
                this.fileStream.Position = position;
                this.fileStream.Write(data, 0, data.Length);
            }
        }

        public int GetPartsCount()
        {
            int parts = 0;

            this.fileStream = File.Open(path_ + filename_, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            using (this.fileStream)
            {
                parts = (int)this.fileStream.Length;
            }

            // Ceiling division: 20000 bytes with 8192-byte parts gives (20000 + 8191) / 8192 = 3.
            // An empty file gives 0.
            return (parts + this.dataPartLength_ - 1) / this.dataPartLength_;
        }
    }
}
