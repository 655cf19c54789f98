namespace Midetec.eCLib.eCLibBuilder
{
    /// <summary>
    ///  this enum declare the methods for reading the data into the DataSet
    /// </summary>
    public enum GetTableEnum
    {
        /// <summary>
        /// clear the resultset (ds) before reading the data
        /// </summary>
        clearDsDaten,
        /// <summary>
        /// clear only specific datatable before reading the datatable
        /// </summary>
        clearTable,
        /// <summary>
        /// merge all datatable together into the resultset
        /// </summary>
        mergeTable
    }
}
