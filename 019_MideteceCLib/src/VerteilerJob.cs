/*
 * Loads a distribution job with its task groups, recipients, tasks and template tables into
 * DsDaten, linked by four relations, and writes the four job tables back. GetDaten builds
 * everything in a separate DataSet and touches DsDaten only after all tables and relations were
 * created, so an earlier failure leaves the old data in place. Each result table is renamed from
 * its Schema name to the plain name that Update reads. GetMetaDaten loads status,
 * processing-status, shipping-type and file-category lookups.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
    public class VerteilerJob : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so all instances share one metadata DataSet.
        /// </summary>
        private static DataSet _dsMeta = null;

        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }

            set
            {
                _dsMeta = value;
            }
        }

        public VerteilerJob()
        {
        }
        /// <summary>
        /// liest die Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            // The previous shared set is not disposed here; the new one simply replaces it for all
            // instances.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                ds.Tables.Add(GetHilfsDaten("PrinterSpoolerStatus", StDeletedRow.Show));
                // GetHilfsDaten names its table hil plus the requested name. The two spooler
                // lookups are renamed to job names, and the other two keep those names.
                ds.Tables["hilPrinterSpoolerStatus"].TableName = "VerteilerJobStatus";
                ds.Tables.Add(GetHilfsDaten("PrinterSpoolerProcessingStatus", StDeletedRow.Show));
                ds.Tables["hilPrinterSpoolerProcessingStatus"].TableName = "VerteilerJobProcessingStatus";
                ds.Tables.Add(GetHilfsDaten("VerteilerListeVersandArt", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("SystemFileKategorien", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Datentabelle holen
        /// </summary>
        /// <param name="param">Suchparameter</param>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dalVerteilerJob = getDataAccessObject("VerteilerJobSchema");
                IDataAccessLayerBase.IDataAccessObject dalVerteilerJobTaskGroup = getDataAccessObject("VerteilerJobTaskGroupSchema");
                IDataAccessLayerBase.IDataAccessObject dalVerteilerJobTaskGroupEmpf = getDataAccessObject("VerteilerJobTaskGroupEmpfSchema");
                IDataAccessLayerBase.IDataAccessObject dalVerteilerJobTask = getDataAccessObject("VerteilerJobTaskSchema");
                IDataAccessLayerBase.IDataAccessObject dalVerteilerJobVorlagenTemplates = getDataAccessObject("VerteilerJobVorlagenTemplatesSchema");
                IDataAccessLayerBase.IDataAccessObject dalVerteilerJobVorlagenParameterTemplates = getDataAccessObject("VerteilerJobVorlagenParameterTemplatesSchema");

                // Every table is queried with the same param array.
                ds.Tables.Add(dalVerteilerJob.GetDaten(param));
                ds.Tables["VerteilerJobSchema"].TableName = "VerteilerJob";

                ds.Tables.Add(dalVerteilerJobTaskGroup.GetDaten(param));
                ds.Tables["VerteilerJobTaskGroupSchema"].TableName = "VerteilerJobTaskGroup";

                ds.Tables.Add(dalVerteilerJobTaskGroupEmpf.GetDaten(param));
                ds.Tables["VerteilerJobTaskGroupEmpfSchema"].TableName = "VerteilerJobTaskGroupEmpf";

                ds.Tables.Add(dalVerteilerJobTask.GetDaten(param));
                ds.Tables["VerteilerJobTaskSchema"].TableName = "VerteilerJobTask";

                ds.Tables.Add(dalVerteilerJobVorlagenTemplates.GetDaten(param));
                ds.Tables["VerteilerJobVorlagenTemplatesSchema"].TableName = "VerteilerJobVorlagenTemplates";
                
                ds.Tables.Add(dalVerteilerJobVorlagenParameterTemplates.GetDaten(param));
                ds.Tables["VerteilerJobVorlagenParameterTemplatesSchema"].TableName = "VerteilerJobVorlagenParameterTemplates";


                // With createConstraints false, no unique or foreign-key constraints are added.
                // Child rows without a parent are accepted, and the relations only serve
                // navigation between the tables.
                ds.Relations.Add(new DataRelation("VerteilerJobVerteilerJobTaskGroup"
                        , ds.Tables["VerteilerJob"].Columns["PK_VerteilerJob"]
                        , ds.Tables["VerteilerJobTaskGroup"].Columns["FK_VerteilerJob"], false));
                ds.Relations.Add(new DataRelation("VerteilerJobTaskGroupVerteilerJobTaskGroupEmpf"
                        , ds.Tables["VerteilerJobTaskGroup"].Columns["PK_VerteilerJobTaskGroup"]
                        , ds.Tables["VerteilerJobTaskGroupEmpf"].Columns["FK_VerteilerJobTaskGroup"], false));
                // Here the template table is the parent and the recipient rows are its children.
                ds.Relations.Add(new DataRelation("VerteilerJobVorlagenTemplateVerteilerJobTaskGroupEmpf"
                        , ds.Tables["VerteilerJobVorlagenTemplates"].Columns["PK_VertJobVorlagenTempLates"]
                        , ds.Tables["VerteilerJobTaskGroupEmpf"].Columns["FK_VertJobVorlagenTempLates"], false));
                ds.Relations.Add(new DataRelation("VerteilerJobTaskGroupEmpfVerteilerJobTask"
                        , ds.Tables["VerteilerJobTaskGroupEmpf"].Columns["PK_VerteilerJobTaskGroupEmpf"]
                        , ds.Tables["VerteilerJobTask"].Columns["FK_VerteilerJobTaskGroupEmpf"], false));

                // Clear empties the rows of existing tables. Merge then adds the fresh rows and,
                // on the first load, the tables and relations, into the same DsDaten object.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            // The four tables are written in parent-to-child order, and the two template tables
            // are not written. No transaction is opened, so when a later table fails, earlier ones
            // are already written.
            IDataAccessObject dalVerteilerJob = getDataAccessObject("VerteilerJobSchema");
            IDataAccessObject dalVerteilerJobTaskGroup = getDataAccessObject("VerteilerJobTaskGroupSchema");
            IDataAccessObject dalVerteilerJobTaskGroupEmpf = getDataAccessObject("VerteilerJobTaskGroupEmpfSchema");
            IDataAccessObject dalVerteilerJobTask = getDataAccessObject("VerteilerJobTaskSchema");

            try
            {
                dalVerteilerJob.Update(this.DsDaten.Tables["VerteilerJob"]);
                dalVerteilerJobTaskGroup.Update(this.DsDaten.Tables["VerteilerJobTaskGroup"]);
                dalVerteilerJobTaskGroupEmpf.Update(this.DsDaten.Tables["VerteilerJobTaskGroupEmpf"]);
                dalVerteilerJobTask.Update(this.DsDaten.Tables["VerteilerJobTask"]);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
