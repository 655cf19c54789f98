/*
 * Upload outcome; Success starts true until the loader copies the server's flag, and Error wraps
 * any server message.
 */
using System;

namespace Ecert.Onsite.Core.Data
{
    public class UploadResult
    {
        public UploadResult()
        {
            Success = true;
        }

        public bool Success { get; set; }
        public bool MergeConflict { get; set; }
        public Exception Error { get; set; }
    }
}
