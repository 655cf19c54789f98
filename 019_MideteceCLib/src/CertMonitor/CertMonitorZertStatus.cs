/*
 * Loads and saves the certificate-status filter of a monitor. The base constructor names its
 * filter table CertMonitorZuCMFilterTypZertStatus, and GetDaten loads the status rows by monitor
 * key. Update writes the filter row and, if loaded, the status rows in one transaction.
 */
using System;
using System.Data;

namespace Midetec.eCLib.CertMonitor
{
    public class CertMonitorZertStatus : CertMonitorZuCMFilterTyp
    {
        public const string _CertMonitorZertStatus = "CertMonitorZertStatus";

        public CertMonitorZertStatus() : base(CertMonitorFilterTypEnum.ZertStatus)
        {

        }

        public DataTable DtCertMonitorZertStatus
        {
            get
            {
                return DsDaten.Tables[_CertMonitorZertStatus];
            }
        }

        public void GetDaten(Guid fk_CertMonitor)
        {
            var dtFilter = addDsTable(_CertMonitorZertStatus, fk_CertMonitor.ToString());
           
        }

        public override void Update()
        {
            var daoFilter = getDataAccessObject(_CertMonitorZertStatus);
            try
            {
                BeginnTran();
 
                // Passing true makes the filter write join the transaction opened above instead of
                // opening its own.
                updateFilter(true);

                if(DtCertMonitorZertStatus != null)
                    daoFilter.Update(DtCertMonitorZertStatus);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void SetEntriesVisibility(bool showDetail, bool showMonitoring, bool isSupplyChain)
        {
            // nothing to do
        }

    }
}
