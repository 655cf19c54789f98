/*
 * Loads and saves the hierarchical Tierstamm filter rows of a certificate monitor via
 * CertMonitorZuCMFilterTyp. GetDaten loads the table from three keys and passes it, with the
 * predecessor and key columns, to CreateTreeMitEbenen. Update and SetEntriesVisibility then work
 * on that table plus the child tables from GetEbenenChildTable(table, 1).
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
    public class CertMonitorZuTierstamm : CertMonitorZuCMFilterTyp
    {
        #region DataTable-Namen
            public const string _CertMonitorZuTierstamm = "CertMonitorZuTierstamm";
        #endregion
        public CertMonitorZuTierstamm() : base(CertMonitorZuCMFilterTyp.CertMonitorFilterTypEnum.TierStamm) { }
        #region Properties
            public DataTable DtCertMonitorZuTierstamm { get { return DsDaten.Tables[_CertMonitorZuTierstamm]; } }

        #endregion

        #region Methoden
        #region Öffentliche Methoden (Service)
        public void GetDaten(
            Guid fk_CertMonitor,
            Guid fk_CertMonitorFilterType,
            Guid fk_CertMonitorZuCMFilterTyp)
        {
            DataTable dtWkz = addDsTable(_CertMonitorZuTierstamm,
                new[]
                    {
                        fk_CertMonitor.ToString(),
                        fk_CertMonitorFilterType.ToString(),
                        fk_CertMonitorZuCMFilterTyp.ToString()
                    });

            // GetDaten must run before Update or SetEntriesVisibility, since both read the table
            // and the child tables built here.
            CreateTreeMitEbenen(dtWkz
                , DstCertMonitorZuTierstamm_Base.Fields.FK_CertMonitorZuTierstammVorgaenger
                , DstCertMonitorZuTierstamm_Base.Fields.PK_CertMonitorZuTierstamm
            );
        }

        public override void Update()
        {
            IDataAccessObject doCertMonitorZuTierstamm = getDataAccessObject(_CertMonitorZuTierstamm, true);

            try
            {
                BeginnTran();
                // The order inside the transaction is base filter, top table, then each child
                // table. Any exception rolls back all of them and is rethrown.
                updateFilter(true);
                doCertMonitorZuTierstamm.Update(DtCertMonitorZuTierstamm);

                foreach (DataTable dtChild in GetEbenenChildTable(DtCertMonitorZuTierstamm, 1))
                {
                    doCertMonitorZuTierstamm.Update(dtChild);
                }

                CommitTran();
            }
            catch
            {
                RollBackTran();

                throw;
            }
        }


        public void SetEntriesVisibility(bool verwenden, bool monitoringAll, bool displayDetailsAll)
        {
            string pkField = DstCertMonitorZuTierstamm_Base.Fields.PK_CertMonitorZuTierstamm;
            string fkField = DstCertMonitorZuTierstamm_Base.Fields.FK_CertMonitorZuTierstammVorgaenger;
            DataTable dt = DtCertMonitorZuTierstamm;
            var childs = GetEbenenChildTable(dt, 1);

            // UpdateChilds receives the same key and predecessor columns that GetDaten gave
            // CreateTreeMitEbenen, together with the top table and its child tables.
            UpdateChilds(monitoringAll, displayDetailsAll, pkField, fkField, dt, childs);

            // The view shows rows with Ebene 0, or none when verwenden is false.
            if (verwenden)
               dt.DefaultView.RowFilter = "Ebene = 0";
            else
                dt.DefaultView.RowFilter = "0 = 1";
        }
        #endregion
        #endregion

    }
}
