/*
 * Builds one DataSet of lookup tables for a pool, each narrowed by an IFilter. GetPoolMetaDaten
 * runs five loaders in a fixed order and returns the DataSet they all merge into. Most loaders set
 * a table name before merging, and some add an empty "nothing selected" row. NotSet is a filter
 * with empty type and code values and the accreditation value "-1", which turns accreditation
 * filtering off.
 */
using System.Data;

namespace Midetec.eCLib.MetaDatenPoolImplementaion
{
    public class MetaDaten : eCDataLib
    {
        /// <summary>
        /// Created once in the constructor and shared by all loaders. A second call to
        /// GetPoolMetaDaten merges into this same DataSet instead of starting from an empty one.
        /// </summary>
        private DataSet ds = null;
        private IFilter filter = null;
        public MetaDaten(IFilter filter)
        {
            this.filter = filter;
            ds = new DataSet();
        }

        public DataSet GetPoolMetaDaten()
        {
            loadZertifikatstyp();
            loadCodeKST();
            loadKonzertDienstleistungen();
            loadKontrollergebnisse();
            loadNummerartZuAkkreditierung();
            return ds;
        }

        private void loadZertifikatstyp()
        {
            // Loads the helper data for the filter's certificate type with deleted rows shown. The
            // name is set before the merge so the result lands in the table hilZertifikatstyp.
            DataTable dt = GetHilfsDatenLeer(filter.ZertifikatsTyp, StDeletedRow.Show);
            dt.TableName = "hilZertifikatstyp";
            ds.Merge(dt);
        }

        private void loadCodeKST()
        {
            // The filter value is used as a setting key. The setting's value becomes the only
            // parameter of the AlleNummernZuArt query.
            string nummerArt = LoadEinstellung(filter.CodeNummerart);
            IDataAccessLayerBase.IDataAccessObject dal = getDataAccessObject("AlleNummernZuArt");
            DataTable dt = dal.GetDaten(new string[] { nummerArt });
            dt.TableName = "hilCodeKST";
            InsertRowForNothingSelected(dt);
            ds.Merge(dt);
        }

        private void loadKonzertDienstleistungen()
        {
            DataTable dt = GetAlleKonZertDienstleistungen("Dienstleistung");
            // Clone copies only the schema and the table name, so the filtered rows keep the
            // source table's name when merged.
            DataTable dtFilter = dt.Clone();
            foreach (DataRow row in dt.Rows)
            {
                // A row is kept when the filter is "-1", when its accreditation matches the
                // filter, or when its accreditation is empty. For example, with filter "3", rows
                // with 3 or with an empty value stay and a row with 5 is dropped.
                if (filter.FK_AkkreditierungsArt == "-1" 
                    || StringFromColumn(row, "FK_AkkreditierungsArt") == filter.FK_AkkreditierungsArt.ToString()
                    || StringFromColumn(row, "FK_AkkreditierungsArt") == "")
                    dtFilter.Rows.Add(row.ItemArray);
            }
            // The empty selection row is added only when more than one row is left, so a single
            // matching row gets no extra entry.
            if (dtFilter.Rows.Count > 1)
                InsertRowForNothingSelected(dtFilter);

            ds.Merge(dtFilter);
        }

        private void loadKontrollergebnisse()
        {
            IDataAccessLayerBase.IDataAccessObject dal = getDataAccessObject("Kontrollergebnisse");
            string fk_AkkreditArt = filter.FK_AkkreditierungsArt;
            // Both the "-1" marker and an empty string become null, which is passed as the third
            // search parameter.
            if (filter.FK_AkkreditierungsArt == "-1" || filter.FK_AkkreditierungsArt == "")
                fk_AkkreditArt = null; //alle holen
            DataTable dt = dal.GetDatenSuche(
                new string[] { null, null, fk_AkkreditArt });
            dt.TableName = "hilKontrollergebnis";
            InsertRowForNothingSelected(dt);
            ds.Merge(dt);
        }

        private void loadNummerartZuAkkreditierung()
        {
            IDataAccessLayerBase.IDataAccessObject dal = getDataAccessObject("NummerartZuAkkreditierung");
            // Called with an empty parameter array. The table keeps whatever name the data access
            // object gives it.
            ds.Merge(dal.GetDatenSuche(new string[] { }));
        }
    }

    public class NotSet : IFilter
    {
        
        public string ZertifikatsTyp
        {
            get { return ""; }
        }

        public string CodeNummerart
        {
            get { return ""; }
        }

        public string FK_AkkreditierungsArt
        {
            // "-1" is the value that the accreditation checks in MetaDaten treat as "no
            // restriction".
            get { return "-1"; }
        }

    }


}
