/*
 * Carries one file through a transfer: the client and server names, size, content type, Guid key,
 * hash text and the payload bytes. All values are plain fields set and read through properties,
 * with no checks linking them, so Filesize, HashCode and Data can disagree unless callers keep
 * them in step.
 */
using System;

namespace ValnoVio.DocumentManagerBase
{
    /// <summary>
    /// Serializable makes all private fields part of binary serialization, so renaming or retyping
    /// a field changes the serialized form.
    /// </summary>
    [Serializable()]
    public class TransferDocument
    {
        private string filename;
        private string serverfilename;
        /// <summary>
        /// An int size limits the recorded file size to int.MaxValue bytes.
        /// </summary>
        private int filesize;
        private string contentType;
        private Guid pk;
        private string hashCode;
        /// <summary>
        /// The property returns this array itself, so changes through it affect this instance.
        /// </summary>
        private byte[] data;

        #region properties

        public string Filename
        {
            get
            {
                return filename;
            }

            set
            {
                filename = value;
            }
        }

        public string Serverfilename
        {
            get
            {
                return serverfilename;
            }

            set
            {
                serverfilename = value;
            }
        }

        public int Filesize
        {
            get
            {
                return filesize;
            }

            set
            {
                filesize = value;
            }
        }

        public string ContentType
        {
            get
            {
                return contentType;
            }

            set
            {
                contentType = value;
            }
        }

        public Guid PK
        {
            get
            {
                return pk;
            }

            set
            {
                pk = value;
            }
        }

        public string HashCode
        {
            get
            {
                return hashCode;
            }

            set
            {
                hashCode = value;
            }
        }

        /// <summary>
        /// Nutzsatz
        /// </summary>
        public byte[] Data {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        #endregion
    }
}
