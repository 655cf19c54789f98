/*
 * Holds one Guid key, set through the constructor or the Key property, as the base for items that
 * address a data object.
 */
using System;

namespace ValnoVio.DocumentManagerBase
{
    public class KeyItem
    {
        #region members

        private Guid key;

        #endregion

        #region construct

        /// <summary>
        /// Leaves the key as Guid.Empty until Key is set.
        /// </summary>
        public KeyItem()
        {
        }

        public KeyItem(Guid key)
        {
            this.key = key;
        }

        #endregion

        #region properties

        public Guid Key
        {
            get
            {
                return key;
            }
            
            set
            {
                key = value;
            }
        }

        #endregion
    }
}
