/*
 * Loads and saves the KDL filter rows of one certificate monitor on top of
 * CertMonitorZuCMFilterTyp, with the KDL filter type. GetDaten fills the table named
 * _CertMonitorZuKDL from four parameters. SetEntriesVisibility then normalises the Monitoring and
 * DisplayDetails columns of every current row and sets the default view filter. Update writes the
 * base class filter via updateFilter and then this table, both in one transaction.
 */
using System;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.ServiceModel;
using Midetec.Core.Data;
using Midetec.Core;

namespace Midetec.eCLib.CertMonitor
{
    /// <summary>
    /// In-Memory Abbild der Zuordnung einen Filters für einen Zertifikatsmonitor.
    /// Diese Datenklasse kann um weitere Unterklassen (MDI) ergänzt werden, die die Filter einstellungen abbilden.
    /// </summary> 
    public class CertMonitorZuKDL : CertMonitorZuCMFilterTyp
    {
        #region DataTable-Namen
        public const string _CertMonitorZuKDL = "CertMonitorZuKDL";
        #endregion

        public CertMonitorZuKDL() : base(CertMonitorZuCMFilterTyp.CertMonitorFilterTypEnum.KDL) { }

        #region Properties
        public DataTable DtCertMonitorZuKDL { get { return DsDaten.Tables[_CertMonitorZuKDL]; } }

        #endregion

        #region Methoden
        #region Öffentliche Methoden (Service)
        public void GetDaten(
            Guid fk_CertMonitor,
            Guid fk_CertMonitorFilterType,
            Guid fk_CertMonitorZuCMFilterTyp,
            bool kdlStandards)
        {
            // Unlike the Guid keys, which use ToString, kdlStandards is converted by
            // BoolEx.ToBitStr before it is passed.
            DataTable dtWkz = addDsTable(_CertMonitorZuKDL,
                new[]
                    {
                        fk_CertMonitor.ToString(),
                        fk_CertMonitorFilterType.ToString(),
                        fk_CertMonitorZuCMFilterTyp.ToString(),
                        BoolEx.ToBitStr(kdlStandards)                        
                    });
        }

        public void SetEntriesVisibility(bool verwenden, bool monitoringAll, bool displayDetailsAll)
        {
            DataTable dt = DtCertMonitorZuKDL;

            DataRow[] rows = dt.Select();

            for (int i = 0; i < rows.Length; ++i)
            {
                DataRow row = rows[i];       
                
                // With monitoringAll set, each row's Monitoring is cleared to DBNull. Otherwise
                // only DBNull becomes false and explicit values stay, so a row holding true keeps
                // true while an empty row gets false. DisplayDetails below follows the same rule
                // with displayDetailsAll.
                if (monitoringAll)
                {
                    row.SetFieldI(DstCertMonitorZuKDL_Base.Fields.Monitoring, DBNull.Value, false);
                }
                else 
                {
                    if (row[DstCertMonitorZuKDL_Base.Fields.Monitoring] == DBNull.Value)
                        row.SetFieldI(DstCertMonitorZuKDL_Base.Fields.Monitoring, false, false);
                }
                if (displayDetailsAll)
                    row.SetFieldI(DstCertMonitorZuKDL_Base.Fields.DisplayDetails, DBNull.Value, false);
                else 
                {
                    if (row[DstCertMonitorZuKDL_Base.Fields.DisplayDetails] == DBNull.Value)
                        row.SetFieldI(DstCertMonitorZuKDL_Base.Fields.DisplayDetails, false, false);
                }
             
            }


            // Only the default view changes: an empty filter shows every row and "0 = 1" matches
            // none, while the rows themselves stay in the table.
            if (verwenden)
                dt.DefaultView.RowFilter = string.Empty;
            else
                dt.DefaultView.RowFilter = "0 = 1";
            
        }

        #endregion
        public override void Update()
        {
            IDataAccessObject doCertMonitorZuKDL = getDataAccessObject(_CertMonitorZuKDL, true);

            try
            {
                BeginnTran();
                // updateFilter runs before the table is written and inside the same transaction,
                // so a failure in either step rolls both back.
                updateFilter(true);
                doCertMonitorZuKDL.Update(DtCertMonitorZuKDL);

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
