/*
 * Serves a supplier search. GetMetaDaten fills the static meta set with US states, three category
 * lookups, a status table, the services flagged ShowInWeb and a limited list of seasons, and it
 * records a default season. GetDaten loads one supplier's detail under "ICSSupplierSearchDetail"
 * and its certifications in grouped form. GetDatenSuche loads search results. addTable replaces
 * any table of the same name and merges the meta set in again each time. Update does nothing.
 */
using System;
using System.Data;
using Midetec.eCDal;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using IBusinessLayerBase.Authentication;
using System.Linq;
using System.Collections.Generic;


namespace Midetec.eCLib
{
    /// <summary>
    /// Objekt für den Ticketservice
    /// </summary>
    public class ICSSupplierSearch : eCDataLib, IDataLib
    {
        //------------------------------------
        //STATIC
        //------------------------------------

        #region submethodes - static

        private static DataSet _dsMeta;

        #endregion submethodes - static

        public static string OBJEKT = "ICSSupplierSearch";
        public static string OBJEKT_DET = "ICSSupplierSearchDetail";
        public static string OBJEKT_CERT = "ICSSupplierSearchCertification";
        public static string OBJEKT_STAT = "ICSSupplierSearchStatus";


        #region objektspezifisch - static

        #endregion objektspezifisch - static

        #region Properties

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

        #endregion Properties

        //------------------------------------
        //NON-STATIC
        //------------------------------------

        #region Constructors

        public ICSSupplierSearch() : base() { }

        #endregion Constructors

