/*
 * Loads a user-group-to-group table and three dependent tables into DsDaten, and saves all four in
 * one transaction. Each dependent table is added once. After that, its DefaultView.RowFilter
 * narrows it to one parent key, so switching parents neither reloads nor drops rows. GetDaten must
 * run before the filter methods or Update, because those index DsDaten tables by name. The
 * metadata holds the LaenderKontinent helper table and the AlleLaender list.
 */
namespace Midetec.eCLib
{
    using ValnoVio.eCInterfaces;
    using System;
    using System.Data;
    using System.Linq;

    public class AdminContactSearch : eCDataLib, IDataLib
    {
        /// <summary>
        /// This field is static, so whatever the base class stores through _DsMeta is shared by
        /// every instance of this class.
        /// </summary>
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

        public AdminContactSearch() : base() { }

        /// <summary>
        /// Builds a new metadata set on every call. The AlleLaender table goes in exactly as its
        /// data access object returns it.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet localMetaDs = DsMeta;

            try
            {
                localMetaDs.Tables.Add(GetHilfsDaten("LaenderKontinent", true, StDeletedRow.Show));

                var metaDataSet = getDataAccessObject("AlleLaender");
                localMetaDs.Tables.Add(metaDataSet.GetDaten());
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        public void GetDaten(string[] param)
        {
            try
            {
                // Clear removes rows but keeps the tables. When DsDaten holds no dependent tables
                // yet, the three Contains checks below are false, and the calls at the end add
                // those tables instead.
                DsDaten.Clear();
                DsDaten.Merge(RegisterAutoSetPK(addDsTable("UsergruppeZuGruppe")));

                // Child tables kept by Clear are emptied, so their rows are loaded again here.
                if (DsDaten.Tables.Contains("UsergruppeZuGruppeExcludedGroups"))
                    DsDaten.Merge(RegisterAutoSetPK(addDsTable("UsergruppeZuGruppeExcludedGroups", "UsergruppeZuGruppeExcludedGroups", true, true, new string[]{ null })));
                if (DsDaten.Tables.Contains("UsergruppeZuGruppeZuCountries"))
                    DsDaten.Merge(RegisterAutoSetPK(addDsTable("UsergruppeZuGruppeZuCountries", "UsergruppeZuGruppeZuCountries", true, true, new string[] { null })));
                if (DsDaten.Tables.Contains("UsergruppeZuGruppeZuCountriesZuGruppe"))
                    DsDaten.Merge(RegisterAutoSetPK(addDsTable("UsergruppeZuGruppeZuCountriesZuGruppe", "UsergruppeZuGruppeZuCountriesZuGruppe", true, true, new string[]{null})));

                // With null, the filter text becomes FK_UsergruppeZuGruppe = '' because null
                // concatenates as an empty string. Each view stays narrowed to that empty key
                // until a parent key is passed.
                GetUserGruppeZuGruppeExcludedGroups(null);
                GetUsergruppeZuGruppeZuCountries(null);
                GetUsergruppeZuGruppeZuCountriesZuGruppe(null);
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        public void GetUserGruppeZuGruppeExcludedGroups(string FK_UsergruppeZuGruppe)
        {
            // Each child table is loaded here only once. Later calls change only the view filter, so
            // pending edits are kept.
            if (!DsDaten.Tables.Contains("UsergruppeZuGruppeExcludedGroups"))
                DsDaten.Merge(RegisterAutoSetPK(addDsTable("UsergruppeZuGruppeExcludedGroups", "UsergruppeZuGruppeExcludedGroups", true, true, new string[]{ null })));

            // Only the view is narrowed. The table still holds the rows of every parent, and
            // Update writes the whole table.
            DsDaten.Tables["UsergruppeZuGruppeExcludedGroups"].DefaultView.RowFilter = "FK_UsergruppeZuGruppe = '" + FK_UsergruppeZuGruppe + "'";
        }

        public void GetUsergruppeZuGruppeZuCountries(string FK_UsergruppeZuGruppe)
        {
            if (!DsDaten.Tables.Contains("UsergruppeZuGruppeZuCountries"))
                DsDaten.Merge(RegisterAutoSetPK(addDsTable("UsergruppeZuGruppeZuCountries", "UsergruppeZuGruppeZuCountries", true, true, new string[] { null })));

            DsDaten.Tables["UsergruppeZuGruppeZuCountries"].DefaultView.RowFilter = "FK_UsergruppeZuGruppe = '" + FK_UsergruppeZuGruppe + "'";

            // These are set after every load, so no row can be added to the countries table
            // without both a Country and an FK_STLaender value.
            DsDaten.Tables["UsergruppeZuGruppeZuCountries"].Columns["Country"].AllowDBNull = false;
            DsDaten.Tables["UsergruppeZuGruppeZuCountries"].Columns["FK_STLaender"].AllowDBNull = false;
        }

        public void GetUsergruppeZuGruppeZuCountriesZuGruppe(string FK_UsergruppeZuGruppeZuCountries)
        {
            if (!DsDaten.Tables.Contains("UsergruppeZuGruppeZuCountriesZuGruppe"))
                DsDaten.Merge(RegisterAutoSetPK(addDsTable("UsergruppeZuGruppeZuCountriesZuGruppe", "UsergruppeZuGruppeZuCountriesZuGruppe", true, true, new string[]{null})));

            // This filters on FK_UsergruppeZuGruppeZuCountries rather than FK_UsergruppeZuGruppe,
            // so the caller passes a different key here than to the two methods above.
            DsDaten.Tables["UsergruppeZuGruppeZuCountriesZuGruppe"].DefaultView.RowFilter = "FK_UsergruppeZuGruppeZuCountries = '" + FK_UsergruppeZuGruppeZuCountries + "'";
        }
        
        public void Update()
        {
            // All four data access objects are obtained before the try block, so a failure here
            // skips both BeginnTran and the rollback.
            IDataAccessLayerBase.IDataAccessObject daoUsergruppeZuGruppe = getDataAccessObject("UsergruppeZuGruppe", true);
            IDataAccessLayerBase.IDataAccessObject daoUsergruppeZuGruppeExcludedGroups = getDataAccessObject("UsergruppeZuGruppeExcludedGroups", true);
            IDataAccessLayerBase.IDataAccessObject daoUsergruppeZuGruppeZuCountries = getDataAccessObject("UsergruppeZuGruppeZuCountries", true);
            IDataAccessLayerBase.IDataAccessObject daoWertAblauf = getDataAccessObject("UsergruppeZuGruppeZuCountriesZuGruppe", true);
            try
            {
                BeginnTran();
                // The parent table is written first, then the two tables filtered by the group
                // key, then the table filtered by the countries key.
                daoUsergruppeZuGruppe.Update(DsDaten.Tables["UsergruppeZuGruppe"]);
                daoUsergruppeZuGruppeExcludedGroups.Update(DsDaten.Tables["UsergruppeZuGruppeExcludedGroups"]);
                daoUsergruppeZuGruppeZuCountries.Update(DsDaten.Tables["UsergruppeZuGruppeZuCountries"]);
                daoWertAblauf.Update(DsDaten.Tables["UsergruppeZuGruppeZuCountriesZuGruppe"]);
                CommitTran();
            }
            catch (Exception exp)
            {
                // Rolls back the transaction opened above before rethrowing the error to the
                // caller.
                RollBackTran();
                throw exp;
            }
        }
    }
}
