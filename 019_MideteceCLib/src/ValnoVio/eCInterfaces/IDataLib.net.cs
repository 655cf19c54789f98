#region

using System.Data;

#endregion

namespace ValnoVio.eCInterfaces
{
    /// <summary>
    /// interface for the datalayer
    /// </summary>
    public interface IDataLib
    {
        /// <summary>
        /// property for the dataset, where the data is stored
        /// </summary>
        DataSet DsDaten { get; set; }

        /// <summary>
        /// property for the dataset with the meta data
        /// </summary>
        DataSet DsMetaDaten { get; set; }

        /// <summary>
        /// methode to read the metadata
        /// </summary>
        void GetMetaDaten();

        /// <summary>
        /// methode to read the data, with optional params for filtering
        /// </summary>
        /// <param name="param"></param>
        void GetDaten(string[] param);

        /// <summary>
        /// methode to update the data
        /// </summary>
        void Update();
    }
}
