/*
 * Loads, creates and saves certificate monitor settings, plus search and selection lists of them.
 * CertMonitorSetting.GetDaten reads the setting row first, because its isModul flag decides which
 * tables load next. A module setting loads its module filter table, keyed by itself, its parent
 * and its module. Any other setting loads its own filter table and its module links. Update saves
 * the setting row and whichever of those tables exist in one transaction.
 */
using System;

using System.Windows.Forms;
using System.Data;
using Midetec.Core;
using ValnoVio.eCInterfaces;
using System.Web.Http;

namespace Midetec.eCLib.CertMonitor
{
    public class CertMonitorSetting : eCDataLib, IDataLib
    {
        public const string _CertMonitorSetting = "CertMonitorSetting";
        public const string _CertMonitorSettingSuche = "CertMonitorSettingSuche";
        public const string _CertMonitorSettingZuModule = "CertMonitorSettingZuModule";
        public const string _CertMonitorFilterZuCMFilterType = "CertMonitorFilterZuCMFilterType";
        public const string _CertMonitorFilterZuCMFilterTypeZuModul = "CertMonitorFilterZuCMFilterTypeZuModul";
 
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public override void GetMetaDaten()
        {
            
            var dsMeta = DsMeta = new DataSet();
           
        }

        public DataTable DtCertMonitorSetting
        {
            get
            {
                return DsDaten.Tables[_CertMonitorSetting];
            }
        }

        public DataTable Dt_CertMonitorSettingSuche
        {
            get
            {
                return DsDaten.Tables[_CertMonitorSettingSuche];
            }
        }
        public DataTable DtCertMonitorSettingZuModule
        {
            get
            {
                return DsDaten.Tables[_CertMonitorSettingZuModule];
            }
        }
        public DataTable DtCertMonitorFilterZuCMFilterType
        {
            get
            {
                return DsDaten.Tables[_CertMonitorFilterZuCMFilterType];
            }
        }

        public DataTable DtCertMonitorFilterZuCMFilterTypeZuModul
        {
            get
            {
                return DsDaten.Tables[_CertMonitorFilterZuCMFilterTypeZuModul];
            }
        }



        /// <summary>
        /// Filled from the row read by GetDaten and left unchanged when no row is found. ModulName
        /// stays empty unless the setting is a module.
        /// </summary>
        public bool isModul { get; private set; }
        public Guid FK_Module { get; private set; }
        public string ModulName{get; private set;}
        void IDataLib.GetDaten(string[] param)
        {

        }

        /// <summary>
        /// Passes useModule as "1" or "0"; the result is read through Dt_CertMonitorSettingSuche.
        /// </summary>
        public void GetDatenSuche(string bezeichnung, bool useModule)
        {
            var dtCertMonitorSetting =
                addDsTable(_CertMonitorSettingSuche, bezeichnung, useModule ? "1" : "0");
        }

        /// <summary>
        /// Returns the setting row, or null if none exists. In that case isModul keeps its earlier
        /// value, false on a new instance, so the non-module tables are loaded.
        /// </summary>
        public DataRow GetDaten(Guid pk_CertMonitorSetting)
        {
            var dtCertMonitorSetting =
                addDsTable(_CertMonitorSetting, pk_CertMonitorSetting.ToString());

            DataRow dr = null;
            Guid pk_CertMonitorSetting_Parent = Guid.Empty;
            if (dtCertMonitorSetting.Rows.Count > 0)
            {
                dr = dtCertMonitorSetting.Rows[0];

                isModul = (bool)dr["isModul"];

                FK_Module = ConvertEx.GuidFromValue(dr["FK_Module"]);

                ModulName = isModul ? dr["Modul"].ToString() : string.Empty;

                // The parent key and FK_Module are passed as strings to the module filter query
                // below.
                pk_CertMonitorSetting_Parent = ConvertEx.GuidFromValue(dr["FK_CertMonitorSettingParent"]);


            }

            if (isModul)
            {
                addDsTable(_CertMonitorFilterZuCMFilterTypeZuModul, pk_CertMonitorSetting.ToString(),pk_CertMonitorSetting_Parent.ToString(), FK_Module.ToString());
            }
            else
            {
                var dtCertMonitorFilterZuCMFilterType =
                    addDsTable(_CertMonitorFilterZuCMFilterType, pk_CertMonitorSetting.ToString());




                // Only this filter table goes to RegisterAutoSetPK; the module filter table does
                // not.
                RegisterAutoSetPK(dtCertMonitorFilterZuCMFilterType);

                addDsTable(_CertMonitorSettingZuModule, pk_CertMonitorSetting.ToString());
            }
            return dr;
        }

