/*
 * Holds the export settings of one certificate monitor in a single table, lets export users be
 * added and saves the table in one transaction. GetDaten must run first: it loads the rows for the
 * monitor key and sets column defaults. Every row that AddExportUser then creates with NewRow
 * already carries the monitor key and true for the overview, supplier, clients, monitoring and
 * auto-assign flags. Update writes the table through the data access object of the same name.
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
    /// In-Memory Abbild der Export Einstellungen für einen Zertifikatsmonitor.
    /// Diese Datenklasse kann um weitere Unterklassen (MDI) ergänzt werden, die die Filter einstellungen abbilden.
    /// </summary> 
	public class CertMonitorZuExport : eCDataLib, IDataLib
	{
		#region DataTable-Namen

        public const string _CertMonitorZuExport = "CertMonitorZuExport";

		#endregion

		#region DataTables
        /// <summary>
        /// Static and shared across all instances, and GetMetaDaten only replaces it with an empty
        /// set.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

		public override void GetMetaDaten()
		{
            DataSet dsMeta = DsMeta = new DataSet();
		}

        #endregion

		#region Properties
            public DataTable DtCertMonitorZuExport { get { return DsDaten.Tables[_CertMonitorZuExport]; } }

		#endregion

		#region Methoden
		#region Methoden aus grafischer Programmierung
		void IDataLib.GetDaten(string[] param)
		{
		}
		#endregion
		#region Öffentliche Methoden (Service)
        public DataTable GetDaten(Guid fk_ZertMonitor)
        {
            var dt = addDsTable(_CertMonitorZuExport, new[]{fk_ZertMonitor.ToString()});

            // DataColumn defaults apply to rows created with NewRow and not to rows already
            // loaded, so only newly added export users get these values.
            dt.Columns[DstCertMonitorZuExport_Base.Fields.FK_CertMonitor].DefaultValue = fk_ZertMonitor;
            dt.Columns[DstCertMonitorZuExport_Base.Fields.OverView].DefaultValue = true;
            dt.Columns[DstCertMonitorZuExport_Base.Fields.Supplier].DefaultValue = true;
            dt.Columns[DstCertMonitorZuExport_Base.Fields.Clients].DefaultValue = true;
            dt.Columns[DstCertMonitorZuExport_Base.Fields.Monitoring].DefaultValue = true;
            dt.Columns[DstCertMonitorZuExport_Base.Fields.AutoAssignForAllPersons].DefaultValue = true;

            RegisterAutoSetPK(dt);
            return dt; 
        }

        public DataRow AddExportUser(Guid fk_ExportUser, string export, string anmerkung)
        {
            if (fk_ExportUser == Guid.Empty)
                return null;

            DataTable tcmToUser = DtCertMonitorZuExport;

            DataRow row;

            // Keeps at most one row per export user. An existing row is reused as it is, so export
            // and anmerkung from a later call are not written to it. A row marked deleted is
            // restored with RejectChanges and flagged as Added again with SetAdded.
            var rows = tcmToUser.Select(string.Format(@"FK_ExportUser = '{0}'", fk_ExportUser.ToString()));
            if (rows.Length > 0)
            {
                row = rows[0];
                if (row.RowState == DataRowState.Deleted)
                {
                    row.RejectChanges();
                    row.SetAdded();
                }
            }
            else
            {
                row = tcmToUser.NewRow();
                row[DstCertMonitorZuExport_Base.Fields.FK_ExportUser] = fk_ExportUser;
                row[DstCertMonitorZuExport_Base.Fields.Export] = export;
                row[DstCertMonitorZuExport_Base.Fields.ExportAnmerkung] = anmerkung;
                tcmToUser.Rows.Add(row);
            }
            return row;
        }

		#endregion
		#region Interne Methoden (kein Service)
			#region nicht öffentlich
            public void Update()
            {

                IDataAccessObject doCertMonitorZuExport = getDataAccessObject(_CertMonitorZuExport, true);

                try
                {
                    BeginnTran();

                    doCertMonitorZuExport.Update(DtCertMonitorZuExport);

                    CommitTran();
                }
                catch
                {
                    // Any failure rolls the transaction back, and the bare throw passes the
                    // original exception on with its stack trace.
                    RollBackTran();
                    throw;
                }
            }

			#endregion
		#endregion
		#endregion

	}
}
