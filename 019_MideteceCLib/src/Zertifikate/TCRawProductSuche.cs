/*
 * Loads raw product search results, and the TCDruckZuKDL table for one print key and person, into
 * DsDaten. GetComboboxData then builds a distinct object-type list from the search results and
 * stores it as hilKatFilter in the metadata set. GetDaten must run first; otherwise
 * GetComboboxData returns without doing anything.
 */
using System;
using System.Data;
using System.Linq;

namespace Midetec.eCLib.Zertifikate
{
    public class TCRawProductSuche : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {

        }

        public void GetDaten(string[] param)
        {
            addDsTable("TCRawProductSuche", param);
        }

        /// <summary>
        /// FK_Konzertsaison is optional and is passed on as null when omitted.
        /// </summary>
        public void GetTCDruckZuKDL(string PK_TCDruck, string FK_Person, string FK_Konzertsaison = null)
        {
            addDsTable("TCDruckZuKDL", PK_TCDruck, FK_Person, FK_Konzertsaison);
        }

        public void Update()
        {

        }

        public void GetComboboxData()
        {
            System.Diagnostics.Debug.Assert(DsDaten.Tables.Contains("TCRawProductSuche"), "TCRawProductSuche muss vorhanden sein! Suche() bzw. getdaten() vorher aufrufen!");
            if (!DsDaten.Tables.Contains("TCRawProductSuche")) return;

            var hilKatFilter = new DataTable("hilKatFilter");
            hilKatFilter.Columns.AddRange(new[] { new DataColumn("PK_ZertObjektType", typeof(int)), new DataColumn("Text", typeof(string)) });

            var entries = from order in DsDaten.Tables["TCRawProductSuche"].AsEnumerable() select new { FK_ZertObjType = order["FK_ZertObjektType"], Text = order["ZertObjektTypeLng"] };
            // Distinct compares the anonymous values by both fields, so each type and text pair
            // yields one row.
            foreach (var anonymousType in entries.Distinct())
            {
                DataRow speichereRow = hilKatFilter.NewRow();
                speichereRow["PK_ZertObjektType"] = anonymousType.FK_ZertObjType;
                speichereRow["Text"] = anonymousType.Text;
                hilKatFilter.Rows.Add(speichereRow);
            }
            InsertRowForNothingSelected(hilKatFilter);

            // When the table already exists, it is cleared and refilled, so anything already
            // holding that DataTable object sees the new rows.
            if (DsMetaDaten.Tables.Contains("hilKatFilter"))
            {
                DsMetaDaten.Tables["hilKatFilter"].Clear();
                DsMetaDaten.Tables["hilKatFilter"].Merge(hilKatFilter);
            }
            else
                DsMetaDaten.Tables.Add(hilKatFilter);
        }
    }
}
