using System;

namespace ValnoVio.DocumentManagerBase
{
    /// <summary>
    /// copy the history of the given data
    /// </summary>
    public class HistoryCopyItem : KeyItem
    {
        #region constructs
        
        /// <summary>
        /// Initializes a new instance of the HistoryCopyItem class.
        /// </summary>
        /// <param name="key"></param>
        public HistoryCopyItem(Guid key)
            : base(key)
        {
        }


        #endregion
    }
}