		/// <summary>
		/// Set only by the GetMetaDaten call on this instance, and only when there are at least two
		/// seasons; otherwise it stays null.
		/// </summary>
		private string pkSeasonDefault;

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            try //Hilfsdaten
            {
                //USA Bund einklenken:
                DataTable bl = GetBundeslaender("Bundesland");
                // Clone copies the schema without rows, so only the US states are copied into the
                // new table.
                DataTable blnew = bl.Clone();


                DataRow[] us = bl.Select("FK_Isocode='US'");
                for(int i = 0; i < us.Length; i++)
                    blnew.Rows.Add(us[i].ItemArray);

                DsMeta.Tables.Add(blnew);

                DsMeta.Tables.Add(GetHilfsDatenLeer("WZ_KulturStammKategorie", StDeletedRow.Show));
                DsMeta.Tables.Add(GetHilfsDatenLeer("WZ_TierStammKategorie", StDeletedRow.Show));
                DsMeta.Tables.Add(GetHilfsDatenLeer("WZ_ProduktStammKategorie", StDeletedRow.Show));

                IDataAccessObject myObject = getDataAccessObject(OBJEKT_STAT);
                DsMeta.Tables.Add(myObject.GetDaten());

                //Only ShowInWeb Service / Activities
                var svc = GetAlleKonZertDienstleistungen("Dienstleistung");
                var svcnew = svc.Clone();


                // Only services flagged ShowInWeb=1 are copied into the empty clone.
                var c = svc.Select("ShowInWeb=1");
                for (int i = 0; i < c.Length; i++)
                    svcnew.Rows.Add(c[i].ItemArray);

                DsMeta.Tables.Add(svcnew);

                var season = GetAlleKonZertSaisonen("Saison");

                // With more than one season, the second row is the default, and the first
                // countCert rows are kept.
                if (season.Rows.Count > 1)
                    {
                    int countCert = 3;
                    // A setting that is not a number, or is 1, gives 3: "5" with 7 seasons keeps
                    // rows 0 to 4, "1" keeps 3, and 0 or less keeps none.
                    if (!int.TryParse(LoadEinstellung("KundenportalZertifikatVorsaison"), out countCert) || countCert == 1)
                        countCert = 3;
                    pkSeasonDefault = StringFromColumn(season.Rows[1], "PK_KonZertSaison");

                    var seasonnew = season.Clone();
                    for (int i = 0; i < season.Rows.Count && i < countCert; i++)
                        seasonnew.Rows.Add(season.Rows[i].ItemArray);
                    // The key on PK_KonZertSaison lets later merges and lookups match seasons by
                    // key.
                    seasonnew.PrimaryKey = new[] { seasonnew.Columns["PK_KonZertSaison"] };

                    DsMeta.Tables.Add(seasonnew);
                    }
                else
                    {
                    // With one or no season, the whole table is kept and no default is set.
                    season.PrimaryKey = new[] { season.Columns["PK_KonZertSaison"] };
                    DsMeta.Tables.Add(season);
                    }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public string PK_DefaultSeason
        {
            get
            {
                return pkSeasonDefault;
            }
        }

        public void GetDaten(string[] param)
        {
            IDataAccessObject myObject = getDataAccessObject(OBJEKT);
            // The detail result is stored under the detail name, not under OBJEKT, so a search
            // result of the same object can sit beside it.
            addTable(validateNull(myObject.GetDaten(param)), OBJEKT_DET);

            IDataAccessObject myObject2 = getDataAccessObject(OBJEKT_CERT);
            DataTable ds1 = myObject2.GetDaten(param);

            addTable(groupRecords(ds1), OBJEKT_CERT);
        }

        public void GetDatenSuche(string[] param)
        {
            IDataAccessObject myObject = getDataAccessObject(OBJEKT);
            addTable(myObject.GetDatenSuche(param), OBJEKT);
        }

        public void Update()
        {
        }

        private void addTable(DataTable dt, string name)
        {
            addTable(dt, name, false);
        }

        private void addTable(DataTable dt, string name, bool noMeta)
        {
            // The old table is removed first so the merge does not mix its rows or schema with the
            // new result.
            if (DsDaten.Tables[name] != null) DsDaten.Tables.Remove(name);

            dt.TableName = name;
            DsDaten.Merge(dt);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Fix for Panick error, because the definitions of json-object should be the same for all objects
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private DataTable validateNull(DataTable dt)
        {
            // Only the first row is checked; empty strings become "&nbsp;" so every column has a
            // value.
            if (dt.Rows.Count == 0) return dt;
            foreach (DataColumn dc in dt.Columns)
            {
                // Only string values are replaced; DBNull is not a string, so null database values
                // stay as they are.
                if (dt.Rows[0][dc.ColumnName].GetType() == typeof(string) && string.IsNullOrEmpty((string)dt.Rows[0][dc.ColumnName]))
                {
                    dt.Rows[0][dc.ColumnName] = "&nbsp;";
                }
            }

            return dt;
        }

        private DataTable groupRecords(DataTable dt)
        {
            var dt2 = dt.Clone();

            // Grouping needs exactly one header row with Ebene -1; otherwise an empty copy of the
            // schema is returned.
            var baseRows = dt.Select("Ebene=-1");

            if(baseRows.Length == 1)
            {
                // The header's Service holds one-character separators joined by '|', for example
                // "-|/", which gives '-' and '/'; Convert.ToChar needs each entry to be exactly
                // one character.
                var defValues = StringFromColumn(baseRows[0], "Service").Split('|');

                char[] defDivider = null;
                if(defValues.Length > 0)
                {
                    defDivider = new char[defValues.Length];
                    for (int i = 0; i < defValues.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(defValues[i]))	
                            defDivider[i] = Convert.ToChar(defValues[i]);
                    }
                }

                for (int i = 0; i < defValues.Length; i++)
                {
                    if (!string.IsNullOrEmpty(defValues[i]))
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            if (StringFromColumn(row, "Ebene") == "2")
                            {

                                var service = StringFromColumn(row, "Service");

                                // For each separator, level-2 rows lose their last segment:
                                // "Organic - EU" split on '-' gives "Organic " and " EU", and
                                // removing "- EU" leaves "Organic ".
                                var check = service.Split(defDivider[i]);

                                if (check.Length > 1)
                                    row["Service"] = service.Replace(defDivider[i] + check[check.Length - 1], "");
                            }
                        }
                    }
                }


                // Runs of rows with the same Service, Status, From and To collapse to the last row
                // of the run, and the header row is skipped: A, A, B gives the second A, then B.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    var row = dt.Rows[i];
                    if (StringFromColumn(row, "Ebene") != "-1")
                    {
                        var next = i + 1 < dt.Rows.Count ? dt.Rows[i + 1] : null;

                        if (next != null && StringFromColumn(next, "Service") == StringFromColumn(row, "Service") && 
                            StringFromColumn(next, "Status") == StringFromColumn(row, "Status") && 
                            StringFromColumn(next, "From") == StringFromColumn(row, "From") &&
                            StringFromColumn(next, "To") == StringFromColumn(row, "To"))
                            continue;

                        dt2.Rows.Add(row.ItemArray);
                    }
                }


            }

            return dt2;
        }
    }
}
