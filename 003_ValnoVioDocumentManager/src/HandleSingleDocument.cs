/*
 * Base class for package transfer modes. Every operation branches on whether the document is a
 * link, sending link documents to a LinkProxy and the others to a DocumentServerProxy, and wraps
 * the outcome in a Result. Subclasses supply only Save and Load, while Delete, Copy, Rename,
 * history and the checks are shared. Several operations skip link documents or return Ok whatever
 * the proxy did; only Rename, the two checks and CheckService can report failure.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public abstract class PackageTransferMode<T> : IPackageTransferMode<T> where T : KeyItem
    {
        /// <summary>
        /// Both proxies are created per mode object in the constructor. They are internal so the
        /// subclasses can call them directly.
        /// </summary>
        internal DocumentServerProxy documentServerProxy;
        internal LinkProxy linkProxy;

        public PackageTransferMode()
        {
            // The server proxy gets the database mode of the ticket's user at the moment this mode
            // object is created.
            documentServerProxy = new DocumentServerProxy(BusinessLayerBase.BusinessBaseObject.Ticket.User.DatabaseMode);
            linkProxy = new LinkProxy();
        }

        public abstract Result Save(TransferItem transferItem);

        public abstract Result Load(TransferItem transferItem);

        public virtual Result Delete(TransferItem transferItem)
        {
            if (transferItem.Document_.Link_.IsLink)
            {
                linkProxy.Delete(transferItem);
            }
            else
            {
                documentServerProxy.Delete(transferItem);
            }

            return new Result();
        }

        /// <summary>
        /// Unlike the one-argument Delete, this overload does not test for links; it always goes to
        /// the server proxy with the key item.
        /// </summary>
        public virtual Result Delete(TransferItem transferItem, T keyItem)
        {
            documentServerProxy.Delete<T>(transferItem, keyItem);

            return new Result();
        }

        public virtual Result Copy(TransferItem transferItem, T keyItem)
        {
            if (!transferItem.Document_.Link_.IsLink)
            {
                documentServerProxy.Copy<T>(transferItem, keyItem);
            }

            return new Result();
        }

        /// <summary>
        /// Links are also renamed through the server proxy, with true as the last argument. In both
        /// branches a false state from the proxy becomes DocumentBusinessRuleError.
        /// </summary>
        public virtual Result Rename(TransferItem transferItem, T keyItem)
        {
            if (!transferItem.Document_.Link_.IsLink)
            {
                bool state = documentServerProxy.Rename<T>(transferItem, keyItem,false);
                if (state)
                    return new Result();
                else
                    return new Result(TransferArtErrors.DocumentBusinessRuleError);
            }
            else
            {
                bool state = documentServerProxy.Rename<T>(transferItem, keyItem, true);
                if (state)
                    return new Result();
                else
                    return new Result(TransferArtErrors.DocumentBusinessRuleError);
            }
        }

        public virtual Result History(TransferItem transferItem, T keyItem)
        {
            if (!transferItem.Document_.Link_.IsLink)
            {
                documentServerProxy.History<T>(transferItem, keyItem);
            }

            return new Result();
        }

        public virtual Result HistoryReset(TransferItem transferItem, T keyItem)
        {
            if (!transferItem.Document_.Link_.IsLink)
            {
                documentServerProxy.HistoryReset<T>(transferItem, keyItem);
            }

            return new Result();
        }

        /// <summary>
        /// A link is not checked and gets Ok. For any other document, the server proxy's answer
        /// decides between Ok and VerificationError.
        /// </summary>
        public virtual Result CheckDocument(TransferItem transferItem)
        {
            bool state = false;

            if (transferItem.Document_.Link_.IsLink)
            {
                return new Result();
            }
            else
            {
                state = documentServerProxy.CheckDocument(transferItem);
                if (state)
                    return new Result();
                else
                    return new Result(TransferArtErrors.VerificationError);
            }
        }

        /// <summary>
        /// Unlike CheckDocument, this checks links too, through the link proxy. Other documents are
        /// checked against the server history.
        /// </summary>
        public virtual Result CheckDocumentHistory(TransferItem transferItem)
        {
            bool state = false;

            if (transferItem.Document_.Link_.IsLink)
            {
                state = linkProxy.CheckDocument(transferItem);
            }
            else
            {
                state = documentServerProxy.CheckDocumentHistory(transferItem);
            }

            if (state)
                return new Result();
            else
                return new Result(TransferArtErrors.VerificationError);
        }

        /// <summary>
        /// A failed service check returns Result(false) with no TransferArtErrors value, unlike the
        /// other failures in this class.
        /// </summary>
        public virtual Result CheckService()
        {
            if (documentServerProxy.CheckService())
                return new Result();
            else
                return new Result(false);
        }
    }

    /// <summary>
    /// Plain mode uses the server proxy's single-document Save and Load. Link documents are not
    /// saved and are loaded through the link proxy.
    /// </summary>
    public class PackageTransferModeNone<T> : PackageTransferMode<T> where T : KeyItem
    {
        public override Result Save(TransferItem transferItem)
        {
            if (!transferItem.Document_.Link_.IsLink)
            {
                documentServerProxy.Save(transferItem);
            }

            return new Result();
        }

        public override Result Load(TransferItem transferItem)
        {
            if (transferItem.Document_.Link_.IsLink)
            {
                linkProxy.Load(transferItem);
            }
            else
            {
                documentServerProxy.Load(transferItem);
            }

            return new Result();
        }
    }
}
