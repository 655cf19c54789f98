/*
 * Loads and saves the Kontrollstelle filter rows of a certificate monitor through the
 * CertMonitorZuCMFilterTyp base class. GetDaten needs only the monitor key, and
 * SetEntriesVisibility leaves the data untouched. Update writes the base filter and then this
 * table in one transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.ServiceModel;
using Midetec.Core.Data;
namespace Midetec.eCLib.CertMonitor
{
    /// <summary>
    /// In-Memory Abbild der Zuordnung einen Filters für einen Zertifikatsmonitor.
    /// Diese Datenklasse kann um weitere Unterklassen (MDI) ergänzt werden, die die Filter einstellungen abbilden.
    /// </summary> 
    public class CertMonitorZuKontrollStelle : CertMonitorZuCMFilterTyp
    {
        #region DataTable-Namen
        public const string _CertMonitorZuKontrollStelle = "CertMonitorZuKontrollStelle";
        #endregion
        public CertMonitorZuKontrollStelle() : base(CertMonitorZuCMFilterTyp.CertMonitorFilterTypEnum.Kontrollstelle) { }
        #region Properties
        public DataTable DtCertMonitorZuKontrollStelle { get { return DsDaten.Tables[_CertMonitorZuKontrollStelle]; } }

        #endregion

        #region Methoden
        #region Öffentliche Methoden (Service)
        public void GetDaten(
            Guid fk_CertMonitor)
        {
            DataTable dtWkz = addDsTable(_CertMonitorZuKontrollStelle,
                new[]
                    {
                        fk_CertMonitor.ToString()
                    });
        }

        /// <summary>
        /// Accepts the same arguments as the other filter classes but changes no rows and no view
        /// filter.
        /// </summary>
        public void SetEntriesVisibility(bool verwenden, bool monitoringAll, bool displayAll)
        {
        }

        #endregion
        public override void Update()
        {
            IDataAccessObject doCertMonitorZuKontrollStelle = getDataAccessObject(_CertMonitorZuKontrollStelle, true);

            try
            {
                BeginnTran();
                
                updateFilter(true);
                // If GetDaten was never called the table is absent and this property is null. In
                // that case only updateFilter runs and the transaction still commits.
                if (DtCertMonitorZuKontrollStelle != null)
                    doCertMonitorZuKontrollStelle.Update(DtCertMonitorZuKontrollStelle);

                CommitTran();
            }
            catch
            {
                RollBackTran();

                throw;
            }
        }
        #endregion
    }
}
