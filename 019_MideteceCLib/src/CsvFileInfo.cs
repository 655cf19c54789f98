using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Read-only access to CSV file information; saving throws.
    /// </summary>
    public class CsvFileInfo : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private readonly string CsvFileInfo_ = "CsvFileInfo";

        /// <summary>
        /// Gets DataTables required by client for data binding.
        /// </summary>
        /// <param name="param">Parameters for datatables.</param>
        public void GetDaten(string[] param)
        {
            var dao = getDataAccessObject(CsvFileInfo_);
            // Clears DsDaten before merging, so only the result of the latest call stays in it.
            DsDaten.Clear();                        // Altes Dataset leeren
            DsDaten.Merge(dao.GetDaten(param));     // DataTable einem Dataset hinzufügen
        }

        public void Update()
        {
            throw new NotSupportedException();
        }
    }
}
