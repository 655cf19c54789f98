/*
 * Loads, builds and saves a certificate monitor together with its status reminders, groups and
 * linked persons, and separately edits a catalog of filter types. CertMonitorLib.GetDaten reads
 * the monitor row first and derives Mode and the key properties from it. It then loads the filter
 * rows through an inner CertMonitorZuCMFilterTyp and loads the two reminder tables. The group and
 * person loaders key on ID_CertMonitor, which GetDaten sets. Update writes the monitor, reminders
 * and any loaded groups in one transaction.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Midetec.Core;
using ValnoVio.eCInterfaces;
using System.Web.Http;

namespace Midetec.eCLib.CertMonitor
{
    public class CertMonitorLib : eCDataLib, IDataLib
    {
        public const string _CertMonitor = "CertMonitor";
        public const string _CertMonitorZuPersonCM = "CertMonitorZuPersonCM";
        public const string _CertMonitorZuZertStatusReminder = "CertMonitorZuZertStatusReminder";
        public const string _CertMonitorZuZertStatusReminderAll = "CertMonitorZuZertStatusReminderAll";
        public const string _CertMonitorZuGruppe = "CertMonitorZuGruppe";
        public const string _CertMonitorZuGruppePersonen = "CertMonitorZuGruppePersonen";

        /// <summary>
        /// Created with the None type, so its table is named plain CertMonitorZuCMFilterTyp;
        /// GetDaten loads it, but Update below does not save it.
        /// </summary>
        CertMonitorZuCMFilterTyp objFilterTyp;

        public CertMonitorLib()
            : base()
        {
            objFilterTyp = new CertMonitorZuCMFilterTyp(CertMonitorZuCMFilterTyp.CertMonitorFilterTypEnum.None);
    
        }

        /// <summary>
        /// Static, so every CertMonitorLib instance shares the metadata set built by GetMetaDaten.
        /// </summary>
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public override void GetMetaDaten()
        {
           
            var dsMeta = DsMeta = new DataSet();
           

            var dt = GetHilfsDaten("ZertStatus");
            var dt1 = GetHilfsDaten("Common");
            // The key column is read-only after loading, so it must be unlocked before the two
            // rows found below can get new key values.
            dt1.Columns["PK_ST"].ReadOnly = false;

            // Rows.Find needs a primary key on the Common table; a row that is not found is simply
            // left unchanged.
            var drw = dt1.Rows.Find(3107549);
            var drwNull = dt1.Rows.Find(3107550);

            if (drw != null)
                drw["PK_ST"] = 0;
            if(drwNull != null)
                drwNull["PK_ST"] = -1;

            // The ZertStatus rows are merged into the adjusted Common rows. The rename makes
            // DataSet.Merge add the result as hilZertStatus instead of Common.
            dt1.Merge(dt);
            dt1.TableName = "hilZertStatus";
            dsMeta.Merge(dt1);

            var dt2 = GetHilfsDatenLeer("SCM_Betriebssuche_Modus");
            dt2.TableName = "hilBetriebssucheModus";
            dsMeta.Tables.Add(dt2);

            // A "---" row is inserted at index 0, ahead of every loaded link type.
            var dt3 = GetAlleVerknuepfungsarten("Verknuepfungsarten", true, false,true);
            var drw1 = dt3.NewRow();
            drw1["PK_Verknuepfungsart"] = new Guid(Guid.Empty.ToString());
            drw1["Bezeichnung"] = "---";
            dt3.Rows.InsertAt(drw1, 0);
            
            dsMeta.Tables.Add(dt3);

        }

        public bool isNew { get;  set; }
        public Guid PK_CertMonitor { get; private set; }
        public Guid ID_CertMonitor { get; private set; }
        public Guid FK_CertMonitorVorlage { get; private set; }
        public Guid FK_CertMonitorSetting { get; private set; }

        public enum CertMonitorModeEnum : int { SupplyChain, MonitoringLIst, PublicProfile }
        public CertMonitorModeEnum Mode { get; private set; }


        public DataTable DtCertMonitor
        {
            get
            {
                return DsDaten.Tables[_CertMonitor];
            }
        }

        public DataTable DtCertMonitorZuZertStatusReminder
        {
            get { return DsDaten.Tables[_CertMonitorZuZertStatusReminder]; }
        }
        public DataTable DtCertMonitorZuZertStatusReminderAll
        {
            get { return DsDaten.Tables[_CertMonitorZuZertStatusReminderAll]; }
        }
       
        #region Filter
       
        public DataTable Dt_CertMonitorZuCMFilterTyp
        {
            get { return objFilterTyp.DtCertMonitorZuCMFilterTyp; }
        }
      
        public DataTable Dt_CertMonitorZuPersonCM
        {
            get { return DsDaten.Tables[_CertMonitorZuPersonCM]; }
        }
     
        #endregion

        #region Gruppen

        public DataTable Dt_CertMonitorZuGruppe
        {
            get { return DsDaten.Tables[_CertMonitorZuGruppe]; }
        }
     
        public DataTable Dt_CertMonitorZuGruppePersonen
        {
            get { return DsDaten.Tables[_CertMonitorZuGruppePersonen]; }
        }

        #endregion

        void IDataLib.GetDaten(string[] param)
        {

        }

        /// <summary>
        /// If no monitor row is found, Mode and the key properties keep their earlier values, and
        /// the caller's setting key is used for the filter load.
        /// </summary>
        public void GetDaten(Guid pk_CertMonitor, Guid fk_CertMonitorSetting)
        {
            var dtCertMonitor = addDsTable(_CertMonitor, pk_CertMonitor.ToString());

            if (dtCertMonitor.Rows.Count > 0)
            {
                var dr = dtCertMonitor.Rows[0];

                // isPublicProfile wins over isFlatList. Both true gives PublicProfile, only
                // isFlatList gives MonitoringLIst, and neither gives SupplyChain. The bool casts
                // throw on DBNull.
                if ((bool)dr["isPublicProfile"])
                {
                    Mode = CertMonitorModeEnum.PublicProfile;
                }
                else if ((bool)dr["isFlatList"])
                {
                    Mode = CertMonitorModeEnum.MonitoringLIst;
                }
                else Mode = CertMonitorModeEnum.SupplyChain;




                PK_CertMonitor = pk_CertMonitor;
                // The parameter is overwritten too, so the filter load below uses the setting
                // stored on the row.
                FK_CertMonitorSetting = fk_CertMonitorSetting = (Guid)dr["FK_CertMonitorSetting"];
                ID_CertMonitor = (Guid)dr["ID_CertMonitor"];

            }

            objFilterTyp.GetDatenCMFilter(pk_CertMonitor, fk_CertMonitorSetting);


            // The same reminder query fills two tables: last argument "0" for single reminders,
            // "1" for the collected ones. Update saves both through one data access object.
            var dtCertMonitorZuZertStatusReminder =
                addDsTable(_CertMonitorZuZertStatusReminder
                    , _CertMonitorZuZertStatusReminder
                    , false
                  , pk_CertMonitor.ToSelParamStr(), "0");

            RegisterAutoSetPK(dtCertMonitorZuZertStatusReminder);

            var dtCertMonitorZuZertStatusReminderAll =
                addDsTable(_CertMonitorZuZertStatusReminder
                    , _CertMonitorZuZertStatusReminderAll
                    , false
                  , pk_CertMonitor.ToSelParamStr(), "1");

            RegisterAutoSetPK(dtCertMonitorZuZertStatusReminderAll);

            // New reminder rows belong to this monitor and start with both status keys at 0.
            // SammelStatus matches their table: false here, true in the All table.
            DtCertMonitorZuZertStatusReminder.Columns["FK_CertMonitor"].DefaultValue = pk_CertMonitor;
            DtCertMonitorZuZertStatusReminder.Columns["SammelStatus"].DefaultValue = false;

            DtCertMonitorZuZertStatusReminderAll.Columns["FK_CertMonitor"].DefaultValue = pk_CertMonitor;
            DtCertMonitorZuZertStatusReminderAll.Columns["SammelStatus"].DefaultValue = true;


            DtCertMonitorZuZertStatusReminder.Columns["FK_ZertStatusFrom"].DefaultValue = 0;
            DtCertMonitorZuZertStatusReminder.Columns["FK_ZertStatusto"].DefaultValue = 0;
            DtCertMonitorZuZertStatusReminderAll.Columns["FK_ZertStatusFrom"].DefaultValue = 0;
            DtCertMonitorZuZertStatusReminderAll.Columns["FK_ZertStatusto"].DefaultValue = 0;


        }

         
      
        /// <summary>
        /// Returns the person links keyed by ID_CertMonitor; Update does not save them.
        /// </summary>
        public DataTable GetCertMonitorZuPersonCM()
        {
            return addDsTable(_CertMonitorZuPersonCM,ID_CertMonitor.ToString());
        }


        /// <summary>
        /// The defaults give rows added by AddCertMonitorZuGruppe this monitor, AutoCreate true,
        /// Exclude false and Limit 1.
        /// </summary>
        public DataTable GetCertMonitorZuGruppe()
        {
            var dt = addDsTable(_CertMonitorZuGruppe,ID_CertMonitor.ToString());
            dt.Columns["ID_CertMonitor"].DefaultValue = ID_CertMonitor;

            dt.Columns["AutoCreate"].DefaultValue = true;
            dt.Columns["Exclude"].DefaultValue = false;
            dt.Columns["Limit"].DefaultValue = 1;
            return dt;
        }

        /// <summary>
        /// Needs GetCertMonitorZuGruppe to have loaded the table. A group already present by
        /// FK_Gruppe is reused rather than duplicated; otherwise a new row is added with a fresh
        /// comb Guid key.
        /// </summary>
        public void AddCertMonitorZuGruppe(Int32 fk_Gruppe, string gruppe)
        {
            var dtGruppe = Dt_CertMonitorZuGruppe;
            var rows = dtGruppe.Select($"FK_Gruppe = {fk_Gruppe}");
            DataRow drw;
            if(rows.Length != 0)
            {
                drw = rows[0];
                if (drw.RowState == DataRowState.Deleted)
                    drw.RejectChanges();
            }
            else
            {
                drw = dtGruppe.NewRow();
                drw["PK_CertMonitorZuGruppe"] = Midetec.Core.GuidEx.NewCombGuid();
                dtGruppe.Rows.Add(drw);
            }
            
            drw["FK_Gruppe"] = fk_Gruppe;
            drw["Gruppe"] = gruppe;
           
        }

  

        public DataTable ADdCertMonitorZuGruppePersonen()
        {
            return addDsTable(_CertMonitorZuGruppePersonen, ID_CertMonitor.ToString());
        }


        /// <summary>
        /// Needs the CertMonitor table in DsDaten. An empty key is replaced by a new comb Guid,
        /// which fills both PK_CertMonitor and ID_CertMonitor on the row.
        /// </summary>
        public DataRow NewRowCertMonitor(Guid pk_CertMonitor,Guid fk_CertMonitorSetting, CertMonitorModeEnum mode)
        {
            var dtCertMonitor = DtCertMonitor;
            var dr = dtCertMonitor.NewRow();
            dr = dtCertMonitor.NewRow();

            if (pk_CertMonitor == Guid.Empty)
                pk_CertMonitor = Midetec.Core.GuidEx.NewCombGuid();

            dr["PK_CertMonitor"] = pk_CertMonitor;
            dr["ID_CertMonitor"] = pk_CertMonitor;

            
            PK_CertMonitor= pk_CertMonitor;
            FK_CertMonitorSetting = fk_CertMonitorSetting;

            // If no setting row exists, Rows[0] throws IndexOutOfRangeException and no monitor row
            // is added.
            var cms = new CertMonitorSetting();
            cms.GetDaten(fk_CertMonitorSetting);
            var dt = cms.DtCertMonitorSetting;
            var drw = dt.Rows[0];
                dr["FK_CertMonitorSetting"] = drw["PK_CertMonitorSetting"];
          
           
            dr["Bezeichnung"] = string.Empty;

            dr["useZertifizierungFilter"] = false;
            dr["useZertifikatFilter"] = false;


            Mode = mode;
            // Exactly one mode flag is set true, matching how GetDaten reads them back.
            // FK_PersonTreeTyp takes the monitor key, except DBNull for PublicProfile.
            switch (mode)
            {
                case CertMonitorModeEnum.MonitoringLIst:
                    dr["isSupplyChain"] = false;
                    dr["isFlatList"] = true;
                    dr["isPublicProfile"] = false;
                    dr["FK_PersonTreeTyp"] = pk_CertMonitor;
                    break;
                case CertMonitorModeEnum.PublicProfile:
                    dr["isSupplyChain"] = false;
                    dr["isFlatList"] = false;
                    dr["isPublicProfile"] = true;
                    dr["FK_PersonTreeTyp"] = DBNull.Value;
                    break;
                default:
                    dr["isSupplyChain"] = true;
                    dr["isFlatList"] = false;
                    dr["isPublicProfile"] = false;
                    dr["FK_PersonTreeTyp"] = pk_CertMonitor;
                    break;
            }



            dr["Version"] = 1;

            dr["Revision"] = 0;
            dr["RowStateID"] = 0;
            dr["onZertifikatAblauf"] = false;
            dr["onZertifikatAberkennung"] = false;
            dr["AllowMonitoring"] = false;
            dr["AllowCustomFilters"] = true;
            dtCertMonitor.Rows.Add(dr);

            return dr;
        }

        public void GetDatenVonVorlage(Guid pk_CertMonitor, bool isNew, Guid fk_CertMonitorVorlage)
        {
            
        }

   

        /// <summary>
        /// Saves the monitor first, then both reminder tables, then groups if loaded. Any failure
        /// rolls back and rethrows. Filter rows and person tables are not saved here.
        /// </summary>
        public void Update()
        {
            var daoCertMonitor = getDataAccessObject(_CertMonitor);
            var daoZertStatusReminder = getDataAccessObject(_CertMonitorZuZertStatusReminder);
            var daoGruppe = getDataAccessObject(_CertMonitorZuGruppe);

            try
            {
                BeginnTran();
                daoCertMonitor.Update(DtCertMonitor);

                daoZertStatusReminder.Update(DtCertMonitorZuZertStatusReminder);
                daoZertStatusReminder.Update(DtCertMonitorZuZertStatusReminderAll);

                if(Dt_CertMonitorZuGruppe != null)
                    daoGruppe.Update(Dt_CertMonitorZuGruppe);

                isNew = false;
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Calls GetDaten on the CertMonitor_Denorm data access object with the current
        /// PK_CertMonitor; its result is not kept.
        /// </summary>
        public void UpdateDenormData()
        {
            

            var dao = getDataAccessObject("CertMonitor_Denorm");
            dao.GetDaten(PK_CertMonitor.ToString());
        }

    }

    /// <summary>
    /// GetDaten loads the filter-type catalog, NewEntry and DeleteRow change it in memory, and
    /// Update saves it in a transaction.
    /// </summary>
    public class CertMonitorFilterType : eCDataLib, IDataLib
    {
        public const string _CertMonitorFilterType = "CertMonitorFilterType";

        /// <summary>
        /// Numbering starts at ProduktStamm = 0, while CertMonitorFilterTypEnum gives 0 to None, so
        /// values of the two enums do not match.
        /// </summary>
        public enum TypeKeyEnum : int { ProduktStamm, KulturStamm, TierStamm, KontrollStelle, KDL, KDLStandard, ZertStatus, ZertStatusChange,Verknuepfungen }

        public CertMonitorFilterType() : base()
        {

        }

        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public override void GetMetaDaten()
        {
            
            var dsMeta = DsMeta = new DataSet();
           
        }

        public DataTable DtCertMonitorFilterType
        {
            get
            {
                return DsDaten.Tables[_CertMonitorFilterType];
            }
        }

        void IDataLib.GetDaten(string[] param)
        {

        }

        public void GetDaten()
        {
            var dtCertMonitorFilterType = 
                addDsTable(_CertMonitorFilterType);
            RegisterAutoSetPK(dtCertMonitorFilterType);
           
        }

        

        public void Update()
        {
            var daoCertMonitorFilterType = getDataAccessObject(_CertMonitorFilterType);
            try
            {
                BeginnTran();
                daoCertMonitorFilterType.Update(DtCertMonitorFilterType);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// An unknown key is ignored. Delete only marks a saved row, which Update then deletes,
        /// while a row added since the last save is removed at once.
        /// </summary>
        public void DeleteRow(Guid pk)
        {
            var dt = DtCertMonitorFilterType;

            var drw = dt.Rows.Find(pk);
                if(drw != null)
                drw.Delete();
        }

        /// <summary>
        /// Nothing here sets the key, so it must be filled when the row is created or added; a
        /// DBNull key makes the Guid cast throw.
        /// </summary>
        public Guid NewEntry()
        {
            var dt = DtCertMonitorFilterType;

            var drw = dt.NewRow();

            dt.Rows.Add(drw);

            return (Guid)drw["PK_CertMonitorFilterType"];
        }
    }
}
