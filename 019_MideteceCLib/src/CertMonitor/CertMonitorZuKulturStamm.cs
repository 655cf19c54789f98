/*
 * Loads and saves the hierarchical KulturStamm filter rows of a certificate monitor via
 * CertMonitorZuCMFilterTyp. GetDaten loads the table and hands it to CreateTreeMitEbenen with the
 * predecessor and primary key columns. Update and SetEntriesVisibility later reach the deeper
 * levels through GetEbenenChildTable(table, 1). Update writes the base filter, the top table and
 * each child table in one transaction. SetEntriesVisibility passes the two all-flags to
 * UpdateChilds before setting the default view filter.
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
    public class CertMonitorZuKulturStamm : CertMonitorZuCMFilterTyp
	{
		#region DataTable-Namen
			public const string _CertMonitorZuKulturStamm = "CertMonitorZuKulturStamm";
		#endregion
        public CertMonitorZuKulturStamm() : base(CertMonitorZuCMFilterTyp.CertMonitorFilterTypEnum.KulturStamm) { }
		#region Properties
            public DataTable DtCertMonitorZuKulturStamm { get { return DsDaten.Tables[_CertMonitorZuKulturStamm]; } }

		#endregion

		#region Methoden
		#region Öffentliche Methoden (Service)
        public void GetDaten(
            Guid fk_CertMonitor,
            Guid fk_CertMonitorFilterType,
            Guid fk_CertMonitorZuCMFilterTyp)
        {
            DataTable dtWkz = addDsTable(_CertMonitorZuKulturStamm,
                new[]
                    {
                        fk_CertMonitor.ToString(),
                        fk_CertMonitorFilterType.ToString(),
                        fk_CertMonitorZuCMFilterTyp.ToString()
                    });

            // The predecessor column is given first and the key column second. These are the same
            // columns that SetEntriesVisibility later passes as fkField and pkField.
            CreateTreeMitEbenen(dtWkz
                , DstCertMonitorZuKulturStamm_Base.Fields.FK_CertMonitorZuKulturStammVorgaenger
                , DstCertMonitorZuKulturStamm_Base.Fields.PK_CertMonitorZuKulturStamm
                );
        }

        public override void Update()
        {
            IDataAccessObject doCertMonitorZuKulturStamm = getDataAccessObject(_CertMonitorZuKulturStamm, true);

            try
            {
                BeginnTran();

                updateFilter(true);
                doCertMonitorZuKulturStamm.Update(DtCertMonitorZuKulturStamm);

                // Child tables are written after the top table with the same data access object,
                // inside the same transaction.
                foreach (DataTable dtChild in GetEbenenChildTable(DtCertMonitorZuKulturStamm, 1))
                {
                    doCertMonitorZuKulturStamm.Update(dtChild);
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
            string pkField = DstCertMonitorZuKulturStamm_Base.Fields.PK_CertMonitorZuKulturStamm;
            string fkField = DstCertMonitorZuKulturStamm_Base.Fields.FK_CertMonitorZuKulturStammVorgaenger;
            DataTable dt = DtCertMonitorZuKulturStamm;
            var childs = GetEbenenChildTable(DtCertMonitorZuKulturStamm, 1);

            UpdateChilds(monitoringAll, displayDetailsAll, pkField, fkField, dt, childs);
            // With verwenden set, the default view shows only rows whose Ebene column is 0.
            // Otherwise "0 = 1" hides every row, and in both cases no rows are removed.
            if (verwenden)
                dt.DefaultView.RowFilter = "Ebene = 0";
            else
                dt.DefaultView.RowFilter = "0 = 1";

        }
		#endregion
		#region Interne Methoden (kein Service)
			#region nicht öffentlich
			#endregion
		#endregion
		#endregion

	}
}
