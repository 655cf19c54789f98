/*
 * Decides how a caller obtains a document's stream: StreamAccessFactory maps the transfer mode to
 * an IStreamAccess, and every value other than ecAsynchron gets the synchronous variant. The
 * synchronous variant always overwrites the caller's reference, even with null, whereas the
 * asynchronous variant only replaces it once the document holds a stream.
 */
using ValnoVio.DocumentManagerBase;
using System.IO;

namespace ValnoVio.DocumentManager
{
    public static class StreamAccessFactory
    {
        public static IStreamAccess CreateInstance(TransferMode transferMode)
        {
            switch (transferMode)
            {
                case TransferMode.ecSynchron:
                    {
                        return new SynchronStreamAccess();
                    }
                case TransferMode.ecAsynchron:
                    {
                        return new AsynchronStreamAccess();
                    }
                default:
                    {
                        return new SynchronStreamAccess();
                    }
            }
        }
    }

    public class SynchronStreamAccess : IStreamAccess
    {
        public void Access(ref Stream stream, Document document)
        {
            stream = document.Stream_;
        }
    }

    public class AsynchronStreamAccess : IStreamAccess
    {
        /// <summary>
        /// A queued transfer may not have run yet: the caller keeps its own stream until the
        /// document carries one.
        /// </summary>
        public void Access(ref Stream stream, Document document)
        {
            if (document.Stream_ != null)
                stream = document.Stream_;
        }
    }
}
