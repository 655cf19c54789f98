/*
 * Supports an extended person search with saved filters. The constructor adds an empty
 * FilterSettings table to DsDaten, and GetMetaDaten loads lookup tables for groups, seasons,
 * number kinds and countries. Each loader clears DsDaten, loads its table and merges the metadata
 * back in. AddNewFilter, UpdateFilter and DeleteFilter edit the saved-filter table in memory, and
 * Update writes it back in a transaction. getPrintJobId stores a filter as a print job and returns
 * its id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;
using System.Data.SqlClient;

namespace Midetec.eCLib
{
    public class PersonSucheExtendedWeb : eCDataLib, IDataLib
    {
        #region Member

        /// <summary>
        /// Also the data access name and the base of the print-job procedure name and of the key
        /// column PK_PersonSucheExtendedWeb.
        /// </summary>
        public static string TABLE_NAME = "PersonSucheExtendedWeb";
        /// <summary> Name der Filter Tabelle </summary>
        public static string FILTER_NAME = "PersonSucheExtendedWebFilter";
        /// <summary> SessionKey für die verfügbaren Filterwerte  </summary>
        public static string ITEMS_KEY = "PEX_ITEMS_KEY";
        /// <summary> SessionKey für die gesetzten Filterwerte </summary>
        public static string FILTER_KEY = "PEX_FILTER_KEY";
        /// <summary> TEMP Filter Name  </summary>
        public static string TEMP_ID = "TEMP";

        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return PersonSucheExtendedWeb._dsMeta; }
            set { PersonSucheExtendedWeb._dsMeta = value; }
        }

        #endregion

        #region Konstruktors

        public PersonSucheExtendedWeb()
        {
            // Filter Elemente, welche dem ExtendedComboBox zugewiesen werden
            DataTable dataTable = new DataTable("FilterSettings");
            dataTable.Columns.Add(new DataColumn("id", typeof(string)));
            dataTable.Columns.Add(new DataColumn("key", typeof(string)));
            dataTable.Columns.Add(new DataColumn("value", typeof(string)));
            dataTable.Columns.Add(new DataColumn("group", typeof(string)));
            dataTable.Columns.Add(new DataColumn("type", typeof(string)));
            dataTable.Columns.Add(new DataColumn("filterText", typeof(string)));
            dataTable.Columns.Add(new DataColumn("groupSort", typeof(int)));
            dataTable.Columns.Add(new DataColumn("groupText", typeof(string)));
            dataTable.Columns.Add(new DataColumn("firstInGroup", typeof(bool)));
            dataTable.Columns.Add(new DataColumn("connectType", typeof(string)));
            // The table lives in DsDaten, so later DsDaten.Clear calls empty its rows but keep
            // these columns.
            DsDaten.Tables.Add(dataTable);
        }

        public PersonSucheExtendedWeb(DataSet daten): this()
        {
            Daten = daten;
        }

        #endregion

        /// <summary>
        /// Null if DsDaten no longer contains a FilterSettings table.
        /// </summary>
        public DataTable FilterSettings
        {
            get { return DsDaten.Tables["FilterSettings"]; }
        }

        /// <summary>
        /// Tabellen holen
        /// </summary>
        public override void GetMetaDaten()
        {
            // daten is the DataSet just assigned to DsMeta, so the tables added below form the
            // metadata.
            DataSet daten = DsMeta = new DataSet();

            IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject("GruppeCmb");
            daten.Tables.Add(oDao.GetDaten(new string[] { "0", null, null, "1" }, "hilGruppe"));

            DataTable dt = GetKonZertSaison("KonZertSaison", true);
            // A primary key on each lookup table lets DataSet.Merge update matching rows instead
            // of appending duplicates when the metadata is merged into DsDaten again.
            dt.Columns["Reihung"].ColumnName = "RReihung";
            dt.PrimaryKey = new DataColumn[] { dt.Columns["RReihung"] };
            daten.Tables.Add(dt);

            dt = GetNummerArtByNumber("NummerArtByNumber", true, 1);
            dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_NummerArt"] };
            daten.Tables.Add(dt);


            dt = GetLaender("StLaender");
            dt.PrimaryKey = new DataColumn[] { dt.Columns["ISOCode"] };
            daten.Tables.Add(dt);
            daten.Tables.Add(GetHilfsDatenLeer("LaenderKontinent", StDeletedRow.Show));
            daten.Tables.Add(GetHilfsDatenLeer("LaenderKategorie", StDeletedRow.Show));
        }

        public void GetDaten(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject(TABLE_NAME);
            DsDaten.Clear();
            // The result is renamed to PersonSuche, and the metadata tables are merged after it.
            DataTable dt = oDao.GetDaten(param);
            dt.TableName = "PersonSuche";
            DsDaten.Merge(dt);

            DsDaten.Merge(DsMetaDaten);
        }

        public void GetDatenSuche(bool quickSearch = false)
        {
            IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject(TABLE_NAME);
            DsDaten.Clear();
            // quickSearch is sent as its string form, True or False, as the only search parameter.
            DataTable dt = oDao.GetDatenSuche(new string[] { quickSearch.ToString() });
            DsDaten.Merge(dt);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Holt die Farmnamen für die Personensuche nach Unternehmensbezeichnung
        /// </summary>
        /// <param name="name">Name des zu suchenden Unternehmens</param>
        public void GetDatenSucheFarm(string name, string country)
        {
            FillDaten("PersonFarm", new string[] { name, country }, BusinessBaseObject.SearchMethod.EQUAL);
            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {

            // Only the saved-filter table is written, so edits made by AddNewFilter, UpdateFilter
            // and DeleteFilter become permanent here; a failure rolls back before rethrowing.
            IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject(TABLE_NAME, true);

            try
            {
                BeginnTran();
                oDao.Update(DsDaten.Tables[TABLE_NAME]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public int getPrintJobId(string filter, bool isQuickSearch)
        {
            int printJobId = 0;
            try
            {
                BeginnTran();
                IDataAccessLayerBase.ProzedurParameter filterParameter = new IDataAccessLayerBase.ProzedurParameter("filter", filter);
                IDataAccessLayerBase.ProzedurParameter isQuickSearchParameter = new IDataAccessLayerBase.ProzedurParameter("isQuickSearch", isQuickSearch);
                IDataAccessLayerBase.ProzedurParameter printJobIDParameter = new IDataAccessLayerBase.ProzedurParameter("PrintJobID", 0);
                IDataAccessLayerBase.ProzedurParameter fkUserParameter = new IDataAccessLayerBase.ProzedurParameter("FK_User", BusinessBaseObject.Ticket.User.FK_Person);
                // PrintJobID starts as 0; the new id is read from the first row of the first
                // result table, and 0 is returned when no row comes back.
                DataSet returnDatenTables = ExecuteProcedurDS("eCert_" + TABLE_NAME + "PrintJob@Ins", new IDataAccessLayerBase.ProzedurParameter[] { filterParameter, isQuickSearchParameter, printJobIDParameter, fkUserParameter }, BusinessBaseObject.Ticket.Sprache);
                CommitTran();
                if (returnDatenTables.Tables.Count > 0 && returnDatenTables.Tables[0].Rows.Count > 0)
                    printJobId = int.Parse(returnDatenTables.Tables[0].Rows[0]["PrintJobID"].ToString());
                return printJobId;
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Filter holen/aktualisieren
        /// </summary>
        /// <param name="context">Filter Kontext Name</param>
        /// <param name="filter">Filter ID</param>
        /// <param name="filterTableName">Zutweisender Tabellenname im Dataset</param>
        public void GetDatenFilter(string context, string filter, string filterTableName = null)
        {
            // Tabelle erstmal leeren
            if (string.IsNullOrEmpty(filterTableName))
            {
                filterTableName = FILTER_NAME;

                // Clearing and dropping the filter table happen only on this default path. With an
                // explicit name, as in GetDatenFilterQuickSearch, earlier tables and rows stay.
                DsDaten.Clear();

                if (DsDaten.Tables.Contains(FILTER_NAME))
                    DsDaten.Tables.Remove(FILTER_NAME);
            }

            // Tabelle neu befüllen
            addDsTable(FILTER_NAME, filterTableName, filterTableName.Equals(FILTER_NAME), new string[] { context, filter });
            
            // Wenn der PK leer ist, Spalten für den PK setzen
            if (DsDaten.Tables[filterTableName].PrimaryKey.Length == 0)
                DsDaten.Tables[filterTableName].PrimaryKey = new DataColumn[] { DsDaten.Tables[filterTableName].Columns["pk"] };

            // MetaDaten rein
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Hinzufügen eines neuen FIlters
        /// </summary>
        /// <param name="id">ID des Filters</param>
        /// <param name="filter">Filter </param> 
        /// <returns>Neue Kennung des Filters</returns>
        public Guid AddNewFilter(string id, string filter, bool quickSearch = false)
        {
            Guid retVal = Guid.Empty;
            // nur hinzufügen, wenn die Filtertabelle vorhanden ist
            if (DsDaten.Tables.Contains(TABLE_NAME))
            {
                // Nothing is added and Guid.Empty is returned when the saved-filter table is
                // absent. Temp is true only when id equals TEMP exactly, case-sensitively. The row
                // exists only in memory until Update.
                retVal = Guid.NewGuid();

                DataRow newRow = DsDaten.Tables[TABLE_NAME].NewRow();
                newRow["PK_" + TABLE_NAME] = retVal;
                newRow["ID"] = id;
                newRow["Temp"] = id.Equals(TEMP_ID);
                newRow["Filter"] = filter;
                newRow["QuickSearch"] = quickSearch;
                // PK_User is parsed as a Guid string, so a malformed value throws FormatException.
                newRow["FK_User"] = new Guid(Ticket.User.PK_User);
                DsDaten.Tables[TABLE_NAME].Rows.Add(newRow);
            }
            return retVal;
        }

        /// <summary>
        /// Aktualisieren eines Filter
        /// </summary>
        /// <param name="id">ID des Filters</param>
        /// <param name="filter">Filter </param> 
        /// <returns>Kennung des Filters</returns>
        public Guid UpdateFilter(string id, string filter)
        {
            Guid retVal = Guid.Empty;

            // Single quotes are doubled so id stays a literal in the Select expression; for
            // example a'b becomes 'a''b'. Only the first matching row is changed.
            DataRow[] dataRows = DsDaten.Tables[TABLE_NAME].Select(string.Format("ID='{0}'", id.Replace("'", "''")));

            // Filter nicht vorhanden, dann neu anlegen
            if (dataRows.Length == 0)
            {
                retVal = AddNewFilter(id, filter);
            }
            else
            {
                retVal = (Guid)dataRows[0][string.Format("PK_{0}", TABLE_NAME)];
                dataRows[0]["Filter"] = filter;
            }
            return retVal;
        }

        /// <summary>
        /// Löschen eines Filters
        /// </summary>
        /// <param name="pk">Kennung des Filters</param>
        /// <returns>Wurde Filter gelöscht</returns>
        public bool DeleteFilter(Guid pk)
        {
            // Rows.Find searches the table's primary key and throws if none is set. Delete removes
            // an Added row at once and only marks other rows as Deleted, so Update must follow. A
            // true result means a row was found, not that the database changed.
            DataRow dataRow = DsDaten.Tables[TABLE_NAME].Rows.Find(pk);
            if (dataRow != null)
                dataRow.Delete();

            return dataRow != null;
        }

        /// <summary>
        /// Tabelle für Löschen erstellen
        /// </summary>
        /// <param name="context">Kontext</param>
        /// <param name="items">Löschfilter</param>
        public void BuildDatenDelete(string context, string items)
        {
            // Daten löschen
            DsDaten.Clear();

            // Tabelle für aktuelle Filterwerte anlegen
            addDsTable(FILTER_NAME, new string[] { context, Ticket.User.PK_User });
            DataTable table = DsDaten.Tables[FILTER_NAME];

            // Wenn der PK leer ist, Spalten für den PK setzen
            if (table.PrimaryKey.Length == 0)
                table.PrimaryKey = new DataColumn[] { DsDaten.Tables[FILTER_NAME].Columns["pk"] };

            // zusätzlich brauchen wir noch eine Spalte, welche anzeigt, dass wir die Datensätze löschen müssen z.B. ich möchte nur die Sachbezeichnung Spalte löschen und der Datensatz Landwirt hat 3 Sachbezeichnungen.
            table.Columns.Add(new DataColumn("hidden", typeof(bool)));

            // PEX_ITEMS_KEY enhält im Format <key>:9991234|<key>:1594684 die Löschfiltersätze
            bool columnsTwo = table.Columns.Count > 4;

            // items must be non-empty, and each entry needs a colon, or k[1] throws. Example:
            // "a:1|b:2" adds rows for a with 1 and b with 2, each with 0 as the third value.
            foreach (string s in items.Split('|'))
            {
                string[] k = s.Split(':');

                // The column count includes the hidden column just added. Up to four columns,
                // values fill the first three by position; beyond that, the key goes to the first
                // column and title and sel are set by name.
                if (!columnsTwo)
                    table.Rows.Add(new object[] { k[0], k[1], 0 });
                else
                {
                    DataRow r = table.Rows.Add(new object[] { k[0] });
                    r["title"] = k[1];
                    r["sel"] = 0;
                }
            }

            // MetaDaten rein
            DsDaten.Merge(DsMetaDaten);
        }

        public void GetDatenFilterQuickSearch()
        {
            // Each call passes its own table name, so none of them clears DsDaten and the four
            // filter tables end up side by side.
            GetDatenFilter("Products_ZertGruppe", "", "ProductsZertGruppe");
            GetDatenFilter("Products_Kategorie", "", "ProductsKategorie");
            GetDatenFilter("Products_Sachbezeichnung", "", "ProductsSachbezeichnung");
            GetDatenFilter("ContactData_Land", "", "ContactDataLand");
        }
    }
}
