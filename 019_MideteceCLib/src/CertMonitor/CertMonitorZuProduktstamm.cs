/*
 * Loads and saves the hierarchical Produktstamm filter rows of a certificate monitor via
 * CertMonitorZuCMFilterTyp. GetDaten passes three keys and a depth limit to the load and builds
 * the level tree from the predecessor and primary key columns. Update writes the base filter, the
 * top table and every child table from GetEbenenChildTable in one transaction.
 * SetEntriesVisibility applies the all-flags through UpdateChilds and then filters the default
 * view.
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

    public class CertMonitorZuProduktstamm : CertMonitorZuCMFilterTyp
    {
        #region DataTable-Namen
        public const string _CertMonitorZuProduktstamm = "CertMonitorZuProduktstamm";

        #endregion
        public CertMonitorZuProduktstamm() : base(CertMonitorZuCMFilterTyp.CertMonitorFilterTypEnum.ProduktStamm) { }
        #region Properties
            public DataTable DtCertMonitorZuProduktstamm { get { return DsDaten.Tables[_CertMonitorZuProduktstamm]; } }

        #endregion

        #region Methoden
        #region Öffentliche Methoden (Service)
        public void GetDaten(
            Guid fk_CertMonitor, 
            Guid fk_CertMonitorFilterType, 
            Guid fk_CertMonitorZuCMFilterTyp,
            int maxEbene = 3)
        {
            // maxEbene is passed as text along with the keys, so the default gives "3". Unlike the
            // KulturStamm and Tierstamm loads, this one takes a depth argument.
            DataTable dtWkz = addDsTable(_CertMonitorZuProduktstamm,
                new[]
                    {
                        fk_CertMonitor.ToString(),
                        fk_CertMonitorFilterType.ToString(),
                        fk_CertMonitorZuCMFilterTyp.ToString(), 
                        maxEbene.ToString() 
                    });

            CreateTreeMitEbenen(dtWkz
                , DstCertMonitorZuProduktstamm_Base.Fields.FK_CertMonitorZuProduktstammVorgaenger
                , DstCertMonitorZuProduktstamm_Base.Fields.PK_CertMonitorZuProduktstamm
            ); 
        }

        public override void Update()
        {
            IDataAccessObject doCertMonitorZuProduktstamm = getDataAccessObject(_CertMonitorZuProduktstamm, true);

            try
            {
                BeginnTran();

                updateFilter(true);
                doCertMonitorZuProduktstamm.Update(DtCertMonitorZuProduktstamm);

                // Children are written after the top table with the same data access object. A
                // failure at any level rolls back everything, including the updateFilter changes.
                foreach (DataTable dtChild in GetEbenenChildTable(DtCertMonitorZuProduktstamm, 1))
                {
                    doCertMonitorZuProduktstamm.Update(dtChild);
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
            string pkField = DstCertMonitorZuProduktstamm_Base.Fields.PK_CertMonitorZuProduktstamm;
            string fkField = DstCertMonitorZuProduktstamm_Base.Fields.FK_CertMonitorZuProduktstammVorgaenger;

            DataTable dt = DtCertMonitorZuProduktstamm;
            var childs = GetEbenenChildTable(DtCertMonitorZuProduktstamm, 1);

            UpdateChilds(monitoringAll, displayDetailsAll, pkField, fkField, dt, childs);

            
            // With verwenden set, only top-level rows with Ebene 0 are visible; otherwise "0 = 1"
            // hides all. The filter affects only the default view of the top table.
            if (verwenden)
                dt.DefaultView.RowFilter = "Ebene = 0";
            else
                dt.DefaultView.RowFilter = "0 = 1";
            
        }

        #endregion
        #endregion
    }
}
