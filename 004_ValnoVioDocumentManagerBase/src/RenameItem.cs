namespace ValnoVio.DocumentManagerBase
{    /// <summary>
    /// renames a given data object
    /// </summary>
    public class RenameItem : KeyItem
    {
        #region members

        /// <summary>
        /// the new name
        /// </summary>
        private string renameName;

        #endregion

        #region construct

        /// <summary>
        /// Initializes a new instance of the RenameItem class.
        /// </summary>
        /// <param name="renameName"></param>
        public RenameItem(string renameName)
        {
            // The key is not set here and stays Guid.Empty until Key is assigned.
            this.renameName = renameName;
        }

        #endregion

        #region properties

        /// <summary>
        /// the new name
        /// </summary>
        public string RenameName
        {
            get
            {
                return renameName;
            }
            
            set
            {
                renameName = value;
            }
        }

        #endregion
    }
}
