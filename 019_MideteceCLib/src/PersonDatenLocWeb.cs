/*
 * Loads a person's localized data for editing: the person's languages, the per-language person
 * texts and the per-language address texts, plus copies of the person and address records. The
 * selected language and address set the row filters of the default views, so a caller bound to
 * those views sees one language for one address. Update writes the person and address
 * localizations in one transaction. Two helper methods call stored procedures and return a
 * person's localizations for one language, or the language name for a key.
 */
using System;
using System.Data;
using System.Linq;
using ValnoVio.eCInterfaces;
using System.Data.OleDb;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    using Midetec.Core;
    using Midetec.Core.Data;

    public class PersonDatenLocWeb : eCDataLib
    {
        #region Public Properties

        public const string DataTableNamePersonSprachen = "PersonSprachenLoc";
        public const string DataTableNamePersonPlaceholder = "PersonPlaceholder";
        public const string DataTableNameAdresseDatenLoc = "AdresseDatenLoc";
        public const string DataTableNamePersonDatenLoc = "PersonDatenLoc";
        public DataTable DtPersonSprachenLoc { get => GetDataTable(DataTableNamePersonSprachen); }
        public DataTable DtPersonDatenLoc { get => GetDataTable(DataTableNamePersonDatenLoc); }
        public DataTable DtAdresseDatenLoc { get => GetDataTable(DataTableNameAdresseDatenLoc); }

        /// <summary>
        /// Set only through SelectSprache and SelectAdresse; both are used to build the row
        /// filters.
        /// </summary>
        public int PkSpracheSelected { get; private set; }
        public Guid PkAdresseSelected { get; private set; }

        #endregion
        #region Public Methods
        public PersonDatenLocWeb()
        {
            // default
        }
        #endregion

        #region Overrides/Implementations

        /// <summary>
        /// Static, so the language list in the meta data set is shared by all instances.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetAlleSprachen("AlleSprachen"));
        }

        #endregion
        #region Public Methods

        public void GetDaten(Guid pkPerson, bool init = false)
        {
            // All three tables are loaded by the same person key.
            addDsTable(DataTableNamePersonSprachen, new string[] { pkPerson.ToString() });
            addDsTable(DataTableNamePersonDatenLoc, new string[] { pkPerson.ToString() });
            addDsTable(DataTableNameAdresseDatenLoc, new string[] { pkPerson.ToString() });


            bool any = true;
            // A person without languages gets a placeholder row, and any is set to false so that
            // the views are later filtered to show nothing.
            if (DtPersonSprachenLoc.Rows.Count == 0)
            {
                InsertRowForNothingSelected(DtPersonSprachenLoc);
                any = false;
            }

            // Person, Adresse
            Person person = new Person();
            person.GetDaten(pkPerson);
            addDsTable(person.DtPerson.Copy()); // Copy. Sonst kann Person.UpdateDaten nicht mehr aus sich selbst die Daten holen und updaten.
            Adresse adresse = new Adresse();
            adresse.GetDaten(pkPerson);
            addDsTable(adresse.DtAdresse.Copy());
            // PkAdresseSelected mit aktueller Standardadresse initialisieren.
            foreach (DataRow row in adresse.DtAdresse.Rows)
                if (row.FieldI<bool>("Standard", false))
                {
                    // The first address marked Standard wins; if none is marked, PkAdresseSelected
                    // keeps its previous value, which is Guid.Empty on a new instance.
                    PkAdresseSelected = row.FieldI("PK_Adresse", default(Guid));
                    break;
                }
            
            // With init and languages present, the first language row is selected; with no
            // languages, SelectSprache(0) runs; with init false and languages present, the current
            // selection and filters stay as they are.
            if (init && any)
            {
                // Select the first one
                foreach (DataRow row in DtPersonSprachenLoc.Rows)
                {
                    // The first row in table order decides the language, e.g. a first row with
                    // PK_Sprache 2 makes 2 the selected language.
                    SelectSprache(row.FieldI<int>("PK_Sprache", 0));
                    break; //only take the first row
                }
            }
            else if (!any)
                SelectSprache(0);
        }

        /// <summary>
        /// Sprachwechsel
        /// </summary>
        public bool SelectSprache(int pkSprache)
        {
            // The key is appended as a number, e.g. 2 gives the filter "FK_Sprache=2"; any rows
            // found means the language exists for this person.
            bool any = DtPersonDatenLoc.Select("FK_Sprache=" + pkSprache).Any(); //Languages are there logically.
            if (any)
            {
                // Sprache wechseln
                PkSpracheSelected = pkSprache;
                // The address filter combines the language with the current address, e.g.
                // "Fk_Sprache=2 AND FK_Adresse='…'".
                DtPersonDatenLoc.DefaultView.RowFilter = "FK_Sprache=" + pkSprache;

                //adresse
                DtAdresseDatenLoc.DefaultView.RowFilter = "Fk_Sprache=" + pkSprache + string.Format(" AND FK_Adresse='{0}'", PkAdresseSelected);
            }
            else
            {
                // Sprache löschen.
                // PkSpracheSelected bleibt unverändert. Damit es in Update() nicht kaputtgemacht wird.
                DtPersonDatenLoc.DefaultView.RowFilter = "FK_Sprache=-1";
                // Filtering on -1 hides the rows of the previously selected language in both
                // views.
                DtAdresseDatenLoc.DefaultView.RowFilter = "Fk_Sprache=-1";
            }
            return any;
        }

        /// <summary>
        /// Adresswechsel
        /// </summary>
        public void SelectAdresse(Guid pkAdresse)
        {
            // The language selection is kept; only the address part of the filters changes, both
            // on the localized address view and on the Adresse table.
            PkAdresseSelected = pkAdresse;

            DtAdresseDatenLoc.DefaultView.RowFilter = "Fk_Sprache=" + PkSpracheSelected + string.Format(" AND FK_Adresse='{0}'", PkAdresseSelected);
            DsDaten.Tables["Adresse"].DefaultView.RowFilter = string.Format("PK_Adresse = '{0}'", PkAdresseSelected);
        }

        /// <summary>
        /// Runs the procedure for the person, filters its result on SpracheLoc, and returns a new
        /// table holding only the matching rows in view order.
        /// </summary>
        public DataTable GetUserSelectedLocalisation(Guid PkPerson, string selectedSprache)
        {
            string tableName = "PersonPersonenDatenLocStammDatenLoc";
            DataTable allLocalisations = ExecuteProcedur("eCert_PersonPersonenDatenLocStammDatenLoc@Sel",
                new ProzedurParameter[] { new ProzedurParameter("@PK_Person", PkPerson) });
            allLocalisations.TableName = tableName;

            allLocalisations.DefaultView.RowFilter = string.Format("SpracheLoc ='{0}'", selectedSprache);
            DataTable finalTable = allLocalisations.DefaultView.ToTable();
            return finalTable;
        }

        public string GetSpracheStringVonPk(Guid PkPerson, string pkSprache)
        {
            // Returns Sprache that has been selected.
            string tableName = "PersonPersonenDatenLocStammDatenAllLanguages";
            DataTable allLocalisations = ExecuteProcedur("eCert_PersonPersonenDatenLocStammDatenAllLanguages@Sel",
                new ProzedurParameter[] { new ProzedurParameter("@PK_Person", PkPerson) });
            allLocalisations.TableName = tableName;

            // pkSprache is inserted into the filter as a number; if no row matches, the [0] index
            // throws an IndexOutOfRangeException.
            DataRow[] userSelectedRow = allLocalisations.Select(string.Format("PK_Sprache = {0}", pkSprache));

            return userSelectedRow[0].FieldI<string>("Sprache",null); ;
        }

        public void Update()
        {
            try
            {
                // Only PersonDatenLoc and AdresseDatenLoc are written; the language table and the
                // copied person and address tables are not saved here.
                IDataAccessObject daoPPdatenDatenLoc = getDataAccessObject(DataTableNamePersonDatenLoc);
                IDataAccessObject daoAPdatenDatenLoc = getDataAccessObject(DataTableNameAdresseDatenLoc);

                BeginnTran();
                daoPPdatenDatenLoc.Update(DtPersonDatenLoc);
                daoAPdatenDatenLoc.Update(DtAdresseDatenLoc);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion
    }
}
