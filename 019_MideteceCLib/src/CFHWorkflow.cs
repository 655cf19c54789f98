/*
 * Holds a workflow's certificate-holder statuses, its actions and the links between them, along
 * with the lookup tables used to display them. GetDaten loads the workflow combo and the three
 * data tables. The GUI then calls setToPk_Workflow to narrow all three views to one workflow.
 * After that, setToFK_Status or setToFK_Aktion narrows the link view and presets the key and text
 * columns that new link rows receive. The combo-array methods read the tables directly using the
 * stored PK_Workflow instead of going through the views, and Update writes the status table and
 * then the action table in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    public class CFHWorkflow : eCDataLib, IDataLib
    {
        #region ---- Struktur DatasetWorkFlow ----
        /// <summary>
        /// Static, so GetMetaDaten rebuilds the lookup tables for every instance at once.
        /// </summary>
        private static DataSet _dsMeta;
        public const string _CFHWorkflow = "CFHWorkflow";
        public const string _Workflow = "WorkFlowZuModuleCmb";
        public const string _CertificateHolderStatus = "CertificateHolderStatus";
        public const string _CertificateHolderAction = "CertificateHolderAction";
        public const string _CertificateHolderStatusZuAction = "CfhStatusZuAction";

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        #region ---- Attribute und Methoden ----
        public CFHWorkflow()
        {
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();

            // The Hil properties below look these tables up under names with a 'hil' prefix, so
            // each name given here and the name its property reads must stay in step.
            ds.Tables.Add(GetHilfsDaten("Kontrollergebnis", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("EinheitZeitspanne", eCDataLib.StDeletedRow.Show));

            DataTable dt1 = GetHilfsDatenLeer("CFHKonZertStatus", eCDataLib.StDeletedRow.Show);
            // dt2 is disposed after the merge; dt1 keeps copies of its rows, and a copy of dt2 is
            // kept as its own lookup table.
            using (DataTable dt2 = GetHilfsDaten("QMHandbuchStatus", eCDataLib.StDeletedRow.Show))
            {
                // DataTable.Merge matches incoming rows on the primary key when dt1 has one and
                // appends the rest. As a result, HilCFHKonZertStatus returns its own rows plus the
                // QMHandbuchStatus rows.
                dt1.Merge(dt2);
                ds.Tables.Add(dt2.Copy());
            }
            ds.Tables.Add(dt1);            

            ds.Tables.Add(GetHilfsDatenLeer("CFHWorkflowProcess", eCDataLib.StDeletedRow.Show));

            ds.Tables.Add(GetHilfsDaten("SystemFileKategorien", eCDataLib.StDeletedRow.Show));

        }

        /// <summary>
        /// Gibt die Pk von Workflow zurück die gerade DatasourceMmässig ausgewählt ist
        /// </summary>
        public Guid PK_Workflow { get; private set; }
        /// <summary>
        /// Gibt die Fk_Status zurück die gerade manuell ausgewählt ist
        /// </summary>
        public Guid FK_Status { get; private set; }
        /// <summary>
        /// Gibt die Fk_Action zurück die gerade manuell ausgewählt ist
        /// </summary>
        public Guid FK_Action { get; private set; }

        /// <summary>
        /// Workflow Comboliste
        /// </summary>
        public DataTable DtWorkFlowCmb
        {
            get
            {
                return DsDaten.Tables[_Workflow];
            }
        }
        public DataTable DtCertificateHolderStatus
        {
            get
            {
                return DsDaten.Tables[_CertificateHolderStatus];
            }
        }
        public DataTable DtCertificateHolderAction
        {
            get
            {
                return DsDaten.Tables[_CertificateHolderAction];
            }
        }

        public DataTable DtCfhStatusZuAction
        {
            get
            {
                return DsDaten.Tables[_CertificateHolderStatusZuAction];
            }
        }

        public DataTable HilKontrollergebnis
        {
            get
            {
                return DsMeta.Tables["hilKontrollergebnis"];
            }
        }

        public DataTable HilEinheitZeitSpanne
        {
            get
            {
                return DsMeta.Tables["hilEinheitZeitspanne"];
            }
        }
        /// <summary>
        ///Statuscode aus QM-Handbuch
        /// </summary>
        public DataTable HilQMHandbuchStatus
        {
            get
            {
                return DsMeta.Tables["hilQMHandbuchStatus"];
            }
        }
        /// <summary>
        ///Statuscode aus QM-Kontrollzertifikat
        /// </summary>
        public DataTable HilCFHKonZertStatus
        {
            get
            {
                return DsMeta.Tables["hilCFHKonZertStatus"];
            }
        }

        public DataTable HilCFHWorkflowProcess
        {
            get
            {
                return DsMeta.Tables["hilCFHWorkflowProcess"];
            }
        }

        public DataTable HilCSystemFileKategorien
        {
            get
            {
                return DsMeta.Tables["hilSystemFileKategorien"];
            }
        }

        #region ---- Public Methoden ----
        public void GetDaten(string[] param)
        {
 
            string[] strParam = { };

            // The param argument is not used, and all four tables are requested with an empty
            // parameter list. Only the combo's view is filtered, so rows whose isCFHWorkflow is
            // not 1 stay in the table itself.
            DataTable dt4 = addDsTable(_Workflow, strParam);
            dt4.DefaultView.RowFilter = "isCFHWorkflow = 1";

            DataTable dt1 = addDsTable(_CertificateHolderStatus, strParam);
            DataTable dt2 = addDsTable(_CertificateHolderAction, strParam);
            DataTable dt3 = addDsTable(_CertificateHolderStatusZuAction, strParam);
            mergeMetadatenToDsDaten();

        }


        public void Update()
        {
            // Both access objects are obtained before the transaction begins, so a failure here
            // throws before there is anything to roll back.
            IDataAccessObject daCFHStatus = this.getDataAccessObject(_CertificateHolderStatus, true);
            IDataAccessObject daCFHAction = this.getDataAccessObject(_CertificateHolderAction, true);
            try
            {
                BeginnTran();
                // Statuses are written before actions. If either write throws, both are rolled
                // back and the exception is passed on unchanged.
                daCFHStatus.Update(this.DtCertificateHolderStatus);
                daCFHAction.Update(this.DtCertificateHolderAction);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        } 
        #endregion


        #region ---- Gui-Zugriffe auf DataSet ----

        /// <summary>
        /// Filter CfhStatus und CfhAction und cfhStatusToAction auf Workflow
        /// </summary>
        public void setToPk_Workflow(Guid pk_Workflow)
        {
            // The key is stored so that getCfhStatusComboArr and getCfhActionComboArr can select
            // by it later.
            this.PK_Workflow = pk_Workflow;
            DtCertificateHolderAction.DefaultView.RowFilter = String.Format("FK_WorkFlow = '{0}'", pk_Workflow);
            DtCertificateHolderStatus.DefaultView.RowFilter = String.Format("FK_WorkFlow = '{0}'", pk_Workflow);
            // The link view's filter set here lasts only until the next setToFK_Status or
            // setToFK_Aktion call, because those methods assign the filter instead of combining
            // with it.
            DtCfhStatusZuAction.DefaultView.RowFilter = String.Format("FK_WorkFlow = '{0}'", pk_Workflow);

        }

        public void setToFK_Status(Guid pk_Status)
        {
            this.FK_Status = pk_Status;
            // Setting DefaultValue means every row later created with NewRow on the link table
            // starts with this status key, so the caller does not have to supply it.
            DtCfhStatusZuAction.DefaultView.RowFilter = string.Format("FK_CertificateHolderStatus = '{0}'", pk_Status);
            DtCfhStatusZuAction.Columns["FK_CertificateHolderStatus"].DefaultValue = pk_Status;
            // Rows.Find searches by the status table's primary key. When no row matches, the
            // Status column keeps whatever default it had before.
            DataRow dr = DtCertificateHolderStatus.Rows.Find(pk_Status);
            if (dr != null)
            {
                DtCfhStatusZuAction.Columns["Status"].DefaultValue = dr["Status"];
            }
        }

        public void setToFK_Aktion(Guid pk_Action)
        {
            this.FK_Action = pk_Action;
            // Mirrors setToFK_Status for the action side. Each of the two methods overwrites the
            // other's filter on the link view, so only the last selection stays visible.
            DtCfhStatusZuAction.DefaultView.RowFilter = $"FK_CertificateHolderAction= '{pk_Action}'";
            DtCfhStatusZuAction.Columns["FK_CertificateHolderAction"].DefaultValue = pk_Action;
            DataRow dr = DtCertificateHolderAction.Rows.Find(pk_Action);
            if (dr != null)
            {
                DtCfhStatusZuAction.Columns["Action"].DefaultValue = dr["Action"];
            }
        }


        #endregion

        #region ---- Methoden welche die die MetaErweiterungen für die Comboliste umformatieren

        /// <summary>
        /// Gibt den Status der mit dem gewählten Workflow verbunden ist zurück
        /// PK_CertificateHolderStatus|Status
        /// (welche vom ZS aus mit den Hil-eigenschaften umgerechnet werden )
        /// </summary>
        /// <returns></returns>
        public string[] getCfhStatusComboArr()
        {
            // Each entry has the form 'key|text', so a status row with key K and Status 'Neu'
            // yields 'K|Neu'. Select reads the whole table rather than DefaultView, so current
            // view filters do not change the result. A table that is not loaded gives an empty
            // array.
            List<string> MetaList = new List<string>();
            DataTable dt = DtCertificateHolderStatus;
            if (dt != null)
            {
                DataRow[] drs = dt.Select(String.Format("FK_Workflow = '{0}'", this.PK_Workflow));
                for (int i = 0; i < drs.Length; i++)
                {
                    MetaList.Add(String.Format("{0}|{1}", drs[i]["PK_CertificateHolderStatus"], drs[i]["Status"]));
                }
            }
            return MetaList.ToArray();
        }
        /// <summary>
        /// Gibt die Action der mit dem gewählten Workflow verbunden ist zurück
        /// PK_CertificateHolderAction|Action
        /// (welche vom ZS aus mit den Hil-eigenschaften umgerechnet werden )
        /// </summary>
        /// <returns></returns>
        public string[] getCfhActionComboArr()
        {
            List<string> MetaList = new List<string>();
            DataTable dt = DtCertificateHolderAction;
            if (dt != null)
            {
                // Uses the same scheme as the status array, built from PK_CertificateHolderAction
                // and Action for rows of the stored workflow.
                DataRow[] drs = dt.Select(String.Format("FK_WorkFlow = '{0}'", this.PK_Workflow));
                for (int i = 0; i < drs.Length; i++)
                {
                    MetaList.Add(String.Format("{0}|{1}", drs[i]["PK_CertificateHolderAction"], drs[i]["Action"]));
                }
            }
            return MetaList.ToArray();
        }

        #endregion

        #endregion
    }
}
