using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Midetec.Core;
using Midetec.eCLib.Allgemein;
using IDataAccessLayerBase;

namespace Midetec.eCLib.KontrollEinteilung
{
    /// <summary>
    /// Inspection assignment: creates inspection orders (KonZertAuftrag) with their collective
    /// order (KonZertSammelauftrag), assigns the inspector or last year's inspector under the
    /// assignment checks of <see cref="KontrollEinteilungChecks"/>, and saves the collective orders.
    /// Written from its callers (InspectionOrderQuickCreate, InspectionOrderQuickEdit) along the
    /// lines of KontrollAuftragsVergabe, which does the same for the older assignment screen.
    /// </summary>
    public class KontrollEinteilung : eCDataLib
    {
        /// <summary>
        /// Table of this object's DataSet that holds the collective orders (see CreateOrderArgs).
        /// </summary>
        public const string DataTableKonzertsammelauftrag = "Konzertsammelauftrag";

        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        private readonly string _modus;
        private KontrollEinteilungChecks _checks;

        /// <summary>
        /// The name (e.g. "KE") names the DataSet and is the modus handed to the checks. Nothing is
        /// loaded here; the check rules are loaded on first use.
        /// </summary>
        public KontrollEinteilung(string objectName)
            : base(objectName)
        {
            _modus = objectName;
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }

        /// <summary>
        /// The assignment checks, loaded for the user's product on first use.
        /// </summary>
        public KontrollEinteilungChecks Checks
        {
            get { return _checks ?? (_checks = new KontrollEinteilungChecks(_modus)); }
        }

        /// <summary>
        /// Runs the on-assign checks for a person before orders are created for it: one check per
        /// service, each with the chosen inspection type. The result is written into the person row
        /// as ErrorOnAssign (text) and ZustandOA (0 = all passed, 1 = a check failed, the same
        /// 0/1 as ErrorKO), which CreateInspectionOrder hands on to the order.
        /// </summary>
        public bool BeforeUpdateInspectionorder(DataRow drPerson, Dictionary<Guid, string> dienstleistungen, Guid fkKonZertSaison, Guid fkKontrollart)
        {
            var param = new OnAssignCheckParam
            {
                FK_Kunde = ConvertEx.GuidFromValue(drPerson["FK_Kunde"]),
                FK_KonzertSaison = fkKonZertSaison
            };
            foreach (KeyValuePair<Guid, string> kdl in dienstleistungen)
                param.KDL_KA.Add(new OnAssignCheckParam.KdlKontollartKombi { PK_KDL = kdl.Key, PK_KA = fkKontrollart, KDLBez = kdl.Value });

            CheckResult[] results = Checks.PerformOnAssignChecks(param, false);
            bool ok = results.All(r => r.Success);

            DataTable dt = drPerson.Table;
            if (!dt.Columns.Contains("ErrorOnAssign"))
                dt.Columns.Add("ErrorOnAssign", typeof(string));
            if (!dt.Columns.Contains("ZustandOA"))
                dt.Columns.Add("ZustandOA", typeof(int));
            string personName = dt.Columns.Contains("Name") ? Convert.ToString(drPerson["Name"]) : "";
            drPerson["ErrorOnAssign"] = Checks.GetOnAssignHeaderText(ResultText(results), personName);
            drPerson["ZustandOA"] = ok ? 0 : 1;
            return ok;
        }

