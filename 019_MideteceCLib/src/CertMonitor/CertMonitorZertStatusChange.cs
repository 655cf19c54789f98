/*
 * Loads and saves the status-change filter of a monitor, in a filter table the base constructor
 * names CertMonitorZuCMFilterTypZertStatusChange.
 */
using System;
using System.Data;

namespace Midetec.eCLib.CertMonitor
{
    public class CertMonitorZertStatusChange : CertMonitorZuCMFilterTyp
    {
        public const string _CertMonitorZertStatusChange = "CertMonitorZertStatusChange";

        public CertMonitorZertStatusChange() : base(CertMonitorFilterTypEnum.ZertStatusChange)
        {

        }

        public DataTable DtCertMonitorZertStatusChange
        {
            get
            {
                return DsDaten.Tables[_CertMonitorZertStatusChange];
            }
        }

        public void GetDaten(Guid fk_CertMonitor)
        {
            var dtFilter = addDsTable(_CertMonitorZertStatusChange, fk_CertMonitor.ToString());
           
        }

        /// <summary>
        /// Writes the filter row first, then the status-change rows loaded by GetDaten, both in one
        /// transaction. Any failure rolls both back and rethrows.
        /// </summary>
        public override void Update()
        {
            var daoFilter = getDataAccessObject(_CertMonitorZertStatusChange);
            try
            {
                BeginnTran();
 
                updateFilter(true);

                daoFilter.Update(DtCertMonitorZertStatusChange);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

    }
}
