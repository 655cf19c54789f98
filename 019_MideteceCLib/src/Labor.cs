/*
 * Holds a person's laboratory data: the person's analysis services, the active components tied to
 * each service, and the person-specific active component and country rows, all kept in DsDaten and
 * saved together. GetDaten first loads the dependent tables for Guid.Empty. The
 * Get...ZuAnalysisServices methods then fetch rows for a service only when the cached table has
 * none for it, and narrow the DefaultView with a row filter. The add methods copy same-named
 * columns from a source row into a new row with a fresh key. The active-component lookups read a
 * meta DataSet that is static and so shared by every Labor instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class Labor : eCDataLib, IDataLib
    {
        #region Field(s)
        /// <summary>
        /// Static, so the meta DataSet built by GetMetaDaten is shared by all Labor instances;
        /// _DsMeta exposes it to the base class.
        /// </summary>
        private static DataSet _dsMeta;

        #endregion Field(s)

        #region Constructor(s)
        public Labor()
        {
        }
        #endregion Constructor(s)

        #region Property(s)

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// These return null until the named table has been loaded, which GetDaten4Copy checks
        /// before clearing.
        /// </summary>
        public DataTable DtPersonZuAnalysisServices { get { return DsDaten.Tables["PersonZuAnalysisServices"]; } }
        public DataTable DtAnalysisServicesZuActiveComponents { get { return DsDaten.Tables["AnalysisServicesZuActiveComponents"]; } }
        public DataTable DtLaborZuAnalysisServicesZuActiveComponents { get { return DsDaten.Tables["LaborZuAnalysisServicesZuActiveComponents"]; } }
        #endregion Property(s)

        #region Methode(n)

        #region Methode(n) der Interfaces
        /// <summary>
        /// Replaces the shared meta DataSet with the hilActiveComponents table (fetched with no
        /// parameters) plus the currency table; every GetActiveComponent overload reads from this
        /// table.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ActiveComponents");
            DsMeta.Merge(dao.GetDaten(new string[0], "hilActiveComponents"));
            DsMeta.Tables.Add(GetAlleWaehrungen());
            
        }

        /// <summary>
        /// param[0] must be a Guid string for the person; new Guid throws otherwise.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
            GetDaten(new Guid(param[0]));
        }

        /// <summary>
        /// The three dependent tables are loaded with Guid.Empty as the service key, so their
        /// DefaultViews start filtered to FK_AnalysisServices = Guid.Empty until a real service is
        /// requested.
        /// </summary>
        public void GetDaten(Guid pk_Person)
        {
            addDsTable("Labor", new string[] { pk_Person.ToString() });
            DataTable dt = addDsTable("PersonZuAnalysisServices", new string[] { pk_Person.ToString() });
            GetActiveComponentsZuAnalysisServices(Guid.Empty);
            GetSTLaenderZuAnalysisServicesZuLabor(Guid.Empty, pk_Person);
            GetLaborZuAnalysisServicesZuActiveComponents(Guid.Empty, pk_Person);
        }

        /// <summary>
        /// Marks each of the person's services with JaNein = true when it is listed in
        /// fk_AnalysisServices, then reloads the dependent tables for the person's first service
        /// row.
        /// </summary>
        public void GetDaten4Copy(Guid pk_Person, List<Guid> fk_AnalysisServices)
        {
            DataTable dt = addDsTable("PersonZuAnalysisServices", new string[] { pk_Person.ToString() });
            // The column is added only once, so repeated calls reuse it; the loop below sets every
            // row's value explicitly.
            if (!dt.Columns.Contains("JaNein"))
            {
                DataColumn dc = new DataColumn("JaNein", typeof(bool));
                dc.DefaultValue = true;
                dt.Columns.Add(dc);
            }
            // The first row in table order picks the service whose dependent tables get loaded;
            // with no rows it stays Guid.Empty.
            Guid fk_AnalysisServices1 = Guid.Empty;
            if (dt.Rows.Count > 0)
            {
                fk_AnalysisServices1 = (Guid)dt.Rows[0]["FK_AnalysisServices"];
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                // Example: with fk_AnalysisServices = {A}, the row for service A gets true and the
                // row for service B gets false.
                row["JaNein"] = fk_AnalysisServices.Contains((Guid)row["FK_AnalysisServices"]);
            }
            // Accepting the changes keeps the JaNein edits from counting as modifications in a
            // later Update.
            dt.AcceptChanges();
            // Clearing empties the cache, so the following Get call finds no rows for its filter
            // and fetches them again.
            if (DtLaborZuAnalysisServicesZuActiveComponents != null)
                DtLaborZuAnalysisServicesZuActiveComponents.Clear();
            dt = GetLaborZuAnalysisServicesZuActiveComponents(fk_AnalysisServices1, pk_Person);
            if (!dt.Columns.Contains("JaNein"))
            {
                DataColumn dc = new DataColumn("JaNein", typeof(bool));
                dc.DefaultValue = true;
                dt.Columns.Add(dc);
            }
            dt.AcceptChanges();
            if (DtAnalysisServicesZuActiveComponents != null)
                DtAnalysisServicesZuActiveComponents.Clear();
            dt = GetActiveComponentsZuAnalysisServices(fk_AnalysisServices1);
        }
        /// <summary>
        /// Saves four tables in a fixed order inside one transaction; any exception rolls the
        /// transaction back and is rethrown.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject("Labor", true);
            IDataAccessLayerBase.IDataAccessObject da_PersonZuAnalysisServices = getDataAccessObject("PersonZuAnalysisServices", true);
            IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("LaborZuAnalysisServicesZuSTLaender", true);
            IDataAccessLayerBase.IDataAccessObject da_LaborZuAnalysisServicesZuActiveComponents = getDataAccessObject("LaborZuAnalysisServicesZuActiveComponents", true);
            try
            {
                BeginnTran();
                dao1.Update(DsDaten.Tables["Labor"]);
                da_PersonZuAnalysisServices.Update(DsDaten.Tables["PersonZuAnalysisServices"]);
                dao2.Update(DsDaten.Tables["LaborZuAnalysisServicesZuSTLaender"]);
                da_LaborZuAnalysisServicesZuActiveComponents.Update(DsDaten.Tables["LaborZuAnalysisServicesZuActiveComponents"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        /// <summary>
        /// Returns the AnalysisServicesZuActiveComponents table with its DefaultView limited to one
        /// service; it fetches from the data source only when the table is missing or holds no row
        /// for that service.
        /// </summary>
        public DataTable  GetActiveComponentsZuAnalysisServices(Guid PK_AnalysisServices)
        {
            DataTable dt = DtAnalysisServicesZuActiveComponents;
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AnalysisServicesZuActiveComponents");
            // The same expression is used to test the cache with Select, which searches all rows
            // regardless of the view filter, and then as the view's filter.
            string filter = string.Format("FK_AnalysisServices = '{0}'", PK_AnalysisServices);
            if (dt == null || dt.Select(filter).Length == 0)
            {
                dt = addDsTable("AnalysisServicesZuActiveComponents", "AnalysisServicesZuActiveComponents", true, true, new string[] { PK_AnalysisServices.ToString() });
            }
            dt.DefaultView.RowFilter = filter;
            return dt;
        }
        /// <summary>
        /// Same cache-then-filter pattern as GetActiveComponentsZuAnalysisServices, fetched by
        /// person and service.
        /// </summary>
        public DataTable GetLaborZuAnalysisServicesZuActiveComponents(Guid PK_AnalysisServices, Guid PK_Person)
        {
            DataTable dt = DtLaborZuAnalysisServicesZuActiveComponents;
            string filter = string.Format("FK_AnalysisServices = '{0}'", PK_AnalysisServices);
            if (dt == null || dt.Select(filter).Length == 0)
            {
                dt = addDsTable("LaborZuAnalysisServicesZuActiveComponents", "LaborZuAnalysisServicesZuActiveComponents", true, true, new string[] { PK_Person.ToString(), PK_AnalysisServices.ToString() });
            }
            // Rows added while this service is selected take its key as their FK_AnalysisServices
            // default.
            dt.Columns["FK_AnalysisServices"].DefaultValue = PK_AnalysisServices;
            dt.DefaultView.RowFilter = filter;
            return dt;
        }
        /// <summary>
        /// Same cache-then-filter pattern, but the fetched result is merged straight into DsDaten;
        /// callers read the table from DsDaten.
        /// </summary>
        public void GetSTLaenderZuAnalysisServicesZuLabor(Guid PK_AnalysisServices, Guid PK_Person)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("LaborZuAnalysisServicesZuSTLaender");
            if (!DsDaten.Tables.Contains("LaborZuAnalysisServicesZuSTLaender") || DsDaten.Tables["LaborZuAnalysisServicesZuSTLaender"].Select("FK_AnalysisServices = '" + PK_AnalysisServices.ToString() + "'").Length == 0)
            {
                DsDaten.Merge(dao.GetDaten(new string[] { PK_Person.ToString(), PK_AnalysisServices.ToString() }));
            }
            DsDaten.Tables["LaborZuAnalysisServicesZuSTLaender"].DefaultView.RowFilter = "FK_AnalysisServices = '" + PK_AnalysisServices.ToString() + "'";
        }

        public DataTable GetClientZuAnalysisServicesZuLabor(Guid PK_AnalysisServices, Guid PK_Person)
        {
            return null;
        }
        /// <summary>
        /// Fills key, person, service, name, today's date and price from catalogue row r, then
        /// copies every column whose name also exists here; the copy runs last, so same-named
        /// columns in r overwrite the values set above.
        /// </summary>
        public void addnewAnalyseService(DataRow r, Guid pk_Person)
        {
            DataTable dt = DsDaten.Tables["PersonZuAnalysisServices"];
            DataRow newRow = dt.NewRow();
            newRow["PK_PersonZuAnalysisServices"] = Guid.NewGuid();
            newRow["FK_Person"] = pk_Person;
            newRow["FK_AnalysisServices"] = r["PK_AnalysisServices"];
            newRow["AnalysisService"] = r["Bezeichnung"];
            newRow["Von"] = DateTime.Today;
            newRow["Preis"] = r["VoraussichtlicherPreis"];

            foreach (DataColumn dc in r.Table.Columns)
            {
                if (dt.Columns.Contains(dc.ColumnName))
                    newRow[dc.ColumnName] = r[dc];
            }
            DsDaten.Tables["PersonZuAnalysisServices"].Rows.Add(newRow);
        }

        /// <summary>
        /// Returns false and adds nothing when this person already has a row for the same
        /// FK_AnalysisServices. Key, person and Von are set after the copy, so they always replace
        /// the source person's values.
        /// </summary>
        public bool addAnalyseServiceFromPerson(DataRow dr, Guid pk_Person) //Add an anayseservice form another Person
        {
            DataTable dt = DsDaten.Tables["PersonZuAnalysisServices"];
            if(dt.Select(string.Format("FK_AnalysisServices = '{0}'",dr["FK_AnalysisServices"].ToString())).Length!=0)
            {
                return false; //Analyseservice schon vorhanden.
            }
            DataRow newRow = dt.NewRow();
            foreach (DataColumn dc in dr.Table.Columns)
            {
                if (dt.Columns.Contains(dc.ColumnName))
                        newRow[dc.ColumnName] = dr[dc];
            }
            newRow["PK_PersonZuAnalysisServices"] = Guid.NewGuid();
            newRow["FK_Person"] = pk_Person;
            newRow["Von"] = DateTime.Today;

            
            dt.Rows.Add(newRow);
            return true;
        }
        /// <summary>
        /// Both Get calls first load and refilter the two tables for the component's service; a row
        /// is added only when neither table already has the service and component pair.
        /// </summary>
        public void addActiveComponent(DataRow drc, Guid fk_Person)
        {
            Guid fk_AnalysisServices = (Guid)drc["FK_AnalysisServices"];
            DataTable dt = GetActiveComponentsZuAnalysisServices(fk_AnalysisServices);
            DataTable dt1 = GetLaborZuAnalysisServicesZuActiveComponents(fk_AnalysisServices, fk_Person);

            // For service A and component C this gives FK_AnalysisServices = 'A' and
            // FK_ActiveComponents = 'C'.
            string filter = string.Format("FK_AnalysisServices = '{0}' and FK_ActiveComponents = '{1}'", fk_AnalysisServices, drc["FK_ActiveComponents"].ToString());

            if (dt.Select(filter).Length == 0 && dt1.Select(filter).Length == 0)
            {
                DataRow newRow = dt1.NewRow();

                foreach (DataColumn dc in drc.Table.Columns)
                {
                    if (dt1.Columns.Contains(dc.ColumnName))
                        newRow[dc.ColumnName] = drc[dc];
                }
                // Set after the column copy, so the new key and person replace any values copied
                // from drc.
                newRow["PK_LaborZuAnalysisServicesZuActiveComponents"] = Guid.NewGuid();
                newRow["FK_Person"] = fk_Person;
                dt1.Rows.Add(newRow);
            }
        }
        /// <summary>
        /// Chooses the lookup by runtime type: a Guid searches by primary key, a string searches by
        /// Code, and null or any other type returns null.
        /// </summary>
        public DataRow GetActiveComponent(object ActiveComponets)
        {
            if(ActiveComponets!=null)
            {
                if(ActiveComponets.GetType()==typeof(Guid))
                    return GetActiveComponent((Guid)ActiveComponets);
                if(ActiveComponets.GetType()==typeof(string))
                    return GetActiveComponent(ActiveComponets.ToString());
            }
            return null;
        }
        public DataRow GetActiveComponent(Guid PK_ActiveComponets)
        {
            // Rows.Find needs a primary key on the table and returns null when nothing matches;
            // GetMetaDaten must have run first.
            return DsMetaDaten.Tables["hilActiveComponents"].Rows.Find(PK_ActiveComponets);
        }

        public DataRow GetActiveComponent(string Code_ActiveComponet)
        {
            // Single quotes are doubled, so the code O'X becomes 'O''X' in the expression; a null
            // code searches for an empty Code, and only the first match is returned.
            DataRow[] drs = DsMetaDaten.Tables["hilActiveComponents"].Select("Code = '" + (Code_ActiveComponet ?? string.Empty).Replace("'", "''") + "'");
            if (drs != null && drs.Length > 0)
                return drs[0];
            return null;
        }
        #endregion Methode(n) der Interfaces
       
        #endregion Methode(n)
    }
}
