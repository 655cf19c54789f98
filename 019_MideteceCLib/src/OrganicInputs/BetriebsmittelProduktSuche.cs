/*
 * Runs the product search for operating resources, loads its lookup tables and evaluates stored
 * extended filters, writing every result into the shared data set DsDaten. GetMetaDaten fills a
 * metadata set held in a static field, so all instances share it: seasons, the filter-active flag,
 * this mandant's services with a nothing-selected row, certification states and quantity
 * operators. getDatenSuche runs the plain nine-parameter search. GetDatenSucheExtended reads a
 * saved filter row, parses its XML into OR, NOT and AND node groups, and combines their key sets
 * through getPKExtended and getDdrExtended. It then copies the surviving rows out of a
 * season-restricted search. NewExtendedFilter edits the filter row and UpdateExtendedFilter saves
 * it in a transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using Midetec.Core;

namespace Midetec.eCLib.OrganicInputs
{
    public class BetriebsmittelProduktSuche : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so one metadata set is shared by every instance of this class, and each
        /// GetMetaDaten call replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;

        public const string _BetriebsmittelProduktSuche = "BetriebsmittelProduktSuche";
        public const string _ProduktSucheExtended = "ProduktSucheExtended";
        public const string _BetriebsmittelProduktSuchePA = "BetriebsmittelProduktSuchePA";

        public BetriebsmittelProduktSuche()
        {
        }

        public BetriebsmittelProduktSuche(DataSet ds)
        {
            DsDaten = ds;
        }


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
            DataSet dsMeta = DsMeta = new DataSet();

            dsMeta.Tables.Add(GetAlleKonZertSaisonen("Saison"));

            dsMeta.Tables.Add(GetHilfsDatenLeer("FilterAktiv", eCDataLib.StDeletedRow.Show));

            using (DataTable tmpDt = GetAlleKonZertDienstleistungen("AlleKonZertDienstleistungen", true, false, true, false))
            {
                // Keeps only the rows where MeinMandant is 1. ToTable copies the view into a new
                // table with the same name, and that copy outlives the disposal of tmpDt at the
                // end of the using block.
                tmpDt.DefaultView.RowFilter = "MeinMandant = 1";
                DataTable dtFiltered = tmpDt.DefaultView.ToTable(tmpDt.TableName);

                // The nothing-selected row goes into the filtered copy, which is the table added
                // to the metadata.
                InsertRowForNothingSelected(dtFiltered);

                dsMeta.Tables.Add(dtFiltered);
            }

            DataTable dt = GetKonZertStatusAlle("ZertStatus");
            // The primary key makes Rows.Find possible on this table.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_KonZertDienstleistungZuFK_ST"] };
            dsMeta.Tables.Add(dt);

            dsMeta.Tables.Add(GetHilfsDaten("OperatorOIMenge", eCDataLib.StDeletedRow.Show));
        }


        public DataTable DtProduktSuche
        {
            get
            {
                return DsDaten.Tables[_BetriebsmittelProduktSuche];
            }
        }

        public DataTable DtBetriebsmittelProduktSuchePA
        {
            get
            {
                return DsDaten.Tables[_BetriebsmittelProduktSuchePA];
            }
        }

        public Boolean AllMarked { get; set; }

        public Guid PK_ProduktSucheExtended { get; set; }

        #region IDataLib Members

        void IDataLib.GetDaten(string[] param)
        {
        }

        #endregion

        public DataSet getDatenSuche(string fk_Person, string handelsBez, string artikelNr, string fk_ProduktStatus, string fk_Kategorie,
                                       string produktStammBez, string fk_Saison, string fk_KDL, string fk_ZertStatus)
        {
            // The arguments are passed positionally in this order to the search query. The
            // metadata tables are merged in afterwards.
            addDsTable(_BetriebsmittelProduktSuche, fk_Person, handelsBez, artikelNr, fk_ProduktStatus, fk_Kategorie, produktStammBez,
                           fk_Saison, fk_KDL, fk_ZertStatus);
            mergeMetadatenToDsDaten();

            return DsDaten;
        }

        public void GetDatenSuchePa(ProzedurParameter[] parameters, string procedureName)
        {
            // Debug.Assert only runs in debug builds. In release builds any procedure name is
            // passed on.
            System.Diagnostics.Debug.Assert(procedureName == _BetriebsmittelProduktSuchePA, "Richtige Prozedur?");
            IDataAccessObject da = getDataAccessObjectPA(procedureName);
            addDsTable(da.GetDaten(parameters));
        }

        public void GetDatenSuchePaSelf(Filters.FilterInstance instance, bool init)
        {
            addDsTable(new Filters.FilterData().ExecInstance(instance, init));
        }

        public Guid getAktuelleSaison(Guid PK_ProduktStammRoot)
        {

            DataTable dtOwn = DsMetaDaten.Tables["hilSaison"];
            // Returns the first row flagged Aktuell = 1, otherwise the first row of the table.
            // Returns Guid.Empty when the season table is missing or empty.
            if (dtOwn != null && dtOwn.Rows.Count > 0)
            {
                DataRow[] drs = dtOwn.Select("Aktuell = 1");

                if (drs.Length != 0)
                    return (Guid)drs[0]["PK_KonZertSaison"];
                else
                    return (Guid)dtOwn.Rows[0]["PK_KonZertSaison"];

            }
            else
                return Guid.Empty;
        }

        public Boolean markAll(string doMark)
        {
            bool outMark = false;
            // A string that does not parse, such as "yes", leaves every row and AllMarked
            // unchanged and returns false. "True" marks every row and returns true.
            if (bool.TryParse(doMark, out outMark))
            {
                foreach (DataRow dr in DtProduktSuche.Rows)
                    dr["Marked"] = outMark;

                // AcceptChanges keeps the mark changes from showing up as pending edits of the
                // search table.
                DtProduktSuche.AcceptChanges();
                AllMarked = outMark;
            }
            return outMark;
        }

        public void Update()
        {
        }

        public DataSet GetDatenSucheExtended(Guid filterKey, Guid fk_Saison, string fk_person = null)
        {
            // The first query passes filterKey as the tenth argument. If the result has a
            // PK_ProduktSucheExtended column, the key names a stored extended filter; otherwise
            // the result is added as the plain search.
            var dt = getDataAccessObject(_BetriebsmittelProduktSuche).GetDaten(fk_person, null, null, null,
                null, null, null, null, null, filterKey.ToString());

            if (dt.Columns.Contains("PK_ProduktSucheExtended"))
            {
                dt = GetDatenExtendedFilter(filterKey);

                //Logic for real extended AND/OR logic
                DataRow row = dt.Rows.Find(filterKey);
                // Rows.Find relies on the filter table returned by GetDatenExtendedFilter having
                // its primary key set. A missing row or empty Filter text takes the Guid.Empty
                // branch further down.
                if (row != null && !string.IsNullOrEmpty(StringFromColumn(row, "Filter")))
                {
                    System.Xml.XmlDocument xmlFilter = new System.Xml.XmlDocument();
                    xmlFilter.LoadXml(StringFromColumn(row, "Filter"));

                    // Each /xml/filter element carries an l attribute of or, not or and, which
                    // picks the group it belongs to.
                    System.Xml.XmlNodeList nl = xmlFilter.SelectNodes("/xml/filter[@l='or']");

                    DataTable dtOR = getPKExtended(nl, "OR");
                    // With no OR hits the NOT and AND steps are skipped, and the empty result
                    // branch further down is used.
                    if (dtOR.Rows.Count > 0)
                    {
                        nl = xmlFilter.SelectNodes("/xml/filter[@l='not']");
                        DataTable dtNOT = getPKExtended(nl, "NOT");

                        if (dtNOT.Rows.Count > 0)
                        {
                            foreach (DataRow rowNOT in dtNOT.Rows)
                            {
                                // Every key that a NOT node also returns is removed from the OR
                                // set.
                                if (dtOR.Rows.Find(rowNOT["pk"]) != null)
                                    dtOR.Rows.Remove(dtOR.Rows.Find(rowNOT["pk"]));
                            }
                        }

                        if (dtOR.Rows.Count > 0)
                        {
                            // cnt is the number of AND nodes. A key survives only if its AND count
                            // equals cnt. Example: with two AND nodes, a key found by both has c =
                            // 2 and stays, while a key found by one has c = 1 and is removed.
                            int cnt = xmlFilter.SelectNodes("/xml/filter[@l='and']").Count;
                            nl = xmlFilter.SelectNodes("/xml/filter[@l='and']");
                            DataTable dtAND = getPKExtended(nl, "AND");
                            if (dtAND.Rows.Count > 0)
                            {
                                List<Guid> listRemove = new List<Guid>();
                                foreach (DataRow rowOR in dtOR.Rows)
                                {
                                    DataRow rowAND = dtAND.Rows.Find(rowOR["pk"]);
                                    if (rowAND == null || !cnt.Equals((int)rowAND["c"]))
                                        listRemove.Add((Guid)rowOR["pk"]);
                                }

                                // Keys are collected first and removed afterwards, because
                                // removing rows while enumerating dtOR.Rows would throw.
                                listRemove.ForEach(g => { dtOR.Rows.Remove(dtOR.Rows.Find(g)); });
                            }
                            else
                            {
                                // When AND nodes exist but none of them returned rows, no OR key
                                // can satisfy them, so the set is emptied.
                                if (cnt > 0)
                                    dtOR.Rows.Clear();
                            }
                        }
                    }

                    if (dtOR.Rows.Count > 0)
                    {
                        // Reruns the search for the person, restricted by season only when
                        // fk_Saison is not Guid.Empty. Rows.Find on this result relies on the
                        // table having a primary key.
                        var dtDatenSuche = getDataAccessObject(_BetriebsmittelProduktSuche).GetDaten(fk_person, null, null, null,
                            null, null, fk_Saison == Guid.Empty ? null : fk_Saison.ToString(), null, null);

                        // Clone copies the schema only. The table is then filled with the rows
                        // whose key survived the OR, NOT and AND steps, in OR-set order.
                        DataTable dtNew = dtDatenSuche.Clone();
                        foreach (DataRow rowXML in dtOR.Rows)
                        {
                            if (dtDatenSuche.Rows.Find(rowXML["pk"]) != null)
                                dtNew.Rows.Add(dtDatenSuche.Rows.Find(rowXML["pk"]).ItemArray);
                        }
                        addDsTable(dtNew);
                    }
                    else
                        addDsTable(_BetriebsmittelProduktSuche, Guid.NewGuid().ToString(), null, null, null, null, null, null, null, null);
                }
                else
                    addDsTable(_BetriebsmittelProduktSuche, Guid.Empty.ToString(), null, null, null, null, null, null, null, null);
            }
            else
                addDsTable(dt);

            return DsDaten;
        }

        private DataTable getPKExtended(System.Xml.XmlNodeList nl, string type)
        {
            IDataAccessObject da = getDataAccessObject(_BetriebsmittelProduktSuche);
            // Column pk holds a product key and c holds a hit count. The primary key on pk lets
            // callers use Rows.Find and stops the same key from being added twice.
            DataTable dtOR = new DataTable(string.Format("dt{0}", type));
            dtOR.Columns.Add("pk", typeof(Guid));
            dtOR.Columns.Add("c", typeof(int));
            dtOR.PrimaryKey = new DataColumn[] { dtOR.Columns[0] };
            if (nl.Count > 0)
            {
                // cntOR is the index of the node being processed. A key first seen at node 0 gets
                // c = 1, and if node 1 returns it again, 1 >= 1 raises c to 2. In AND mode a key
                // already present whose count lags the node index is dropped. For OR and NOT,
                // repeated keys are simply ignored.
                int cntOR = 0;
                foreach (System.Xml.XmlNode nd in nl)
                {
                    foreach (DataRow rowOR in getDdrExtended(da, nd))
                    {
                        // A key first seen at a later node starts at c = 1, so it cannot reach the
                        // full AND count tested by the caller.
                        if (dtOR.Rows.Find(rowOR["PK_VerarbeitungsproduktZuVerarbeiter"]) == null)
                            dtOR.Rows.Add(rowOR["PK_VerarbeitungsproduktZuVerarbeiter"], 1);
                        else if ("AND".Equals(type))
                        {
                            DataRow ro = dtOR.Rows.Find(rowOR["PK_VerarbeitungsproduktZuVerarbeiter"]);
                            if ((int)ro["c"] >= cntOR)
                                ro["c"] = (int)ro["c"] + 1;
                            else
                                dtOR.Rows.Remove(ro);
                        }
                    }
                    cntOR++;
                }
            }
            return dtOR;
        }

        private DataRowCollection getDdrExtended(IDataAccessObject dao, System.Xml.XmlNode nd)
        {
            // The k child elements are keywords and each one runs its own query. With no k
            // elements, one query runs with a null keyword.
            System.Xml.XmlNodeList nldg = nd.SelectNodes("k");
            string[] kwds = new string[Math.Max(nldg.Count, 1)];
            for (int i = 0; i < nldg.Count; i++)
                kwds[i] = nldg[i].InnerText;
            if (nldg.Count == 0)
                kwds[0] = null;
            DataSet dsTmp = new DataSet();
            for (int j = 0; j < kwds.Length; j++)
            {
                // A d attribute of "0" is sent as null. The attributes p, s, d and z fill fixed
                // positional parameters of the search query.
                string d = "0".Equals(nd.Attributes["d"].Value) ? null : nd.Attributes["d"].Value;
                // The per-keyword results are merged into one data set, and the rows of its first
                // table are returned.
                dsTmp.Merge(dao.GetDaten(null, null, null, nd.Attributes["p"].Value, kwds[j], null, nd.Attributes["s"].Value, d, nd.Attributes["z"].Value));
            }
            return dsTmp.Tables[0].Rows;
        }

        public DataTable GetDatenExtendedFilter(Guid filterKey, bool merge = false)
        {
            // When merge is true, the filter table is also added to DsDaten. NewExtendedFilter and
            // UpdateExtendedFilter need it there. The metadata is merged in both cases.
            DataTable dtFilter = getDataAccessObject(_ProduktSucheExtended).GetDaten(filterKey.ToString());
            if (merge)
                addDsTable(dtFilter);
            mergeMetadatenToDsDaten();

            return dtFilter;
        }


        public DataRow NewExtendedFilter(Guid filterKey, string filter, string json)
        {
            DataRow dr;
            // Needs the ProduktSucheExtended table already in DsDaten. An existing first row is
            // reused, and filterKey is only written when a new row has to be created.
            if (DsDaten.Tables[_ProduktSucheExtended].Rows.Count > 0)
                dr = DsDaten.Tables[_ProduktSucheExtended].Rows[0];
            else
            {
                dr = DsDaten.Tables[_ProduktSucheExtended].NewRow();
                dr["PK_ProduktSucheExtended"] = filterKey;
                DsDaten.Tables[_ProduktSucheExtended].Rows.Add(dr);
            }

            dr["Filter"] = filter;
            dr["Json"] = json;

            return dr;
        }

        public void UpdateExtendedFilter()
        {
            // The save runs inside a transaction. Any failure rolls it back and rethrows the
            // original exception.
            IDataAccessObject da = getDataAccessObject(_ProduktSucheExtended, true);
            try
            {
                BeginnTran();
                da.Update(DsDaten.Tables[_ProduktSucheExtended]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
