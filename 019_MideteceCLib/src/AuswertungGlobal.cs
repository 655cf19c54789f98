/*
 * Prepares the selection lists for a global report. It keeps the "AuswertungKDLStatus" and
 * "AuswertungZertifizierer" tables in step with filters chosen elsewhere. Each filter method first
 * unticks the ticked rows that fall outside the filter and then sets the table's
 * DefaultView.RowFilter. FilterUnabhaengig is false by default; when set, GetStatusList shows
 * every status row.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// businesslibrary eCert
    /// </summary>
    public class AuswertungGlobal : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all instances share one metadata set.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

        /// <summary>
        /// Can only be set from outside, and GetStatusList is its only reader.
        /// </summary>
        public bool FilterUnabhaengig { private get; set; }

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        #region Constructor
        public AuswertungGlobal()
        {
            FilterUnabhaengig = false;
        }
        #endregion

        #region GetMetaDaten
        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            System.Data.DataSet dsD = DsMeta;
            try
            {
                IDataAccessLayerBase.IDataAccessObject accObj = getDataAccessObject("MasterServiceFormKonzertDienstLeistung");
                System.Data.DataTable dt = accObj.GetDaten(new string[0]);
                dt.TableName = "hil" + dt.TableName;

                InsertRowForNothingSelected(dt);
                dsD.Tables.Add(dt);
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }
        #endregion

        #region GetDaten
        public void GetDaten(string[] param)
        {
            System.Data.DataSet dsD = new System.Data.DataSet();
            try
            {

                IDataAccessLayerBase.IDataAccessObject accObjKontrollstellen = getDataAccessObject("AuswertungKontrollstellen");

                //Auswertung Zertifizierer
                IDataAccessLayerBase.IDataAccessObject accObjZertifizierer = getDataAccessObject("AuswertungZertifizierer");

                IDataAccessLayerBase.IDataAccessObject accObjKDL = getDataAccessObject("AuswertungKontrolldienstleistung");
                IDataAccessLayerBase.IDataAccessObject accObjKDLStatus = getDataAccessObject("AuswertungKDLStatus");

                dsD.Tables.Add(accObjKontrollstellen.GetDaten());
                dsD.Tables.Add(accObjZertifizierer.GetDaten());
                dsD.Tables.Add(accObjKDL.GetDaten(new[] {"1", "1"}));
                dsD.Tables.Add(accObjKDLStatus.GetDaten());
                DsDaten.Merge(dsD);
            }

            catch (System.Exception exp)
            {
                throw exp;
            }
        }
        #endregion

        public void GetStatusList(string rowFilterKdl)
        {
            // Negates the filter by text replacement: every "=" becomes "<>" and every uppercase
            // "OR" becomes "and". So "(A = 1 OR A = 2)" gives "(A <> 1 and A <> 2) and Checked =
            // true", which selects the ticked rows outside the filter so they can be unticked. An
            // empty input gives "() and Checked = true"; the Replace strips "() and ", which
            // leaves "Checked = true", so every ticked row is unticked.
            string uncheckFilter = "(" + rowFilterKdl.Replace("=", "<>").Replace("OR", "and") + ") and Checked = true";
            foreach (DataRow dr in DsDaten.Tables["AuswertungKDLStatus"].Select(uncheckFilter.Replace("() and ", "")))
            {
                dr["Checked"] = false;
            }
            
            // With FilterUnabhaengig set, every row is shown. Otherwise an empty filter becomes
            // "1=2", which shows no rows.
            string rowFilter =(FilterUnabhaengig) ? "" : rowFilterKdl == "" ? "1=2" : rowFilterKdl;
            DsDaten.Tables["AuswertungKDLStatus"].DefaultView.RowFilter = rowFilter;
        }


        public void GetZertifizierer(string rowFilterKST, string rowFilterSaison)
        {
            var rowFilter = "";
            rowFilter = rowFilter.Replace("()", "");

            // A filter of "1=1" is emptied so it adds no condition. A non-empty KST filter is
            // wrapped in parentheses and joined to the season filter with "and". For example,
            // "K=1" and "S=2" give "(K=1) and (S=2)", while "1=1" and "S=2" give just "S=2".
            if (rowFilterKST != null && !rowFilterKST.Equals("") && (rowFilterKST.Length > 0))
            {
                if (rowFilterKST.Equals("1=1")) rowFilterKST = "";

                rowFilter = "(" + rowFilterKST + ")";
            }
            rowFilter = rowFilter.Replace("()", "");
                       
            if (rowFilterSaison != null && !rowFilterSaison.Equals("") && (rowFilterSaison.Length > 0))
            {
                if (rowFilterSaison.Equals("1=1")) rowFilterSaison = "";

                if (rowFilter.Equals(""))
                    rowFilter = rowFilterSaison;
                else if (!rowFilterSaison.Equals(""))
                    rowFilter = rowFilter + " and (" + rowFilterSaison + ")";
            }
            rowFilter = rowFilter.Replace("()", "");
            
            // When neither filter adds a condition, including when both are "1=1", "1=2" hides
            // every row.
            if (rowFilter.Equals("")) rowFilter = "1=2";

            // Negates by swapping "=" for "<>", "and" for "or" and "OR" for "and". For "(K=1) and
            // (S=2)" this yields "((K<>1) or (S<>2)) and Checked = true". The filter "1=2" becomes
            // "(1<>2) and Checked = true", which unticks every ticked row.
            string uncheckFilter = "(" + rowFilter.Replace("=", "<>").Replace("and", "or").Replace("OR", "and") + ") and Checked = true";
            foreach (DataRow dr in DsDaten.Tables["AuswertungZertifizierer"].Select(uncheckFilter))
            {
                dr["Checked"] = false;
            }

            DsDaten.Tables["AuswertungZertifizierer"].DefaultView.RowFilter = rowFilter;
        }


        #region Update
        public void Update()
        {
        }
        #endregion
    }
}
