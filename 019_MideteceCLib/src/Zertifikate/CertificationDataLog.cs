/*
 * Logs certification data changes for one person within a transaction, identified by a key and a
 * timestamp created per instance. GetMetaDaten loads the tracking season and the current season,
 * and InitPersonDaten stores them with the person in a one-row parameter table that the two season
 * properties read. GetDatenLog and GetDatenZertDaten load log rows; the latter passes this
 * instance's transaction key and timestamp. SetColumnAction and SetActionAllRows keep three choice
 * columns per row exclusive. Update derives each row's Aktion from those columns and bulk-saves
 * them in a transaction, while checkSessionValid and CleanUp run queries keyed by the transaction
 * key.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;


namespace Midetec.eCLib.Zertifikate
{
    /// <summary>
    /// Kapselt den Datenzugriff für die Zertifizierung
    /// </summary>
    public class CertificationDataLog : eCDataLib, IDataLib
    {
        /// <summary>
        /// These values are written into the choice columns and into Aktion; All is only a filter
        /// meaning no restriction, passed on as null.
        /// </summary>
        public enum CertificationDataLogStatusEnum
        {
            Created = 0,
            Accepted = 1,
            Rejected = -1,
            All = 3
        }

        /// <summary>
        /// The loaders pass the member name, not its number, as the table filter; All passes null.
        /// </summary>
        public enum CertificationDataLogTableEnum
        {
            All = 0,
            Zertifizierung = 1,
            KonZertDienstleistungZuKunde = 2,
            Tiergruppe = 3,
            KulturenFlaechenNutzung = 4,
            FlaechenNutzungZuFeldStueck = 5,
            VerarbeitungsProduktNotZuKDL = 6
        }

        //Namen der in dieser DataLib enthaltenen Tabellen
        public const string _CertificationDataLog = "CertificationDataLog";
        public const string _CertificationDataLogZertDaten = "CertificationDataLogZertDaten";

        //Nur als Parameter
        public const string _CertificationDataLogPerson = "CertificationDataLogPerson";

        /// <summary>
        /// Static, so the season metadata is shared by every instance.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            // Each ToTable copies the currently filtered view into a new table, so the filter can
            // be changed for the second copy; the source table is disposed when the block ends.
            using (DataTable dt = GetAlleKonZertSaisonen("Saison"))
            {

                dt.DefaultView.RowFilter = "TrackCertfificationData = 1";
                ds.Tables.Add(dt.DefaultView.ToTable("hilSaisonTracking"));// only 1 row if returned
                dt.DefaultView.RowFilter = "Aktuell = 1";
                ds.Tables.Add(dt.DefaultView.ToTable("hilSaisonAktuell"));// only 1 row if returned
            }
        }


        /// <summary>
        /// Setzt eine neue Datalib-Instanz zur Datenbehandlung auf (Eine Instanz kann mehrfach verwendet werden)
        /// </summary>
        public CertificationDataLog()
        {
            // Set once here, so every query of this instance uses the same transaction key and
            // timestamp.
            TransactionKey = GuidEx.NewCombGuid();
            TransactionTimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Transaktionsschlüssel - Für jede Transaktion soll eine eigene DataLib verwendet werden
        /// </summary>
        public Guid TransactionKey { get; private set; }

        /// <summary>
        /// Zeitstempel der Transaktion
        /// </summary>
        public DateTime TransactionTimeStamp { get; private set; }

        /// <summary>
        /// In Initialize Parameter übergebener Saisonschlüssel
        /// </summary>
        public Guid FK_KonZertSaison
        {

            get

            {
                // InitPersonDaten must have created the parameter table first, or this read fails;
                // the value is Guid.Empty when no tracking season was found.
                return DtCertificationDataLogPerson.Rows[0].Field<Guid>("FK_KonZertSaison");
            }
        }

        /// <summary>
        /// Aktuelle Saison des Betriebes
        /// </summary>
        public Guid FK_KonZertSaisonAkt
        {

            get

            {
                return DtCertificationDataLogPerson.Rows[0].Field<Guid>("FK_KonZertSaisonAkt");
            }
        }

        /// <summary>
        /// Tabelle Metadaten CertificationDataLog
        /// </summary>
        public DataTable HilSaisonTracking
        {

            get { return DsMetaDaten.Tables["hilSaisonTracking"]; }
        }

        /// <summary>
        /// Tabelle Metadaten CertifcationDataLog
        /// </summary>
        public DataTable HilSaisonAktuell
        {

            get { return DsMetaDaten.Tables["hilSaisonAktuell"]; }
        }

        /// <summary>
        /// Tabelle CertificationDataLog
        /// </summary>
        public DataTable DtCertificationDataLog
        {
            get { return DsDaten.Tables[_CertificationDataLog]; }
        }

        /// <summary>
        /// Tabelle CertificationDataLogZertDaten
        /// </summary>
        public DataTable DtCertificationDataLogZertDaten
        {
            get { return DsDaten.Tables[_CertificationDataLogZertDaten]; }
        }

        /// <summary>
        /// CertificationDAta_Person-Informationen (für Filter bei allen Mitgliedern der Gruppe)
        /// </summary>
        public DataTable DtCertificationDataLogPerson
        {
            get { return DsDaten.Tables[_CertificationDataLogPerson]; }
        }

        /// <summary>
        /// Explicit interface member with no body; rows are loaded through GetDatenLog and
        /// GetDatenZertDaten instead.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        { }

        /// <summary>
        /// Stellt die Person-Daten für nachgelagerte Aktionen zur Verfügung
        /// </summary>
        /// <param name="fk_Person"></param>
        /// <param name="name"></param>
        /// <param name="fk_Kunde"></param>
        public void InitPersonDaten(Guid fk_Person, string name, Guid fk_Kunde)
        {
            //In Metadaten sind Saison- und Aktuelle Saison-Informationen enthalten
            Guid fk_KonZertSaison = Guid.Empty;
            // Both season keys stay Guid.Empty when the metadata holds no matching row.
            Guid fk_KonZertSaisonAkt = Guid.Empty;

            DataTable dt = HilSaisonTracking;
            if (dt.Rows.Count > 0)
            {
                fk_KonZertSaison = dt.Rows[0].Field<Guid>("PK_KonZertSaison");
            }

            DataTable dtA = HilSaisonAktuell;
            if (dtA.Rows.Count > 0)
            {
                fk_KonZertSaisonAkt = dtA.Rows[0].Field<Guid>("PK_KonZertSaison");
            }

            DataTable dtZD = new DataTable(_CertificationDataLogPerson);
            dtZD.AddColumn("PK_Person", typeof(Guid));
            dtZD.AddColumn("NamePerson", typeof(string));
            dtZD.AddColumn("FK_Kunde", typeof(Guid));
            dtZD.AddColumn("FK_KonZertSaison", typeof(Guid));
            dtZD.AddColumn("FK_KonZertSaisonAkt", typeof(Guid));

            DataRow dr = dtZD.NewRow();
            dr["PK_Person"] = fk_Person;
            dr["NamePerson"] = name;
            dr["FK_Kunde"] = fk_Kunde;
            dr["FK_KonZertSaison"] = fk_KonZertSaison;
            dr["FK_KonZertSaisonAkt"] = fk_KonZertSaisonAkt;
            dtZD.Rows.Add(dr);
            // The single row is accepted so that it does not count as a pending insert.
            dtZD.AcceptChanges();

            addDsTable(dtZD);
        }

        /// <summary>
        /// Trackinstabelle (TransactonKey (erst NACH dem Sammeln der Daten ist diese verfügbar), TimeStamp, FK_Person)
        /// </summary>
        public void GetDatenLog(Guid fk_Person, Guid fk_Kunde, Guid fk_Saison, Guid fk_SaisonAkt, CertificationDataLogStatusEnum status,
                                CertificationDataLogTableEnum table = CertificationDataLogTableEnum.All)
        {
            // Filters in order: person, season, status number or null for All, table name or null
            // for All, current season. For example, Rejected with Tiergruppe passes "-1" and
            // "Tiergruppe".
            DataTable dt = addDsTable(_CertificationDataLog, fk_Person.ToString(), fk_Saison.ToString(),
                    (status == CertificationDataLogStatusEnum.All) ? null : ((int)status).ToString(),
                (table == CertificationDataLogTableEnum.All) ? null : Enum.GetName(typeof(CertificationDataLogTableEnum), table),
                   fk_SaisonAkt.ToString());
        }

        public DataTable CheckUsage(Guid fk_Person)
        {
            // Returns the query result directly, without adding it to DsDaten.
            IDataAccessObject doDaten = getDataAccessObject("CertificationDataLogZertDatenCheckUsage");
            return doDaten.GetDaten(fk_Person.ToString());
        }

        /// <summary>
        /// Trackinstabelle (TransactonKey (erst NACH dem Sammeln der Daten ist diese verfügbar), TimeStamp, FK_Person)
        /// </summary>
        public DataTable GetDatenZertDaten(Guid pk_Person, Guid fk_KonZertSaison, Guid fk_KonZertSaisonNach,
            CertificationDataLogStatusEnum status = CertificationDataLogStatusEnum.Created,
            CertificationDataLogTableEnum table = CertificationDataLogTableEnum.All)
        {
           // Adds the transaction key and timestamp to the person and season filters; with the
           // default status Created the status filter is "0", and the default table All passes
           // null.
           DataTable dt = addDsTable(_CertificationDataLogZertDaten, pk_Person.ToString(),
                    fk_KonZertSaison.ToString(), fk_KonZertSaisonNach.ToString(), TransactionKey.ToString(), TransactionTimeStamp.ToString(),
                    (status == CertificationDataLogStatusEnum.All) ? null : ((int)status).ToString(),
                (table == CertificationDataLogTableEnum.All) ? null : Enum.GetName(typeof(CertificationDataLogTableEnum), table)
                );
            return dt;
        }

        public bool checkSessionValid()
        {
            DataTable dt = getDataAccessObject("CertificationDataLogZertDatenSessionValid").GetDaten(TransactionKey.ToString());
            try
            {
                // Valid means the query reports Anzahl > 0 for this transaction key; an empty
                // result makes Rows[0] throw, and finally still disposes the table.
                return dt.Rows[0].Field<int>("Anzahl") > 0;
            }
            finally
            {
                dt?.Dispose();
            }
        }

        public void Update()
        {
            // Objektkanalbulk Update
            IDataAccessObject doDaten = getDataAccessObject(CertificationDataLog._CertificationDataLogZertDaten, true);
            // Before saving, Aktion is derived per row in priority order: an accepted Discard
            // gives -1; an allowed and accepted ApplyDataAndCertification gives 2; an allowed and
            // accepted ApplyData gives 1; anything else keeps the current value. For example,
            // Discard 0 with both apply columns at 1 and both allowed gives 2. Any failure rolls
            // back and rethrows.
            try
            {
                //BulkUpdate startet selbst keinen Tran, da er auch embedded in Other Tran funktioniert
                BeginnTran();

                DataTable dt = DtCertificationDataLogZertDaten;
                // Select() with no arguments returns the current rows, so rows marked deleted are
                // neither given an Aktion nor checked.
                DataRow[] drAll = dt.Select();
                for (int i = 0; i < drAll.Length; i++)
                {
                    DataRow dr = drAll[i];

                    int discard = dr.Field<int>("Discard");
                    if (discard == (int)CertificationDataLogStatusEnum.Accepted)
                    {
                        dr["Aktion"] = (int)CertificationDataLogStatusEnum.Rejected;
                        continue;
                    }

                    int applyData = dr.Field<int>("ApplyData");
                    bool allowApplyData = dr.Field<bool>("AllowApplyData");
                    int applyDataA = dr.Field<int>("ApplyDataAndCertification");
                    bool allowApplyDataA = dr.Field<bool>("AllowApplyDataAndCertification");
                    if (allowApplyDataA && (applyDataA == (int)CertificationDataLogStatusEnum.Accepted))
                    {
                        dr["Aktion"] = 2;
                        continue;
                    }
                    if (allowApplyData && (applyData == (int)CertificationDataLogStatusEnum.Accepted))
                    {
                        dr["Aktion"] = (int)CertificationDataLogStatusEnum.Accepted;
                        continue;
                    }
                    // Debug.Fail acts only in debug builds; elsewhere a row with Aktion 0 is saved
                    // unchanged.
                    if ((int)dr["Aktion"] == 0)
                    {
                        Debug.Fail("Aktion muss gesetzt werden");
                    }
                }

                doDaten.BulkUpdate(dt);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void SetActionAllRows(string colName)
        {
            DataTable dt = DtCertificationDataLogZertDaten;
            DataRow[] drAll = dt.Select();
            for (int i = 0; i < drAll.Length; i++)
            {
                SetColumnAction(colName, drAll[i]);
            }
        }
        public void SetColumnAction(string colName, DataRow dr)
        {
            // Rules: the chosen column is set to Accepted (1) and the others to 0, but ApplyData
            // and ApplyDataAndCertification are written only when their Allow flag is true. A
            // choice whose own Allow flag is false changes nothing, Discard can always be set, and
            // an unknown name or a null argument changes nothing.
            if (dr == null || colName == null)
                return;

            //ist immer Discard odeer Apply or both
            switch (colName)
            {
                case "ApplyData":

                    if (dr.Field<bool>("AllowApplyData"))
                    {
                        dr.SetFieldI("ApplyData", (int)CertificationDataLogStatusEnum.Accepted, true);

                        //clean the others
                        if (dr.Field<bool>("AllowApplyDataAndCertification"))
                            dr.SetFieldI("ApplyDataAndCertification", 0, true);

                        dr.SetFieldI("Discard", 0, true);
                    }
                    break;

                case "ApplyDataAndCertification":

                    if (dr.Field<bool>("AllowApplyDataAndCertification"))
                    {
                        if (dr.Field<bool>("AllowApplyData"))
                            dr.SetFieldI("ApplyData", 0, true);

                        dr.SetFieldI("ApplyDataAndCertification", (int)CertificationDataLogStatusEnum.Accepted, true);
                        dr.SetFieldI("Discard", 0, true);
                    }
                    break;

                case "Discard":

                    //clean the others
                    if (dr.Field<bool>("AllowApplyData"))
                        dr.SetFieldI("ApplyData", 0, true);
                    if (dr.Field<bool>("AllowApplyDataAndCertification"))
                        dr.SetFieldI("ApplyDataAndCertification", 0, true);

                    dr.SetFieldI("Discard", (int)CertificationDataLogStatusEnum.Accepted, true);
                    break;

                default:
                    break;
            }
        }

        public void CleanUp(Guid fk_Person)
        {

            try
            {
                // Removes the logged data of this transaction key and person; any exception from
                // the query is caught and dropped.
                getDataAccessObject("CertificationDataLogZertDatenCleanUp").GetDaten(TransactionKey.ToString(), fk_Person.ToString());
            }
            catch
            {
                //kein Abort - der wird trotzdem sauber terminiert
            }
        }
    }
}
