/*
 * Loads, edits and saves one deadline-management template with its child tables (services,
 * results, modes, languages, sanction levels, checkpoint frequencies) in DsDaten, plus the lookup
 * tables the editor binds to and a separate search list. The template tables exist only after
 * GetDaten(Guid) has run, so Create, GetRow, CanUpdate and the language methods depend on it, and
 * all of them work on the first row of the template table. Per-language texts are kept apart from
 * the template tables: ApplyLanguageTexts copies them into the template row and SaveLanguageTexts
 * writes them back through their own data access object. Update saves either the search table
 * alone or every detail table, followed by the texts.
 */
using Midetec.Core;
using Midetec.Core.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using Midetec.eCDal;
using BLB = BusinessLayerBase;
using ValnoVio.Shared;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class SanktionUndFristenManagementTemplate : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Table name of the search list; when a table with this name is present in DsDaten, Update
        /// saves only that table.
        /// </summary>
        public const string STR_FristenManagementTemplateSuche = "FristenManagementTemplateSuche";
        private const string STR_FristenManagementTemplate = "FristenManagementTemplate";
        private const string STR_FristenManagementTemplateKDL = "FristenManagementTemplateKDL";
        private const string STR_FristenManagementTemplateResult = "FristenManagementTemplateResult";
        private const string STR_FristenManagementTemplateModus = "FristenManagementTemplateModus";
        private const string STR_FristenManagementTemplateSanktionsstufe = "FristenManagementTemplateSanktionsstufe";
        public const string STR_FristenManagementTemplateSprache = "FristenManagementTemplateSprache";
        public const string STR_FristManagementTemplateToCheckpointFrequency = "FristManagementTemplateToCheckpointFrequency";

        /// <summary>
        /// Static, so the lookup DataSet built by GetMetaDaten is shared by every instance of this
        /// class.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value;  }
        }

        public override
        void GetMetaDaten()
        {
            // mDataSet holds the same new DataSet that is assigned to DsMeta, so each table added
            // below goes into that object.
            var mDataSet =
            DsMeta = new System.Data.DataSet();

            mDataSet.Tables.Add(GetHilfsDaten("CARCategory", true, StDeletedRow.Show));
            mDataSet.Tables.Add(GetHilfsDaten("CARIssue", true, StDeletedRow.Show));
            mDataSet.Tables.Add(GetHilfsDaten("FMInfo1", true, StDeletedRow.Show));
            mDataSet.Tables.Add(GetHilfsDaten("FMInfo2", true, StDeletedRow.Show));
            mDataSet.Tables.Add(GetHilfsDaten("FMInfo3", true, StDeletedRow.Show));
            mDataSet.Tables.Add(GetHilfsDaten("FristStatus", true, StDeletedRow.Show));
            mDataSet.Tables.Add(GetHilfsDaten("Massnahmenstatus", true, StDeletedRow.Show));
            mDataSet.Tables.Add(GetHilfsDaten("Fristart", true, StDeletedRow.Show));
            mDataSet.Tables.Add(GetHilfsDaten("AbweichungKategorie", true, StDeletedRow.Show));
            mDataSet.Tables.Add(GetHilfsDaten("FristenKategorie", true, StDeletedRow.Show));

            // The data access tables below are renamed with a hil prefix and get a placeholder row
            // for an empty selection before they are added.
            var dao0 = getDataAccessObject("SanktionsstufenModell");
            System.Data.DataTable dt0 = dao0.GetDaten();
            InsertRowForNothingSelected(dt0);
            dt0.TableName = "hilSanktionsstufenModell";
            mDataSet.Tables.Add(dt0);

            mDataSet.Tables.Add(GetHilfsDatenLeer("ErfuellungsnachweisStatus", StDeletedRow.Show));
            mDataSet.Tables.Add(GetAlleKonZertSaisonen("Konzertsaison", false));

            var dao = getDataAccessObject("SanktionsStufe");
            System.Data.DataTable dt = dao.GetDaten();
            dt.TableName = "hilSanktionsstufe";
            InsertRowForNothingSelected(dt);

            mDataSet.Tables.Add(dt);

            var dao1 = getDataAccessObject("VerantwortlichkeitenMitHauptVerantw");
            System.Data.DataTable dt1 = dao1.GetDaten();
            dt1.TableName = "hilVerantwortlichkeit";
            InsertRowForNothingSelected(dt1);
            mDataSet.Tables.Add(dt1);

            mDataSet.Tables.Add(GetHilfsDaten("KontrollModus", StDeletedRow.Show));

            var daoZeitpunktCmb = getDataAccessObject("FristBezugZeitpunktCmb");
            var dtZeitpunktCmb = daoZeitpunktCmb.GetDaten();
            dtZeitpunktCmb.TableName = "hilFristBezugZeitpunktCmb";
            // The key on FK_WfSchritt is set before InsertRowForNothingSelected, so the
            // placeholder row it adds must not repeat an existing FK_WfSchritt value.
            dtZeitpunktCmb.PrimaryKey = new DataColumn[] {dtZeitpunktCmb.Columns["FK_WfSchritt"]};
            InsertRowForNothingSelected(dtZeitpunktCmb, 0);
            mDataSet.Tables.Add(dtZeitpunktCmb);

            var dtKontrollArten = GetAlleKontrollArten("KontrollArten", false);
            dtKontrollArten.PrimaryKey = new System.Data.DataColumn[] { }; // Der Schluessel darf bei der Not-Found Zeile NULL enthalten!
            var newRowKontrollArt = dtKontrollArten.NewRow();
            newRowKontrollArt[0] = System.DBNull.Value;
            newRowKontrollArt["Bezeichnung"] = "---";
            // Being a key column had set AllowDBNull to false on column 0, and clearing the key
            // does not undo that, so it is lifted here before the row with DBNull in column 0 is
            // inserted at position 0.
            dtKontrollArten.Columns[0].AllowDBNull = true;
            dtKontrollArten.Rows.InsertAt(newRowKontrollArt, 0);
            mDataSet.Tables.Add(dtKontrollArten);

            var dtZeiteinheiten = GetHilfsDatenText("ZeitEinheit", true);
            // Keyed on the first column so a unit can be looked up with Rows.Find.
            dtZeiteinheiten.PrimaryKey = new[] { dtZeiteinheiten.Columns[0] };
            mDataSet.Tables.Add(dtZeiteinheiten);

            // Both workflow-menu lists come from the same data access object and differ only in
            // the second parameter.
            var dtWfMenuPA = getDataAccessObject("CMWorkflowMenue").GetDaten("Fristenmanagement", "0");
            mDataSet.Tables.Add(dtWfMenuPA);

            var dtWfMenuUI= getDataAccessObject("CMWorkflowMenue").GetDaten("Fristenmanagement", "1");
            // Renamed because a DataSet cannot hold two tables with the same name.
            dtWfMenuUI.TableName = "CMWorkflowMenueUI";
            mDataSet.Tables.Add(dtWfMenuUI);
        }



        /// <summary>
        /// Each accessor returns null until its table has been loaded into DsDaten, e.g. the search
        /// table before GetDatenSuche has run.
        /// </summary>
        public System.Data.DataTable DT_FristenManagementTemplateSuche { get { return DsDaten.Tables[STR_FristenManagementTemplateSuche]; } }
        public System.Data.DataTable DT_FristenManagementTemplate { get { return DsDaten.Tables[STR_FristenManagementTemplate]; } }
        public System.Data.DataTable DT_FristenManagementTemplateKDL { get { return DsDaten.Tables[STR_FristenManagementTemplateKDL]; } }
        public System.Data.DataTable DT_FristenManagementTemplateResult { get { return DsDaten.Tables[STR_FristenManagementTemplateResult]; } }
        public System.Data.DataTable DT_FristenManagementTemplateModus { get { return DsDaten.Tables[STR_FristenManagementTemplateModus]; } }
        public System.Data.DataTable DT_FristenManagementTemplateSprache { get { return DsDaten.Tables[STR_FristenManagementTemplateSprache]; } }
        public System.Data.DataTable DT_FristenManagementTemplateSanktionsstufe { get { return DsDaten.Tables[STR_FristenManagementTemplateSanktionsstufe]; } }
        public System.Data.DataTable DT_FristenManagementTemplateCheckpointFrequency { get { return DsDaten.Tables[STR_FristManagementTemplateToCheckpointFrequency]; } }

        /// <summary>
        ///     Ermittelt die organisationsspezifische Standardsprache falls gepflegt, wenn nicht, wird die Programmstandard Sprache zurueckgeliefert
        /// </summary>
        /// <returns></returns>
        public string GetOrgLanguage()
        {
            // The setting is trimmed, so a value of only spaces counts as unset; e.g. " DE "
            // returns "DE".
            var orgLanguage = LoadEinstellung<string>("FMTempl.OrgDefaultLanguage", "").Trim();
            if (!string.IsNullOrEmpty(orgLanguage)) return orgLanguage;

            System.Data.DataTable dtSprachen = GetAlleSprachen("Sprachen");
            // The first language flagged ProgDefault is used; if none is flagged, the fixed
            // fallback below is returned.
            var defaultLanguage = dtSprachen.Select(@"ProgDefault = true").FirstOrDefault();
            if (defaultLanguage == null) return "EN-GB";

            return defaultLanguage["Sprache"].ToString();
        }

        /// <summary>
        ///     initialisiert ein neues TEmplate
        /// </summary>
        /// <param name="PK_SanktionUndFristenManagementTemplate"></param>
        public void Create(Guid PK_SanktionUndFristenManagementTemplate)
        {
            string lang = GetOrgLanguage();

            // Every FK_ column of type Guid or int gets Guid.Empty or 0, so those keys do not
            // start as DBNull; FK_ columns of other types and all other columns keep their
            // defaults.
            var newRow = DT_FristenManagementTemplate.NewRow();
            foreach (DataColumn col in newRow.Table.Columns)
            {
                if (!col.ColumnName.StartsWith("FK_"))
                    continue;

                if (col.DataType == typeof(Guid))
                    newRow[col] = Guid.Empty;

                if (col.DataType == typeof(int))
                    newRow[col] = 0;
            }

            newRow["PK_FristenManagementTemplate"] = PK_SanktionUndFristenManagementTemplate;
            newRow["SpracheText"] = lang;
            newRow["Del"] = false;
            //default Text Werte
            newRow["Zeiteinheit"] = "---";

            // The row must be in the table before CreateLanguage, which reads the template key
            // through GetRow; GetRow returns this row only if the table was empty before.
            DT_FristenManagementTemplate.Rows.Add(newRow);
            CreateLanguage(lang, true);
        }


        /// <summary>
        ///     Prüft ob Template änderbar ist
        /// </summary>
        public bool CanUpdate
        {
            get
            {
                // Needs a loaded template row; a row with Del set counts as not updatable, and
                // ApplyLanguageTexts then skips saving texts.
                DataRow row = GetRow();
                bool del = row.Field<bool>("Del");
                return !del;
            }
        }

        /// <summary>
        ///     Entfernt die angegebene Sprache vom Template
        /// </summary>
        /// <param name="language"></param>
        public void RemoveLanguage(string language)
        {
            // Only rows in CurrentRows are searched, so a language that is already deleted is not
            // matched again; only the first match is deleted, and deleting a row still in Added
            // state removes it from the table instead of marking it.
            var row = DT_FristenManagementTemplateSprache.Select("SpracheText = '" + language + "'", "", DataViewRowState.CurrentRows);
            if (row.Length != 0)
            {
                var languageRow = row[0];
                languageRow.Delete();
            }
        }


        /// <summary>
        ///     fügt die Sprache dem Template hinzu, mit Standard Textwerten
        /// </summary>
        /// <param name="language"></param>
        /// <param name="isDefaultSprache"></param>
        public void CreateLanguage(string language, bool isDefaultSprache)
        {
            // The new language row takes its foreign key from the first template row, so a
            // template row must exist.
            var dt = GetRow();
            //wenn Sprache noch nicht im Template vorhanden
            if (DT_FristenManagementTemplateSprache.Select("SpracheText = '" + language + "'", "", DataViewRowState.CurrentRows).Length == 0)
            {
                // A language is added at most once among the current rows; a second call with the
                // same text does nothing, even with a different isDefaultSprache.
                var newRow = DT_FristenManagementTemplateSprache.NewRow();

                newRow["PK_FristenManagementTemplateSprache"] = Midetec.Core.GuidEx.NewCombGuid();
                newRow["FK_FristenManagementTemplate"] = dt["PK_FristenManagementTemplate"];
                newRow["SpracheText"] = language;
                newRow["IsDefaultSprache"] = isDefaultSprache;
                DT_FristenManagementTemplateSprache.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Writes the five language texts of the template row, under the row's SpracheText, as a
        /// single row through the FristenManagementTemplateTexts data access object.
        /// </summary>
        public void SaveLanguageTexts()
        {
            var dao = getDataAccessObject("FristenManagementTemplateTexts");
            var languageFields = new[] { "Anmerkung", "AbweichungText", "MassnahmeText", "MassnahmeBeschreibung", "Erfuellungsmethode" };
            
            var row = GetRow();
            // A one-row table that matches the columns of the texts data access object; only the
            // key and the language are set before AcceptChanges.
            var dtFor = new DataTable();
            dtFor.Columns.Add("PK_FristenManagementTemplate", typeof(Guid));
            dtFor.Columns.Add("SpracheText", typeof(string));
            dtFor.Columns.Add("Anmerkung", typeof(string));
            dtFor.Columns.Add("AbweichungText", typeof(string));
            dtFor.Columns.Add("MassnahmeText", typeof(string));
            dtFor.Columns.Add("MassnahmeBeschreibung", typeof(string));
            dtFor.Columns.Add("Erfuellungsmethode", typeof(string));

            dtFor.Rows.Add(dtFor.NewRow());
            dtFor.Rows[0]["PK_FristenManagementTemplate"] = row["PK_FristenManagementTemplate"];
            dtFor.Rows[0]["SpracheText"] = row["SpracheText"];
            // AcceptChanges followed by SetModified leaves the row Modified, so the data access
            // object's Update sees a changed row, not an Added one.
            dtFor.Rows[0].AcceptChanges();
            dtFor.Rows[0].SetModified();
            // The texts of a template that is stored already are always written, so texts the
            // user cleared replace the stored ones; a new template writes only non-empty texts.
            var changed = row.RowState != DataRowState.Added;
            // Example: on a new template whose five texts are all DBNull, each comparison is ""
            // against "", so changed stays false and nothing is written; if only Anmerkung is "x",
            // that field is copied, the row is written and the other four stay DBNull.
            foreach (var field in languageFields)
            {
                // The fresh row starts empty, so any non-empty field is copied into it.
                if (dtFor.Rows[0][field].ToString() != row[field].ToString())
                {
                    dtFor.Rows[0][field] = row[field];
                    changed = true;
                }
            }

            if (changed) dao.Update(dtFor);
            
        }

        /// <summary>
        ///     Ermittelt Template Textwerte anhand der übergebenen Sprache
        /// </summary>
        /// <param name="PK_FristenManagementTemplate"></param>
        /// <param name="language"></param>
        /// <param name="defaultLanguage"></param>
        /// <returns></returns>
        public DataTable GetLanguageTexts(Guid PK_FristenManagementTemplate, string language, string defaultLanguage)
        {
            // Passes the key, the wanted language and the default language as positional string
            // parameters; how the default is used is up to the data access object, and the result
            // may be empty.
            var dao = getDataAccessObject("FristenManagementTemplateTexts");
            return dao.GetDaten(new[] { PK_FristenManagementTemplate.ToString(), language, defaultLanguage });
        }

        public void ApplyLanguageTexts(string language, string defaultLanguage, bool saveCurrentEdit)
        {
            // The key is read before any save; CanUpdate is evaluated even when saveCurrentEdit is
            // false because & does not short-circuit.
            var pk = (Guid)GetRow()["PK_FristenManagementTemplate"];
            if (CanUpdate & saveCurrentEdit)
            {
                // Stores the texts currently in the row under its current SpracheText before they
                // are overwritten with those of the other language.
                SaveLanguageTexts();
            }

            var row = GetRow();
            // The state is taken after saving, so a row with no pending edits is made Unchanged
            // again after the texts are copied in; without this, copying would mark it Modified
            // and Update would write it.
            var keepUnchanged = row.RowState == DataRowState.Unchanged;
            var rowArray = GetLanguageTexts(pk, language, defaultLanguage);
            if (rowArray.Rows.Count > 0)
            {
                string[] fields = { "SpracheText", "Anmerkung", "AbweichungText", "MassnahmeText", "MassnahmeBeschreibung", "Erfuellungsmethode" };
                foreach (var field in fields)
                {
                    // SpracheText is copied too, so the row then carries the language of the
                    // loaded texts and a later SaveLanguageTexts writes under that language; when
                    // no row is returned, the row keeps its current language and texts.
                    row[field] = rowArray.Rows[0][field];
                }
            }

            if (keepUnchanged) row.AcceptChanges();
        }

        /// <summary>
        ///     Ermittelt alle Sprachen die uns das PDS QS bietet
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllLanguages()
        {
            var dtAll = GetAlleSprachen("Sprachen");
            // Keyed on Sprache so callers can look a language up with Rows.Find.
            dtAll.PrimaryKey = new[] { dtAll.Columns["Sprache"] };
            return dtAll;
        }


        public void GetDaten(Guid PK_SanktionUndFristenManagementTemplate)
        {
            var dao = getDataAccessObject(STR_FristenManagementTemplate);

            // The setting is stored as an int and any non-zero value enables it; the flag goes
            // both to the KDL table and to the service list.
            bool allowMastServicesInDropDown = Convert.ToBoolean(LoadEinstellung<int>("Fristenmanagemen.AllowMasterServicesInDropdown", 0));
            // Each table is loaded with the template key as its only parameter, except the KDL
            // table, which also gets the flag as a bit string.
            addDsTable(STR_FristenManagementTemplate, new[] { Midetec.Core.GuidEx.ToSelParamStr(PK_SanktionUndFristenManagementTemplate) });
            addDsTable(STR_FristenManagementTemplateKDL, new[] { Midetec.Core.GuidEx.ToSelParamStr(PK_SanktionUndFristenManagementTemplate), Midetec.Core.BoolEx.ToBitStr(allowMastServicesInDropDown) });
            addDsTable(STR_FristenManagementTemplateResult, new[] { Midetec.Core.GuidEx.ToSelParamStr(PK_SanktionUndFristenManagementTemplate) });
            addDsTable(STR_FristenManagementTemplateModus, new[] { Midetec.Core.GuidEx.ToSelParamStr(PK_SanktionUndFristenManagementTemplate) });
            addDsTable(STR_FristenManagementTemplateSprache, new[] { Midetec.Core.GuidEx.ToSelParamStr(PK_SanktionUndFristenManagementTemplate) });
            addDsTable(STR_FristenManagementTemplateSanktionsstufe, new[] { Midetec.Core.GuidEx.ToSelParamStr(PK_SanktionUndFristenManagementTemplate) });
            addDsTable(STR_FristManagementTemplateToCheckpointFrequency, new[] { Midetec.Core.GuidEx.ToSelParamStr(PK_SanktionUndFristenManagementTemplate) });

            addDsTable(GetAlleKonZertDienstleistungen("KonZertDienstleistung", true, allowMastServicesInDropDown));
            // init true keeps the loaded Selected flags while the sanction levels are filtered to
            // the template's model.
            SetSanktionsstufe(true);
        }


        /// <summary>
        ///     ermittelt die im Template verknuepften Sprachen
        /// </summary>
        /// <param name="PK_SanktionUndFristenManagementTemplate"></param>
        /// <returns></returns>
        public List<string> GetTemplateLanguages(Guid PK_SanktionUndFristenManagementTemplate)
        {
            // All template tables are loaded for the key only when the language table is missing;
            // a template that is already loaded is used as it is, whatever its key.
            if (DT_FristenManagementTemplateSprache == null) GetDaten(PK_SanktionUndFristenManagementTemplate);
            var templateLanguages = DT_FristenManagementTemplateSprache;
            // Sorted ascending on IsDefaultSprache, so the other languages come first and the
            // default language comes last.
            var rows = templateLanguages.Select("", @"IsDefaultSprache");
            var entries = new List<string>();
            for (var i = 0; i < rows.Length; i++)
            {
                var r = rows[i];
                var entry = r["SpracheText"].ToString();
                entries.Add(entry);
            }

            return entries;
        }

        public DataTable GetDatenSanktionsStufe(Guid PK_SanktionUndFristenManagementTemplate)
        {
            // Reads the sanction levels straight from the data access object without storing them
            // in DsDaten.
            var dao = getDataAccessObject(STR_FristenManagementTemplateSanktionsstufe);
            return dao.GetDaten(new[] { Midetec.Core.GuidEx.ToSelParamStr(PK_SanktionUndFristenManagementTemplate) });
        }


        public DataRow GetRow()
        {
            // Callers treat the first row as the template; null when the table is empty.
            if (DT_FristenManagementTemplate.Rows.Count > 0)
                return DT_FristenManagementTemplate.Rows[0];
            else
                return null;
        }


        public
        void GetDatenSuche(bool init, string filterText = null, int FK_CARCategory = 0, int FK_CARIssue = 0
                    , bool includeDeleted = false
                    , System.Guid[] FK_KonzertDienstleistung = null
                    , int? filterKontrollErgebnis = null
                    , int? filterKontrollModus = null
                    , System.Guid? filterIdCheckliste = null 
                    , bool useResultLimit = false
                    )
        {
            var dao = getDataAccessObjectPA(STR_FristenManagementTemplateSuche);

            // Service keys are joined with a pipe in the default Guid format, so two keys give
            // "key1|key2"; an empty array gives an empty string and null gives null.
            String kdls = null;
            if(FK_KonzertDienstleistung != null)
                kdls = String.Join("|", FK_KonzertDienstleistung.Select(r => string.Format("{0}", r)).ToArray());


            // The parameters are positional, so their order must match what the search data access
            // object reads; unset nullable filters are passed as null.
            var dt = dao.GetDaten(
                new string[]
                {  BoolEx.ToBitStr(init)
                ,  filterText
                ,  IntEx.ToString_IFGreater(FK_CARCategory, 0)
                ,  IntEx.ToString_IFGreater(FK_CARIssue, 0)
                ,  BoolEx.ToBitStr(includeDeleted)
                ,  (FK_KonzertDienstleistung == null ? null : kdls)
                ,  (!filterKontrollErgebnis.HasValue ? null : filterKontrollErgebnis.Value.ToString_IFGreater(0))
                ,  (!filterKontrollModus.HasValue ? null : filterKontrollModus.Value.ToString())
                ,  (!filterIdCheckliste.HasValue ? null : filterIdCheckliste.Value.ToString())
                ,  BoolEx.ToBitStr(useResultLimit)
                });

            if (DsDaten.Tables.Contains(dt.TableName))
                DsDaten.Tables[dt.TableName].Clear(); // GetDaten wird auch beim AccesCheck verwendet, daher nicht über Clear(), sondern Clear(string)
            // Merge fills the existing table, now emptied, or adds the table under the name the
            // data access object gave it.
            DsDaten.Merge(dt);
        }


        public void GetDaten(string[] param) { }

        /// <summary>
        /// Shows only the sanction levels of the template's sanction model by setting the RowFilter
        /// of the table's DefaultView; the rows themselves stay in the table.
        /// </summary>
        public void SetSanktionsstufe(bool init = false)
        {
            if (DT_FristenManagementTemplate.DefaultView.Count == 0)
            {
                // "1 = 0" matches no row, so all levels are hidden while there is no template row.
                DT_FristenManagementTemplateSanktionsstufe.DefaultView.RowFilter = "1 = 0";
                return;
            }
            var skfm = ConvertEx.GuidFromValue(DT_FristenManagementTemplate.DefaultView[0]["FK_SanktionsStufenModell"]);

            // If the current filter already names this model, nothing is changed, so repeated
            // calls keep the user's selections.
            if (skfm != Guid.Empty && DT_FristenManagementTemplateSanktionsstufe.DefaultView.RowFilter.Contains(skfm.ToString())) return;

            // The Selected flags are cleared only when init is false, and then on every row,
            // including rows hidden by the old filter; e.g. switching from model A to model B
            // unticks A's levels before B's are shown.
            if (!init)
            {
                foreach (DataRow row in DT_FristenManagementTemplateSanktionsstufe.Rows)
                {
                    if ((bool)row["Selected"])
                        row["Selected"] = false;
                }
            }
            if (skfm != Guid.Empty)
                DT_FristenManagementTemplateSanktionsstufe.DefaultView.RowFilter = "FK_SanktionsStufenModell = '" + skfm.ToString() + "'";
            else
                DT_FristenManagementTemplateSanktionsstufe.DefaultView.RowFilter = "1 = 0";
        }

        /// <summary>
        /// Data access object that supplies the running number for GetLfdNr.
        /// </summary>
        private Get_LfdNr objGet_LfdNr = new Get_LfdNr();

        public string GetLfdNr()
        {
            // Fixed parameter; the number comes back as the first cell of the first row and must
            // be a string.
            string[] objParams = { "3133413"};
            System.Data.DataTable objResult = new System.Data.DataTable();

            try
            {
                /// Get DataTable from object
                objResult = objGet_LfdNr.GetDaten(objParams);
                return (string)objResult.Rows[0][0];
            }
            catch (Exception e) { throw e; }
        }


        public
        void Delete(Guid[] PK_FristenManagementTemplate)
        {
            var dao = getDataAccessObject(STR_FristenManagementTemplate,false);
            try
            {
                // LoadDataRow with acceptChanges true adds each key as Unchanged, and Delete then
                // marks it Deleted, so the data access object's Update gets only deletions; an
                // empty array gives an empty table.
                var dt = new System.Data.DataTable();
                dt.Columns.Add("PK_FristenManagementTemplate", typeof(Guid));
                foreach (var id in PK_FristenManagementTemplate)
                    dt.LoadDataRow(new object[] { id }, true).Delete();
                dao.Update(dt);
            }
            catch (Exception e) { throw e; }
        }

        public
        void Update()
        {
            // When a search list is loaded, only that table is saved, through the template data
            // access object; the detail tables are not written in that case.
            if (DT_FristenManagementTemplateSuche != null)
            {
                var daoSuche = getDataAccessObject(STR_FristenManagementTemplate,false);

                try
                {
                    daoSuche.Update(DT_FristenManagementTemplateSuche);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            else
            {
                var daoTPL = this.getDataAccessObject(STR_FristenManagementTemplate, false);
                var daoKDL = this.getDataAccessObject(STR_FristenManagementTemplateKDL, false);
                var daoRes = this.getDataAccessObject(STR_FristenManagementTemplateResult, false);
                var daoModus = this.getDataAccessObject(STR_FristenManagementTemplateModus, false);
                var daoLang = this.getDataAccessObject(STR_FristenManagementTemplateSprache, false);
                var daoSanktion = this.getDataAccessObject(STR_FristenManagementTemplateSanktionsstufe, false);
                var daoFrequency = this.getDataAccessObject(STR_FristManagementTemplateToCheckpointFrequency, false);


                try
                {
                    // Unless template numbers may be edited, a new template without a TemplateNo
                    // gets the next running number just before saving; an existing or already
                    // numbered template is left as it is.
                    var valAllowEditTemplateNo=this.LoadEinstellung<bool>("FMTempl.AllowEditTemplateNo", false);
                    if (!valAllowEditTemplateNo)
                    {
                        if (DT_FristenManagementTemplate.Rows.Count > 0 && DT_FristenManagementTemplate.Rows[0].RowState == DataRowState.Added && DT_FristenManagementTemplate.Rows[0].IsNull("TemplateNo"))
                        {
                            DT_FristenManagementTemplate.Rows[0]["TemplateNo"] = GetLfdNr();
                        }
                    }

                    // The template table is written first, then the child tables, then the
                    // language texts through their own data access object.
                    daoTPL.Update(DT_FristenManagementTemplate);
                    daoKDL.Update(DT_FristenManagementTemplateKDL);
                    daoRes.Update(DT_FristenManagementTemplateResult);
                    daoModus.Update(DT_FristenManagementTemplateModus);
                    daoLang.Update(DT_FristenManagementTemplateSprache);
                    daoSanktion.Update(DT_FristenManagementTemplateSanktionsstufe);
                    daoFrequency.Update(DT_FristenManagementTemplateCheckpointFrequency);
                    SaveLanguageTexts();

                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }


        public Guid[] GetKdls()
        {
            // Keys of every service whose Selected flag is set, in table order.
            var selectedKDLs = DT_FristenManagementTemplateKDL.Select("Selected = 1");
            List<Guid> kids = new List<Guid>();

            foreach (var kdl in selectedKDLs)
            {
                kids.Add(kdl.FieldI<Guid>("FK_KonZertDienstleistung"));
            }

            return kids.ToArray();

        }

        public void ResetFrequencyCounter(Guid PK_SanktionUndFristenManagementTemplate)
        {
            // Calls the reset procedure with the template key only; the overload below also passes
            // a checkpoint.
            var param1 = new IDataAccessLayerBase.ProzedurParameter() { Name = "@FK_FristManagementTemplate", Value = (object)PK_SanktionUndFristenManagementTemplate };            
            ExecuteProcedur("eCert_FristManagementTemplateToCheckpointFrequency@Reset", param1);
        }

        public void ResetFrequencyCounter(Guid PK_SanktionUndFristenManagementTemplate, System.Guid ID_Checkpoint)
        { 
            var param1 = new IDataAccessLayerBase.ProzedurParameter() { Name = "@FK_FristManagementTemplate", Value = (object)PK_SanktionUndFristenManagementTemplate };
            var param2 = new IDataAccessLayerBase.ProzedurParameter() { Name = "@ID_Checkpoint", Value = (object)ID_Checkpoint };
            ExecuteProcedur("eCert_FristManagementTemplateToCheckpointFrequency@Reset", new[] { param1, param2 });
        }


        public void RecalculateFrequencyCounter(Guid PK_SanktionUndFristenManagementTemplate)
        {
            // Calls the reorganisation procedure for the template's checkpoint frequency counters.
            var param1 = new IDataAccessLayerBase.ProzedurParameter() { Name = "@FK_FristManagementTemplate", Value = (object)PK_SanktionUndFristenManagementTemplate };            
            ExecuteProcedur("eCert_FristManagementTemplateToCheckpointFrequency@Reorg", param1);
        }
    }
}
