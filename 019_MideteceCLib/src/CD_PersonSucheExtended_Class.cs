/*
 * Wraps a PersonSuche object to run a person search that can first load extra data, and exposes
 * the resulting tables. Callers register ExtendedSearchItem entries in SearchItems through the
 * indexer. If there are no entries, GetDaten forwards plain search arguments to
 * PersonSuche.GetDaten. Otherwise it loads every entry through its data access object and then
 * calls GetPersonSucheEx with the PK_Suche Guid created in the constructor. Either way it assigns
 * the wrapped object's DsDaten to DsDaten, which the table properties then read.
 * ensureTempPersonDaten adds a one-row TempPersonDaten table to the wrapped data set only when
 * that table is absent.
 */
using System;
using System.Collections.Generic;
using System.Data;

using BusinessLayerBase;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

using IDAL = global::IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Describes one extra load: which data access object to call, under which table name, with
    /// which arguments, and whether the result goes through addDsTable. Items order by
    /// DataAccesOblectName alone, so two items with the same object name compare as equal.
    /// </summary>
    public class ExtendedSearchItem : IComparable<ExtendedSearchItem>
    {
        public readonly string DataAccesOblectName;

        public readonly string TableName;

        public string[] SearchParams { get; set; }

        public readonly bool AddToDsTables;

        /// <summary>
        /// Shorthand that passes addToDsTables as false, so GetDaten calls the data access object
        /// directly instead of addDsTable.
        /// </summary>
        public ExtendedSearchItem(string dataAccessObjectName, string tableName, params string[] searchParams)
            : this(dataAccessObjectName, tableName, false, searchParams)
        {
        }

        public ExtendedSearchItem(string dataAccessObjectName, string tableName, bool addToDsTables, params string[] searchParams)
        {
            this.DataAccesOblectName = dataAccessObjectName;
            this.TableName = tableName;
            this.AddToDsTables = addToDsTables;
            this.SearchParams = searchParams;
        }

        /// <summary>
        /// Throws if other is null or if this item's DataAccesOblectName is null, because both are
        /// dereferenced.
        /// </summary>
        public int CompareTo(ExtendedSearchItem other)
        {
            return DataAccesOblectName.CompareTo(other.DataAccesOblectName);
        }
    }

    public class PersonSucheExtended : eCDataLib,  IDataLib
	{
        /// <summary>
        /// Name of the main result table read by DtPersonSuche.
        /// </summary>
        public const string PERSONSUCHE = "PersonSuche";     
        
        /// <summary>
        /// Static, so every PersonSucheExtended instance shares one meta data set.
        /// </summary>
        static DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Loads nothing; the constructor takes DsMeta from the wrapped PersonSuche instead.
        /// </summary>
        public override void GetMetaDaten()
        {
        }

        /// <summary>
        /// Default construction creates its own PersonSuche, passing true.
        /// </summary>
        public PersonSucheExtended()
            : this(new PersonSuche(true))
        {
        }

        public PersonSucheExtended(PersonSuche objPersonSuche)
        {
            this.ObjPersonSuche = objPersonSuche;

            // A null PersonSuche is accepted here and leaves DsMeta unset, but GetDaten and
            // DtHilUnterGruppe dereference ObjPersonSuche and would then throw.
            if (objPersonSuche != null)
            {
                this.DsMeta = ObjPersonSuche.DsMetaDaten;
            }

            SearchItems = new Dictionary<string, ExtendedSearchItem>();
            // Each instance gets a fresh Guid that identifies its search in the GetPersonSucheEx
            // call.
            PK_Suche = Guid.NewGuid();
        }

        public Guid PK_Suche { get; set; }
        public PersonSuche ObjPersonSuche { get; set; }
        public Dictionary<string, ExtendedSearchItem> SearchItems { get; private set; }
        /// <summary>
        /// Reading an unknown key returns null instead of throwing. Writing replaces any existing
        /// entry, so a key holds at most one item.
        /// </summary>
        public ExtendedSearchItem this[string index]
        {
            get { return SearchItems.ContainsKey(index) ? SearchItems[index] : null; }
            set
            {
                if (SearchItems.ContainsKey(index))
                    SearchItems.Remove(index);
                SearchItems.Add(index, value);
            }
        }

        /// <summary>
        /// Returns null when DsDaten holds no PersonSuche table.
        /// </summary>
        public DataTable DtPersonSuche
        {
            get { return DsDaten.Tables[PERSONSUCHE]; }
        }

        /// <summary>
        /// Table für die Personendaten die anderen Tabelle zuerst einmal reinladen, zb Verband, Abo,..
        /// </summary>
        public DataTable DtTempPersonDaten
        {
            get { return DsDaten.Tables["TempPersonDaten"]; }
        }

        public DataTable DtHilUnterGruppe
        {
            get { return ObjPersonSuche.DsDaten.Tables["hilUnterGruppe"]; }
        }

        /// <summary>
        /// With no search items, the arguments go to PersonSuche.GetDaten in a fixed order, with a
        /// constant false in fourth place. inAuswahlSuchen and checkCustomer are unused on that
        /// path. Example: "Mai", 3, false, true, 1 gives {"Mai","3","False","False","True","1"}.
        /// </summary>
        public DataSet GetDaten(string filterText, int fk_Gruppe, bool delFlag, bool alle, bool inAuswahlSuchen, int selectedMandant, bool checkCustomer = false)
        {
            if (SearchItems.Count == 0)
                ObjPersonSuche.GetDaten(new string[] { filterText, fk_Gruppe.ToString(), delFlag.ToString(), false.ToString(), alle.ToString(), selectedMandant.ToString() });
            else
            {
                foreach (var searchItem in SearchItems.Values)
                {
                    // The third argument to addDsTable is true only outside a web application.
                    if (searchItem.AddToDsTables)
                        this.addDsTable(searchItem.DataAccesOblectName, searchItem.TableName, !IDAL.ApplicationSettings.IsWebApp, searchItem.SearchParams);
                    else
                    {
                        using (DataTable dt = getDataAccessObject(searchItem.DataAccesOblectName).GetDaten(searchItem.SearchParams))
                        {

                        }
                    }

                }

                // Runs only after every item has been loaded and identifies the search by
                // PK_Suche. filterText, fk_Gruppe and alle are not passed on this path.
                ObjPersonSuche.GetPersonSucheEx(PK_Suche.ToString(), delFlag.ToString(), inAuswahlSuchen,selectedMandant.ToString(), checkCustomer.ToString());

            }
               
            // The assignment also serves as the return value, so callers get the wrapped object's
            // data set.
            return DsDaten = ObjPersonSuche.DsDaten;
        }

        /// <summary>
        /// Hauptdaten Laden
        /// </summary>
        /// <param name="param">ID</param>
        public void GetDaten(string[] param)
        {

            // Passes the arguments through unchanged and adopts the wrapped data set, like the
            // no-item path of the other overload.
            ObjPersonSuche.GetDaten(param);
            DsDaten = ObjPersonSuche.DsDaten;
        }
		
		public void refreshUntergruppen(int pk_Gruppe)
		{
			// Loads the PersonSucheUnterGruppen data for one group under the table name
			// hilUnterGruppe.
			addDsTable("PersonSucheUnterGruppen", "hilUnterGruppe", false, pk_Gruppe.ToString());
		}

        public void Update()
        {
        }

        public DataSet getWebDataSet()
        {
            return ObjPersonSuche.DsDaten;
        }

        /// <summary>
        /// Builds the table only when the wrapped data set lacks it, then adds exactly one row for
        /// the given Guid. A later call with a different Guid returns the existing table unchanged,
        /// with no row for the new Guid.
        /// </summary>
        public DataTable ensureTempPersonDaten(Guid pk_Suche)
        {
            

            DataTable dt = ObjPersonSuche.DsDaten.Tables["TempPersonDaten"];
            if (dt == null)
            {
                dt = DataTableDescriptor.makeSureTableExists(ObjPersonSuche.DsDaten, "TempPersonDaten", "PK_Suche",
                        new DataColumnDescriptor("PK_Suche", typeof(Guid), pk_Suche),
                        new DataColumnDescriptor("AktivateSearch", typeof(bool),false),
                        new DataColumnDescriptor("TblPerson", typeof(string)),
                        new DataColumnDescriptor("Anrede", typeof(string)),
                        new DataColumnDescriptor("Titel", typeof(string)),
                        new DataColumnDescriptor("RechtsForm", typeof(int)),
                        new DataColumnDescriptor("Sprache", typeof(string)),
                        new DataColumnDescriptor("Nachname", typeof(string)),
                        new DataColumnDescriptor("Vorname", typeof(string)),
                        new DataColumnDescriptor("HausName", typeof(string)),
                        new DataColumnDescriptor("Zusatz", typeof(string)),
                        new DataColumnDescriptor("Del", typeof(bool), false),
                        new DataColumnDescriptor("ShowInWeb", typeof(bool)),
                        new DataColumnDescriptor("Ausgecheckt", typeof(bool)),
                        new DataColumnDescriptor("TblAdresse", typeof(string)),
                        new DataColumnDescriptor("FK_ZustellService", typeof(int)),
                        new DataColumnDescriptor("Strasse", typeof(string)),
                        new DataColumnDescriptor("Strasse2", typeof(string)),
                        new DataColumnDescriptor("Land", typeof(string)),
                        new DataColumnDescriptor("PLZ", typeof(string)),
                        new DataColumnDescriptor("Ort", typeof(string)),
                        new DataColumnDescriptor("Gemeinde", typeof(string)),
                        new DataColumnDescriptor("Bezirk", typeof(string)),
                        new DataColumnDescriptor("Bundesland", typeof(string)),
                        new DataColumnDescriptor("FK_AdressSuchArt", typeof(int), 0),
                        new DataColumnDescriptor("FK_Adressart", typeof(int), 0),
                        new DataColumnDescriptor("TblKontakte", typeof(string)),
                        new DataColumnDescriptor("Kontakte", typeof(string)),
                        new DataColumnDescriptor("Telefon", typeof(string)),
                        new DataColumnDescriptor("Fax", typeof(string)),
                        new DataColumnDescriptor("EMail", typeof(string)),
                        new DataColumnDescriptor("Anmerkung", typeof(string))
                        );

                DataRow dr = dt.NewRow();
                // The row carries the caller's Guid in PK_Suche, the column named as key in
                // makeSureTableExists.
                dr["PK_Suche"] = pk_Suche;
                dt.Rows.Add(dr);
            }
            return dt;
        }
    }
}
