/*
 * Collects the data for a confirmation-logging screen into DsDaten and writes four of those tables
 * back in one transaction. GetDaten and GetDatenWebAccessUsers each clear the rows and merge
 * several tables, then DsMetaDaten. GetLoggingDaten and GetMitarbeiterDaten add detail tables on
 * top of what those calls loaded. GetMitarbeiterDaten also needs a persons table already in
 * DsDaten. GetMetaDaten rebuilds the static meta set from two helper tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using ValnoVio.Shared;

namespace Midetec.eCLib
{
    public class ConformationLogging : eCLib.eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public ConformationLogging()
        {
        }

        public override void GetMetaDaten() 
        {
            // The previous meta set is disposed before it is replaced, because the static field
            // holds only one set for all instances.
            if (DsMeta != null)
                DsMeta.Dispose();

            // The new set is filled locally and assigned only after both helper tables have been
            // added.
            DataSet dsMeta = new DataSet();
            dsMeta.Tables.Add(GetHilfsDaten("ConformationState", StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("ConformationStatus", StDeletedRow.Show));
            DsMeta = dsMeta;
        }

        /// <summary>
        /// The fetched table is not merged into DsDaten; only its row comes back. The removal above
        /// clears any ConformationEmail table left in DsDaten.
        /// </summary>
        public DataRow GetEmailData(string[] param)
        {
            if (DsDaten.Tables.Contains("ConformationEmail"))
                DsDaten.Tables.Remove(DsDaten.Tables["ConformationEmail"]);

            IDataAccessLayerBase.IDataAccessObject daoConformationEmail = getDataAccessObject("ConformationEmail");
            DataTable Email = daoConformationEmail.GetDaten(param);
            // Exactly one row is required: zero rows or two or more rows both give null.
            if (Email.Rows.Count == 1)
            {
                return Email.Rows[0];
            }
            return null;
        }

        public void GetLoggingDaten(string[] param)
        {
            // Both detail tables are removed, not just cleared, so the merge below brings in the
            // freshly fetched table with its own schema instead of merging rows into old ones.
            if (DsDaten.Tables.Contains("ConformationJournalLoggingDetails"))
                DsDaten.Tables.Remove(DsDaten.Tables["ConformationJournalLoggingDetails"]);

            if (DsDaten.Tables.Contains("ConformationModulesJournalDetails"))
                DsDaten.Tables.Remove(DsDaten.Tables["ConformationModulesJournalDetails"]);

            IDataAccessLayerBase.IDataAccessObject daoConformationJournalLoggingDetails = getDataAccessObject("ConformationJournalLoggingDetails");
            IDataAccessLayerBase.IDataAccessObject daoConformationModulesJournalDetails = getDataAccessObject("ConformationModulesJournalDetails");
            DsDaten.Merge(daoConformationJournalLoggingDetails.GetDaten(param));
            DsDaten.Merge(daoConformationModulesJournalDetails.GetDaten(param));
        }

        /// <summary>
        /// For each row of dataTable, the value in the key column is sent as the only parameter to
        /// the MultibleConformationMitarbeiter query, and every result is merged into DsDaten.
        /// </summary>
        public void GetMitarbeiterDaten(DataTable dataTable,string key = "pk_person")
        {
            IDataAccessLayerBase.IDataAccessObject daoConformationMitarbeiter = getDataAccessObject("MultibleConformationMitarbeiter");
            IDataAccessLayerBase.IDataAccessObject daoConformationCompany = getDataAccessObject("MultibleConformationCompany");
            // A FK_Person column overrides the key argument. For example, a table with FK_Person
            // reads dr["FK_Person"] even when key was passed as pk_person.
            if (dataTable.Columns.Contains("FK_Person"))
            {
                key = "FK_Person";
            }
            // One query runs per row; rows that share a key value are fetched and merged again.
            foreach (DataRow dr in dataTable.Rows)
            {
                string KOWU = dr[key].ToString();
                DsDaten.Merge(daoConformationMitarbeiter.GetDaten(new string[] { KOWU }));
            }
            // The relation links the same key column in the persons table, not in dataTable, to
            // FK_PersonParent. By default the added relation creates constraints, so the persons
            // key values must be unique and each FK_PersonParent value must appear among them.
            DsDaten.Tables["persons"].ChildRelations.Add(
                     DsDaten.Tables["persons"].Columns[key],
                     DsDaten.Tables["MultibleConformationMitarbeiter"].Columns["FK_PersonParent"]
                     );
        }

        /// <summary>
        /// Clear keeps the table schemas from earlier calls, including tables this method does not
        /// refill, and empties only their rows.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            IDataAccessLayerBase.IDataAccessObject daoConformationLogging = getDataAccessObject("ConformationLogging");
            IDataAccessLayerBase.IDataAccessObject daoConformationMitarbeiter = getDataAccessObject("ConformationMitarbeiter");
            IDataAccessLayerBase.IDataAccessObject daoWebUserModuleDetails = getDataAccessObject("WebUserModuleDetails");
            IDataAccessLayerBase.IDataAccessObject daoWebUserMitarbeiterModules = getDataAccessObject("WebUserMitarbeiterModules");
            IDataAccessLayerBase.IDataAccessObject daoWebUserModules = getDataAccessObject("WebUserModules");
            
            IDataAccessLayerBase.IDataAccessObject daoConformationJournalLogging = getDataAccessObject("ConformationJournalLogging");
            IDataAccessLayerBase.IDataAccessObject daoConformationModulesJournal = getDataAccessObject("ConformationModulesJournal");

            IDataAccessLayerBase.IDataAccessObject daoConformationWebKundeMitarbeiter = getDataAccessObject("ConformationWebKundeMitarbeiter");


            // Seven queries share param. Merge adds each result as a table, or adds its rows to a
            // table of the same name.
            DsDaten.Merge(daoConformationLogging.GetDaten(param));
            DsDaten.Merge(daoConformationMitarbeiter.GetDaten(param));
            DsDaten.Merge(daoWebUserModules.GetDaten(param));
            DsDaten.Merge(daoWebUserMitarbeiterModules.GetDaten(param));
            DsDaten.Merge(daoWebUserModuleDetails.GetDaten(param));
            DsDaten.Merge(daoConformationJournalLogging.GetDaten(param));
            DsDaten.Merge(daoConformationModulesJournal.GetDaten(param));

            // ConformationWebKundeMitarbeiter is loaded without parameters, so it is not filtered
            // by param.
            DsDaten.Merge(daoConformationWebKundeMitarbeiter.GetDaten());
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Like GetDaten, but loads ConformationWebAccessUsers in place of the Mitarbeiter and
        /// WebUser module tables.
        /// </summary>
        public void GetDatenWebAccessUsers(string[] param)
        {
            DsDaten.Clear();
            IDataAccessLayerBase.IDataAccessObject daoConformationLogging = getDataAccessObject("ConformationLogging");
            IDataAccessLayerBase.IDataAccessObject daoConformationWebAccessUsers = getDataAccessObject("ConformationWebAccessUsers");

            IDataAccessLayerBase.IDataAccessObject daoConformationJournalLogging = getDataAccessObject("ConformationJournalLogging");
            IDataAccessLayerBase.IDataAccessObject daoConformationModulesJournal = getDataAccessObject("ConformationModulesJournal");

            IDataAccessLayerBase.IDataAccessObject daoConformationWebKundeMitarbeiter = getDataAccessObject("ConformationWebKundeMitarbeiter");




            DsDaten.Merge(daoConformationLogging.GetDaten(param));
            DsDaten.Merge(daoConformationWebAccessUsers.GetDaten(param));
            DsDaten.Merge(daoConformationJournalLogging.GetDaten(param));
            DsDaten.Merge(daoConformationModulesJournal.GetDaten(param));
            DsDaten.Merge(daoConformationWebKundeMitarbeiter.GetDaten());
            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoConformationLogging = getDataAccessObject("ConformationLogging");
                IDataAccessLayerBase.IDataAccessObject daoConformationJournalLogging = getDataAccessObject("ConformationJournalLogging");
                IDataAccessLayerBase.IDataAccessObject daoConformationModulesJournal = getDataAccessObject("ConformationModulesJournal");
                IDataAccessLayerBase.IDataAccessObject daoConformationWebKundeMitarbeiter = getDataAccessObject("ConformationWebKundeMitarbeiter");

                // Only four tables are written; the Mitarbeiter, WebUser and detail tables stay
                // read-only. A failure in any one write rolls back all four.
                BeginnTran();
                daoConformationLogging.Update(DsDaten.Tables["ConformationLogging"]);
                daoConformationJournalLogging.Update(DsDaten.Tables["ConformationJournalLogging"]);
                daoConformationModulesJournal.Update(DsDaten.Tables["ConformationModulesJournal"]);
                daoConformationWebKundeMitarbeiter.Update(DsDaten.Tables["ConformationWebKundeMitarbeiter"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;

            }
        }

    }
}
