/*
 * Supplies the data for a supplier search: lookup tables for the search filters, detail tables for
 * one supplier, and paged search results. GetMetaDaten fills the static meta set, shared by all
 * instances, with species and fishery tables. GetDsMetaDaten instead builds and returns a new
 * DataSet of code, country and state tables plus an empty XData table. GetDaten loads four detail
 * tables into DsDaten and then merges the meta data in. GetDatenSuche clears DsDaten, merges a
 * timestamp table and the stored procedure's result, after turning each list filter into one
 * "|"-joined string.
 */
using System;
using System.Data;
using System.Collections.Generic;
using BusinessLayerBase.PA;

namespace Midetec.eCLib
{
    /// <summary>
    ///     Erstellt, übermittelt und liest Daten, die benötigt werden, um Lieferanten zu suchen
    /// </summary>
    public class MSCSupplierSearch : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region Members

        /// <summary>
        /// Static, so one meta DataSet is shared by every instance in the process; _DsMeta is how
        /// the base class reads and replaces it.
        /// </summary>
        private static DataSet _dsMeta;


        /// <summary>
        /// These names are used both as keys for getDataAccessObject and as the table names passed
        /// to FillDaten.
        /// </summary>
        public const string _MSCSupplierSearch = "MSCSupplierSearch";
        public const string _MSCSupplierDetail = "MSCSupplierDetail";
        public const string _SupplierDetail = "SupplierDetail";
        public const string _MSCSupplierDetailScope = "MSCSupplierDetailScope";
        public const string _MSCSupplierDetailSites = "MSCSupplierDetailSites";

        public const string KEY_METADATA_LNG = "MSCSupplierSearchLng";
        public const string _MSCSupplierSearchPA = "MSCSupplierSearchPA";
        #endregion Members

        #region Properties

        /// <summary>
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        ///     Implementiert die Methoden von <see cref="IDataLib" /> zur Datenhaltung.
        /// </summary>
        public MSCSupplierSearch()
        {
        }
        
        #endregion Constructors

        #region Public methods

        /// <summary>
        ///     Sucht die allgemeinen (non-boundary) Stammdaten aus der Datenbank.
        /// </summary>
        public override void GetMetaDaten()
        {
            // Daten Holen.
            DsMeta = new DataSet();

            // Stammdatentabellen neu ermitteln
            IDataAccessLayerBase.IDataAccessObject daoSpezies = getDataAccessObject("MSCSupplierSearchSpecies");
            // Tables.Add is used rather than Merge, which works because DsMeta was just created
            // empty; adding a second table with a name already present throws
            // DuplicateNameException.
            DsMeta.Tables.Add(daoSpezies.GetDatenSuche(null));

            IDataAccessLayerBase.IDataAccessObject daoFishery = getDataAccessObject("MSCSupplierSearchFishery");
            DsMeta.Tables.Add(daoFishery.GetDatenSuche(null));
        }

        /// <summary>
        ///     Sucht die allgemeinen (non-boundary) Stammdaten aus der Datenbank.
        /// </summary>
        public DataSet GetDsMetaDaten()
        {
            // The result goes only to the caller; neither DsMeta nor DsDaten is changed by this
            // method.
            DataSet ds = new DataSet();


            ds.Merge(GetDsMetaDatenLng());

            // Merge adds each result under its own table name, and cleanUpSpecify below looks
            // tables up by these same names, so a different name gives a null table and a
            // NullReferenceException there.
            ds.Merge(getDataAccessObject("COCScopeToFisheryST").GetDaten());
            ds.Merge(getDataAccessObject("COCStorageToFisheryST").GetDaten());
            ds.Merge(getDataAccessObject("COCPresentationToFisheryST").GetDaten());
            ds.Merge(getDataAccessObject("COCMarineActivity").GetDaten(new string[] { "3029122" }));
            ds.Merge(getDataAccessObject("FisheryUmaf").GetDatenSuche(new string[0]));

            // Runs after all merges, because each call edits rows of a table that must already be
            // in ds.
            cleanUpSpecify(ds, "COCScopeToFisheryST");
            cleanUpSpecify(ds, "COCStorageToFisheryST");
            cleanUpSpecify(ds, "COCPresentationToFisheryST");
            cleanUpSpecify(ds, "COCMarineActivity");

            IDataAccessLayerBase.IDataAccessObject daoCountry = getDataAccessObject("MSCSupplierSearchCountry");
            DataTable dt = daoCountry.GetDatenSuche(null);
            // The primary key on ISOCode (and on Bundesland below) lets callers use Rows.Find on
            // these tables; a duplicate value in that column makes setting the key throw.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["ISOCode"] };
            ds.Tables.Add(dt);

            IDataAccessLayerBase.IDataAccessObject daoState = getDataAccessObject("MSCSupplierSearchState");
            dt = daoState.GetDatenSuche(null);
            dt.PrimaryKey = new DataColumn[] { dt.Columns["Bundesland"] };
            ds.Tables.Add(dt);

            // XData holds only a schema with no rows, added last to the returned set.
            ds.Tables.Add(getXData());

            return ds;
        }

        public DataSet GetDsMetaDatenLng()
        {
            DataSet ds = new DataSet();

            return ds;
        }

