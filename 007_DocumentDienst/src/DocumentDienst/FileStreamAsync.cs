/*
 * Loads a whole file into memory when constructed, then hands it out as consecutive fixed-size
 * chunks through the non-generic enumerator pattern. MoveNext advances an offset, Current copies
 * the chunk at that offset into a new MemoryStream, and StreamEnd fires when Current is read past
 * the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DocumentDienst
{
    public class FileStreamAsync : IEnumerator
    {
        private FileStream fileStream;

        private int dataPartLength_;
        private int CurrentPosition_;

        private byte[] buffer;

        public FileStreamAsync(string path, string filename, int dataPartLength)
        {
            this.dataPartLength_ = dataPartLength;

            // The path and filename are joined with no separator, so the path must end with one.
            fileStream = File.Open(path + filename, FileMode.Open, FileAccess.Read);
            // Before the first part, as an enumerator starts; MoveNext moves to the first part.
            CurrentPosition_ = -dataPartLength_;

            // Vorcachen
            int DocumentLength = (int)fileStream.Length;

            buffer = new byte[DocumentLength];

            fileStream.Read(buffer, 0, DocumentLength);
            fileStream.Close();
        }

        public bool MoveNext()
        {
            // With a 10-byte file and parts of 4, MoveNext gives offsets 0, 4 and 8 with true,
            // then 12 with false.
            this.CurrentPosition_ += dataPartLength_;

            return this.CurrentPosition_ < buffer.Length;
        }

        public void Reset()
        {
            this.CurrentPosition_ = -dataPartLength_;
        }

        public object Current
        {
            get
            {
                return this.getCurrent();
            }
        }

        public Stream getCurrent()
        {
            MemoryStream result = new MemoryStream();

            if (CurrentPosition_ >= buffer.Length)
            {
                if (this.StreamEnd != null)
                {
                    this.StreamEnd(this, null);
                }

                return null;
            }

            // The last chunk may be short: at offset 8 of 10 bytes, only 2 are copied. The
            // returned stream's position stays after the written bytes.
            result.Write(buffer, this.CurrentPosition_, Math.Min(this.dataPartLength_, buffer.Length - this.CurrentPosition_));

            return result;
        }

        public int getPartsCount()
        {
            // Rounds up, so 10 bytes in parts of 4 gives (10+3)/4 = 3 parts.
            return (buffer.Length + dataPartLength_ - 1) / dataPartLength_;
        }

        public event EventHandler StreamEnd;
    }
}
