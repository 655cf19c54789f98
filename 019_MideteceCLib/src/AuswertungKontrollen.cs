/*
 * Loads and filters the data behind a controls evaluation. GetMetaDaten builds a metadata set that
 * all instances share, and GetDaten merges the status, Kontrollstellen, Kontrollor, Zertifizierer,
 * KontrollArten and KDL tables into DsDaten. GetDaten must run before the filter methods, because
 * they index tables it merges in and first hides with the always-false filter "1=2".
 * GetKontrolloreZuKST and GetZertifiziererZuKST then narrow those views with a RowFilter
 * expression built by the caller. Suchen replaces the search table's rows from a stored procedure,
 * and GetStatusListZUKDL loads each KDL's status rows once and caches them in DsDaten.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class AuswertungKontrollen : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every AuswertungKontrollen instance reads and replaces the same metadata set
        /// through _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #region "Constructor"

        public AuswertungKontrollen()
            : base()
        {
        }
        #endregion
        #region IDataLib Members

        /// <summary>
        /// Rebuilds the metadata set in order: the previous set is disposed, then the output-type
        /// lookup, the output-type mapping from the Auswertungen access object and the KDL list are
        /// added, and only then is the new set assigned to DsMeta.
        /// </summary>
        public override void GetMetaDaten()
        {
            if (DsMeta != null)
                DsMeta.Dispose();

            DataSet metaDataSet = new DataSet();

            metaDataSet.Tables.Add(this.GetHilfsDaten("AuswertungKontrollenAusgabeArt", eCDataLib.StDeletedRow.Show));


            IDataAccessObject _IDataAccessObject = this.getDataAccessObject("Auswertungen");

            DataTable dtAuswertungenKrArt = _IDataAccessObject.GetDaten(new string[] { "AuswertungKontrollenAusgabeArt" });   // Mappingtabelle Art-ST 
            metaDataSet.Tables.Add(dtAuswertungenKrArt);

            _IDataAccessObject = this.getDataAccessObject("MasterServiceFormKonzertDienstLeistung");
            DataTable dtKDL = _IDataAccessObject.GetDaten(new string[] { });
            // Prefixes the returned name with "hil", e.g. a table "X" becomes "hilX", before a row
            // for no selection is inserted.
            dtKDL.TableName = "hil" + dtKDL.TableName;
            this.InsertRowForNothingSelected(dtKDL);
            metaDataSet.Tables.Add(dtKDL);
            DsMeta = metaDataSet;   // klassenübergreifende prop, das MetaDaten-Dataset
        }

        #endregion

        /// <summary>
        /// After the merge, Saison is added only if it is missing, the status view is set to the
        /// empty GUID, and the Kontrollor, KDL, Zertifizierer and scope-order views are hidden with
        /// "1=2".
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            IDataAccessObject _IDataAccessObject = this.getDataAccessObject("AuswertungKontrollenKontrollAuftragsStatus");
            IDataAccessObject _IDataAccessObject1 = this.getDataAccessObject("AuswertungKontrollenKontrollor");
            IDataAccessObject _IDataAccessObject2 = this.getDataAccessObject("AuswertungKontrollenZertifizierer");
            IDataAccessObject _IDataAccessObject3 = this.getDataAccessObject("AuswertungKontrolleAlleKontrollArten");
            IDataAccessObject _IDataAccessObject4 = this.getDataAccessObject("AuswertungKontrollenKontrollstellen");
            IDataAccessObject _IDataAccessObject5 = this.getDataAccessObject("AuswertungKontrollenKDL");

            ds.Tables.Add(_IDataAccessObject.GetDaten());
            ds.Tables.Add(_IDataAccessObject4.GetDaten());
            // An empty AuswertungKontrollenSuche table is created here so that Suchen finds a
            // table to clone and clear.
            ds.Tables.Add("AuswertungKontrollenSuche");
            ds.Tables.Add(_IDataAccessObject1.GetDaten());
            ds.Tables.Add(_IDataAccessObject2.GetDaten());
            ds.Tables.Add(_IDataAccessObject3.GetDaten());
            ds.Tables.Add(_IDataAccessObject5.GetDaten(new string[] { "1", "1"}));

            this.DsDaten.Merge(ds);

            if (!this.DsDaten.Tables.Contains("Saison"))
            {
                DataTable hilSaison = this.GetKonZertSaison(new string[] { "Saison" }, true);
                this.InsertCheckedColumn(hilSaison);
                hilSaison.TableName = "Saison";
                this.DsDaten.Tables.Add(hilSaison);
            }

            // With the empty GUID no status rows are loaded once KonCheckWorkStatus exists; on the
            // very first call the table is still loaded once so that it exists for the filter.
            this.GetStatusListZUKDL(Guid.Empty.ToString());

            // "1=2" is always false, so these views show no rows until a KST filter method sets a
            // real expression.
            this.DsDaten.Tables[ApplicationTables.KONTROLLOR_BY_KST_AUSW].DefaultView.RowFilter = "1=2";
            this.DsDaten.Tables[ApplicationTables.KDL_BY_KST_AUSW].DefaultView.RowFilter = "1=2";
            this.DsDaten.Tables[ApplicationTables.ZERTIFICIERER_BY_KST_AUSW].DefaultView.RowFilter = "1=2";
            // The scope-order table is not in the merged set above, so addDsTable must load it
            // before its view can be filtered.
            this.addDsTable(ApplicationTables.SCOPE_ORDER_BY_KST_AUSW);
            this.DsDaten.Tables[ApplicationTables.SCOPE_ORDER_BY_KST_AUSW].DefaultView.RowFilter = "1=2";
        }

        /// <summary>
        /// A null or empty filter hides every Kontrollor row again with "1=2"; any other text is
        /// used unchanged as the RowFilter expression.
        /// </summary>
        public void GetKontrolloreZuKST(string rowFilterKST)
        {
            if (rowFilterKST != null && rowFilterKST != string.Empty)
            {
                this.DsDaten.Tables[ApplicationTables.KONTROLLOR_BY_KST_AUSW].DefaultView.RowFilter = rowFilterKST;
            }
            else
                this.DsDaten.Tables[ApplicationTables.KONTROLLOR_BY_KST_AUSW].DefaultView.RowFilter = "1=2";
        }

        /// <summary>
        /// Works like GetKontrolloreZuKST on the Zertifizierer view, except that "1=1" is turned
        /// into an empty filter, which shows every row.
        /// </summary>
        public void GetZertifiziererZuKST(string rowFilterKST, string rowFilterSaison)
        {
            if (rowFilterKST != null && rowFilterKST != string.Empty)
            {
                if (rowFilterKST.Equals("1=1"))
                    rowFilterKST = "";
                this.DsDaten.Tables[ApplicationTables.ZERTIFICIERER_BY_KST_AUSW].DefaultView.RowFilter = rowFilterKST;
            }
            else
                this.DsDaten.Tables[ApplicationTables.ZERTIFICIERER_BY_KST_AUSW].DefaultView.RowFilter = "1=2";
        }

        /// <summary>
        /// Reloads the KDL table through addDsTable, passing includeKST as the text "True" or
        /// "False" followed by "1".
        /// </summary>
        public void ReloadAuswertungKontrollenKDL(bool includeKST)
        {
            this.addDsTable(ApplicationTables.KDL_BY_KST_AUSW, ApplicationTables.KDL_BY_KST_AUSW,
                                        true, false, new string[]{includeKST.ToString(),"1"});
        }

        /// <summary>
        /// Returns the SQL column of the first Auswertungen metadata row whose FK_ST equals fk_art,
        /// or null when the table or a matching row is missing. fk_art goes unquoted into the
        /// Select expression, e.g. "3" gives "FK_ST = 3".
        /// </summary>
        public string GetSQL(string fk_art)
        {
            if (this.DsMeta.Tables.Contains("Auswertungen"))
            {
                DataRow[] dr = this.DsMeta.Tables["Auswertungen"].Select("FK_ST = " + fk_art);
                if (dr.Length > 0)
                    return dr[0]["SQL"].ToString();
                return null;
            }
            else
                return null;
        }


        public void Update()
        {
        }

        public void Suchen(ProzedurParameterCollection SQL)
        {
            //PARM/
            if (!SQL.Contains("@Sprache"))
                SQL.Add("@Sprache", Midetec.eCLib.User.Sprache);
            SQL.Add("@FK_User", Midetec.eCLib.User.PK_Person);

            //SEL/
            string dtName = ApplicationTables.KONTROLLEN_SUCHE;

            DataTable tmpdt = (this.ExecuteProcedur("eCert_AuswertungKontrollenSuche@Sel", dtName, SQL, null, 300));

            // The loop walks a clone because columns are removed from the live table inside it;
            // removing from the collection being enumerated would throw.
            DataTable objectStructuredt = DsDaten.Tables[dtName].Clone();
            foreach (DataColumn dc in objectStructuredt.Columns)
            {
                // Columns the procedure no longer returns are dropped, so they do not stay behind
                // after the merge; new result columns are added by Merge itself.
                if (!tmpdt.Columns.Contains(dc.Caption))
                    this.DsDaten.Tables[dtName].Columns.Remove(dc.Caption);
                
            }
            // Clearing first makes the result replace the earlier search rows instead of merging
            // into them.
            if (DsDaten.Tables.Contains(dtName))
                DsDaten.Tables[dtName].Clear();

            this.DsDaten.Merge(tmpdt);
        }

        /// <summary>
        /// Skips the load when rows for PK_KDL are already cached or PK_KDL is the empty GUID,
        /// unless KonCheckWorkStatus does not exist yet. In every case the view is then filtered to
        /// PK_KDL, which is quoted into the filter text and so must be a GUID string.
        /// </summary>
        public void GetStatusListZUKDL(string PK_KDL)
        {
            bool mergeDaten = true;

            if (this.DsDaten.Tables.Contains("KonCheckWorkStatus"))
            {
                DataTable dt = this.DsDaten.Tables["KonCheckWorkStatus"];


                DataRow[] dr =dt.Select("PK_KDL = '" + PK_KDL + "'");
                if (dr.Length > 0 || PK_KDL== Guid.Empty.ToString())
                {
                    mergeDaten = false;
                }
            }

            if (mergeDaten)
            {
                IDataAccessObject _IDataAccessObject = this.getDataAccessObject("KonCheckWorkStatusAenderungZuKDL");
                DataTable tmpdt = _IDataAccessObject.GetDaten(new string[] { PK_KDL });

                tmpdt.TableName = "KonCheckWorkStatus";

                // The checked column is added before the merge so that the cached table carries
                // it.
                InsertCheckedColumn(tmpdt);

                DsDaten.Merge(tmpdt);
            }
            DsDaten.Tables["KonCheckWorkStatus"].DefaultView.RowFilter = "PK_KDL = '" + PK_KDL + "'";
        }

        private static class ApplicationTables
        {
            public const string KONTROLLOR_BY_KST_AUSW = "AuswertungKontrollenKontrollor";
            public const string KDL_BY_KST_AUSW = "AuswertungKontrollenKDL";
            public const string ZERTIFICIERER_BY_KST_AUSW = "AuswertungKontrollenZertifizierer";
            public const string SCOPE_ORDER_BY_KST_AUSW = "AuswertungScopeOrder";
            
            public const string KONTROLLEN_SUCHE = "AuswertungKontrollenSuche";
        }
        
    }
}
