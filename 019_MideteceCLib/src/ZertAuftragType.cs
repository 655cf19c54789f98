/*
 * Loads and saves one certification order type together with its detail tables in one DataSet:
 * object types, statuses, application types, groups and inspection kinds per object type. GetDaten
 * reads the main row and uses its key to load each detail table from the database only when the
 * table is missing or has no rows for that key. It then links the details to the main table.
 * Details are narrowed through default views: group rows show only when GruppenFilter is set, and
 * inspection kinds stay hidden until an object-type link is selected. Update writes the main table
 * first, then the details, in one transaction.
 */
using System.Diagnostics;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class ZertAuftragType : eCDataLib, IDataLib
    {
        private const string _ZertAuftragTypeZuZertObjektType = "ZertAuftragTypeZuZertObjektType";
        private const string _ZertAuftragType = "ZertAuftragType";
        public const string _ZertAuftragTypeZuStatus = "ZertAuftragTypeZuStatus";
        public const string _ZertAntragType = "ZertAntragType";
        public const string _ZertAuftragTypeZuGruppe = "ZertAuftragTypeZuGruppe";
        public const string _ZertAuftragTypeZuZertObjektTypeZuKontrollArt = "ZertAuftragTypeZuZertObjektTypeZuKontrollArt";

        /// <summary>
        /// Key used when no main row is loaded; detail filters built with it match nothing, and it
        /// suppresses reloading into tables that already exist.
        /// </summary>
        public const int Not_a_real_PK = -999999999;


        //für MetaDaten
        private static DataSet _dsMeta;
        /// <summary>
        /// Backed by a static field, so whatever is stored through it is shared by all instances in
        /// the process.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public ZertAuftragType()
            : base()
        {
        }

        /// <summary>
        /// Each call builds a fresh DataSet with the workflow modules, the file manager forms and
        /// the order statuses, including deleted rows. The first two tables each get an added row
        /// for a blank selection.
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            // Workflow-Module
            DataTable dt = FillDatenTable("WorkflowModule", null);
            InsertRowForNothingSelected(dt);
            ds.Tables.Add(dt);
            ds.Tables.Add(InsertRowForNothingSelected(getDataAccessObject("FilemanagerForm").GetDaten("hilFilemanagerForm"), -1));
            ds.Tables.Add(GetHilfsDaten("ZertAuftragStatus", StDeletedRow.Show));
        }

        #region Properties

        public DataTable DtZertAuftragType
        {
            get { return DsDaten.Tables[_ZertAuftragType]; }
        }
        public DataTable DtZertAuftragTypeZuZertObjektType
        {
            get { return DsDaten.Tables[_ZertAuftragTypeZuZertObjektType]; }
        }
        public DataTable DtZertAuftragTypeZuStatus
        {
            get { return DsDaten.Tables[_ZertAuftragTypeZuStatus]; }
        }
        public DataTable DtZertAntragType
        {
            get { return DsDaten.Tables[_ZertAntragType]; }
        }
        public DataTable DtZertAuftragTypeZuGruppe
        {
            get { return DsDaten.Tables[_ZertAuftragTypeZuGruppe]; }
        }
        public DataTable Dt_ZertAuftragTypeZuZertObjektTypeZuKontrollArt
        {
            get { return DsDaten.Tables[_ZertAuftragTypeZuZertObjektTypeZuKontrollArt]; }
        }
        public DataTable hilFilemanagerForm
        {
            get { return DsMetaDaten.Tables["hilFilemanagerForm"]; }
        }

        #endregion
        #region Methoden

        /// <summary>
        /// Only the first main row's key feeds the detail loads; with no main row, Not_a_real_PK is
        /// used.
        /// </summary>
        public void GetDaten(string[] param)
        {
            // Daten
            // Hauptdaten
            DataTable dt = addDsTable(_ZertAuftragType, param);
            // New main rows start with GruppenFilter false, so GetZertAuftragTypeZuGruppe can cast
            // the column to bool without meeting DBNull.
            dt.Columns["GruppenFilter"].DefaultValue = false;
            DsDaten.Tables[_ZertAuftragType].Columns[_ZertAuftragType].AllowDBNull = false;

            // abhaengige Daten
            int fKZertauftragType = Not_a_real_PK;
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                fKZertauftragType = (int)dr["PK_ZertauftragType"];
            }

            DataTable dtZertAuftragTypeZuZertObjektType = GetDatenZertAuftragTypeZuZertObjektType(fKZertauftragType);
            DataTable dtZertAuftragTypeZuStatus = GetZertAuftragTypeZuStatus(fKZertauftragType);
            DataTable dtZertAntragType = GetZertAntragType(fKZertauftragType);
            DataTable dtZertAuftragTypeZuGruppe = GetZertAuftragTypeZuGruppe(fKZertauftragType);

            // Beziehungen 
            addRelation(_ZertAuftragType, "PK_ZertAuftragType", _ZertAuftragTypeZuZertObjektType, "FK_ZertAuftragType", true);
            addRelation(_ZertAuftragType, "PK_ZertAuftragType", _ZertAuftragTypeZuStatus, "FK_ZertAuftragType", true);
            addRelation(_ZertAuftragType, "PK_ZertAuftragType", _ZertAntragType, "FK_ZertAuftragType", true);
            addRelation(_ZertAuftragType, "PK_ZertAuftragType", _ZertAuftragTypeZuGruppe, "FK_ZertAuftragType", true);

            // Daten werden jeweils dazu geholt
            DataTable dtZertAuftragTypeZuZertObjektTypeZuKontrollArt = addDsTable(_ZertAuftragTypeZuZertObjektTypeZuKontrollArt);
            // Inspection kinds are loaded in full but hidden until
            // SetKontrollArtToZertAuftragZuZertObjekt sets a real filter.
            dtZertAuftragTypeZuZertObjektTypeZuKontrollArt.DefaultView.RowFilter = "0 = 1";
        }

        public DataTable GetDatenZertAuftragTypeZuZertObjektType(int fk_ZertauftragType)
        {
            return GetZertauftragTypeDetail(_ZertAuftragTypeZuZertObjektType, fk_ZertauftragType);
        }

        public DataTable GetZertAuftragTypeZuStatus(int fk_ZertauftragType)
        {
            return GetZertauftragTypeDetail(_ZertAuftragTypeZuStatus, fk_ZertauftragType);
        }

        public DataTable GetZertAntragType(int fk_ZertauftragType)
        {
            return GetZertauftragTypeDetail(_ZertAntragType, fk_ZertauftragType);
        }

        /// <summary>
        /// A load happens when the table is absent or a real key has no local rows. Example: key 5
        /// with no rows reloads on every call, while Not_a_real_PK with an existing table does not.
        /// The default value gives new rows the key, and the view shows only that key's rows.
        /// </summary>
        private DataTable GetZertauftragTypeDetail(string tableName, int fk_ZertauftragType)
        {
            DataTable dt = DsDaten.Tables[tableName];
            string rowFilter = string.Format("FK_ZertauftragType = {0}", fk_ZertauftragType);
            bool areDataFromDbNecessary = dt == null || (fk_ZertauftragType != Not_a_real_PK && dt.Select(rowFilter).Length == 0);
            if (areDataFromDbNecessary)// Daten wurden noch nicht geladen (z.B. beim ersten Zugriff)
            {
                dt = addDsTable(tableName, tableName, true, true, fk_ZertauftragType.ToString());
            }
            dt.Columns["FK_ZertauftragType"].DefaultValue = fk_ZertauftragType;
            dt.DefaultView.RowFilter = rowFilter;
            return dt;
        }

        public DataTable GetZertAuftragTypeZuGruppe(int fk_ZertauftragType)
        {
            DataTable dt =DtZertAuftragTypeZuGruppe;

            string rowFilter = string.Format("FK_ZertauftragType = {0}", fk_ZertauftragType);
            bool areDataFromDbNecessary = dt == null || (fk_ZertauftragType != Not_a_real_PK && dt.Select(rowFilter).Length == 0);
            if (areDataFromDbNecessary)// Daten wurden noch nicht geladen (z.B. beim ersten Zugriff)
            {
                dt = addDsTable(_ZertAuftragTypeZuGruppe, _ZertAuftragTypeZuGruppe, true, true, fk_ZertauftragType.ToString());
            }



            bool IsGruppenFilter = false;
            // Rows.Find needs a primary key on the main table; an order type that is not found
            // keeps the group rows hidden.
            DataRow dr = DtZertAuftragType.Rows.Find(fk_ZertauftragType);
            if (dr != null)
            {
                IsGruppenFilter = (bool)dr["GruppenFilter"];
            }

            dt.Columns["FK_ZertauftragType"].DefaultValue = fk_ZertauftragType;
            
            // Group rows are visible only when the order type uses group filtering; otherwise the
            // view matches no row.
            dt.DefaultView.RowFilter = IsGruppenFilter ? rowFilter : "0 = 1";


            return dt;
        }

        /// <summary>
        /// A null or unselected link hides all inspection kinds. A selected link shows the rows
        /// matching its order type and object type, after giving unlinked rows the link's key.
        /// </summary>
        public void SetKontrollArtToZertAuftragZuZertObjekt(DataRow drZertAuftragzuZertObjekt)
        {
            DataTable dt = Dt_ZertAuftragTypeZuZertObjektTypeZuKontrollArt;

            System.Diagnostics.Debug.Assert(dt != null);

            if (drZertAuftragzuZertObjekt == null ||
                (bool)drZertAuftragzuZertObjekt["Selected"] == false)
            {
                dt.DefaultView.RowFilter = "0 = 1";
            }
            else
            {
                string rowFilter = string.Format("FK_ZertAuftragType = {0} and FK_ZertObjektType = {1}",
                    drZertAuftragzuZertObjekt["FK_ZertAuftragType"],
                    drZertAuftragzuZertObjekt["FK_ZertObjektType"]);

                //zupassung von pk zuordnung, falls neuer ergänzt wurde
                DataRow[] drs = dt.Select(rowFilter);
                // Debug.Assert only runs in debug builds; in release an empty match just shows no
                // rows.
                System.Diagnostics.Debug.Assert(drs.Length != 0);
                for (int i = 0; i < drs.Length; i++)
                {
                    // Inspection rows made before their object-type link was saved get the link's
                    // key. AcceptChanges keeps this assignment from being written as a change of
                    // its own; new rows stay added, so that Update still inserts them.
                    if (IsNull(drs[i]["FK_ZertAuftragTypeZuZertObjektType"]))
                    {
                        drs[i]["FK_ZertAuftragTypeZuZertObjektType"] = drZertAuftragzuZertObjekt["PK_ZertAuftragTypeZuZertObjektType"];
                        if (drs[i].RowState != DataRowState.Added)
                            drs[i].AcceptChanges();
                    }
                }

                dt.DefaultView.RowFilter = rowFilter;
            }

        }

        /// <summary>
        /// Data access objects are fetched before the transaction starts. The main table is written
        /// before the detail tables, which keeps parent rows saved ahead of rows pointing at them.
        /// Any failure rolls back every table and rethrows.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject da_ZertAuftragType = getDataAccessObject(_ZertAuftragType, true);
                IDataAccessObject da_ZertAuftragTypeZuZertObjektType = getDataAccessObject(_ZertAuftragTypeZuZertObjektType, true);
                IDataAccessObject da_ZertAuftragTypeZuStatus = getDataAccessObject(_ZertAuftragTypeZuStatus, true);
                IDataAccessObject da_ZertAntragType = getDataAccessObject(_ZertAntragType, true);
                IDataAccessObject da_ZertAuftragTypeZuZertObjektTypeZuKontrollArt = getDataAccessObject(_ZertAuftragTypeZuZertObjektTypeZuKontrollArt, true);
                IDataAccessObject da_ZertAuftragTypeZuGruppe = getDataAccessObject(_ZertAuftragTypeZuGruppe, true);

                BeginnTran();

                da_ZertAuftragType.Update(DsDaten.Tables[_ZertAuftragType]);
                da_ZertAuftragTypeZuZertObjektType.Update(DsDaten.Tables[_ZertAuftragTypeZuZertObjektType]);
                da_ZertAuftragTypeZuStatus.Update(DtZertAuftragTypeZuStatus);
                da_ZertAntragType.Update(DtZertAntragType);
                da_ZertAuftragTypeZuZertObjektTypeZuKontrollArt.Update(Dt_ZertAuftragTypeZuZertObjektTypeZuKontrollArt);
                da_ZertAuftragTypeZuGruppe.Update(DtZertAuftragTypeZuGruppe);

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
