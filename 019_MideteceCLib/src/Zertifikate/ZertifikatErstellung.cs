/*
 * Loads, edits and saves the tables of a certificate print held in DsDaten: the orders and
 * services assigned to the print, the document choice and a filter tree of certifications. For
 * tables with an Ebene column, CreateChildTableByEbene copies each level above the lowest into a
 * table named base name plus level, linked through FK_Vorgaenger. The check and filter methods
 * change these copies, and MergeChildTables writes them back into the base table before it is read
 * or saved. ReadZertAuftragZuKDLDic derives DictFK_ZertAuftraegerZuKDLs from the checked rows.
 * GetZertifizierungDruckZuZertAuftrag must run before GetDatenFilter, whose filter tables read its
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Diagnostics;
using System.Text;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib.Zertifikate
{
    public class ZertifikatErstellung : eCDataLib, IDataLib
    {
        #region KEYS

        /// <summary>
        /// These keys name the tables read from DsDaten and are passed to addDsTable and
        /// getDataAccessObject; only the filter key is private.
        /// </summary>
        public const string _ZertifikatErstellung = "ZertifikatErstellung";
        private const string _ZertifizierungDruckFilter = "ZertifizierungDruckFilter";
        public const string _KonZertDienstleistungZuDocumentZuordnung = "KonZertDienstleistungZuDocumentZuordnung";
        public const string _ZertifizierungDruckZuZertAuftrag = "ZertifizierungDruckZuZertAuftrag";

        #endregion KEYS

        /// <summary>
        /// Static, so every instance of the class reads and replaces the same metadata DataSet
        /// through _DsMeta.
        /// </summary>
        static DataSet _dsMeta;

        #region construct
        /// <summary>
        /// Konstruktor
        /// </summary>
        public ZertifikatErstellung()
        {
            // Starts empty so the property is not null before the first ReadZertAuftragZuKDLDic
            // call; that method only ever assigns a new, non-null dictionary.
            DictFK_ZertAuftraegerZuKDLs = new Dictionary<Guid, Guid[]>();
        }

        #endregion construct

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

        public override void GetMetaDaten()
        {
            // Metadata is reset to a new, empty DataSet; no metadata tables are loaded for this
            // class.
            DataSet mdDs = DsMeta = new DataSet();
        }

        /// <summary>
        /// Each table property returns null until a table with that name exists in DsDaten, which
        /// is why ReadZertAuftragZuKDLDic, GetDatenFilter and UpdateZertDruckFilter test the result
        /// for null.
        /// </summary>
        public DataTable DtKonZertDienstleistungZuDocumentZuordnung
        {
            get
            {
                return (DsDaten.Tables[_KonZertDienstleistungZuDocumentZuordnung]);
            }
        }

        public DataTable Dt_ZertifizierungDruckZuZertAuftrag
        {
            get
            {
                return (DsDaten.Tables[_ZertifizierungDruckZuZertAuftrag]);
            }
        }

        public DataTable Dt_ZertifizierungDruckFilter
        {
            get
            {
                return DsDaten.Tables[_ZertifizierungDruckFilter];
            }
        }

        /// <summary>
        /// Zuordnung ZertAuftrag zu den ausgewählten KonZertDienstleistungen, wird bei ReadZertAuftragZuKDLDic neu aufgebaut.
        /// </summary>
        public Dictionary<Guid, Guid[]> DictFK_ZertAuftraegerZuKDLs { get; private set; }

        /// <summary>
        /// Filter tables are looked up by fixed name; hilZertAuftragFilter gets its name in
        /// getZertAuftragFilter, and each property returns null while its table is absent.
        /// </summary>
        public DataTable DthilZertErg
        {
            get
            {
                return (DsDaten.Tables["hilZertErg"]);
            }
        }

        public DataTable DthilKDLFilter
        {
            get
            {
                return (DsDaten.Tables["hilKDLFilter"]);
            }
        }

        public DataTable DthilKatFilter
        {
            get
            {
                return (DsDaten.Tables["hilKatFilter"]);
            }
        }

        public DataTable DthilZertAuftragFilter
        {
            get
            {
                return (DsDaten.Tables["hilZertAuftragFilter"]);
            }
        }

        /// <summary>
        /// The explicit interface member is left empty; data reaches DsDaten through the
        /// parameterized Get methods below instead.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }

        public DataTable GetKonZertDienstleistungZuDocumentZuordnung(Guid pk_ZertifizierungDruck,
            Guid fk_Kunde,
            Dictionary<Guid,Guid[]> dictZertAuftraege)
        {
            System.Diagnostics.Debug.Assert(fk_Kunde!=Guid.Empty);
            System.Diagnostics.Debug.Assert(dictZertAuftraege!=null);

            Guid[] allFK_ZertAuftrag = dictZertAuftraege.Keys.ToArray();

            // Orders and their services each travel as one pipe-separated string. Example:
            // {A:[x,y], B:null, C:[y,z]} gives "A|B|C" for the orders and "x|y|z" for the
            // services, because null service arrays are skipped and Distinct drops the second y.
            string fk_ZertAuftraege = string.Join<Guid>("|",allFK_ZertAuftrag);
            List<Guid> fk_Kdls = new List<Guid>();
            for (int index = 0; index < allFK_ZertAuftrag.Length; index++)
            {
                if (dictZertAuftraege[allFK_ZertAuftrag[index]]!=null)
                    fk_Kdls.AddRange(dictZertAuftraege[allFK_ZertAuftrag[index]]);
            }
            string strfk_KDLs = null;
            strfk_KDLs = string.Join<Guid>("|",fk_Kdls.Distinct().ToArray());

            // The four values are passed in this order: print key, customer, joined orders, joined
            // services.
            DataTable dt = addDsTable(_KonZertDienstleistungZuDocumentZuordnung,
                    new string[] { 
                    pk_ZertifizierungDruck.ToString(),fk_Kunde.ToString(),
                    fk_ZertAuftraege,
                strfk_KDLs});

            return dt;
        }

        public DataTable GetZertifizierungDruckZuZertAuftrag(Guid pk_ZertifizierungDruck,
                   Guid fk_Kunde,
                   Guid fk_ZertAuftrag,
                   Guid FK_ZertAntrag,
                   Guid FK_KonZertSammelAuftrag,
            string fk_KDLs)
        {
            Debug.Assert(pk_ZertifizierungDruck != Guid.Empty);
            Debug.Assert(fk_Kunde!=Guid.Empty);           

            // Constraints stay off while the table is loaded and split into level tables, and are
            // switched back on only after the relations between the levels exist.
            DsDaten.EnforceConstraints = false;

            DataTable dt = addDsTable(_ZertifizierungDruckZuZertAuftrag,
              new string[] { 
                         Midetec.Core.ConvertEx.ToString(pk_ZertifizierungDruck)
                        , Midetec.Core.ConvertEx.ToString(fk_Kunde)
                        , Midetec.Core.ConvertEx.ToString(fk_ZertAuftrag)
                        , Midetec.Core.ConvertEx.ToString(FK_ZertAntrag)
                        , null//FK_Document
                        , fk_KDLs
                   });

            // false skips merging level tables, because the level tables for these rows are only
            // built in the next step.
            ReadZertAuftragZuKDLDic(false);

            #region Child,ParentRow data da wir anhand von ebene die richtige zeile für dr finden müssen(siehe method getTypedDataRow)

            // Rows are split into one table per level above the lowest, linked from
            // PK_ZertifizierungDruckZuZertAuftrag to FK_Vorgaenger, so tree edits work on one
            // level at a time.
            CreateChildTableByEbene(dt, "Ebene", "PK_ZertifizierungDruckZuZertAuftrag", "FK_Vorgaenger");

            #endregion Child,ParentRow data

            DsDaten.EnforceConstraints = true;
            return dt;
        }

        /// <summary>
        /// liest neu erstellte dic anhand aktueller KDLs aus Tabelle
        /// darf nur im Client aufgerufen werden.
        /// </summary>
        /// <param name="dataChanged">wenn true, wird vor ReadZertAuftragZuKDLDic MergeChildTable gerufen um den aktuelle Änderung anzubringen</param>
        /// <returns></returns>
        public Dictionary<Guid, Guid[]> ReadZertAuftragZuKDLDic(bool dataChanged)
        {
            // A new dictionary is built on each call. When the table is missing, the empty result
            // is returned without replacing DictFK_ZertAuftraegerZuKDLs.
            Dictionary<Guid, Guid[]> hilDic = new Dictionary<Guid, Guid[]>();
            DataTable ZertifizierungenZeroDt = Dt_ZertifizierungDruckZuZertAuftrag;
            if (ZertifizierungenZeroDt == null)
            {
                return hilDic;
            }
            if (dataChanged)
            {
                // Edits held in the level copies are written back first; without this, the selects
                // below would read stale JaNein values for deeper levels, which the base table
                // still holds in their loaded state.
                MergeChildTables(ZertifizierungenZeroDt, "Ebene");
            }

            // The base table holds rows of every level, so both selects run against it. Example:
            // level-0 row A is checked and B is not, and the deeper rows of A hold service s1
            // twice checked and s2 unchecked; the result is {A:[s1]}, and B is left out.
            DataRow[] drs = ZertifizierungenZeroDt.Select("JaNein = 1 and Ebene = 0", "", DataViewRowState.CurrentRows);
            for (int index = 0; index < drs.Length; index++)
            {
                Guid fk_zertauftrag = drs[index].Field<Guid>("FK_ZertAuftrag");
                // Each checked order receives the checked services at deeper levels of that order.
                DataRow[] updrs = ZertifizierungenZeroDt.Select(string.Format("JaNein = 1 and Ebene > 0 and FK_ZertAuftrag = '{0}'", fk_zertauftrag), string.Empty, DataViewRowState.CurrentRows);
                List<Guid> listfk_hil = new List<Guid>(updrs.Length);
                for (int j = 0; j < updrs.Length; j++)
                {
                    listfk_hil.Add(updrs[j].Field<Guid>("FK_KonZertDienstleistung"));
                }
                // Add throws when two checked level-0 rows share an FK_ZertAuftrag, so each
                // checked order may appear only once at level 0.
                hilDic.Add(fk_zertauftrag, listfk_hil.Distinct().ToArray()); //konDienstleistungen
            }
            DictFK_ZertAuftraegerZuKDLs = hilDic;
            return hilDic;
        }

        /// <summary>
        /// erstellt child tables für jede ebene oberhalb der minimalen ebene
        /// die tabellen heißen dt.TableName + ebene zb MytableName1 für level1...
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="ebeneColName"></param>
        /// <returns></returns>
        private DataTable CreateChildTableByEbene(DataTable dt, string ebeneColName, string pk_ColName,
            string fk_VorgaengerColname)
        {
            // Remembers whether constraints were on, so they are restored only in that case;
            // callers that had already switched them off keep them off.
            bool enforced = false;
            if (DsDaten.EnforceConstraints)
            {
                DsDaten.EnforceConstraints = false;
                enforced = true;
            }

            Debug.Assert(dt != null);
            Debug.Assert(!string.IsNullOrEmpty(ebeneColName));
            Debug.Assert(!string.IsNullOrEmpty(pk_ColName));
            Debug.Assert(!string.IsNullOrEmpty(fk_VorgaengerColname));
            Debug.Assert(dt.Columns.Contains(pk_ColName) && dt.Columns.Contains(fk_VorgaengerColname));
            Debug.Assert(dt.Columns[pk_ColName].DataType == dt.Columns[fk_VorgaengerColname].DataType);
            Debug.Assert(dt.Columns.Contains(ebeneColName) && dt.Columns[ebeneColName].DataType == typeof(int));

            object minEbene = dt.Compute(string.Format("Min({0})", ebeneColName), string.Empty);
            // Existing level tables are emptied, deepest first, before new copies are made; dt
            // itself keeps all its rows.
            ClearChildTables(dt);
            object maxEbene = dt.Compute(string.Format("Max({0})", ebeneColName), string.Empty);
            // For an empty table, Min and Max return DBNull and no level tables are built.
            if (minEbene != null && minEbene != DBNull.Value &&
                maxEbene != null && maxEbene != DBNull.Value)
            {
                DataTable prevdt = dt;
                int minebene = (int)minEbene;
                int maxebene = (int)maxEbene;
                string pkName = string.Empty;
                if (dt.PrimaryKey.Length == 1)
                {
                    pkName = dt.PrimaryKey[0].ColumnName;
                }
                // Example: table X with levels 0 to 2 gives X1 and X2, related as X.PK to
                // X1.FK_Vorgaenger ("XRel") and X1.PK to X2.FK_Vorgaenger ("X1Rel").
                for (int ebene = minebene + 1;
                        ebene <= maxebene;
                        ebene++)
                {
                    // The default view selects one level at a time, so ToTable copies just those
                    // rows under the name that setDataParentRows, setDataSubRows and
                    // MergeChildTables look up.
                    dt.DefaultView.RowFilter = string.Format("{0} = {1}", ebeneColName, ebene);
                    DataTable actualDt = addDsTable(dt.DefaultView.ToTable(dt.TableName + ebene.ToString()));
                    if (!string.IsNullOrEmpty(pkName))
                    {
                        // Each copy gets the base table's single-column key so Rows.Find and Merge
                        // can match rows; a composite or missing key leaves the copy without one.
                        actualDt.PrimaryKey = new DataColumn[] { actualDt.Columns[pkName] };
                    }
                    // This method adds a relation only when the parent has none yet, so a rebuild
                    // reuses the relation already present, and ClearChildTables follows exactly
                    // these relations.
                    if (prevdt.ChildRelations.Count == 0)
                        prevdt.ChildRelations.Add(new DataRelation(prevdt.TableName + "Rel",
                            prevdt.Columns[pk_ColName], actualDt.Columns[fk_VorgaengerColname]));
                    prevdt = actualDt;
                }
                // The base view then shows only the lowest level, the roots of the tree.
                dt.DefaultView.RowFilter = string.Format("{0} = {1}", ebeneColName, minebene);

            }
            if (enforced)
            {
                DsDaten.EnforceConstraints = true;
            }
            return dt;
        }

        /// <summary>
        /// deleted alle kind tabellen und akzeptiert die changes
        /// </summary>
        /// <param name="dt"></param>
        private void ClearChildTables(DataTable dt)
        {
            // Recursion clears a table's descendants before the table itself, following the
            // relations built by CreateChildTableByEbene; the base table passed in is not emptied.
            for (int index = 0; index < dt.ChildRelations.Count; index++)
            {
                DataTable dtActual = dt.ChildRelations[index].ChildTable;
                ClearChildTables(dtActual);
                dtActual.Clear();
                dtActual.AcceptChanges();
            }
        }

        /// <summary>
        /// vereint daten von dtRecordPresenter.MyTableNameEbene wo <> 0
        /// in DtRecordPresenter.MyTableName
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="ebeneColName"></param>
        /// <returns></returns>
        private DataTable MergeChildTables(DataTable dt, string ebeneColName = "Ebene")
        {
            Debug.Assert(dt != null);
            Debug.Assert(!string.IsNullOrEmpty(ebeneColName));
            Debug.Assert(dt.Columns.Contains(ebeneColName) && dt.Columns[ebeneColName].DataType == typeof(int));

            // Both bounds come from the base table, which still holds rows of every level.
            object minebene = dt.Compute(string.Format("Min({0})", ebeneColName), string.Empty);
            object maxebene = dt.Compute(string.Format("Max({0})", ebeneColName), string.Empty);
            if (minebene != null && minebene != DBNull.Value &&
                maxebene != null && maxebene != DBNull.Value)
            {
                DataTable nexttable = dt;
                int minE = (int)minebene;
                int maxE = (int)maxebene;
                    for (int ebene = minE + 1;
                        ebene <= maxE;
                        ebene++)
                    {
                        DataTable dtActivatedRow = DsDaten.Tables[dt.TableName + ebene.ToString()];
                        if (dtActivatedRow != null)
                        {
                            // Merge matches rows by primary key, and with preserveChanges false
                            // the copy's values overwrite the base row; for example, a JaNein
                            // toggled in X2 replaces the stale value in X.
                            dt.Merge(dtActivatedRow, false);
                            dtActivatedRow.AcceptChanges();
                        }
                    }
            }
            // All rows end up Unchanged after this, so UpdateZertDruckZuZertAuftrag has to mark
            // its rows again before saving.
            dt.AcceptChanges();
            return dt;
        }


        public void GetDatenFilter(Guid fk_Kunde, Guid fk_Saison,
            Dictionary<Guid, Guid[]> dictZertAuftrag, Guid fk_ZertDruck,
            Guid fk_DokVorl, int modus,
            bool selectChangeModus = false,
            Guid[] pk_Filter = null
            )
        {
            Debug.Assert(fk_ZertDruck != Guid.Empty);
            // Constraints stay off while tables are cleared, reloaded and split, and are restored
            // at the end.
            DsDaten.EnforceConstraints = false;
            #region filter pk's

            // The optional key list is joined with pipes and sent as the last query value; it
            // stays null when no keys are given.
            string filterkeys = null;
            if (pk_Filter != null)
                filterkeys = string.Join<Guid>("|", pk_Filter);

            #endregion filter pk's
            DataTable dt = Dt_ZertifizierungDruckFilter;
            bool firstloop = true;
            int sortC = 0;
            // An existing table is emptied so the passes below can refill it.
            if (dt != null)
                dt.Clear();
            else
            #region empty zert in case of fault
            {
                // When no table exists yet and no orders were given, an entry with an empty
                // service list is added to the caller's dictionary. The loop then runs once and dt
                // is assigned; otherwise dt would stay null and setting Sort below would throw.
                if (dictZertAuftrag.Keys.Count == 0)
                {
                    dictZertAuftrag.Add(Guid.Empty, new Guid[] { });
                }
            }
            #endregion empty zert in case of fault

            foreach (var fk_ZertAuftrag in dictZertAuftrag.Keys)
            {
                // One query runs per order. Its values are customer, season, order, print, the
                // pipe-joined services, the template (null when empty), the modus, the change-mode
                // flag as "1" or "0", a fixed "0", and the key filter.
                DataTable tempt = getDataAccessObject(_ZertifizierungDruckFilter).GetDaten(new string[]{
                fk_Kunde.ToString()
                ,fk_Saison.ToString()
                ,fk_ZertAuftrag.ToString()
                ,fk_ZertDruck.ToString()
                ,string.Join<Guid>("|",dictZertAuftrag[fk_ZertAuftrag])
                ,fk_DokVorl==Guid.Empty?null:fk_DokVorl.ToString()
                ,modus.ToString()
                ,selectChangeModus?"1":"0"
                , "0"
                ,filterkeys
                });

                // Columns missing from the result are added so the tree links and sort values
                // below can be written.
                if (!tempt.Columns.Contains("FK_Vorgaenger"))
                {
                    DataColumn colFkPz = new DataColumn("FK_Vorgaenger", typeof(Guid));
                    tempt.Columns.Add(colFkPz);
                }
                if (!tempt.Columns.Contains("FK_ZertAuftrag"))
                {
                    DataColumn collFkZertAuftrag = new DataColumn("FK_ZertAuftrag", typeof(Guid));
                    tempt.Columns.Add(collFkZertAuftrag);
                }
                if (!tempt.Columns.Contains("Sort"))
                {
                    DataColumn colSort = new DataColumn("Sort", typeof(int));
                    tempt.Columns.Add(colSort);
                }


                //bis zu fünf ebenen
                Guid[] upPZs = new Guid[5];
                // Rows must arrive in tree order: a row's predecessor is the last row seen one
                // level higher. Example: levels 0(P), 1(Q), 2(R), 1(S) give FK_Vorgaenger
                // Guid.Empty, P, Q, P. Ebene must lie between 0 and 4, or indexing upPZs throws.
                for (int index = 0; index < tempt.Rows.Count; index++)
                {
                    DataRow dr = tempt.Rows[index];
                    int actualEbene = (int)dr["Ebene"];
                    Guid fk_PzVorgaenger = Guid.Empty;
                    if (actualEbene > 0)
                        fk_PzVorgaenger = upPZs[actualEbene - 1];
                    upPZs[actualEbene] = (Guid)dr["PK_Zertifizierung"];
                    dr["FK_Vorgaenger"] = fk_PzVorgaenger;
                    // Sort keeps counting across passes, so the merged table keeps the query order
                    // of all orders: three rows of the first order get 0 to 2, and the next order
                    // starts at 3.
                    dr["Sort"] = sortC;
                    sortC++;
                    dr["FK_ZertAuftrag"] = fk_ZertAuftrag;

                }
                tempt.AcceptChanges();
                dt = addDsTable(tempt, true, !firstloop, false);
                firstloop = false;

            }

            dt.DefaultView.Sort = "Sort";
            dt.AcceptChanges();

            #region child parent rows

            // The filter table is split into level tables keyed by PK_Zertifizierung; the
            // Eingenommen step below and filterAnwenden work on these copies.
            CreateChildTableByEbene(dt, "Ebene", "PK_Zertifizierung", "FK_Vorgaenger");

            #region Activate last childs included here
            // A parent of the deepest level is included when at least one child is included or
            // NULL, and setDataParentRows writes that value and carries it upward. Example:
            // children 0 and NULL include the parent; children 0 and 0, or no children at all,
            // exclude it.
            object minebene = dt.Compute(string.Format("Max({0})", "Ebene"), string.Empty);
            if (minebene != null && minebene != DBNull.Value)
            {
                int maxebene = (int)minebene;
                if (maxebene > 0)
                {
                    DataTable lastChild = DsDaten.Tables[dt.TableName + maxebene.ToString()];
                    if (lastChild != null)
                    {
                        // The parent table is the level just above the deepest, or dt itself when
                        // only one level lies above it.
                        DataTable ptable = lastChild.ParentRelations[0].ParentTable;
                        DataRow[] parentrows = ptable.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows);
                        for (int i = 0; i < parentrows.Length; i++)
                        {
                            Guid pk_pz = (Guid)parentrows[i]["PK_Zertifizierung"];
                            // Only the parent's own children are considered, whether included or NULL.
                            bool jaNein = lastChild.Select(string.Format("{0} = '{1}' and ({2} = 1 or {2} is NULL)",
                                            "FK_Vorgaenger", pk_pz, "Eingenommen"), string.Empty, DataViewRowState.CurrentRows).Length != 0;
                            setDataParentRows(dt,
                                pk_pz, jaNein,
                                maxebene - 1,
                                "Eingenommen",
                                returnTrue,
                                 "FK_Vorgaenger");
                        }
                    }
                }
            }
            #endregion Activate last childs included here

            #endregion child parent rows

            // Dt_ZertifizierungDruckZuZertAuftrag must already be loaded, because the order filter
            // is built from its rows.
            buildFilterTables(dt);

            DsDaten.EnforceConstraints = true;
        }

        /// <summary>
        /// Predicate that lets every row change; it is the fallback when no check restriction is
        /// given.
        /// </summary>
        private bool returnTrue(DataRow dt)
        {
            return true;
        }

        /// <summary>
        /// Arbeitet nur auf der ersten Ebene, die Aufträge werden zusammengefasst
        /// </summary>
        /// <param name="dt">eine der Child DataTables von Zerifizierung</param>
        /// <returns></returns>
        private DataTable getZertAuftragFilter(DataTable dt)
        {
            // Builds a two-column table of orders that have a checked level-0 row, sorted by the
            // Auftrag text; Field<bool> throws if such a row has a NULL JaNein.
            DataTable hilTable = new DataTable("hilZertAuftragFilter");
            hilTable.Columns.Add("PK_ZertAuftrag", typeof(Guid));
            hilTable.Columns.Add("Auftrag", typeof(string));

            // wenn jaNein gesetzt ist, gibt es in den gefilterten oder anstehenden Zertifizierungen irgendeine Dienstleistung zu diesem Zertauftrag
            // wird zusammengefasst
            var temp =
            from Zert in dt.Rows.Cast<DataRow>()
            where Zert.Field<int>("Ebene")==0 
            && Zert.Field<bool>("JaNein")
            orderby Zert.Field<string>("Auftrag")
            select new

            {

                FK_ZertAuftrag = Zert["FK_ZertAuftrag"],
                Auftrag = Zert["Auftrag"]
            };

            // Distinct compares the anonymous pairs by value, so several checked level-0 rows of
            // one order with the same Auftrag text give a single filter row.
            temp.Distinct().CopyToDataTable(hilTable, null);
            hilTable.TableName = "hilZertAuftragFilter";
            InsertRowForNothingSelected(hilTable);
            hilTable.AcceptChanges();

            return hilTable;
        }

        /// <summary>
        /// darf von Client aufgerufen werden
        /// </summary>
        /// <param name="fk_ZertAuftrag"></param>
        /// <param name="fk_ZertAntrag"></param>
        public void setFilterToZertAuftrag(Guid fk_ZertAuftrag, Guid fk_ZertAntrag)
        {
            string filterstr = string.Empty;
            // Example: order A gives "Ebene = 0 and (FK_ZertAuftrag = 'A' or JaNein = 1)", so rows
            // of other orders stay visible only while checked; an empty order key shows all
            // level-0 rows.
            if (fk_ZertAuftrag!=Guid.Empty)
            {
                filterstr=string.Format("(FK_ZertAuftrag = '{0}' or JaNein = 1)", fk_ZertAuftrag);
            }
            DataTable tempt = Dt_ZertifizierungDruckZuZertAuftrag;

            if (string.IsNullOrEmpty(filterstr))
            {

            tempt.DefaultView.RowFilter = "Ebene = 0";
            }
            else
            {            
            tempt.DefaultView.RowFilter = string.Format("Ebene = 0 and {0}",filterstr);
            }
            
        }

        /// <summary>
        /// darf von Client aufgerufen werden
        /// </summary>
        /// <param name="dt"></param>
        private void buildFilterTables(DataTable dt)
        {
            // All four filter tables are rebuilt on each call; only the first is built in this
            // class, and it reads the order table rather than dt.
            DataTable filterTable1 = addDsTable(getZertAuftragFilter(Dt_ZertifizierungDruckZuZertAuftrag));
            Zertifizierung zertifizierung = new Zertifizierung();
            DataTable filterTable2 = addDsTable(zertifizierung.getDtErgZertFilter(dt));
            DataTable filterTable3 = addDsTable(zertifizierung.getDtKDLFilter(dt));
            DataTable filterTable4 = addDsTable(zertifizierung.getDtKatFilter(dt));
        }

        /// <summary>
        /// darf auf Client aufgerufen werden
        /// </summary>
        public void UpdateZertDruckZuZertAuftrag()
        {
            IDataAccessObject ZertDruckZuZertAuftrag = getDataAccessObject(_ZertifizierungDruckZuZertAuftrag, true);

            // Merging brings level-copy edits into the base table but accepts every row, so
            // afterwards nothing is marked for update.
            DataTable dt = MergeChildTables(Dt_ZertifizierungDruckZuZertAuftrag, "Ebene");

            #region ungnauigkeit je nach betrachtungsmodus nachziehen

            // Rows where JaNein and Exist disagree go through an empty edit so the following
            // Update sees them as modified; the Unchanged filter matches every row after the
            // merge.
            DataRow[] editDrs = dt.Select("(JaNein = 1 and Exist = 0) or (JaNein = 0 and Exist = 1)", string.Empty, DataViewRowState.Unchanged);
            for (int index = 0; index < editDrs.Length; index++)
            {
                editDrs[index].BeginEdit();
                editDrs[index].EndEdit();
            }
            #endregion ungnauigkeit je nach betrachtungsmodus nachziehen
            try
            {
                //update ZertifizierungDruckZuZertAuftrag first
                BeginnTran();
                // The dictionary is rebuilt only after the save succeeded; when Update throws, the
                // rollback runs and DictFK_ZertAuftraegerZuKDLs keeps its previous value.
                ZertDruckZuZertAuftrag.Update(dt);
                ReadZertAuftragZuKDLDic(false);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// darf von Client aufgerufen werden.
        /// </summary>
        public void UpdateZertDruckFilter()
        {
            // Does nothing until GetDatenFilter has loaded the filter table.
            if (Dt_ZertifizierungDruckFilter != null)
            {
                IDataAccessObject ZertifizierungDruckFilter = getDataAccessObject(_ZertifizierungDruckFilter, true);

                DataTable dt = MergeChildTables(Dt_ZertifizierungDruckFilter, "Ebene");

                // Every current row gets Ausgenommen as the inverse of Eingenommen before saving,
                // so the stored rows carry both flags consistently.
                DataRow[] editDrs = dt.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows);
                for (int index = 0; index < editDrs.Length; index++)
                {
                    editDrs[index]["Ausgenommen"] = !editDrs[index].Field<bool>("Eingenommen");
                }
                try
                {
                    //update ZertifizierungDruckFilter
                    BeginnTran();//update ZertifizierungDruckFilter
                    ZertifizierungDruckFilter.Update(dt);
                    CommitTran();
                }
                catch
                {
                    RollBackTran();
                    throw;
                }
            }
        } 

        /// <summary>
        /// Saves the order table first and the filter table second, each through its own BeginnTran
        /// and CommitTran pair.
        /// </summary>
        public void Update()
        {
            UpdateZertDruckZuZertAuftrag();
            UpdateZertDruckFilter();
        }
        #region treeOperations/GUI


        /// <summary>
        /// setzt den Check-Zustand einer Zeile und überträgt ihn auf die Vorgänger und die Nachfolger im Baum
        /// </summary>
        public void CheckJaNeinKDLTree(DataTable dt, bool jaNein,
            DataRow dr,
            string checkColname,
            Predicate<DataRow> allowCheckCondition,
            string fk_VorgaengerColName = "FK_Vorgaenger", string ebeneColName = "Ebene")
        {
            // A null predicate falls back to returnTrue, so every row may change.
            if (allowCheckCondition==null)
                allowCheckCondition = returnTrue;

            // BeginLoadData suspends notifications, index maintenance and constraints on dt while
            // the tree is changed.
            DsDaten.BeginInit();
            dt.BeginLoadData();
            // dr is a row of a level copy, or of dt at the lowest level, and dt must be the base
            // table because level tables are found by dt.TableName plus the level.
            int ebene = dr.Field<int>(ebeneColName);
            Guid fk_vorgaenger = dr.Field<Guid>(fk_VorgaengerColName);
            // dr itself is not written here, and the sibling test counts dr, so its column must
            // already hold jaNein. Example: unchecking one of two checked siblings leaves the
            // parent checked; unchecking the last one also unchecks the parent.
            if (ebene > 0)
            {
                dr.Table.AcceptChanges();
                if (jaNein
                    || dr.Table.Select(string.Format("{0} = '{1}' and {2} = 1",fk_VorgaengerColName, fk_vorgaenger, checkColname),
                     string.Empty, DataViewRowState.CurrentRows).Length == 0
                    )
                {
                    setDataParentRows(dt, fk_vorgaenger, 
                    jaNein,
                    ebene - 1, checkColname,
                     allowCheckCondition,
                    fk_VorgaengerColName);
                }
            }

            // Descendants always take dr's new state, level by level.
            setDataSubRows(dt, dr, jaNein,
                ebene + 1,checkColname, allowCheckCondition,
                fk_VorgaengerColName);

            // Edits in the level copies are written back, so dt holds the complete tree state
            // afterwards.
            MergeChildTables(dt);

            dt.EndLoadData();
            this.DsDaten.EndInit();
        }

        /// <summary>
        /// A row may change only when it exists and its Forbidden flag is false.
        /// </summary>
        public bool AllowCheckDatarowForbidden(DataRow dr)
        {
            return (dr != null && !((bool)dr["Forbidden"]));
        }

        /// <summary>
        /// setzt den Check-Zustand der Vorgänger-Zeile und bei Bedarf rekursiv deren Vorgänger
        /// </summary>
        /// <param name="dtp"></param>
        /// <param name="PK_"></param>
        /// <param name="JaNein"></param>
        /// <param name="ebene"></param>
        private void setDataParentRows(DataTable dtp, Guid PK_, bool JaNein, int ebene,
             string checkColname, Predicate<DataRow> allowCheckCondition,
            string fk_VorgaengerColname)
        {
            // Level-0 rows live in dtp itself; higher levels live in the table named dtp.TableName
            // plus the level.
            DataTable dt = dtp;
            if (ebene > 0)
                dt = DsDaten.Tables[dt.TableName + ebene.ToString()];
            DataRow dr;
            // A missing level table or key ends the walk without any change.
            if (dt != null &&
                (dr = dt.Rows.Find(PK_)) != null)
            {
                dt.AcceptChanges();
                // The value is written when it is NULL or differs, and only if the predicate
                // allows it; a refused row keeps its value and still counts in the upward test.
                if ((dr[checkColname] == DBNull.Value ||
                        (dr.Field<bool>(checkColname) != JaNein))
                        && allowCheckCondition(dr))
                       dr[checkColname] = JaNein;
                if (ebene > 0)
                {
                Guid pk_vorgaenger = dr.Field<Guid>(fk_VorgaengerColname);

                            // Checking always climbs to the root; unchecking climbs only when no
                            // row sharing this row's predecessor is still checked. Example: P at
                            // level 1 was the last checked child of G at level 0, so G is
                            // unchecked too, and the walk stops at level 0.
                            if (ebene > 0
                              && (JaNein//when dr was checked we have to check child states from the parent up to the highest level in tree
                              || dt.Select(string.Format("{0} = '{1}' and {2} = 1",fk_VorgaengerColname, pk_vorgaenger, checkColname),
                             string.Empty, DataViewRowState.CurrentRows).Length == 0
                                 )
                               )
                              {
                                  setDataParentRows(dtp,
                                   pk_vorgaenger, JaNein,
                                      ebene - 1,
                                      checkColname, allowCheckCondition,
                                       fk_VorgaengerColname);
                              }
                }
            }
        }

        /// <summary>
        /// setzt den Check-Zustand der Nachfolger-Zeilen rekursiv
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dr"></param>
        /// <param name="jaNein"></param>
        private void setDataSubRows(DataTable dt,
             DataRow dr,
            bool jaNein, int unterEbene,
            string checkColname, Predicate<DataRow> allowCheckCondition,
            string fk_VorgaengerColname)
        {

            // The walk ends at the first level that has no table.
            DataTable dtsub = DsDaten.Tables[dt.TableName + unterEbene.ToString()];
            if (dtsub != null)
            {
                // The key column name is taken from the child table but read from dr, so all
                // levels must share the key set by CreateChildTableByEbene; a child table without
                // a key makes PrimaryKey[0] throw.
                String pkName = dtsub.PrimaryKey[0].ColumnName;
                Guid pk_PkidName = dr.Field<Guid>(pkName);
                // Only children of dr whose value differs are fetched; for example, jaNein true on
                // row P gives "FK_Vorgaenger = 'P' and JaNein <> 1".
                DataRow[] drs =
                      dtsub.Select(string.Format("{0} = '{1}' and {2} <> {3}",
                            fk_VorgaengerColname, pk_PkidName, checkColname, jaNein?"1":"0"),
                        string.Empty, DataViewRowState.CurrentRows);
                for (int index = 0; index < drs.Length; index++)
                    if (drs[index].Field<bool>(checkColname) != jaNein && allowCheckCondition(drs[index]))
                    {

                        drs[index][checkColname] = jaNein;
                        setDataSubRows(dt, drs[index], jaNein, unterEbene + 1,
                            checkColname, allowCheckCondition, fk_VorgaengerColname);
                    }
            }
        }
        /// <summary>
        /// hiermit sind alle Geräte in der Struktur anderer ZertAuftraege ausgenommen
        /// </summary>
        /// <param name="dt"></param>
        public void UncheckAllInTree(DataTable dt, Guid FK_ZertAuftrag, string ebeneColName = "Ebene")
        {
            // Level tables are looked up in dt's own DataSet, not in DsDaten.
            DataSet ds = dt.DataSet;
            object minEbene = dt.Compute(string.Format("Min({0})", ebeneColName), string.Empty);
            object maxEbene = dt.Compute(string.Format("Max({0})", ebeneColName), string.Empty);
            if (minEbene != null && minEbene != DBNull.Value &&
                maxEbene != null && maxEbene != DBNull.Value)
            {
                int minebene = (int)minEbene;
                int maxebene = (int)maxEbene;
                // Checked rows of every other order are unchecked in dt and then in each level
                // copy, so both stay in step without a merge; rows of FK_ZertAuftrag keep their
                // state.
                DataRow[] drs = dt.Select(string.Format("JaNein = 1 and FK_ZertAuftrag <> '{0}'", FK_ZertAuftrag),
                    string.Empty, DataViewRowState.CurrentRows);
                for(int index = 0; index< drs.Length; index++)
                    {
                        drs[index]["JaNein"] = false;
                        }
                dt.AcceptChanges();
                for (int ebene = minebene + 1;
                    ebene <= maxebene;
                    ebene++)
                {
                    DataTable nextChilds = ds.Tables[dt.TableName + ebene.ToString()];
                    if (nextChilds != null)
                    {
                        drs = nextChilds.Select(string.Format("JaNein = 1 and FK_ZertAuftrag <> '{0}'", FK_ZertAuftrag),
                        string.Empty, DataViewRowState.CurrentRows);
                        for (int index = 0; index < drs.Length; index++)
                        {
                            drs[index]["JaNein"] = false;
                        }
                        nextChilds.AcceptChanges();
                    }
                }
            }
        }

        public DataRow ChooseDocument(Guid pk_Document)
        {
            // Single choice: every selected row is cleared and then only the row with pk_Document
            // is selected. Rows.Find returns null for an unknown key, so pk_Document must exist in
            // the table.
            DataTable dt = DtKonZertDienstleistungZuDocumentZuordnung;
            DataRow[] drs = dt.Select("Auswahl = 1", string.Empty, DataViewRowState.CurrentRows);
            for (int index = 0; index < drs.Length; index++)
            {
                drs[index]["Auswahl"] = 0;
            }
            DataRow dr = dt.Rows.Find(pk_Document);
            dr["Auswahl"] = 1;
            dt.AcceptChanges();
            return dr;
        }

        public void filterAnwenden(Guid fk_Zertauftrag, Guid fk_KDL, int kat,
           int erg, string filterText
            )
        {
            StringBuilder filterExpression = new StringBuilder();
            // Merging and re-splitting rebuilds complete level copies from dt, bringing back rows
            // removed by an earlier call, and resets the base view to the lowest level.
            this.MergeChildTables(Dt_ZertifizierungDruckFilter, "Ebene");
            this.CreateChildTableByEbene(Dt_ZertifizierungDruckFilter, "Ebene",
                 "PK_Zertifizierung", "FK_Vorgaenger");

            // The given criteria are joined with "and"; an empty key, or a kat or erg of zero or
            // less, leaves that criterion out.
            if (Guid.Empty!=fk_Zertauftrag)
            {
                filterExpression.AppendFormat(
                    "FK_ZertAuftrag = '{0}'", fk_Zertauftrag);
            }
            if (fk_KDL != Guid.Empty)
            {
                if (filterExpression.Length != 0)
                    filterExpression.Append(" and ");
                filterExpression.AppendFormat(
                "FK_KonzertDienstleistung='{0}' ", fk_KDL);
            }
            if (kat > 0)
            {
                if (filterExpression.Length != 0)
                    filterExpression.Append(" and ");
                filterExpression.AppendFormat(
                    "(FK_ZertObjektTypeKat='{0}')", kat);
            }
            if (erg > 0)
            {
                if (filterExpression.Length != 0)
                    filterExpression.Append(" and ");

                // Two fixed erg values select rows with FK_BioStatus null or not null; any other
                // positive value must match FK_BioStatus exactly.
                if (erg == 3047716)
                {
                    filterExpression.Append("(FK_BioStatus is null)");
                }
                else if (erg == 3047717)
                {
                    filterExpression.Append("(FK_BioStatus is not null)");
                }
                else
                {
                    filterExpression.AppendFormat(
                       "(FK_BioStatus={0})", erg);
                }
            }
            if (!string.IsNullOrWhiteSpace(filterText))
            {
                if (filterExpression.Length != 0)
                    filterExpression.Append(" and ");
                // Quotes are doubled, and [, * and % are wrapped in brackets so they match
                // literally inside LIKE. "[" is replaced first so the brackets added later are not
                // escaped again; for example, 50%'a* becomes 50[%]''a[*].
                filterExpression.AppendFormat(
                    "(Bezeichnung like '%{0}%'  or  Bezeichnung2 like '%{0}%') ", filterText.Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]"));
            }

            object minebene = Dt_ZertifizierungDruckFilter.Compute("Min(Ebene)", string.Empty);
            object maxebene = Dt_ZertifizierungDruckFilter.Compute("Max(Ebene)", string.Empty);
            // Without any criteria, the view stays as the re-split left it, showing every
            // lowest-level row.
            if (filterExpression.Length > 0
                && minebene != null && minebene != DBNull.Value
                && maxebene != null && maxebene != DBNull.Value)
            {
                int minebe = (int)minebene;
                int maxebe = (int)maxebene;
                // Deletions below touch only the level copies; dt keeps every row, so the next
                // call can rebuild them.
                DataTable actualTable = DsDaten.Tables[Dt_ZertifizierungDruckFilter.TableName + maxebe.ToString()];
                if (actualTable != null)
                {
                    #region showbase filter of the lastChilds

                    // Criteria are tested only on the deepest level; rows failing them are
                    // removed, and higher rows survive only through a matching descendant.
                    DataRow[] drscolapsedfilter = actualTable.Select("not (" + filterExpression.ToString() + " ) ",
                        string.Empty, DataViewRowState.CurrentRows);
                    for (int index = 0; index < drscolapsedfilter.Length; index++)
                    {
                        drscolapsedfilter[index].Delete();
                    }
                    actualTable.AcceptChanges();
                    #endregion showbase filter of the lastChilds
                    #region fließender hierarchietree deli of lower parents 
                    // Working upward, each level keeps only rows that are the predecessor of a
                    // surviving row below it, ending at level min+1.
                    for (int ebene = maxebe - 1;
                        ebene > minebe;
                        ebene--)
                    {
                        DataTable parentT = DsDaten.Tables[Dt_ZertifizierungDruckFilter.TableName + ebene.ToString()];
                        DataRow[] updrs = actualTable.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows);
                        List<Guid> pk_PzVorgaenger = new List<Guid>(updrs.Length);

                        for (int i = 0; i < updrs.Length; i++)
                        {
                            pk_PzVorgaenger.Add((Guid)updrs[i]["FK_Vorgaenger"]);
                        }
                        updrs = parentT.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows);
                        for (int i = 0; i < updrs.Length; i++)
                        {
                            if (!pk_PzVorgaenger.Contains((Guid)updrs[i]["PK_Zertifizierung"]))
                                updrs[i].Delete();
                        }
                        parentT.AcceptChanges();
                        actualTable = parentT;
                    }
                    #endregion fließender hierarchietree deli of lower parents 
                }
                #region erstellung des RowFilters
                // The base view shows lowest-level rows that are predecessors of surviving rows
                // one level up. Example: a match on grandchild R of Q under P keeps R and Q in the
                // copies and P in the view.
                StringBuilder hilRowFilter = new StringBuilder();
                hilRowFilter.AppendFormat("{0} = {1}", "Ebene", minebe);

                DataTable tableFilteredMinEbene = DsDaten.Tables[Dt_ZertifizierungDruckFilter.TableName + (minebe + 1).ToString()];
                if (actualTable != null)
                {
                    List<Guid> hilpks = new List<Guid>();
                    hilpks.Add(Guid.Empty);
                    DataRow[] updrs = actualTable.Select();
                    for (int i = 0; i < updrs.Length; i++)
                    {
                        Guid fk_parentpzs = (Guid)updrs[i]["FK_Vorgaenger"];
                        hilpks.Add(fk_parentpzs);
                    }
                    hilRowFilter.AppendFormat(" and ( {0} = '{1}'", "PK_Zertifizierung", Guid.Empty);
                    Guid[] dist = hilpks.Distinct().ToArray();
                    for (int i = 0; i < dist.Length; i++)
                    {
                        hilRowFilter.AppendFormat(" or {0} = '{1}'", "PK_Zertifizierung", dist[i]);
                    }
                    hilRowFilter.Append(" )");
                }

                Dt_ZertifizierungDruckFilter.DefaultView.RowFilter = hilRowFilter.ToString();
                #endregion erstellung des RowFilters
            }       
                  
        }

        #endregion treeOperations/GUI
    }
}