        /// <summary>
        ///     Liest die Daten aus.
        /// </summary>
        /// <param name="param">0: PK_Attribut, 1: Suchwert</param>
        public void GetDaten(string[] param)
        {
            // All four loads get the same param array, and all use SearchMethod.Identify; only the
            // first one also passes _MSCSupplierDetail.
            FillDaten(getDataAccessObject(_MSCSupplierSearch), _MSCSupplierSearch, param, BusinessLayerBase.BusinessBaseObject.SearchMethod.Identify, _MSCSupplierDetail);
            FillDaten(getDataAccessObject(_MSCSupplierDetailScope), _MSCSupplierDetailScope, param, BusinessLayerBase.BusinessBaseObject.SearchMethod.Identify);
            FillDaten(getDataAccessObject(_MSCSupplierDetailSites), _MSCSupplierDetailSites, param, BusinessLayerBase.BusinessBaseObject.SearchMethod.Identify);
            FillDaten(getDataAccessObject("MSCSupplierDetailFishery"), "MSCSupplierDetailFishery", param, BusinessLayerBase.BusinessBaseObject.SearchMethod.Identify);

            // Copies the meta tables into DsDaten, so readers of DsDaten find the supplier details
            // and the lookup tables in one set.
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        ///     Sucht Lieferanten anhand der Suchkriterien.
        /// </summary>
        public void GetDatenSuche(string name, string nr1, bool hideNotValid, List<string> countries, List<Guid> species, List<int> activities,
             List<Guid> fisheries, string oDataFilter, string oDataSort, bool noDBPaging, int gridPage, int gridPageSize, List<string> states)
        {
            // Clear empties every table in DsDaten but keeps the tables and their schema, so the
            // merges below refill them.
            DsDaten.Clear();

            // Check if someone changed the supplier meta data since last time
            DataTable dtCheckTimeStamp = getDataAccessObject("MSCSupplierSearchTimeStamp").GetDaten();
            DsDaten.Merge(dtCheckTimeStamp);

            // check empty parameter
            if (string.IsNullOrWhiteSpace(name)) name = null; else name = name.Trim();
            if (string.IsNullOrWhiteSpace(nr1)) nr1 = null; else nr1 = nr1.Trim();

            string countriesString = null;
            // A null or empty list gives null; otherwise items are joined with "|", for example
            // ["DE","NO"] gives "DE|NO", activities [3, 7] give "3|7", and Guids are joined in
            // their ToString form.
            if (countries != null && countries.Count > 0) countriesString = string.Join("|", countries);
            string statesString = null;
            if (states != null && states.Count > 0) statesString = string.Join("|", states);
            string speciesString = null;
            if (species != null && species.Count > 0) speciesString = string.Join("|", species);
            string activitiesString = null;
            if (activities != null && activities.Count > 0) activitiesString = string.Join("|", activities);
            string fisheriesString = null;
            if (fisheries != null && fisheries.Count > 0)
            {
                fisheriesString = string.Join("|", fisheries);
            }

            // The eleven values are positional, so their order has to match the procedure's
            // parameters. hideNotValid is sent as "True" or "False" via bool.ToString, while
            // noDBPaging is sent as "1" or "0". The OData filter and sort go in as separate
            // arguments, next to the result table name.
            DataAccessProzedurAdapter prozedurAdapter = getProzedurAdapter(ProzedurAdapter.ProzedurAdapterModul.PersonenSuche,
                ProzedurAdapter.ProzedurAdapterKategorie.MSCSupplierSearch, ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);
            DsDaten.Merge(prozedurAdapter.GetODaten(new string[] {
                name,
                nr1,
                hideNotValid.ToString(), 
                countriesString, 
                speciesString, 
                activitiesString, 
                fisheriesString,
                noDBPaging ? "1" : "0",
                gridPage.ToString(),
                gridPageSize.ToString(),
                statesString},
                _MSCSupplierSearch, oDataFilter, oDataSort));
        }


        /// <summary>
        ///     Schreibt die geänderten Daten in die Datenbank.
        /// </summary>
        public void Update()
        {
        }
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// Remove Specify from bezeichnung 
        /// </summary>
        /// <param name="ds">Data set to clean</param>
        /// <param name="dataTable">Table to clean</param>
        void cleanUpSpecify(DataSet ds, string dataTable)
        {

            DataTable dt = ds.Tables[dataTable];
            foreach (DataRow row in dt.Rows)
            {
                // An ordinal search finds "(Specify)". Replace removes every occurrence and Trim
                // drops the leftover spaces, so "Other (Specify)" becomes "Other". A DBNull value
                // turns into an empty string and is left unchanged.
                if (row["Bezeichnung"].ToString().IndexOf("(Specify)", StringComparison.Ordinal) > -1)
                    row["Bezeichnung"] = row["Bezeichnung"].ToString().Replace("(Specify)", "").Trim();
            }
        }
        /// <summary>
        /// Builds an empty table keyed by a Guid column pk, with string, Guid and long columns; no
        /// rows are added here.
        /// </summary>
        private DataTable getXData()
        {
            DataTable dt = new DataTable("XData");
            DataColumn column = new DataColumn("pk", typeof(Guid));
            dt.Columns.Add(column);
            dt.PrimaryKey = new DataColumn[] { column };

            dt.Columns.Add(new DataColumn("fk_country", typeof(string)));
            dt.Columns.Add(new DataColumn("fk_state", typeof(string)));
            dt.Columns.Add(new DataColumn("fk_species", typeof(Guid)));
            dt.Columns.Add(new DataColumn("fk_activity", typeof(long)));
            dt.Columns.Add(new DataColumn("fk_underAssessmentFishery", typeof(long)));
            dt.Columns.Add(new DataColumn("fk_species_l", typeof(Guid)));
            return dt;
        }
        #endregion Private methods


    }
}
