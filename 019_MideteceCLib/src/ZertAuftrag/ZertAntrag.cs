/*
 * Loads one certification application (ZertAntrag) into DsDaten, exposes its key values through
 * Keys, and saves or deletes it. GetDaten must run first: it fills the ZertAntrag table and Keys,
 * and GetZertAntragZuKDL, GetFormularText and getAktionAusfuehenData read from those.
 * GetZertAntragZuKDL and GetZertObjeke load the per-KDL assignment rows, filtered by a collective
 * order when one is given. GetZertObjeke turns those rows into distinct ZertObjektInfo items.
 * Update writes the application table in a transaction that is rolled back and rethrown on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using ValnoVio.eCInterfaces;
using DataAccessLayerBase;



using IBWerkzeuge = IBusinessLayerBase.Werkzeuge.Werkzeuge;



namespace Midetec.eCLib.ZertAuftrag
{
    public class ZertAntrag : eCDataLib, ValnoVio.eCInterfaces.IDataLib, IAktionAusfuehenDataProvider
    {
        #region constants



        public const string _ZertAntrag = "ZertAntrag";
        public const string _ZertAntragZuKDL = "ZertAntragZuKDL";
        public const string _ZertAntragObjekteJeKDL = "ZertAntragObjekteJeKDL";
        #endregion

        #region table

        /// <summary>
        /// Static, so every instance shares one metadata set through _DsMeta.
        /// </summary>
        static DataSet _dsMeta;


        // constructors
        public ZertAntrag()
        {
            Keys = new ZertAntragKeys();
        }

        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        public override void GetMetaDaten()
        {
            var dsMeta = DsMeta = new DataSet();
        }

        public int FK_Menue { get; set; }


        public ZertAntragKeys Keys { get; private set; }
        public DataTable DtZertAntrag { get { return DsDaten.Tables[_ZertAntrag]; } }

        public DataTable DtZertAntragObjekteJeKDL
        {
            get
            {
                return DsDaten.Tables[_ZertAntragObjekteJeKDL];
            }
        }

        public DataTable DtZertAntragZuKDL
        {
            get { 
                return DsDaten.Tables[_ZertAntragZuKDL]; 
            }
        }

        public DataTable DtZertAntragZuKDLChild
        {
            get { return DsDaten.Tables["ZertAntragZuKDLChild"]; }
        }

        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {

        }

       

        public ZertAntragKeys GetDaten(Guid fk_ZertAntrag)
        {

            // lade ZertAntrag
            var dt = addDsTable(_ZertAntrag, fk_ZertAntrag.ToString());
            // Only the first loaded row feeds Keys. An empty result resets Keys to empty ids and
            // strings, so no values from an earlier application remain.
            if (dt.Rows.Count > 0)
            {
                Keys.ReadRow(dt.Rows[0]);
            }
            else
                Keys.Reset();


          

            mergeMetadatenToDsDaten();

            return Keys;


        }

        public DataTable GetZertAntragZuKDL(Guid pk_KonZertSammelAuftrag)
        {
            // Constraints stay off while the child table is cleared, reloaded and linked.
            // Switching them back on validates the finished tables.
            DsDaten.EnforceConstraints = false;

            // Clearing the child table first keeps rows from a previously loaded collective order
            // from staying attached to the new master rows.
            if (DtZertAntragZuKDLChild != null)
                DtZertAntragZuKDLChild.Clear();

            // Uses the application and version held in Keys, so GetDaten must have filled them.
            // Guid.Empty for the collective order is passed as null, not as a guid string.
            var dt = addDsTable(_ZertAntragZuKDL, Keys.FK_ZertAntrag.ToString(), Keys.FK_ZertAuftragVersion.ToString(), pk_KonZertSammelAuftrag == Guid.Empty ? null : pk_KonZertSammelAuftrag.ToString());

            var dtChild = addDsTable(Zertauftrag.createChildTable(dt, "FK_MasterZertAuftragZuKDL", "PK_ZertAuftragZuKDL"));
            // The relation is added only once, because on repeated calls the DataSet would reject
            // a second relation with the same name.
            if (dt.ChildRelations.Count == 0)
                dt.ChildRelations.Add(dt.TableName+"Rel", dt.Columns["PK_ZertAuftragZuKDL"],dtChild.Columns["FK_MasterZertAuftragZuKDL"]);

            DsDaten.EnforceConstraints = true;

            return dt;
        }

        



        #endregion

        #region update data


        public void Update()
        {
            var fd = getDataAccessObject(_ZertAntrag, true);

            try
            {
                BeginnTran();

                // beleg keys
                fd.Update(DtZertAntrag);

                CommitTran();

            }
            catch
            {
                RollBackTran();

                throw;
            }

        }


        #endregion

        #region helpers


        public string GetFormularText()
        {
            // For a type of "A" and a number of "17" this returns "A - 17".
            return Keys == null ? string.Empty : $"{Keys.ZertAntragType} - {Keys.ZertAntragNummer}";
        }

        #endregion


        #region ZertObjekteJeKDL


        private DataTable getZertObjekteJeKDL(Guid pk_ZertAntrag, Guid fk_KonZertSammelAuftrag)
        {
            return addDsTable(_ZertAntragObjekteJeKDL, pk_ZertAntrag.ToString(), fk_KonZertSammelAuftrag == Guid.Empty ? null : fk_KonZertSammelAuftrag.ToString());
        }

        public IEnumerable<ZertObjektInfo> GetZertObjeke(Guid pk_ZertAntrag, Guid fk_KonZertSammelAuftrag, bool reload = false)
        {
            // The loaded table is reused, and the id arguments are ignored, unless no table exists
            // yet or reload is true.
            var dt = DtZertAntragObjekteJeKDL;

            if ((dt == null) | reload)
                dt = getZertObjekteJeKDL(pk_ZertAntrag, fk_KonZertSammelAuftrag);

            // The query is deferred, so rows are read when the result is enumerated. Rows whose
            // FK_MasterZertAuftragZuKDL is null or empty are dropped, and duplicates are removed
            // with ZertobjektInfoEqual.
            return (from dr in dt.AsEnumerable()
                    where (dr.Field<Guid?>("FK_MasterZertAuftragZuKDL") ?? Guid.Empty) != Guid.Empty
                    select new ZertObjektInfo(dr)).Distinct(new ZertobjektInfoEqual());

        }

        #endregion
        #region sonstiges

        #endregion
        #region IAktionAusfuehenDataProvider Members

        public AktionAusfuehenData getAktionAusfuehenData(MenueEintrag me)
        {
            // Needs at least one loaded application row; with an empty table, Rows[0] throws.
            return new AktionAusfuehenData(DtZertAntrag.Rows[0]);
        }


        #endregion

        public void DeleteAntrag(DataRow dr)
        {
            if (dr == null) return;
            // Delete marks the row for deletion, and only that single row is passed to the data
            // access object's Update.
            dr.Delete();
            getDataAccessObject(_ZertAntrag).Update(new[] { dr });
        }
    }


    
   
}
