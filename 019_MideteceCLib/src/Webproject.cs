/*
 * Loads and saves one web project together with its module, client, foreign-provider and language
 * link tables. The constructor records the project key and whether the project is new, and
 * GetDaten(int) fills DsDaten. Update writes the project row first, so that a new project's
 * generated key can be copied into the link rows before they are written in the same transaction.
 * GetMetaDaten builds the product, domain and web-service-provider lookup tables, and
 * GetProjectIdByName turns a project name into its key through a temporary instance.
 */
using System;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    public class Webproject : eCDataLib, IDataLib
    {

        #region ---- Struktur DatasetWebproject ----
        public const string _SpracheZuWebProject = "SpracheZuWebProject";
        #endregion
        #region ---- Felder ----
        /// <summary>
        /// Static, so every Webproject instance shares the same lookup tables.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        #region ---- Attribute und Methoden ----
        public Webproject(int pk_WebProject, bool isNew)
        {
            PK_WebProject = pk_WebProject;
            IsNew = isNew;
        }

        public override void GetMetaDaten()
        {

            DataSet ds = DsMeta = new DataSet();
            IDataAccessObject da;
            DataTable dt;
            da = getDataAccessObject("Product");
            ds.Tables.Add(da.GetDaten());
            // Expects the data access object to return a table named Product. If the table has any
            // other name, the lookup by name returns null and this line throws.
            ds.Tables["Product"].TableName = "hilProduct";
            //Domain
            da = getDataAccessObject("ActiveDirectoryAccessDomain");
            dt = da.GetDaten();
            dt.TableName = "hilActiveDirectoryAccessDomain";
            DsMeta.Tables.Add(dt);
            //WSProvider
            da = getDataAccessObject("WSProvider");
            dt = da.GetDaten();
            dt.TableName = "hilWSProvider";
            // Only the provider lookup receives this extra row, and it is added before the table
            // goes into DsMeta.
            InsertRowForNothingSelected(dt);
            DsMeta.Tables.Add(dt);
        }

        /// <summary>
        /// Webproject wird neu angelegt
        /// </summary>
        public bool IsNew { get; private set; }
        public int PK_WebProject { get; private set; }

        /// <summary>
        /// Gibt ein DataTable mit den Sprachen zürck
        /// </summary>
        public DataTable  Dt_SpracheZuWebProject
        {
            get
            {
                return DsDaten.Tables[_SpracheZuWebProject];
            }
        }

        void IDataLib.GetDaten(string[] param)
        {
            // The string-array overload from the interface always throws, so callers must use
            // GetDaten(int).
            throw new NotSupportedException();
        }

        public void GetDaten(int pk_WebProject)
        {
            DataTable dt = addDsTable("Webproject", pk_WebProject.ToString());
            // A key of zero or less leaves PK_WebProject at its constructor value, while the child
            // tables below are still requested with that key.
            if (pk_WebProject > 0)
            {
                PK_WebProject = pk_WebProject;
            }

            addDsTable("ModuleZuWebproject", pk_WebProject.ToString());
            addDsTable("ClientZuWebproject", pk_WebProject.ToString());
            addDsTable("FremdProviderZuWebProject", pk_WebProject.ToString());
            LoadSprache(pk_WebProject);
        }

        /// <summary>
        /// Lädt das DataTable mit den Sprachen neu und gibt es zurück
        /// </summary>
        /// <param name="pk_WebProject"></param>
        /// <returns></returns>
        public DataTable LoadSprache(int pk_WebProject)
        {
            return addDsTable(_SpracheZuWebProject, pk_WebProject.ToString());
        }


        public void Update()
        {
            try
            {
                IDataAccessObject daWP = getDataAccessObject("Webproject", true);
                IDataAccessObject daMwp = getDataAccessObject("ModuleZuWebproject", true);
                IDataAccessObject daClient = getDataAccessObject("ClientZuWebproject", true);
                IDataAccessObject daFremdProvider = getDataAccessObject("FremdProviderZuWebProject", true);
                IDataAccessObject daSprache = getDataAccessObject(_SpracheZuWebProject, true);

                BeginnTran();
                daWP.Update(DsDaten.Tables["Webproject"]);
                // The generated key is read back from the first project row after the write. For a
                // new project, that row must therefore carry the key once daWP.Update returns.
                if (IsNew)
                    PK_WebProject = DsDaten.Tables["Webproject"].Rows[0].Field<int>("PK_Webproject");

                // Field<bool> throws InvalidCastException when RequiresNoModules is DBNull. The
                // module rows still get the corrected key even when they are not written.
                bool requiresNoModules = DsDaten.Tables["Webproject"].Rows[0].Field<bool>("RequiresNoModules");
                CorrectWebprojectKey(PK_WebProject, DsDaten.Tables["ModuleZuWebproject"]);
                if (!requiresNoModules)
                {
                    daMwp.Update(DsDaten.Tables["ModuleZuWebproject"]);
                  
                }

                CorrectWebprojectKey(PK_WebProject, DsDaten.Tables["ClientZuWebproject"]);
                daClient.Update(DsDaten.Tables["ClientZuWebproject"]);

                CorrectWebprojectKey(PK_WebProject, Dt_SpracheZuWebProject);
                daSprache.Update(Dt_SpracheZuWebProject);

                CorrectWebprojectKey(PK_WebProject, DsDaten.Tables["FremdProviderZuWebProject"]);
                daFremdProvider.Update(DsDaten.Tables["FremdProviderZuWebProject"]);

                this.CommitTran();
                // Reset only after the commit, so a failed save keeps IsNew true and a retry reads
                // the generated key again.
                IsNew = false;
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Writes the project key into every added or modified row that has an
        /// FK_Webproject column, so child rows of a new project point at the generated key.
        /// </summary>
        private void CorrectWebprojectKey(int key, DataTable dataTable)
        {
            // For example, after a new project receives key 17, each added or modified row gets
            // FK_Webproject 17. Unchanged rows keep their value, and deleted rows are skipped
            // because a deleted row's fields cannot be written.
            foreach (DataRow row in dataTable.Rows)
            {
                if (row.RowState != DataRowState.Unchanged && row.RowState != DataRowState.Deleted)  // Wenn der Webproject gingerade neu angelegt wird 
                {
                    if (row.Table.Columns.Contains("FK_Webproject"))
                    {//FK_Webproject des Modul Projekt muss nachziehen (Constraint-Fehler)
                        row["FK_Webproject"] = key;
                    }
                }
            }
        }

        public static int GetProjectIdByName(string name)
        {
            // A throwaway instance, created as new with key 0, serves only to load the
            // WebProjectCmb table.
            Webproject webproject = new Webproject(0, true);
            webproject.FillDaten("WebProjectCmb");

            foreach (DataRow row in webproject.Daten.Tables["WebProjectCmb"].Rows)
            {
                // The comparison is exact and case-sensitive. The first matching row wins, and 0
                // is returned when no name matches.
                if (row.FieldI<string>("Webprojekt") == name)
                    return row.FieldI<int>("PK_Webproject");
            }

            return 0;
        }
        #endregion
    }
}
