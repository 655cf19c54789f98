/*
 * Keyed list of object ids whose links are to be deleted.
 */
using System;
using System.Collections.Generic;

namespace ValnoVio.DocumentManagerBase
{
    public class DeleteLinkItem : KeyItem
    {
        public DeleteLinkItem(Guid key)
            : base(key)
        {

        }

        /// <summary>
        /// Starts empty and non-null, but the setter can replace it with any list or with null.
        /// </summary>
        private List<Guid> deleteLinkObjects = new List<Guid>();

        public List<Guid> DeleteLinkObjects
        {
            get { return deleteLinkObjects; }
            set { deleteLinkObjects = value; }
        }

    }
}
