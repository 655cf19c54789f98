/*
 * Searches Excel import protocols within a date range, as finished or as open imports, and records
 * whether open imports exist for automatic refresh. It also reads one person key from the
 * conformation Kontrollstelle data.
 */
using Midetec.Core;
using System;
using System.Linq;

namespace Midetec.eCLib.UploadExcel
{
    public class UploadExcelOverview : eCDataLib
    {
        public const String DataTableName = "XlsImportProtocolSearch";
        public const String DataTableNameFinished = "XlsImportProtocolSearchFinished";
        public const String DataTableNameOpen = "XlsImportProtocolSearchOpen";
        public bool AutoRefreshNeeded { get; private set; }
        public int AutoRefreshNumberOfRows { get; private set; }
        public bool AutoRefreshActive { get; set; }

        /// <summary>
        /// Open imports are searched for all users, since showOnlyOwnUser is reset to false; a null
        /// date becomes an empty string. The refresh values change only on open searches, so a
        /// finished search keeps earlier values.
        /// </summary>
        public void GetDaten(DateTime? dateFrom, DateTime? dateTo, bool finished, string importType, bool showOnlyOwnUser = true, Guid fkPersonInContext = default(Guid))
        {
            var selectQueryName = finished ? DataTableNameFinished : DataTableNameOpen;
            if (!finished) showOnlyOwnUser = false;
            var dt = FillDaten(DataTableName, new string[] { dateFrom.ToString(), dateTo.ToString(), BoolEx.ToBitStr(finished), BoolEx.ToBitStr(showOnlyOwnUser), fkPersonInContext.ToString(), importType }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Search, selectQueryName);
            if (!finished)
            {
                this.AutoRefreshNeeded = dt.Rows.Count > 0;
                this.AutoRefreshNumberOfRows = dt.Rows.Count;
            }
        }

        public Guid GetFkPersonConformationKontrollstelle()
        {
            var dao = getDataAccessObject("ConformationKontrollstelle");
            var dr = dao.GetDaten();
            // Takes the first distinct FK_PersonKST among rows with FK_Kontrollstelle set;
            // Guid.Empty when there is none.
            var fk = dr.Select("FK_Kontrollstelle is not null").Select(r => (Guid)r["FK_PersonKST"]).Distinct().FirstOrDefault();
            return fk;
        }
    }
}
