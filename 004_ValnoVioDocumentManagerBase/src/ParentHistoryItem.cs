using System;

namespace ValnoVio.DocumentManagerBase
{
    /// <summary>
    /// gather the parent history of the given data. Useful if a object is the copy of another so the history of the parent belongs
    /// also to the new one
    /// </summary>
    public class ParentHistoryItem : KeyItem
    {
        #region constructs
        
        /// <summary>
        /// Initializes a new instance of the ParentHistoryItem class.
        /// </summary>
        /// <param name="key"></param>
        public ParentHistoryItem(Guid key)
            : base(key)
        {
        }


        #endregion
    }
}
