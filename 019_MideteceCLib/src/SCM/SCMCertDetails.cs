/*
 * Loads certificate detail rows for a person, season and cert monitor, and skips the reload while
 * those keys stay the same. From the details it derives two lookup tables: the distinct standards,
 * and the distinct statuses per standard. GetDatenPublicProfile finds the monitor through the
 * person's public profile, while GetDatenCertMonitorUser takes monitor and user from the caller.
 * Both call getSCMCertDetails only when no details are loaded or a key differs from the stored FK_
 * properties. getSCMCertDetails loads the seasons, picks one if none is given, fetches the details
 * and rebuilds both lookup tables. setFilter then marks a standard and sets RowFilters on the
 * status and detail views, so it only has effect after a load.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Data;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using BusinessLayerBase;
using Midetec.eCLib.ProzedurAdapter;

namespace Midetec.eCLib.SCM
{
    /// <summary>
    /// Stellt alle SCM-Detaildaten für ein bestimmtes Zertifikat wieder
    /// </summary>
    public class SCMCertDetails : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        public const string _Objekt = "SCMCertDetails";

        /// <summary>
        /// Table names in DsDaten; the detail rows are stored under SCMProfileCertDetails, the name
        /// getSCMCertDetails passes to the adapter.
        /// </summary>
        public const string _SCMCertDetails = "SCMProfileCertDetails";
        public const string _CMPublicProfile = "CMPublicProfile";
        public const string _CMStandards = "CMStandards";
        public const string _ZertStatusJeStandard = "ZertStatusJeStandard";

        public const string _CertMonitorUser_KonZertSaisonen = "CertMonitorUser_KonZertSaisonen";

        /// <summary>
        /// Static, so every instance of this class shares one metadata set.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        /// <summary>
        /// Standards already written to the CMStandards table during the current fillStandards run;
        /// cleared at the start of each run.
        /// </summary>
        Dictionary<Guid, string> dictStandards = new Dictionary<Guid, string>();
        /// <summary>
        /// For each standard, the statuses already written to the status table.
        /// fillZertStatusJeStandard rebuilds it, and both fill methods clear it first.
        /// </summary>
        Dictionary<Guid, Dictionary<int, String>> dictStatus = new Dictionary<Guid, Dictionary<int, string>>();

        public SCMCertDetails()
        {
            // Starts at -1 so that no status filter applies before setFilter runs; setFilter
            // filters only on values above zero.
            FK_ZertStatus = -1;
        }

        /// <summary>
        /// Legt die Tabelle für Metadaten an
        /// </summary>
        public override void GetMetaDaten()
        {
            // This class keeps no lookup tables in its metadata; the set stays empty.
            DataSet dsMetaData = this.DsMeta = new DataSet();
        }

        #region Properties und Methoden: Daten holen
        /// <summary>
        /// Gibt die Detaildaten zurück
        /// </summary>
        public DataTable DtCMStandards
        {
            get { return DsDaten.Tables[_CMStandards]; }
        }
        /// <summary>
        /// Gibt die Detaildaten zurück
        /// </summary>
        public DataTable DtSCMCertDetails
        {
            get { return DsDaten.Tables[_SCMCertDetails]; }
        }
        /// <summary>
        /// Gibt die Absenderdaten zurück
        /// </summary>
        public DataTable DtCMPublicProfile
        {
            get { return DsDaten.Tables[_CMPublicProfile]; }
        }
        /// <summary>
        /// Gibt die Zertifizierungstypen zurück
        /// </summary>
        public DataTable DtZertStatusJeStandard
        {
            get { return DsDaten.Tables[_ZertStatusJeStandard]; }
        }

        public enum CMMode
        {
            CMPublicProfile,
            CertmonitorUser
        }
        /// <summary>
        /// Zeigt an, oban der CM-Public-Modus oder der CM-User-Modus gilt
        /// </summary>
        public CMMode CMModus { get; private set; }
        /// <summary>
        /// Aktuell selektierte PK_Person
        /// </summary>
        public Guid FK_Person { get; private set; }
        /// <summary>
        /// Aktuell selektierte PK_KonZertSaison
        /// </summary>
        public Guid FK_KonZertSaison { get; private set; }
        /// <summary>
        /// Aktuell selektierte PK_CertMonitor
        /// </summary>
        public Guid FK_CertMonitor { get; private set; }
        /// <summary>
        /// Aktuell selektierte PK_CertMonitorUser
        /// </summary>
        public Guid FK_CertMonitorUser { get; private set; }
        /// <summary>
        /// The text, standard and status last applied by setFilter.
        /// </summary>
        public string Bezeichnung { get; private set; }
        public int FK_ZertStatus { get; private set; }
        public Guid FK_Standard { get; private set; }
        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Returns the season key of the first row with Aktuell = 1. If no row has it, the first
        /// row's key is used, and Guid.Empty if the table is null or has no rows.
        /// </summary>
        private Guid getAktuelleSaison(DataTable dtSaison)
        {
            Guid fk_KonZertSaison = Guid.Empty;
            if (dtSaison != null && dtSaison.Rows.Count > 0)
            {
                DataRow[] drs = dtSaison.Select("Aktuell = 1");
                if (drs.Length > 0) fk_KonZertSaison = (Guid)drs[0]["PK_KonZertSaison"];
                else fk_KonZertSaison = (Guid)dtSaison.Rows[0]["PK_KonZertSaison"];
            }
            return fk_KonZertSaison;
        }

        /// <param name="fk_Person">Einträge, die zum fk_Kunden gehören, werden gefiltert.</param>
        public bool GetDatenPublicProfile(Guid fk_Person, Guid fk_KonZertSaison, int certType)
        {
            // Testen ob neuer Kunde ausgewählt ist
            DataTable dtMonitor = DtCMPublicProfile;
            // The profile is read again when none is loaded or the person changed; this check runs
            // before FK_Person is updated.
            if (dtMonitor == null || fk_Person != FK_Person) dtMonitor = addDsTable(_CMPublicProfile, fk_Person.ToString());

            CMModus = CMMode.CMPublicProfile;
            // Debug.Assert only acts in debug builds, so release builds continue with an empty
            // profile.
            Debug.Assert(dtMonitor.Rows.Count > 0);
            // A profile without rows yields no monitor, so the method then returns false.
            Guid fk_CertMonitor = Guid.Empty;
            if (dtMonitor.Rows.Count > 0)
            {
                DataRow rowKunde = dtMonitor.Rows[0];
                // The monitor is taken from the first profile row only.
                fk_CertMonitor = rowKunde.Field<Guid>("PK_CertMonitor");
            }

            // Tabellen neu Selektieren, falls sich die Selektionsparameter geändert haben
            if (DtSCMCertDetails == null || FK_Person != fk_Person || FK_KonZertSaison != fk_KonZertSaison || FK_CertMonitor != fk_CertMonitor)
            {
                // A reload stores the new person, monitor and season. The user is reset to
                // Guid.Empty because this path works without a monitor user.
                FK_Person = fk_Person;
                FK_CertMonitor = fk_CertMonitor;
                FK_CertMonitorUser = Guid.Empty;
                FK_KonZertSaison = fk_KonZertSaison;

                getSCMCertDetails(fk_Person, fk_KonZertSaison, fk_CertMonitor, Guid.Empty, certType);
            }
            // True when the profile yielded a monitor.
            return FK_CertMonitor != Guid.Empty;
        }

        private void getSCMCertDetails(Guid fk_Person, Guid fk_KonZertSaison, Guid fk_CertMonitor, Guid fk_CertMonitorUser, int certType)
        {
            Debug.Assert(fk_Person != Guid.Empty);
            FK_Person = fk_Person;
            DataTable dt;
            // The season table for this monitor and user is loaded first, because it is needed to
            // pick a season when none is given.
            dt = addDsTable(_CertMonitorUser_KonZertSaisonen, "hilSaison", true, false, fk_CertMonitor.ToString(), fk_CertMonitorUser.ToString());

            // An empty season key is replaced by the current season, or by the first one in the
            // table, through getAktuelleSaison.
            if (fk_KonZertSaison == Guid.Empty)
            {
                fk_KonZertSaison = getAktuelleSaison(dt);
            }
            FK_KonZertSaison = fk_KonZertSaison;
            FK_CertMonitor = fk_CertMonitor;
            FK_CertMonitorUser = fk_CertMonitorUser;
            // These asserts check the keys the current mode needs; they only act in debug builds.
            switch (CMModus)
            {
                case CMMode.CMPublicProfile:
                    Debug.Assert(fk_CertMonitor != Guid.Empty && fk_KonZertSaison != Guid.Empty);
                    break;
                case CMMode.CertmonitorUser:
                    Debug.Assert(fk_CertMonitor != Guid.Empty && fk_KonZertSaison != Guid.Empty && fk_CertMonitorUser != Guid.Empty);
                    break;
            }

            // Parameters are passed by position as strings: person, season, monitor, user,
            // certType. The result is stored under the detail table name.
            dt = addDsTable(getProzedurAdapter(ProzedurAdapterModul.SCM, ProzedurAdapterKategorie.SCMProfileCertDetails, ProzedurAdapterAuspraegung.Standard).GetDaten(new string[] { fk_Person.ToString(),
                fk_KonZertSaison.ToString(), fk_CertMonitor.ToString(), fk_CertMonitorUser.ToString(), certType.ToString() }, _SCMCertDetails));

            // This order matters: fillStandards clears dictStatus, and fillZertStatusJeStandard
            // then rebuilds it. Swapping the two calls would leave dictStatus empty.
            fillStandards(dt);
            fillZertStatusJeStandard(dt);
        }

        /// <summary>
        /// Rebuilds the standards table. It holds a "---" row with key Guid.Empty, then one row per
        /// distinct FK_KDLStandard in order of first appearance, named from that first row. For
        /// example, detail rows with standards A, B, A give the rows ---, A, B.
        /// </summary>
        private DataTable fillStandards(DataTable dt)
        {
            DataTable dtStandards = getStandardsTable();
            dtStandards.Clear();

            DataRow[] arr = dt.Select();
            dictStatus.Clear();
            dtStandards.AddRow(new Dictionary<string, object>
                                   {
                                       {"PK_KDLStandard", Guid.Empty},
                                       {"KDLStandard", "---"},
                                       {"Selected", false},
                                   });

            dictStandards.Clear();
            for (int i = 0; i < arr.Length; ++i)
            {
                Guid fk_KDLStandard = arr[i].Field<Guid>("FK_KDLStandard");
                if (!dictStandards.ContainsKey(fk_KDLStandard))
                {
                    string kdlStandard = arr[i]["KDLStandard"].ToString();
                    dtStandards.AddRow(new Dictionary<string, object>
                                   {
                                       {"PK_KDLStandard", fk_KDLStandard},
                                       {"KDLStandard", kdlStandard},
                                   });
                    dictStandards.Add(fk_KDLStandard, kdlStandard);
                }
            }
            // Marks the rebuilt rows as unchanged.
            dtStandards.AcceptChanges();
            return dtStandards;
        }
        /// <summary>
        /// Created once with a Guid primary key and a Selected column that defaults to false, then
        /// registered in DsDaten. Later loads reuse it, and fillStandards clears it first.
        /// </summary>
        private DataTable getStandardsTable()
        {
            DataTable dtStandards = DtCMStandards;
            if (dtStandards == null)
            {
                dtStandards = new DataTable(_CMStandards);
                DataColumn col = dtStandards.AddColumn("PK_KDLStandard", typeof(Guid));
                dtStandards.AddColumn("KDLStandard", typeof(string));
                dtStandards.AddColumn("Selected", false);
                dtStandards.AcceptChanges();
                dtStandards.PrimaryKey = new DataColumn[] { col };
                dtStandards.AcceptChanges();
                addDsTable(dtStandards);
            }
            return dtStandards;
        }
        /// <summary>
        /// Rebuilds the status table. It holds a placeholder row with PK -1, then one row per
        /// standard for each positive status not yet seen for that standard. PK is the row count
        /// before the add, so real rows are numbered 1, 2, 3…. Unique is true only where a status
        /// appears for the first time across all standards. For example, A/5, B/5, B/7 give
        /// (1,A,5,true), (2,B,5,false), (3,B,7,true).
        /// </summary>
        private DataTable fillZertStatusJeStandard(DataTable dt)
        {
            DataTable dtZertStatusJeStandard = getZertStatusJeStandardTable();
            dtZertStatusJeStandard.Clear();

            DataRow[] arr = dt.Select();
            dictStatus.Clear();
            dtZertStatusJeStandard.AddRow(new Dictionary<string, object>
                                   {
                                       {"PK", -1},
                                       {"FK_KDLStandard", Guid.Empty},
                                       {"KDLStandard", "---"},
                                       {"FK_Status", -1},
                                       {"Status", "---"},
                                       {"FK_Colour", 0},
                                       {"Unique", 1},
                                   });
            List<int> allStatus = new List<int>();
            for (int i = 0; i < arr.Length; ++i)
            {
                Guid fk_KDLStandard = arr[i].Field<Guid>("FK_KDLStandard");
                Dictionary<int, string> dict;
                if (dictStatus.ContainsKey(fk_KDLStandard)) dict = dictStatus[fk_KDLStandard];
                else
                {
                    dict = new Dictionary<int, string>();
                    dictStatus.Add(fk_KDLStandard, dict);
                }
                // Statuses of zero or below get no row.
                int fk_Status = arr[i].Field<int>("FK_Status");
                if (fk_Status > 0 && !dict.ContainsKey(fk_Status))
                {
                    string status = arr[i]["Status"].ToString();
                    bool unique = !allStatus.Contains(fk_Status);
                    if (unique) allStatus.Add(fk_Status);
                    dtZertStatusJeStandard.AddRow(new Dictionary<string, object>
                                   {
                                       {"PK", dtZertStatusJeStandard.Rows.Count},
                                       {"FK_KDLStandard", fk_KDLStandard},
                                       {"KDLStandard", arr[i]["KDLStandard"]},
                                       {"FK_Status", fk_Status},
                                       {"Status", status},
                                       {"FK_Colour", arr[i]["FK_Colour"]},
                                       {"Unique", unique},
                                   });
                    dict.Add(fk_Status, status);
                }
            }

            dtZertStatusJeStandard.AcceptChanges();
            return dtZertStatusJeStandard;
        }
        /// <summary>
        /// Created once with an int primary key PK and a Unique column that defaults to false, then
        /// registered in DsDaten; later loads reuse and clear it.
        /// </summary>
        private DataTable getZertStatusJeStandardTable()
        {
            DataTable dtZertStatusJeStandard = DtZertStatusJeStandard;
            if (dtZertStatusJeStandard == null)
            {
                dtZertStatusJeStandard = new DataTable(_ZertStatusJeStandard);
                DataColumn col = dtZertStatusJeStandard.AddColumn("PK", typeof(int));
                dtZertStatusJeStandard.PrimaryKey = new DataColumn[] { col };
                dtZertStatusJeStandard.AddColumn("FK_KDLStandard", typeof(Guid));
                dtZertStatusJeStandard.AddColumn("KDLStandard", typeof(string));
                dtZertStatusJeStandard.AddColumn("FK_Status", typeof(int));
                dtZertStatusJeStandard.AddColumn("Status", typeof(string));
                dtZertStatusJeStandard.AddColumn("FK_Colour", typeof(int));
                dtZertStatusJeStandard.AddColumn("Unique", false);
                addDsTable(dtZertStatusJeStandard);
            }
            return dtZertStatusJeStandard;
        }

        /// <summary>
        /// Reloads when nothing is loaded or any of person, season, monitor or user changed. Unlike
        /// GetDatenPublicProfile, the monitor comes from the caller and nothing is returned.
        /// </summary>
        public void GetDatenCertMonitorUser(Guid fk_Person, Guid fk_KonZertSaison, int certType, Guid fk_CertMonitor, Guid fk_CertMonitorUser)
        {
            CMModus = CMMode.CMPublicProfile;

            // Tabellen neu Selektieren, falls sich die Selektionsparameter geändert haben
            if (DtSCMCertDetails == null || FK_Person != fk_Person || FK_KonZertSaison != fk_KonZertSaison || FK_CertMonitor != fk_CertMonitor || FK_CertMonitorUser != fk_CertMonitorUser)
            {
                getSCMCertDetails(fk_Person, fk_KonZertSaison, fk_CertMonitor, fk_CertMonitorUser, certType);
            }
        }

        public void setFilter(Guid fk_Standard, string bezeichnung, int fk_ZertStatus)
        {
            DataTable dtStandard = DtCMStandards;
            DataTable dtStatus = DtZertStatusJeStandard;
            // Returns without change when nothing has been loaded yet.
            if (dtStandard == null || dtStatus == null) return;
            // An empty standard falls back to the first row's key. After fillStandards that row is
            // the "---" placeholder, whose key is itself Guid.Empty.
            if (fk_Standard == Guid.Empty && dtStandard.Rows.Count > 0)
                fk_Standard = dtStandard.Rows[0].Field<Guid>("PK_KDLStandard");

            // Clears Selected on every other standard, then sets it on the chosen one. A key not
            // found in the table becomes Guid.Empty. An empty key selects the "---" row.
            DataRow[] arr = dtStandard.Select("Selected = 1");
            for (int i = 0; i < arr.Length; ++i)
            {
                if (arr[i].Field<Guid>("PK_KDLStandard") != fk_Standard) arr[i]["Selected"] = false;
            }
            arr = dtStandard.Select(string.Format("PK_KDLStandard = '{0}'", fk_Standard));
            if (arr.Length > 0) arr[0]["Selected"] = true;
            else fk_Standard = Guid.Empty;

            // With a standard, the status view shows the placeholder (PK < 0) plus that standard's
            // statuses. Without one, "Unique = 1" shows the placeholder and each status once.
            if (fk_Standard != Guid.Empty)
            {
                dtStatus.DefaultView.RowFilter = string.Format("PK < 0 or FK_KDLStandard = '{0}'", fk_Standard);
            }
            else
            {
                dtStatus.DefaultView.RowFilter = "Unique = 1";
            }

            DataTable dt = DtSCMCertDetails;
            // Starts from "1 = 1" so every further condition can be appended with " and ".
            StringBuilder filter = new StringBuilder("1 = 1");
            // The text is escaped and wrapped in % for a contains match, e.g. "50%" becomes
            // "%50[%]%".
            string likeValue = String.IsNullOrWhiteSpace(bezeichnung) ? null : "%" + escapeLikeValue(bezeichnung) + "%";
            if (fk_Standard != Guid.Empty) filter.AppendFormat(" and FK_KDLStandard = '{0}'", fk_Standard);
            // KDLStandard, ZertifikatsGruppe and Kategorie are always searched. Sachbezeichnung
            // and Bezeichnung are added only when the detail table has those columns.
            if (dt.Columns.Contains("Bezeichnung") && dt.Columns.Contains("Sachbezeichnung"))
            {
                if (!String.IsNullOrWhiteSpace(bezeichnung)) filter.AppendFormat(" and (KDLStandard like '{0}' or ZertifikatsGruppe like '{0}' or Kategorie like '{0}' or Sachbezeichnung LIKE '{0}' or Bezeichnung LIKE '{0}')", likeValue);
            }
            else if (dt.Columns.Contains("Sachbezeichnung"))
            {
                if (!String.IsNullOrWhiteSpace(bezeichnung)) filter.AppendFormat(" and (KDLStandard like '{0}'or ZertifikatsGruppe like '{0}' or Kategorie like '{0}' or Sachbezeichnung LIKE '{0}' )", likeValue);
            }
            else if (!String.IsNullOrWhiteSpace(bezeichnung)) filter.AppendFormat(" and (KDLStandard like '{0}' or ZertifikatsGruppe like '{0}' or Kategorie like '{0}')", likeValue);
            // Only positive status values filter, so the starting -1 and 0 both show all statuses.
            if (fk_ZertStatus > 0)
            {
                filter.AppendFormat(" and FK_Status = {0}", fk_ZertStatus);
            }
            FK_ZertStatus = fk_ZertStatus;
            FK_Standard = fk_Standard;
            Bezeichnung = bezeichnung;
            // The filter applies to DefaultView only; the rows themselves stay untouched.
            dt.DefaultView.RowFilter = filter.ToString();
        }

        /// <summary>
        /// Prepares text for a quoted DataColumn LIKE pattern. '*', '%', '[' and ']' are wrapped in
        /// brackets to be taken literally, and a single quote is doubled so it stays inside the
        /// literal. For example, "O'Neil*" becomes "O''Neil[*]".
        /// </summary>
        private static string escapeLikeValue(string value)
        {
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                if (ch == '*' || ch == '%' || ch == '[' || ch == ']') sb.Append('[').Append(ch).Append(']');
                else if (ch == '\'') sb.Append("''");
                else sb.Append(ch);
            }
            return sb.ToString();
        }

        public void Update()
        {

    }
        #endregion 
    }
}
