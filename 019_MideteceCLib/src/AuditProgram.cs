/*
 * Loads and saves audit programs through the shared eCDataLib data set. GetMetaDaten fills a
 * static lookup set with inspection kinds. GetDatenProgram loads one program with its
 * inspection-type rows, and GetDatenSearch loads an overview list filtered by name. UpdateSearch
 * and Update write those tables back inside a transaction. GetDatenProgram reads the first lookup
 * row for a column default, so GetMetaDaten must have filled the lookup set before it runs.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class AuditProgram : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so one lookup set is shared by every AuditProgram instance in the process
        /// instead of being held per object.
        /// </summary>
        private static DataSet _dsMeta;
        public const string STR_AuditProgramSearch = "AuditProgramSearch";
        public const string STR_AuditProgramInspectionType = "AuditProgramInspectionType";
        public const string STR_AuditProgram = "AuditProgram";

        protected override DataSet _DsMeta
        {
            get => _dsMeta;
            set => _dsMeta = value;
        }

        public DataTable DT_AuditProgramSearch => DsDaten.Tables[STR_AuditProgramSearch];

        public DataTable DT_AuditProgramInspectionType => DsDaten.Tables[STR_AuditProgramInspectionType];

        public DataTable DT_AuditProgram => DsDaten.Tables[STR_AuditProgram];

        /// <summary>
        /// Replaces the shared lookup set with a new one; GetDatenProgram later takes its default
        /// inspection kind from table hilKontrollArten in this set.
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet dsHlfDaten = new DataSet();
            DsMeta = dsHlfDaten;

            dsHlfDaten.Tables.Add(GetAlleKontrollArten("KontrollArten"));
        }

        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Detaillierte Sicht eines Auditeprogrammes
        /// </summary>
        public void GetDatenProgram(Guid PK_AuditProgram)
        {
            // Both tables are loaded with the same program key as parameter, and each table
            // addDsTable returns is handed to RegisterAutoSetPK.
            RegisterAutoSetPK(addDsTable(STR_AuditProgram, STR_AuditProgram, true,false, PK_AuditProgram.ToString()));
            RegisterAutoSetPK(addDsTable(STR_AuditProgramInspectionType, STR_AuditProgramInspectionType, true,false,  PK_AuditProgram.ToString()));

            // FK_Kontrollart may not be null and defaults to the key of the first lookup row, so a
            // new inspection-type row gets a kind without the caller setting one; an empty lookup
            // table makes Rows[0] throw here.
            DT_AuditProgramInspectionType.Columns["FK_Kontrollart"].AllowDBNull = false;
            DT_AuditProgramInspectionType.Columns["FK_Kontrollart"].DefaultValue = DsMeta.Tables["hilKontrollArten"].Rows[0]["PK_KontrollArten"];

            // New inspection-type rows belong to the loaded program, are not restarts and start
            // with an interval of 0, which may not be null.
            DT_AuditProgramInspectionType.Columns["FK_AuditProgram"].DefaultValue = PK_AuditProgram;
            DT_AuditProgramInspectionType.Columns["IsRestart"].DefaultValue = false;
            DT_AuditProgramInspectionType.Columns["Interval"].DefaultValue = 0;
            DT_AuditProgramInspectionType.Columns["Interval"].AllowDBNull = false;
        }

        /// <summary>
        /// Übersicht
        /// </summary>
        public void GetDatenSearch(string name)
        {
            addDsTable(STR_AuditProgramSearch, STR_AuditProgramSearch, true,false,  name);
        }
        /// <summary>
        /// Erzeugt eine neues Auditprogramm in der Memory
        /// </summary>
        public void CreateAuditProgram(Guid PK_AuditProgram)
        {
            // The new row holds only the given key, and its other columns keep their defaults
            // until Update writes it. DT_AuditProgram must already be loaded by GetDatenProgram,
            // otherwise it is null.
            DataRow neweRow = DT_AuditProgram.NewRow();
            neweRow["PK_AuditProgram"] = PK_AuditProgram;
            DT_AuditProgram.Rows.Add(neweRow);
        }

        public void UpdateSearch()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(STR_AuditProgram, true);

                // On any failure the transaction is rolled back and the exception is passed on, so
                // no part of the search table's changes is committed.
                BeginnTran();
                dao.Update(DT_AuditProgramSearch);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
                // Program rows are written before inspection-type rows in one transaction, so
                // inspection types can refer to a program inserted in the same call; a failure in
                // either rolls both back.
                IDataAccessLayerBase.IDataAccessObject daoAuditProgram = getDataAccessObject(STR_AuditProgram, true);
                IDataAccessLayerBase.IDataAccessObject daoAuditProgramInspectionType = getDataAccessObject(STR_AuditProgramInspectionType, true);

                BeginnTran();
                daoAuditProgram.Update(DT_AuditProgram);
                daoAuditProgramInspectionType.Update(DT_AuditProgramInspectionType);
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