        /// <summary>
        /// An empty key is replaced by a new comb Guid. If the setting table is not loaded yet,
        /// GetDaten with that key loads it along with the matching filter and module tables. Then
        /// the "&lt;new&gt;" non-module row is added and the key returned.
        /// </summary>
        public Guid CreateNew(Guid pk_CertMonitorSetting)
        {
            if (pk_CertMonitorSetting == Guid.Empty)
                pk_CertMonitorSetting = Midetec.Core.GuidEx.NewCombGuid();
 

            if (DtCertMonitorSetting == null)
                GetDaten(pk_CertMonitorSetting);

            var dt = DtCertMonitorSetting;
            var dr = dt.NewRow();
                dr["PK_CertMonitorSetting"] = pk_CertMonitorSetting;
                dr["Bezeichnung"] = "<new>";
                dr["isModul"] = false;

                dt.Rows.Add(dr);

            return pk_CertMonitorSetting;
        }
        /// <summary>
        /// Saves the setting row first, then each filter or module table GetDaten loaded, skipping
        /// null ones. A failure rolls everything back and rethrows.
        /// </summary>
        public void Update()
        {
            var daoCertMonitorSetting = getDataAccessObject(_CertMonitorSetting);
            var daoCertMonitorSettingZuModule = getDataAccessObject(_CertMonitorSettingZuModule);
            var daoCertMonitorFilterZuCMFilterType = getDataAccessObject(_CertMonitorFilterZuCMFilterType);
            var daoCertMonitorFilterZuCMFilterTypeModul = getDataAccessObject(_CertMonitorFilterZuCMFilterTypeZuModul);
            try
            {
                BeginnTran();
                 daoCertMonitorSetting.Update(DtCertMonitorSetting);

                if(DtCertMonitorFilterZuCMFilterType != null)
                    daoCertMonitorFilterZuCMFilterType.Update(DtCertMonitorFilterZuCMFilterType);

                if (DtCertMonitorSettingZuModule != null)
                    daoCertMonitorSettingZuModule.Update(DtCertMonitorSettingZuModule);

                if(DtCertMonitorFilterZuCMFilterTypeZuModul != null)
                    daoCertMonitorFilterZuCMFilterTypeModul.Update(DtCertMonitorFilterZuCMFilterTypeZuModul);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }

    /// <summary>
    /// Loads the list of settings offered for selection, readable through
    /// DtCertMonitorSettingSelect.
    /// </summary>
    public class CertMonitorSettingSelect : eCDataLib, IDataLib
    {
        public const string _CertMonitorSettingSelect = "CertMonitorSettingSelect";

        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public override void GetMetaDaten()
        {
            
            var dsMeta = DsMeta = new DataSet();
           
        }

        public DataTable DtCertMonitorSettingSelect
        {
            get
            {
                return DsDaten.Tables[_CertMonitorSettingSelect];
            }
        }


        void IDataLib.GetDaten(string[] param)
        {

        }

        public void GetDaten()
        {
            var dtCertMonitorSetting =
                addDsTable(_CertMonitorSettingSelect);
        }

        public void Update()
        {

        }
    }
}
