/*
 * Evaluates inspection prerequisite checks in one of two modes, KO or ZE, chosen in the
 * constructor, which fixes the flag columns every later filter uses. GetDatenChecks loads the
 * check catalogue, GetDatenItems the items to assess, and GetDatenSummary builds the result table
 * with one boolean column Check<Name> per check, loading the first two on demand. RefreshProgress
 * then counts passed checks per result row and per check. InspectionPrequalificationParam turns
 * the filter keys into pipe-joined strings for the data access objects, and the result classes
 * carry the outcome of one assignment.
 */
using BusinessLayerBase;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.Core;
using Midetec.Core.Data;
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace Midetec.eCLib
{
    public class InspectionPrequalification : eCDataLib, IDataLib
    {
        #region globale deklarationen

        /// <summary>
        /// Mode flag; besides picking the column names, it is passed as a bit string to each
        /// prerequisite query and to GetDatenItems.
        /// </summary>
        private bool isKo;

        #region _DsMeta-Slot
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        #endregion

        public bool IsKo { get { return isKo; } }
        public string PrequalificationCheckColumn { get; private set; }

        public string MandatoryColumn { get; private set; }

        #endregion

        /// <summary>
        /// Example: isKo true and isForward false give PrequalificationCheckColumn
        /// KOPrequalificationCheck and MandatoryColumn KOMandatory; isForward only changes the
        /// check column, never the mandatory one. The names go unquoted into DataTable filter
        /// expressions, so they must exist as boolean columns in the check catalogue.
        /// </summary>
        public InspectionPrequalification(bool isKo, bool isForward = false)
        {
            this.isKo = isKo;

            if (isKo)
            {
                if (isForward)
                    PrequalificationCheckColumn = "KOForwardCheck";
                else
                    PrequalificationCheckColumn = "KOPrequalificationCheck";
                MandatoryColumn = "KOMandatory";
            }
            else
            {
                if (isForward)
                    PrequalificationCheckColumn = "ZEForwardCheck";
                else
                    PrequalificationCheckColumn = "ZEPrequalificationCheck";
                MandatoryColumn = "ZEMandatory";
            }
            
        }

        #region properties

        /// <summary>Daten über die Property-Variable zugänglich machen</summary>
        /// <value>DataTable</value>
        public DataTable DT_InspectionPrequalification { get { return DsDaten.Tables["InspectionPrequalification"]; } }
        /// <summary>
        /// Null until GetDatenChecks has added the table; GetDatenSummary tests for that null to
        /// decide whether to load it.
        /// </summary>
        public DataTable DT_InspectionChecks { get { return DsDaten.Tables["InspectionChecks"]; } }
        public DataTable DT_InspectionPrequalificationItems { get { return DsDaten.Tables["InspectionPrequalificationItems"]; } }

        #endregion


        #region Routinen


        /// <summary>
        /// Catalogue rows flagged for the current mode, enabled or not.
        /// </summary>
        public DataRow[] GetPossibleChecks()
        {
            return DT_InspectionChecks.Select(String.Format("{0} = true", PrequalificationCheckColumn));
        }

        /// <summary>
        /// Adds Enabled = true to the mode condition, and with onlyMandatoryChecks also the mode's
        /// mandatory column, e.g. KOMandatory = true in KO mode.
        /// </summary>
        public DataRow[] GetEnabledChecks(bool onlyMandatoryChecks = false)
        {
            if (onlyMandatoryChecks)
                return DT_InspectionChecks.Select(String.Format("{0} = true and Enabled = true and {1} = true", PrequalificationCheckColumn, MandatoryColumn));
            else
                return DT_InspectionChecks.Select(String.Format("{0} = true and Enabled = true", PrequalificationCheckColumn));
        }

        /// <summary>Berechnet welche Kontrollchecks in der Liste mit erfolg erfüllt worden sind</summary>
        public DataRow[] GetSucceededCheckColumns(DataRow[] checks, DataRow row)
        {
            // Maps each check row to the result column Check plus its Name, so a check named Foo
            // reads row["CheckFoo"]; that column must exist in the row's table and hold a boolean,
            // since the value is cast directly.
            return checks.Where(c => (bool)row["Check" + c["Name"].ToString()]).ToArray();
        }

        public override void GetMetaDaten()
        {
            // The meta set goes through the static _DsMeta slot, so rebuilding it here replaces it
            // for all instances.
            DsMeta = new DataSet();

            // Meta-Tabellen laden:

            DataTable mtbl = GetHilfsDatenText("ZeitEinheit", true);
            mtbl.PrimaryKey = new DataColumn[] { mtbl.Columns[0] };
            DsMeta.Tables.Add(mtbl);

            // A copy is needed because a DataTable can belong to only one DataSet; it gives the
            // same data and key a second table name, hilZeitEinheit2.
            mtbl = mtbl.Copy();
            mtbl.TableName = "hilZeitEinheit2";
            DsMeta.Tables.Add(mtbl);
        }

        public DataTable GetDatenUnavailability(string[] FK_Personen, DateTime? minValue, DateTime? maxValue)
        {            
            // Person keys are joined with '|'; a missing date bound goes as null, a present one as
            // a short date string in the current culture.
            IDataAccessObject dao = getDataAccessObject("PrequalificationUnavailability");
            return dao.GetDaten(new string[] 
            { 
                string.Join("|", FK_Personen),
                minValue.HasValue ? minValue.Value.ToShortDateString() : null,
                maxValue.HasValue ? maxValue.Value.ToShortDateString() : null
            }); 
        }        

        public void GetDatenUnavailabilityItems()
        {
            // Builds an empty table locally, with no database read, keyed on PK_Object so rows can
            // be found by object key.
            DataTable dt = new DataTable("PrequalificationUnavailabilityItems");
            dt.Columns.Add("PK_Object", typeof(Guid));
            dt.Columns.Add("Visible", typeof(bool));
            dt.Columns.Add("Available", typeof(bool));
            dt.Columns.Add("Name", typeof(string));

            dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_Object"] };
            addDsTable(dt);
        }

        public void GetDatenChecks()
        {
            IDataAccessObject dao = getDataAccessObject("KontrollAuftragsChecks");
            DataTable dt = dao.GetDaten(new string[1]);

            //Filter entsprechend KO oder ZE
            dt.DefaultView.RowFilter = String.Format("{0} = true", PrequalificationCheckColumn);
            // The row filter above only narrows the default view; Rows keeps every check read,
            // which is why GetPossibleChecks and GetEnabledChecks apply the mode condition again
            // and RefreshProgress walks the view.
            dt.TableName = "InspectionChecks";
            // Enabled and Progress exist only in memory: every check starts enabled, and Progress
            // stays empty until RefreshProgress fills it.
            dt.Columns.Add("Enabled", typeof(bool));
            dt.Columns.Add("Progress", typeof(int));

            foreach (DataRow dr in dt.Rows)
                dr["Enabled"] = true;
            
            addDsTable(dt);
        }

        /// <summary>Datenladen der Voraussetzungsprüfungen</summary>
        public DataTable GetDatenPossible(InspectionPrequalificationParam param, Guid PK_KoZe, bool onlyMandatoryChecks, bool summary)
        {
            // Names of enabled checks, joined with '|' into a single query argument; with
            // onlyMandatoryChecks only mandatory ones are kept.
            string[] checkNames = GetEnabledChecks(onlyMandatoryChecks).Select(dr => dr["Name"].ToString()).ToArray();

            IDataAccessObject daoPrequalification = getDataAccessObjectPA("InspectionPrequalificationPA");
            // Arguments are positional. Of the three bit flags after the KoZe key, exactly one is
            // 1: the first when summary is true, the third otherwise; GetDatenDetail sets the
            // middle one and GetDatenSummary the first.
            DataTable dt = daoPrequalification.GetDaten(
                param.GetKundeParam(), 
                param.GetKZAParam(),
                param.GetKDLParam(),
                param.FK_KonzertSaison.ToString(),
                param.FK_KontrollStelle.ToSelParamStr(),
                param.GetKontrollArtParam(),
                PK_KoZe.ToSelParamStr(),                
                summary.ToBitStr(),
                "0",
                (!summary).ToBitStr(),
                string.Join("|", checkNames),
                isKo.ToBitStr(),
                param.GetZeitVon(), 
                param.GetZeitBis()
                );

            return dt;
        }

        /// <summary>Datenladen der Voraussetzungsprüfungen</summary>
        public DataTable GetDatenDetail(InspectionPrequalificationParam param, Guid PK_KoZe, string check)
        {
            IDataAccessObject daoPrequalification = getDataAccessObjectPA("InspectionPrequalificationPA");
            // Same query as GetDatenPossible with the middle flag set and a single check name in
            // place of the joined list; unlike GetDatenSummary, no inspection month is sent.
            DataTable dt = daoPrequalification.GetDaten(
                param.GetKundeParam(),
                param.GetKZAParam(),
                param.GetKDLParam(),
                param.FK_KonzertSaison.ToString(),
                param.FK_KontrollStelle.ToSelParamStr(),
                param.GetKontrollArtParam(),
                PK_KoZe.ToSelParamStr(),
                "0",                
                "1",
                "0",
                check,
                isKo.ToBitStr(),
                param.GetZeitVon(), 
                param.GetZeitBis()
                );

            return dt;
        }

        /// <summary>Voraussetzungen für die Prüfungen laden</summary>
        public void GetDatenItems(InspectionPrequalificationParam param)
        {
            IDataAccessObject dao = getDataAccessObject("InspectionPrequalificationItems");
            // The argument order differs from the prerequisite query: KZA keys come before
            // customer keys, and the mode bit comes last.
            addDsTable(dao.GetDaten(param.GetKZAParam(), param.GetKundeParam(), param.GetZeitVon(), param.GetZeitBis(), IsKo.ToBitStr()));

            DT_InspectionPrequalificationItems.DefaultView.Sort = "Name";
        }

        /// <summary>Daten für die Voraussetzungsprüfungen laden</summary>
        public void GetDatenSummary(InspectionPrequalificationParam param)
        {
            // Catalogue and items are loaded only once per instance; later calls reuse them even
            // if param has changed.
            if (DT_InspectionChecks == null)
            {
                GetDatenChecks();
            }

            if (DT_InspectionPrequalificationItems == null)
            {
                GetDatenItems(param);
            }

            string[] checkNames = GetEnabledChecks().Select(dr => dr["Name"].ToString()).ToArray();
            // ForceMandatoryChecks replaces the list with only the enabled mandatory checks.
            if (param.ForceMandatoryChecks)
                checkNames = GetEnabledChecks(true).Select(dr => dr["Name"].ToString()).ToArray();

            IDataAccessObject daoPrequalification = getDataAccessObjectPA("InspectionPrequalificationPA");
            // Same positional query as GetDatenPossible in summary form, with the first bit flag
            // set, the KoZe keys taken from param, and a fifteenth argument for the inspection
            // month.
            DataTable dt = daoPrequalification.GetDaten(
                param.GetKundeParam(),
                param.GetKZAParam(),
                param.GetKDLParam(),
                param.FK_KonzertSaison.ToString(),
                param.FK_KontrollStelle.ToSelParamStr(),
                param.GetKontrollArtParam(),
                param.GetKoZeParam(),
                "1",
                "0",
                "0",
                (string.Join("|", checkNames)),
                isKo.ToBitStr(),
                param.GetZeitVon(), 
                param.GetZeitBis(),
                param.GetInspectionTimeMonth());

            dt.TableName = "InspectionPrequalification";
            addDsTable(dt, true, false, false);

            // Gives each result column named Check plus a check name the catalogue's CheckName as
            // caption: Substring(5) strips the five letters of Check, so CheckFoo looks up the
            // catalogue row with Name Foo; columns without a match keep their caption.
            foreach (DataColumn column in DT_InspectionPrequalification.Columns)
            {
                if (column.ColumnName.StartsWith("Check"))
                {
                    string name = column.ColumnName.Substring(5);

                    DataRow row = DT_InspectionChecks.Select("Name = '" + name + "'").FirstOrDefault();
                    if (row != null)
                        column.Caption = row["CheckName"].ToString();
                }
            }
            // Progress-Spalte hinzufügen, mit Anzahl wie viele Checks ein Datensatz/Zeile/Item überprüft hat
            AddProgressColumn();

            DT_InspectionChecks.DefaultView.Sort = "Checkname";
            DT_InspectionPrequalification.DefaultView.Sort = "Name";
        }

        public void GetDaten(string[] param)
        {
        }


        /// <summary>
        /// Requires GetDatenSummary to have run, as it writes the columns added by
        /// AddProgressColumn. Per result row it stores how many enabled checks passed and copies
        /// the two item counts; per catalogue row in the view it stores how many result rows passed
        /// that check.
        /// </summary>
        public void RefreshProgress(int countItems)
        {
            DataRow[] checks = GetEnabledChecks();
            int countEnabledChecks = checks.Length;
            // Each enabled check must hold a boolean in the mode's mandatory column, since it is
            // cast directly.
            int countEnabledMandatoryChecks = checks.Count(dr => (bool)dr[MandatoryColumn]);

            foreach (DataRow row in DT_InspectionPrequalification.Rows)
            {
                DataRow[] succeeded = GetSucceededCheckColumns(checks, row);
                int countSucceeded = succeeded.Count();
                // Both count columns must hold non-null Int32 values for these casts.
                int countTotal = (int)row["CountPossibleItems"];
                int countTotalMandatory = (int)row["CountPossibleItemsMandatory"];

                // With no enabled checks all three values are 0, and ProgressItemMandatory is 0
                // when no enabled check is mandatory. Example: 4 enabled checks, 1 mandatory, and
                // a row passing 3 with CountPossibleItems 10 gives ProgressCheck 3 and
                // ProgressItem 10.
                if (countEnabledChecks > 0)
                    row["ProgressCheck"] = countSucceeded;
                else
                    row["ProgressCheck"] = 0;
                if (countEnabledChecks > 0)
                    row["ProgressItem"] = countTotal;
                else
                    row["ProgressItem"] = 0;
                if (countEnabledMandatoryChecks > 0)
                    row["ProgressItemMandatory"] = countTotalMandatory;
                else
                    row["ProgressItemMandatory"] = 0;

            }

            // Walks the default view, which keeps the mode filter from GetDatenChecks, so rows
            // hidden by that filter keep their Progress value.
            foreach (DataRowView rvw in DT_InspectionChecks.DefaultView)
            {
                // Names are compared case-insensitively, so an enabled check abc matches a
                // catalogue row ABC; disabled checks and an empty result table give 0.
                if (DT_InspectionPrequalification.Rows.Count > 0 && checks.Any(c => c["Name"].ToString().ToLower() == rvw["Name"].ToString().ToLower()))
                {
                    // Counts the result rows whose Check<Name> column is true.
                    rvw["Progress"] = DT_InspectionPrequalification.Select("Check" + rvw["Name"].ToString() + " = true").Length;
                }
                else
                {
                    rvw["Progress"] = 0;
                }
            }
            
        }

        /// <summary>
        /// Adds each progress column only if missing, so it can run again without a duplicate
        /// column name error.
        /// </summary>
        private void AddProgressColumn()
        {
            if (!DT_InspectionPrequalification.Columns.Contains("ProgressCheck"))
            {
                DataColumn column = new DataColumn("ProgressCheck", typeof(int));
                DT_InspectionPrequalification.Columns.Add(column);
            }

            if (!DT_InspectionPrequalification.Columns.Contains("ProgressItem"))
            {
                DataColumn column = new DataColumn("ProgressItem", typeof(int));
                DT_InspectionPrequalification.Columns.Add(column);
            }

            if (!DT_InspectionPrequalification.Columns.Contains("ProgressItemMandatory"))
            {
                DataColumn column = new DataColumn("ProgressItemMandatory", typeof(int));
                DT_InspectionPrequalification.Columns.Add(column);
            }

        }

        public void Update()
        {
        }

        #endregion
        #region Zugriffsfunktionen
        #endregion

    }

    public class InspectionPrequalificationResult
    {
        /// <summary>
        /// Numbering starts at 1 and each later member takes the next value, so
        /// PrequalificationSuccess is 4 and PrequalificationMandFailed 6.
        /// </summary>
        public enum AssignmentType
        {
            InspAssignmentSuccess = 1,
            InspAssignmentError,
            InspAssignmentWarn,
            PrequalificationSuccess,
            PrequalificationNonMandFailed,
            PrequalificationMandFailed
        }

        public InspectionPrequalificationResult()
        {
            Checks = new InspectionPrequalificationResultCheck[] { };
        }

        public Guid PK_AssignedKoZe { get; set; }
        public Guid PK_AssignedKoZePerson { get; set; }
        public Guid PK_Item { get; set; }
        public AssignmentType Type { get; set; }
        public string AssignedKoZeName { get; set; }

        public InspectionPrequalificationResultCheck[] Checks { get; set; }
    }

    public class InspectionPrequalificationResultCheck
    {
        public string CheckName { get; set; }
        public string Text { get; set; }
        public string AdditionalText { get; set; }
        public bool Success { get; set; }
        public bool Enabled { get; set; }
        public bool Mandatory { get; set; }
    }

    public class InspectionPrequalificationParam
    {
        public Guid[] FK_Kunde_Arr { get; set; }

        public Guid[] FK_KDL_Arr { get; set; }
        public Guid[] FK_KZA_Arr { get; set; }
        public Guid[] FK_KoZe_Arr { get; set; }
        public Guid FK_KonzertSaison { get; set; }
        public Guid FK_KontrollStelle { get; set; }
        public Guid[] FK_KontrollArt_Arr { get; set; }
        public bool ForceMandatoryChecks { get; set; }

        /// <summary>
        /// Left untyped: values CompareEx.IsNull treats as null become a null argument, anything
        /// else must be a DateTime or the cast in GetZeitVon throws.
        /// </summary>
        public object ZeitVon { get; set; }
        public object ZeitBis { get; set; }

        public object InspectionTimeMonth { get; set; }

        public string GetZeitVon()
        {
            if (Midetec.Core.CompareEx.IsNull(this.ZeitVon))
                return null;
            return ((DateTime)this.ZeitVon).ToString();
        }
        public string GetInspectionTimeMonth()
        {
            if (Midetec.Core.CompareEx.IsNull(this.InspectionTimeMonth))
                return null;
            return ((DateTime)this.InspectionTimeMonth).ToString();
        }
        public string GetZeitBis()
        {
            if (Midetec.Core.CompareEx.IsNull(this.ZeitBis))
                return null;
            return ((DateTime)this.ZeitBis).ToString();
        }

        /// <summary>
        /// Null for a null or empty array, otherwise the keys joined with '|', so two customers
        /// give "&lt;guid1&gt;|&lt;guid2&gt;".
        /// </summary>
        public string GetKundeParam()
        {
            var result = FK_Kunde_Arr != null && FK_Kunde_Arr.Any() ? string.Join("|", FK_Kunde_Arr.Select(g => g.ToString()).ToArray()) : null;
            return result;
        }
        public string GetKZAParam()
        {
            var result = FK_KZA_Arr != null && FK_KZA_Arr.Any() ? string.Join("|", FK_KZA_Arr.Select(g => g.ToString()).ToArray()) : null;
            return result;
        }
        public string GetKontrollArtParam()
        {
            var result = FK_KontrollArt_Arr != null && FK_KontrollArt_Arr.Any() ? string.Join("|", FK_KontrollArt_Arr.Select(g => g.ToString()).ToArray()).Replace("00000000-0000-0000-0000-000000000000", "00000000-0000-0000-0000-000000000001") : null;
            return result;
        }

        public string GetKDLParam()
        {
            var result = FK_KDL_Arr != null && FK_KDL_Arr.Any() ? string.Join("|", FK_KDL_Arr.Select(g => g.ToString()).ToArray()) : null;
            return result;
        }

        public string GetKoZeParam()
        {
            var result = FK_KoZe_Arr != null && FK_KoZe_Arr.Any() ? string.Join("|", FK_KoZe_Arr.Select(g => g.ToString()).ToArray()) : null;
            return result;
        }

        /// <summary>
        /// Counts customer keys when that array is set, otherwise KZA keys, which must then be
        /// non-null.
        /// </summary>
        public int GetItemCount()
        {
            if (FK_Kunde_Arr != null)
                return FK_Kunde_Arr.Length;
            return FK_KZA_Arr.Length;
        }
    }
}