        /// <summary>
        /// Inserts one inspection order for a service. A DBNull collective order lets the insert
        /// procedure create or find the collective order and return its key; orders of one customer
        /// created with the same timestamp belong together. The collective order is then loaded into
        /// the table Konzertsammelauftrag; without one the result is not Created.
        /// </summary>
        /// <param name="fkKonZertSammelauftrag">collective order key or DBNull.Value for a new one</param>
        /// <param name="fkKonZertSaisonKDL">season of the service (FK_KonZertSaisonKDL)</param>
        /// <param name="selbstauskunft">order is a self-assessment (Selbstauskunft)</param>
        /// <param name="errorOnAssign">text of the on-assign checks (ErrorOnAssign)</param>
        /// <param name="errorOA">state of the on-assign checks (ErrorOA)</param>
        /// <param name="kontrolleinteilungUpdate">KontrolleinteilungUpdate flag of the insert procedure</param>
        /// <param name="timeStamp">timestamp of the new order</param>
        public CreateOrderArgs CreateInspectionOrder(object fkKonZertSammelauftrag, Guid fkKonZertSaison, Guid fkKonZertSaisonKDL,
            Guid fkKontrollart, Guid fkKonZertDienstleistung, Guid fkKunde, Guid fkKontrollstelle, DateTime buchungsdatum,
            bool selbstauskunft, string errorOnAssign, int errorOA, bool kontrolleinteilungUpdate, DateTime timeStamp)
        {
            IDataAccessObject daoAuftrag = getDataAccessObject("KonZertAuftrag", true);
            // Loaded with the empty key for the schema only, as KontrollAuftragsVergabe does.
            DataTable dtAuftrag = daoAuftrag.GetDaten(LeerGuid);
            dtAuftrag.Clear();
            // Insert columns the select may not return are added, as KontrollAuftragsVergabe does.
            var insertColumns = new Dictionary<string, Type>
            {
                { "CheckStatus", typeof(bool) }, { "FK_AuditProjekt", typeof(Guid) }, { "KOUnannounced", typeof(bool) },
                { "FK_KonZertSaisonKDL", typeof(Guid) }, { "Selbstauskunft", typeof(bool) }, { "ErrorOnAssign", typeof(string) },
                { "ErrorOA", typeof(int) }, { "KontrolleinteilungUpdate", typeof(bool) }
            };
            foreach (KeyValuePair<string, Type> col in insertColumns)
                if (!dtAuftrag.Columns.Contains(col.Key))
                    dtAuftrag.Columns.Add(col.Key, col.Value);

            Guid pkKonZertAuftrag = Guid.NewGuid();
            DataRow dr = dtAuftrag.NewRow();
            dr["PK_KonZertAuftrag"] = pkKonZertAuftrag;
            dr["FK_KonZertSammelauftrag"] = fkKonZertSammelauftrag ?? DBNull.Value;
            dr["FK_KonZertSaison"] = fkKonZertSaison;
            dr["FK_KonZertSaisonKDL"] = fkKonZertSaisonKDL;
            dr["FK_KonZertArt"] = fkKontrollart == Guid.Empty ? (object)DBNull.Value : fkKontrollart;
            dr["FK_KonZertDienstleistung"] = fkKonZertDienstleistung;
            dr["FK_Kunde"] = fkKunde;
            dr["FK_Kontrollstelle"] = fkKontrollstelle == Guid.Empty ? (object)DBNull.Value : fkKontrollstelle;
            dr["Buchungsdatum"] = buchungsdatum == DateTime.MinValue ? (object)DBNull.Value : buchungsdatum;
            dr["Selbstauskunft"] = selbstauskunft;
            dr["ErrorOnAssign"] = errorOnAssign;
            dr["ErrorOA"] = errorOA;
            dr["KontrolleinteilungUpdate"] = kontrolleinteilungUpdate;
            dr["TimeStamp"] = timeStamp;
            dr["Del"] = false;
            dtAuftrag.Rows.Add(dr);

            try
            {
                BeginnTran();
                daoAuftrag.Update(dtAuftrag);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

            // The insert procedure returns the collective order the order was put into.
            object fkSammelauftrag = dr["FK_KonZertSammelauftrag"];
            if (fkSammelauftrag == DBNull.Value)
                return new CreateOrderArgs(null, pkKonZertAuftrag, fkKonZertDienstleistung);

            DataTable dtSammel = getDataAccessObject("KonZertSamAuftrag").GetDaten(fkSammelauftrag.ToString());
            if (dtSammel.Rows.Count == 0)
                return new CreateOrderArgs(null, pkKonZertAuftrag, fkKonZertDienstleistung);
            // The inspector, period and error columns are written by the callers and the checks.
            foreach (DataColumn col in dtSammel.Columns)
                col.ReadOnly = false;
            dtSammel.TableName = DataTableKonzertsammelauftrag;

            // A collective order loaded for an earlier service is replaced by the fresh row.
            DataTable table = DsDaten.Tables[DataTableKonzertsammelauftrag];
            if (table == null)
                DsDaten.Tables.Add(table = dtSammel);
            else
            {
                foreach (DataRow old in table.Select(string.Format("PK_KonZertSammelauftrag = '{0}'", fkSammelauftrag)))
                    table.Rows.Remove(old);
                table.Merge(dtSammel);
            }
            DataRow drSammel = table.Select(string.Format("PK_KonZertSammelauftrag = '{0}'", fkSammelauftrag))[0];
            return new CreateOrderArgs(drSammel, pkKonZertAuftrag, fkKonZertDienstleistung);
        }

        /// <summary>
        /// Assigns the inspector to the collective order row after running the inspector checks on
        /// it. The inspector is written even when a check fails; ErrorKO (1) and the text in
        /// ErrorKontrollor tell that the assignment breaks a rule. An empty period keeps the row's.
        /// </summary>
        /// <param name="rowCount">number of orders assigned at once (for the maximum-inspections check)</param>
        /// <param name="fkClient">client for the group checks (-1: none)</param>
        public bool UpdateKontrollor(DataRow dr, int rowCount, Guid fkKonZertSaison, string fkKontrollor, string kontrollor,
            object kontrolleVon, object kontrolleBis, int fkClient)
        {
            Guid pk = ConvertEx.GuidFromValue(dr["PK_KonZertSammelauftrag"]);
            SetPeriod(dr, kontrolleVon, kontrolleBis);

            var param = new KOCheckParam
            {
                FK_Kontrollor = fkKontrollor,
                FK_Kunde = Convert.ToString(dr["FK_Kunde"]),
                FK_Person = Convert.ToString(dr["FK_Person"]),
                PersonName = Convert.ToString(dr["Name"]),
                Name = kontrollor,
                PLZ = Convert.ToString(dr["PLZ"]),
                ZeitVon = AsDate(dr["KontrolleVon"]),
                ZeitBis = AsDate(dr["KontrolleBis"]),
                FK_KonzertSaison = fkKonZertSaison,
                KonZertDienstleistungen = Checks.GetKontrollDetailAuftrag(pk.ToString()),
                FK_Client = fkClient,
                RowCount = rowCount
            };
            CheckResult[] results = Checks.PerformKontrollorChecks(pk, param, false);
            bool ok = results.All(r => r.Success);

            dr["ErrorKontrollor"] = Checks.GetKontrollorHeaderText(ResultText(results), param.PersonName, kontrollor);
            dr["ErrorKO"] = ok ? 0 : 1;
            // AktError marks the row as processed by an assignment (KontrollAuftragsVergabe).
            dr["AktError"] = 1;
            dr["FK_Kontrollor"] = new Guid(fkKontrollor);
            dr["Kontrollor"] = kontrollor;
            return ok;
        }

        /// <summary>
        /// Takes over the inspector who inspected the customer in the season before. Without one
        /// nothing changes (false). An inactive one is not assigned; the row gets ErrorKO and the text.
        /// </summary>
        public bool UpdateKOVorjahr(DataRow dr, int rowCount, Guid fkKunde, Guid fkKonZertSaison, object kontrolleVon, object kontrolleBis, int fkClient)
        {
            DataTable dtVorjahr = getDataAccessObject("KontrollorVorjahr").GetDaten(fkKunde.ToString(), fkKonZertSaison.ToString());
            if (dtVorjahr.Rows.Count == 0)
                return false;

            // Read by position as in KontrollAuftragsVergabe: inspector key, name, active flag.
            DataRow drVorjahr = dtVorjahr.Rows[0];
            string fkKontrollor = drVorjahr[0].ToString();
            string kontrollor = drVorjahr[1].ToString();
            if (!(bool)drVorjahr[2])
            {
                string text = LocObjectStore["KontrollEinteilung"].GetText("KoAktiv", "Kontrollor nicht Aktiv") + " Error\n";
                dr["ErrorKontrollor"] = Checks.GetKontrollorHeaderText(text, Convert.ToString(dr["Name"]), kontrollor);
                dr["ErrorKO"] = 1;
                dr["AktError"] = 1;
                SetPeriod(dr, kontrolleVon, kontrolleBis);
                return false;
            }
            return UpdateKontrollor(dr, rowCount, fkKonZertSaison, fkKontrollor, kontrollor, kontrolleVon, kontrolleBis, fkClient);
        }

        /// <summary>
        /// Fields of the quick-entry form per workflow step of the workflow (for all modules), with
        /// Bezeichnung and FK_WorkflowSchritt, as KontrollDatenSchnellerfassung loads them.
        /// </summary>
        public DataTable GetFieldsForWorkflow(string pkWorkflow)
        {
            return getDataAccessObject("WorkflowSchrittZuKontrolldatenSchnellerfassungsFeld").GetDaten(new string[] { null, pkWorkflow, null });
        }

        /// <summary>
        /// Saves the collective order rows in one transaction, shown by the visualizer if given.
        /// </summary>
        public void Update(IDataUpdateVisualizer visualizer, DataRow[] rows)
        {
            IDataAccessObject da = getDataAccessObject("KonZertSammelauftrag", true);
            if (visualizer != null)
                visualizer.Attach(new IDataAccessObject[] { da });
            try
            {
                BeginnTran();
                da.Update(rows);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// One line per check result: check name, the service if any, then OK or Error.
        /// </summary>
        private static string ResultText(IEnumerable<CheckResult> results)
        {
            var sb = new StringBuilder();
            foreach (CheckResult r in results)
            {
                sb.Append(r.Text);
                if (!string.IsNullOrEmpty(r.AdditionalText))
                    sb.Append(' ').Append(r.AdditionalText);
                sb.Append(r.Success ? " OK\n" : " Error\n");
            }
            return sb.ToString();
        }

        private static void SetPeriod(DataRow dr, object kontrolleVon, object kontrolleBis)
        {
            if (AsDate(kontrolleVon).HasValue)
                dr["KontrolleVon"] = kontrolleVon;
            if (AsDate(kontrolleBis).HasValue)
                dr["KontrolleBis"] = kontrolleBis;
        }

        private static DateTime? AsDate(object value)
        {
            if (value == null || value == DBNull.Value)
                return null;
            return Convert.ToDateTime(value);
        }
    }
}
