/*
 * Loads one audit plan, in all its stored versions, for a collected order and keeps its related
 * tables in the shared DsDaten set. GetDaten must run first: it loads or creates the plan rows and
 * picks the current version, and all later loads are keyed by PK_Auditplan of that version.
 * GetDaten then builds the calendar day list, dictionary and date ranges. The row properties read
 * from CurrentDrAuditplan, which uses the chosen key or else the highest version. Edits go back
 * through UpdateAuditplan or UpdateEvent; approval and new drafts run as stored procedures.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using System.IO;
using IBusinessLayerBase.Authentication;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.KontrollWorkFlow
{
    public class Auditplan : eCDataLib, IDataLib
    {
        #region Daten Attribute

        /// <summary>
        /// Key of the version the caller asked for, set by SetAuditplanDefaultViewFilter; null
        /// means the newest version is used.
        /// </summary>
        private Guid? Current_PkAuditplan;
        
        /// <summary>
        /// Returns the row whose key matches Current_PkAuditplan if that key is set and found;
        /// otherwise the first row of DefaultView. GetDatenAuditplan sorts that view by version
        /// descending, so with versions 0, 1 and 2 loaded and no key set, the version 2 row is
        /// returned. Returns null when the table is missing or empty.
        /// </summary>
        public DataRow CurrentDrAuditplan
        {
            get
            {
                if (DtAuditplan != null &&
                    DtAuditplan.Rows.Count > 0)
                {
                    if (Current_PkAuditplan.HasValue &&
                        DtAuditplan.Rows.Find(Current_PkAuditplan.Value) != null)
                        return DtAuditplan.Rows.Find(Current_PkAuditplan.Value);
                    else
                        return DtAuditplan.DefaultView[0].Row;
                }
                return null;
            }
        }

        /// <summary>
        /// This and the next row properties read from CurrentDrAuditplan and return null, false or
        /// 0 when there is no current row.
        /// </summary>
        public Guid? PK_Auditplan
        {
            get
            {
                if (CurrentDrAuditplan != null)
                {
                    return CurrentDrAuditplan.FieldI<Guid>("Pk_Auditplan");
                }
                return null;
            }
        }

        public Guid? FK_KonZertSammelauftrag
        {
            get
            {
                if (CurrentDrAuditplan != null)
                {
                    return CurrentDrAuditplan.FieldI<Guid>("FK_KonZertSammelauftrag");
                }
                return null;
            }
        }

        public bool Approved
        {
            get
            {
                if (CurrentDrAuditplan != null)
                {
                    return CurrentDrAuditplan.FieldI<bool>("Approved", false);
                }
                return false;
            }
        }


        public bool IsInterviewActive
        {
            get
            {
                if (CurrentDrAuditplan != null)
                {
                    return CurrentDrAuditplan.FieldI<bool>("IsInterviewActive", false);
                }
                return false;
            }
        }

        public int Version
        {
            get
            {
                if (CurrentDrAuditplan != null)
                {
                    return CurrentDrAuditplan.FieldI<int>("Version", 0);
                }
                return 0;
            }
        }

        /// <summary>
        /// Checks every loaded version, not only the current row, so one approved older version is
        /// enough to make this true.
        /// </summary>
        public bool ApprovedVersionExists
        {
            get
            {
                if (DtAuditplan != null)
                {
                    return DtAuditplan.Select("Approved=1").Length > 0;
                }
                return false;
            }
        }

        public bool DraftVersionExists
        {
            get
            {
                if (DtAuditplan != null)
                {
                    return DtAuditplan.Select("Approved = 0").Length > 0;
                }
                return false;
            }
        }
        #endregion

        #region MetaDaten
        public enum AuditplanStatus
        {
            NotSet = -1,
            Created = 3153651,
            InProgress = 3153652,
            Approved = 3153653
        }

        /// <summary>
        /// Static, so the metadata set is shared by every Auditplan instance and is replaced
        /// whenever any instance calls GetMetaDaten.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Replaces the shared metadata with a new set that holds only the AuditplanStatus helper
        /// table, with deleted rows shown.
        /// </summary>
        public override void GetMetaDaten()
        {
            var dsMeta = this.DsMeta = new DataSet();

            dsMeta.Tables.Add(GetHilfsDaten("AuditplanStatus", true, eCDataLib.StDeletedRow.Show));
        }
        #endregion

        #region Options
        public DataTable DtAuditplanDays
        {
            get
            {
                return DsDaten.Tables[_AuditplanDays];
            }
        }
        #endregion

        #region Datentabellen
        public DataTable DtAuditplan
        {
            get { return DsDaten.Tables[_Auditplan]; }
        }

        public DataTable DtAuditplanEvent
        {
            get { return DsDaten.Tables[_AuditplanEvent]; }
        }

        public DataTable DtAuditplanAuditbegleitungPersonen
        {
            get { return DsDaten.Tables[_AuditplanAuditbegleitungPersonen]; }
        }

        public DataTable DtAuditplanStatus
        {
            get { return DsDaten.Tables[_AuditplanAuditbegleitungPersonen]; }
        }

        public DataTable DtAuditplanAuditEventsAuditbegleitungPersonen
        {
            get { return DsDaten.Tables[_AuditplanAuditEventsAuditbegleitungPersonen]; }
        }

        public DataTable DtAuditplanChecklisteCluster
        {
            get
            {
                return DsDaten.Tables[_AuditplanEventChecklisteCluster];
            }
        }

        public DataTable DtAuditplanEventAuditbegleitungZuEinstiegsseite
        {
            get
            {
                return DsDaten.Tables[_AuditplanEventAuditbegleitungZuEinstiegsseite];
            }
        }

        public DataTable DtAuditplanEventKontrollbegleitungZuEinstiegsseite
        {
            get
            {
                return DsDaten.Tables[_AuditplanEventKontrollbegleitungZuEinstiegsseite];
            }
        }
        #endregion

        #region Methoden

        /// <summary>
        /// One plan day as built by GetDaten from a row of DtAuditplanDays.
        /// </summary>
        public class AuditplanDay
        {
            public int Number { get; set; }
            public int WeekDayNumber { get; set; }
            public DateTime Date { get; set; }
            public Guid FKKontrollzeitZuEinstiegsseite { get; set; }
            /// <summary>
            /// Both branches give indented output with nulls included and HTML-sensitive characters
            /// escaped.
            /// </summary>
            public static string ToJson(AuditplanDay[] ds, bool js)
            {
                if (js)
                {
                    var ser = new JsonSerializer();
                    ser.NullValueHandling = NullValueHandling.Include;
                    ser.ObjectCreationHandling = ObjectCreationHandling.Replace;
                    ser.MissingMemberHandling = MissingMemberHandling.Ignore;
                    ser.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                    ser.StringEscapeHandling = StringEscapeHandling.EscapeHtml;

                    using (var sw = new StringWriter())
                    {
                        // With js set, QuoteName false writes property names without quotes, so
                        // the text is a JavaScript object literal and not strict JSON.
                        var writer = new JsonTextWriter(sw) { Formatting = Formatting.None, QuoteName = false };
                        writer.Formatting = Newtonsoft.Json.Formatting.Indented;
                        ser.Serialize(writer, ds);

                        return sw.ToString();
                    }
                }
                // Without js, JsonConvert writes ordinary JSON with quoted names.
                var f = Formatting.None;
                f = Newtonsoft.Json.Formatting.Indented;
                return Newtonsoft.Json.JsonConvert.SerializeObject(ds, f, new Newtonsoft.Json.JsonSerializerSettings()
                {
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Include,
                    ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace,
                    MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore,
                    ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore,
                    StringEscapeHandling = Newtonsoft.Json.StringEscapeHandling.EscapeHtml
                });
            }
        }

        /// <summary>
        /// Table names used as keys for addDsTable, getDataAccessObject and the DsDaten.Tables
        /// lookups.
        /// </summary>
        public const string _Auditplan = "Auditplan";

        public const string _FacilityZuPersonZuKZA = "FacilityZuPersonZuKZA";
        public const string _AuditplanLocation = "AuditplanLocation";
        public const string _AuditplanAuditbegleitungPersonen = "AuditplanAuditbegleitungPersonen";

        public const string _AuditplanEvent = "AuditplanEvent";

        public const string _AuditplanDays = "AuditplanDays";

        public const string _AuditplanEventChecklisteCluster = "AuditplanEventChecklisteCluster";

        public const string _AuditplanEventAuditbegleitungZuEinstiegsseite = "AuditplanEventAuditbegleitungZuEinstiegsseite";
        public const string _AuditplanEventKontrollbegleitungZuEinstiegsseite = "AuditplanEventKontrollbegleitungZuEinstiegsseite";


        public const string _AuditplanStatus = "hilAuditplanStatus";

        public const string _AuditplanAuditEventsAuditbegleitungPersonen = "AuditplanAuditEventsAuditbegleitungPersonen";
        #endregion

        #region Interface IDataLib
        public void GetDaten(string[] param)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Writes the event table and its three related tables in one transaction; if any update
        /// throws, all four are rolled back and the exception is rethrown.
        /// </summary>
        public void UpdateEvent()
        {
            var daoSimple = this.getDataAccessObject(_AuditplanEvent, true);
            var daoAudit = this.getDataAccessObject(_AuditplanEventAuditbegleitungZuEinstiegsseite, true);
            var daoCluster = this.getDataAccessObject(_AuditplanEventChecklisteCluster, true);
            var daoKonZert = this.getDataAccessObject(_AuditplanEventKontrollbegleitungZuEinstiegsseite, true);
            try
            {
                this.BeginnTran();
                daoSimple.Update(DtAuditplanEvent);
                daoAudit.Update(DtAuditplanEventAuditbegleitungZuEinstiegsseite);
                daoCluster.Update(DtAuditplanChecklisteCluster);
                daoKonZert.Update(DtAuditplanEventKontrollbegleitungZuEinstiegsseite);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Saves every pending change in DtAuditplan in one transaction; on failure it rolls back
        /// and rethrows.
        /// </summary>
        public void UpdateAuditplan()
        {
            var daoSimple = this.getDataAccessObject(_Auditplan, true);
            try
            {
                this.BeginnTran();
                daoSimple.Update(DtAuditplan);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Passes the plan key and the current user's key to a stored procedure. The loaded tables
        /// are not refreshed afterwards, so callers must load again with GetDaten to see the
        /// result.
        /// </summary>
        public void ApproveAuditplan(Guid pK_Auditplan)
        {
            var Param = new IDataAccessLayerBase.ProzedurParameterCollection();
            Param.Add("@PK_Auditplan", pK_Auditplan);
            Param.Add("@FK_User", Ticket.User.PK_UserUI);
            try
            {
                this.BeginnTran();
                this.ExecuteProcedurNonQuery("eCert_AuditplanApproveCreateNewVersion@Upd", Param);
                this.CommitTran();
            }
            catch 
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Same pattern as ApproveAuditplan with a different stored procedure; the loaded data is
        /// likewise left unchanged.
        /// </summary>
        public void CreateNewDraftAuditplan(Guid pK_Auditplan)
        {
            var Param = new IDataAccessLayerBase.ProzedurParameterCollection();
            Param.Add("@PK_Auditplan", pK_Auditplan);
            Param.Add("@FK_User", Ticket.User.PK_UserUI);
            try
            {
                this.BeginnTran();
                this.ExecuteProcedurNonQuery("eCert_AuditplanCreateNewDraft@Upd", Param);
                this.CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion

        #region Get Remote Data      

        /// <summary>
        /// The second parameter is a fixed code passed through as it stands.
        /// </summary>
        public DataTable GetAuditplanReports(Guid pk_KonzertSammelauftrag)
        {
            var tbl = addDsTable("KDLAutoGenerateReports", new string[] { pk_KonzertSammelauftrag.ToString(), "AR" });
            return tbl;
        }

        /// <summary>
        /// Loads all plan versions for the order. If none exist, a first row with version 0 is
        /// stored, so every order ends up with at least one plan.
        /// </summary>
        public void GetDatenAuditplan(Guid? pK_KonZertSammelauftrag)
        {
            var tbl = addDsTable(_Auditplan, new string[] { null, pK_KonZertSammelauftrag.ToString() });

            if (tbl.Rows.Count == 0)
            {
                // A comb Guid is used as the new primary key.
                var row = tbl.NewRow();
                row.SetFieldI("Pk_Auditplan", GuidEx.NewCombGuid());
                row.SetFieldI("Fk_KonZertSammelauftrag", pK_KonZertSammelauftrag);
                row.SetFieldI("Version", 0);
                tbl.Rows.Add(row);
                UpdateAuditplan();
                // Loads again so the table holds the row as stored, not the local copy.
                tbl = addDsTable(_Auditplan, new string[] { null, pK_KonZertSammelauftrag.ToString() });
            }

            // Descending version order makes DefaultView[0] the newest version for
            // CurrentDrAuditplan.
            tbl.DefaultView.Sort = "version desc";
        }

        /// <summary>
        /// Only stores the key; no DataView filter is set. CurrentDrAuditplan applies the key when
        /// it looks up the row.
        /// </summary>
        private void SetAuditplanDefaultViewFilter(Guid? pkAuditplan)
        {        
            this.Current_PkAuditplan = pkAuditplan;
        }

        /// <summary>
        /// Needs a current plan row; PK_Auditplan.Value throws InvalidOperationException when it is
        /// null.
        /// </summary>
        public void GetDatenEditMultiEvent(string selected_PK_EventCal) 
        {
            var tbl = addDsTable(_AuditplanAuditEventsAuditbegleitungPersonen, new string[] { this.PK_Auditplan.Value.ToString(), selected_PK_EventCal });
        }

        /// <summary>
        /// GetDaten() lädt immer die aktuelle Version eines Auditplans wenn eine Version mit den angegebenen Parametern vorliegt
        /// Ansonsten wird ein Auditplan mit Version = 0 angelegt
        /// </summary>
        /// <param name="pK_KonZertSammelauftrag">Wird verwendet um die neueste Version eines Auditplans für einen KZA zu laden</param>
        /// <param name="pk_auditplan_defaultviewfilter">Spezifische Version eines Auditplans laden. Macht einen expliziten Defaultview Filter nach dieser Version</param>
        public void GetDaten(Guid? pK_KonZertSammelauftrag, Guid? pk_auditplan_defaultviewfilter)
        {
            // Order matters: the plan rows and the chosen key must be in place before PK_Auditplan
            // is read for the loads below.
            GetDatenAuditplan(pK_KonZertSammelauftrag);
            SetAuditplanDefaultViewFilter(pk_auditplan_defaultviewfilter);

            // Each related table is loaded with the key of the current version; with no plan row,
            // .Value throws.
            var tbl = addDsTable(_AuditplanDays, new string[] { PK_Auditplan.Value.ToString() });
            tbl = addDsTable(_AuditplanAuditbegleitungPersonen, new string[] { PK_Auditplan.Value.ToString() });
            tbl = addDsTable(_AuditplanEventKontrollbegleitungZuEinstiegsseite, new string[] { null, PK_Auditplan.Value.ToString() });
            tbl = addDsTable(_AuditplanLocation, new string[] { PK_Auditplan.Value.ToString() });

            // New collections on each call, so days from an earlier load do not remain.
            this.AuditplanDaysDict = new Dictionary<string, AuditplanDay>();
            this.AuditplanDaysList = new List<AuditplanDay>();
            var dr = DtAuditplanDays.Select("ValidRange=1");
            foreach (DataRow col in dr)
            {
                // WeekDayNumber is the DayOfWeek value, so Sunday is 0 and Monday is 1.
                AuditplanDay ad = new AuditplanDay() { Number = col.FieldI<int>("Number", 0), Date = col.FieldI<DateTime>("Datum"), FKKontrollzeitZuEinstiegsseite = col.FieldI<Guid>("FK_KontrollZeitZuEinstiegsSeite"), WeekDayNumber = (int)col.FieldI<DateTime>("Datum").DayOfWeek };
                AuditplanDaysList.Add(ad);
                // Keyed by the date as yyyy-MM-dd; two valid rows with the same date make Add
                // throw ArgumentException.
                this.AuditplanDaysDict.Add(col.FieldI<DateTime>("Datum").ToString("yyyy-MM-dd"), ad);
            }

            //Valid Range
            if (dr.Length > 0)
            {
                // Start is the earliest and end the latest valid date. With no valid rows, the
                // range properties keep their earlier values.
                var AuditplanDaysValidRangeStart = dr.AsEnumerable().Select(cols => cols.FieldI<DateTime>("Datum")).OrderBy(p => p.Ticks).FirstOrDefault();
                var AuditplanDaysValidRangeEnd = dr.AsEnumerable().Select(cols => cols.FieldI<DateTime>("Datum")).OrderByDescending(p => p.Ticks).FirstOrDefault();
                // One day is added so the end is exclusive: days from Monday to Wednesday give a
                // range from Monday up to Thursday.
                this.AuditplanDaysValidRangeEnd = AuditplanDaysValidRangeEnd.AddDays(1);
                this.AuditplanDaysValidRangeStart = AuditplanDaysValidRangeStart;
            }


            //Visible Range
            if (dr.Length > 0)
            {
                // Only runs when valid rows exist. If no row has VisibleRange set, FirstOrDefault
                // yields DateTime.MinValue, so start is MinValue and end is one day later.
                var drx = DtAuditplanDays.Select("VisibleRange=1");
                var AuditplanDaysVisibleRangeStart = drx.AsEnumerable().Select(cols => cols.FieldI<DateTime>("Datum")).OrderBy(p => p.Ticks).FirstOrDefault();
                var AuditplanDaysVisibleRangeEnd = drx.AsEnumerable().Select(cols => cols.FieldI<DateTime>("Datum")).OrderByDescending(p => p.Ticks).FirstOrDefault();
                this.AuditplanDaysVisibleRangeEnd = AuditplanDaysVisibleRangeEnd.AddDays(1);
                this.AuditplanDaysVisibleRangeStart = AuditplanDaysVisibleRangeStart;
            }
            // Metadata is reloaded last, after all data tables.
            GetMetaDaten();
        }

        /// <summary>
        /// These collections and ranges are set only by GetDaten(Guid?, Guid?) and stay null until
        /// it has run.
        /// </summary>
        public Dictionary<string, AuditplanDay> AuditplanDaysDict { get; private set; }
        public List<AuditplanDay> AuditplanDaysList { get; private set; }

        public DateTime? AuditplanDaysValidRangeStart { get; private set; }
        public DateTime? AuditplanDaysValidRangeEnd { get; private set; }
        public DateTime? AuditplanDaysVisibleRangeStart { get; private set; }
        public DateTime? AuditplanDaysVisibleRangeEnd { get; private set; }

        /// <summary>
        /// GetDatenEvent(pk_auditplanevent) lädt das aktuelle Event (Veranstaltungstermin) mit den zugehörigen Daten des Auditplans.
        /// </summary>
        /// <param name="pk_auditplanevent"></param>
        /// <param name="pK_Auditplan"></param>
        public void GetDatenEvent(Guid pk_auditplanevent, Guid? pK_Auditplan = null)
        {
            // Loads the plan and every table for one event, each keyed by the event and the
            // optional plan key passed as strings. Unlike GetDaten, it does not build the day
            // collections or ranges.
            var tbl = addDsTable(_Auditplan, new string[] { pK_Auditplan.ToString(), null, pk_auditplanevent.ToString() });
            tbl = addDsTable(_AuditplanEvent, new string[] { pk_auditplanevent.ToString(), pK_Auditplan.ToString() });
            tbl = addDsTable(_AuditplanEventAuditbegleitungZuEinstiegsseite, new string[] { pk_auditplanevent.ToString(), pK_Auditplan.ToString() });
            tbl = addDsTable(_AuditplanEventKontrollbegleitungZuEinstiegsseite, new string[] { pk_auditplanevent.ToString(), pK_Auditplan.ToString() });
            tbl = addDsTable(_AuditplanEventChecklisteCluster, new string[] { pk_auditplanevent.ToString(), pK_Auditplan.ToString() });
            tbl = addDsTable(_AuditplanDays, new string[] { pK_Auditplan.ToString(),  pk_auditplanevent.ToString()});
            tbl = addDsTable(_AuditplanLocation, new string[] { pK_Auditplan.ToString(), pk_auditplanevent.ToString() });
        }

        public void Update()
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Data Inserts
        /// <summary>
        /// Fills a new event row from data; it is written only when UpdateEvent is called.
        /// </summary>
        public void CreateNewEventRow(AuditplanEventData data)
        {
            DataRow dr = this.newRow(DtAuditplanEvent);
            dr.SetFieldI("PK_AuditplanEvent", data.PK_AuditplanEvent);
            dr.SetFieldI("FK_Auditplan", data.FK_Auditplan);
            dr.SetFieldI("FK_EventCal", data.FK_EventCal);
            // The location is set only when it has a value and is not Guid.Empty; otherwise the
            // column keeps its default.
            if(data.FK_PersonLocation.HasValue && data.FK_PersonLocation.Value != Guid.Empty){
                dr.SetFieldI("FK_PersonLocation", data.FK_PersonLocation.Value);
            }            
        }

        /// <summary>
        /// Values needed by CreateNewEventRow.
        /// </summary>
        public class AuditplanEventData
        {
            public Guid PK_AuditplanEvent { get; set; }
            public Guid FK_Auditplan { get; set; }
            public Guid FK_EventCal { get; set; }
            public Guid? FK_PersonLocation { get; set; }
        }
        #endregion
    }
}
