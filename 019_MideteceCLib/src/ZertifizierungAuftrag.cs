/*
 * Loads the certification rows of one or more certification orders into the shared DsDaten
 * dataset, builds the helper tables that feed the filter lists, and for the desktop client splits
 * the rows by level into a related dataset. GetMetaDaten fills the static metadata dataset and
 * reads settings into static flags that every instance shares; CheckErrorOnFinishCertificate reads
 * those flags, and AddDBNullFilter needs the metadata table, so GetMetaDaten has to run before
 * either. GetDaten(Guid?) clears DsDaten, loads the rows, derives the filter tables, loads the
 * print journal and merges the metadata. Helper methods copy status values into rows, react to
 * single cell edits, and write changes or print journal entries back through data access objects
 * and stored procedures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Midetec.eCLib;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;
using ValnoVio.eCInterfaces.Checkliste;
using System.Windows.Forms;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business für die Zertifizierung einer Saison
    /// </summary>
    public class ZertifizierungAuftrag : eCDataLib, IDataLib
    {
        /// <summary>
        /// Key under which DtZertifizierung looks up its DsDaten table; getDsTableZertifizierung
        /// also passes it as the first argument of addDsTable.
        /// </summary>
        public const string _Zertifizierung = "ZertifizierungAuftrag";
        public const string _ZertifizierungArchiv = "ZertifizierungAuftragArchiv";
        /// <summary>
        /// Static, so every instance shares it. Only GetMetaDaten sets it, and bool.TryParse leaves
        /// it false when the stored setting is not a boolean.
        /// </summary>
        private static bool _ZertifizierungParentSchreiben = false;
        public bool ZertifizierungParentSchreiben
        {
            get { return _ZertifizierungParentSchreiben; }
        }
        public bool ErrorOnFinishCertificateCheckAddNewProducts
        {
            get { return _ErrorOnFinishCertificateCheckAddNewProducts; }
        }
        public bool ErrorOnFinishCertificateCheckDeleteProducts
        {
            get { return _ErrorOnFinishCertificateCheckDeleteProducts; }
        }
        public bool ErrorOnFinishCertificateCheckHistory
        {
            get { return _ErrorOnFinishCertificateCheckHistory; }
        }

        /// <summary>
        /// Holds the FirstTabCertificate setting. It is null until GetMetaDaten has run, and it
        /// stays null when no setting exists, because null is the default passed to
        /// LoadEinstellung.
        /// </summary>
        public string FirstTabCertificate
        {
            get { return tabFirstTabCertificate; }

        }
        /// <summary>
        /// The three static check flags start out true, but GetMetaDaten overwrites them through
        /// bool.TryParse. A setting such as "yes" therefore switches a check off, because a failed
        /// parse yields false.
        /// </summary>
        private static string tabFirstTabCertificate = null;
        private static bool _ErrorOnFinishCertificateCheckAddNewProducts = true;
        private static bool _ErrorOnFinishCertificateCheckDeleteProducts = true;
        private static bool _ErrorOnFinishCertificateCheckHistory = true;

        #region private metadata

        /// <summary>
        /// Static, so GetMetaDaten builds the metadata once and every instance reads it through the
        /// overridden _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get {
                return _dsMeta;
            }
            set {
                _dsMeta = value;
            }
        }
        #endregion

        #region public members

        #region Properties Ueberschreiben
        /// <summary>
        /// Loaded lowercased in the constructor, with the default "nie".
        /// </summary>
        public string ZertifizierungDetailsUeberschreiben
        {
            get;
            private set;
        }
        /// <summary>
        /// Compared in setData against "true" and "frage". Any other value counts as no overwrite
        /// unless the row has no certifier yet or its certifier is the current user.
        /// </summary>
        public string ZertfiziererUberschreiben
        {
            get;
            private set;
        }
        /// <summary>
        /// Compared in setData against "true" and "frage" to decide whether an existing
        /// certification date is replaced.
        /// </summary>
        public string ZertfiziertAmUberschreiben
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// The DataTableCollection indexer returns null when no table with this name exists, so
        /// callers get null rather than an exception.
        /// </summary>
        public System.Data.DataTable DtZertifizierung
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return DsDaten.Tables[_Zertifizierung];
            }
        }

        public System.Data.DataTable DtZertifizierungArchiv
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return DsDaten.Tables[_ZertifizierungArchiv];
            }
        }

        /// <summary>
        /// GetZertAm calls Rows.Find on this table, so the table must be present and carry a
        /// primary key that matches the service key passed in.
        /// </summary>
        public DataTable DtZertDatumEqualKontrollDatum
        {
            get { return DsDaten.Tables["ZertDatumEqualKontrollDatum"]; }
        }

        #endregion

        #region private members

        /// <summary>
        /// Recreated by each GetDaten(Guid?) call. On the desktop, BuildDsReleation fills it with
        /// tables T0..Tn, and FilterZertifizierung sets view filters on it.
        /// </summary>
        public DataSet dsZertRel = null;
        /// <summary>
        /// The certification table from the last getDsTableZertifizierung call.
        /// FilterZertifizierung reads it to collect alternative service keys.
        /// </summary>
        private DataTable dtZert = null;

        //// für Archiv
        private Guid? _fk_konzertsaison = Midetec.eCLib.User.FK_KonzertSaisonGuid;

        #endregion

        #region constructor

        /// <summary>
        /// The settings are lowercased so that setData can compare them with "true" and "frage"
        /// whatever case they are stored in.
        /// </summary>
        public ZertifizierungAuftrag()
        {
            ZertifizierungDetailsUeberschreiben = LoadEinstellung("ZertifizierungDetailsUeberschreiben", "nie").ToLower();
            ZertfiziertAmUberschreiben = LoadEinstellung("UpdateZertifizierungZertifiziertAm", "true").ToLower();
            ZertfiziererUberschreiben = LoadEinstellung("UpdateZertifizierungZertifizierer", "true").ToLower();
        }

        #endregion




        #region public methods

        /// <summary>
        /// Managed Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet ds;
            // A new dataset on every call, so calling this again rebuilds the static metadata for
            // all instances.
            DsMeta = new DataSet();
            ds = DsMeta;
            // The order matters: the second merge reads VerarbeitungsproduktSuche after it has
            // already taken in Zertifizierung, and the clone Zertifizierung1 is taken only after
            // both merges.
            LocObjectStore["VerarbeitungsproduktSuche"].Merge(LocObjectStore["Zertifizierung"]);
            LocObjectStore["Zertifizierung"].Merge(LocObjectStore["VerarbeitungsproduktSuche"]);
            LocObjectStore.AddClone("Zertifizierung", "Zertifizierung1");
            DataTable dt = GetKonZertStatusAlle("BioStatus");
            // The web client gets an empty status helper table, a primary key on the status table
            // and a blank row for "nothing selected". The desktop client adds the status table
            // unchanged.
            if (ApplicationSettings.IsWebApp)
            {
                ds.Tables.Add(GetHilfsDatenLeer("ZertStatus", StDeletedRow.Show));
                dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_KonZertDienstleistungZuFK_ST"] };
                // Leerzeile in die StatusTabelle einfügen
                InsertRowForNothingSelected(dt);
            }
            ds.Tables.Add(dt);

            ds.Tables.Add(GetHilfsDaten("Bezugssaison", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("DBNullFilter", StDeletedRow.Show));
            // Relies on the table added just above being named hilDBNullFilter. The rows are
            // copied into two more tables under new names, one for the certification date filter
            // and one for the valid-until filter; since the names differ, Merge adds them as new
            // tables.
            DataTable dtZertDat = DsMeta.Tables["hilDBNullFilter"].Copy();
            dtZertDat.TableName = "hilZertDat";
            DataTable dtGueltigDat = DsMeta.Tables["hilDBNullFilter"].Copy();
            dtGueltigDat.TableName = "hilGueltigDat";
            DsMeta.Merge(dtZertDat);
            DsMeta.Merge(dtGueltigDat);
            if (ApplicationSettings.IsWebApp)
            {
                ds.Tables.Add(GetAlleKonZertSaisonen("Saison"));
            }
            // These settings are loaded here, not in the constructor, because they land in static
            // fields that the whole application shares.
            tabFirstTabCertificate = LoadEinstellung("FirstTabCertificate", null);
            bool.TryParse(LoadEinstellung("OnFinishCertificateCheckAddNewProducts", "true"), out _ErrorOnFinishCertificateCheckAddNewProducts);
            bool.TryParse(LoadEinstellung("OnFinishCertificateCheckDeleteProducts", "true"), out _ErrorOnFinishCertificateCheckDeleteProducts);
            bool.TryParse(LoadEinstellung("OnFinishCertificateCheckHistory", "true"), out _ErrorOnFinishCertificateCheckHistory);
            bool.TryParse(LoadEinstellung("ZertifizierungParentSchreiben", "false"), out _ZertifizierungParentSchreiben);
        }

        #region Neue Zertifikatsdruckfunktionen

        public enum ZertifizierungDruckJournalAktionen
        {
            OriginalzertifikatGedruckt = 3044761,
            DuplikatGedruckt = 3044762,
            OriginalzertifikatZurückgesetzt = 3044763
        }

        /// <summary>
        /// When all three static flags are false, the result is all false and the database is never
        /// called. Otherwise one query serves every enabled check. Each check looks for rows whose
        /// mod column is 'u' (history), 'i' (added products) or 'd' (deleted products), and Error
        /// is set when any enabled check finds one. For example, if the history check is off and
        /// the query returns only 'u' rows, Error stays false.
        /// </summary>
        public ErrorOnFinishCertificate CheckErrorOnFinishCertificate(string PK_ZertifizierungDruck)
        {
            ErrorOnFinishCertificate objError = new ErrorOnFinishCertificate();

            objError.Error = false;
            objError.ErrorCheckAddNewProducts = false;
            objError.ErrorCheckDeleteProducts = false;
            objError.ErrorCheckHistory = false;

            if(_ErrorOnFinishCertificateCheckAddNewProducts
                || _ErrorOnFinishCertificateCheckDeleteProducts
                || _ErrorOnFinishCertificateCheckHistory)
            {
                DataTable dt = FillDatenTable("CheckErrorOnFinishCertificate",
                                          new string[] { PK_ZertifizierungDruck });

                if (_ErrorOnFinishCertificateCheckHistory)
                {
                    if (dt.Select("mod='u'").Length > 0)
                    {
                        objError.Error = true;
                        objError.ErrorCheckHistory = true;
                    }
                }

                if (_ErrorOnFinishCertificateCheckAddNewProducts)
                {
                    if (dt.Select("mod='i'").Length > 0)
                    {
                        objError.Error = true;
                        objError.ErrorCheckAddNewProducts = true;
                    }
                }

                if (_ErrorOnFinishCertificateCheckDeleteProducts)
                {
                    if (dt.Select("mod='d'").Length > 0)
                    {
                        objError.Error = true;
                        objError.ErrorCheckDeleteProducts = true;
                    }
                }
            }

            return objError;
        }

        #endregion

        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// The first key goes through the full GetDaten(Guid?), which clears DsDaten and builds the
        /// filter tables. Each further key is added with keepData set, and the local dtZert ends up
        /// holding the table returned by the last call. With an empty array nothing is loaded or
        /// cleared and dtZert stays null, which both extract methods accept.
        /// </summary>
        public void GetDaten(Guid[] fk_zertauftrag, string zertObjekt)
        {
            DataTable dtZert = null;
            for (int i = 0; i < fk_zertauftrag.Length; i++)
            {
                if (i == 0)
                {
                    GetDaten(fk_zertauftrag[i]);
                    dtZert = DsDaten.Tables["Zertifizierung"];
                }
                else
                {
                    dtZert = getDsTableZertifizierung(fk_zertauftrag[i], true);
                }
            }
            // "Standards" keeps only levels 0 and 1. Every other value, including "Courseware",
            // "Trainer" and "ShowAll", goes through the individual filter.
            if (zertObjekt == "Standards")
                extractStandardZertObjekt(dtZert);
            else
                extractIndividualZertObjekt(dtZert, zertObjekt);
            if (dtZert != null)
            {
                // Appends the second label in brackets to detail rows; for example, "Kurs A" with
                // Bezeichnung2 "X" becomes "Kurs A (X)". Repeating this on the same rows would
                // append the bracket again.
                foreach (DataRow dr in dtZert.Select("TabellenName='CoursewareDetail'"))
                    dr["Bezeichnung"] = dr["Bezeichnung"] + string.Format(" ({0})", dr["Bezeichnung2"].ToString());
            }
        }
        /// <summary>
        /// Collects the first column of each current order-to-customer row for the person as a
        /// Guid, then loads all of those orders. Field&lt;Guid&gt; throws if that column holds
        /// DBNull.
        /// </summary>
        public void GetDatenAll(Guid pkPerson, string zertObjekt)
        {
            List<Guid> pkAZKunde = new List<Guid>();
            using (DataTable dt = getDataAccessObject("ZertAuftragZuKunde_Aktuell").GetDaten(new string[] { pkPerson.ToString() }))
            {
                foreach (DataRow dr in dt.Rows)
                    pkAZKunde.Add(dr.Field<Guid>(0));
            }
            GetDaten(pkAZKunde.ToArray(), zertObjekt);
        }
        /// <summary>
        /// Adds the columns hide and Sort. Adding them to a table that already has them throws a
        /// DuplicateNameException, so this may run only once per table.
        /// </summary>
        private static void extractStandardZertObjekt(DataTable dt)
        {
            if (dt != null)
            {
                DataColumn dc = new DataColumn("hide", typeof(bool));
                dc.DefaultValue = false;
                dt.Columns.Add(dc);
                dc = new DataColumn("Sort", typeof(int));
                dt.Columns.Add(dc);
                DataRowCollection coll = dt.Rows;

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Because i is always below Count, i % Count equals i, so Sort keeps the
                    // original row order: row 3 of 10 gets Sort 3.
                    coll[i]["Sort"] = i % coll.Count;
                    int ebene = coll[i].Field<int>("Ebene");
                    // bei der Zertifizierung Standards nur Ebene 0 & 1 anzeigen
                    if ((ebene < 0) || (ebene > 1))
                    {
                        // Writing "Hide" reaches the column added as "hide", because
                        // DataColumnCollection name lookup ignores case when the name is unique.
                        coll[i]["Hide"] = true;
                    }
                }
                // AcceptChanges runs before the view filter is set, so the new Hide and Sort
                // values do not count as user edits in Update. The view then shows only rows whose
                // Hide is false.
                dt.AcceptChanges();
                dt.DefaultView.RowFilter = "Hide = 0";
            }
        }
        /// <summary>
        /// Uses the same column setup as the standard variant. The rows are walked from last to
        /// first, so the detail rows under a parent are seen before the parent, and flags carry the
        /// information "a matching descendant exists" upward.
        /// </summary>
        private void extractIndividualZertObjekt(DataTable dt, string zertObjekt)
        {
            if (dt != null)
            {
                DataColumn dc = new DataColumn("hide", typeof(bool));
                dc.DefaultValue = false;
                dt.Columns.Add(dc);
                dc = new DataColumn("Sort", typeof(int));
                dt.Columns.Add(dc);
                bool HideEbene1 = false;
                bool HideEbene2 = false;
                bool HideEbene3 = false;
                DataRowCollection coll = dt.Rows;
                // in chk_ZertifizierungObjektType können die Ebenen mit Ausnahme der 1.Ebene so gesetzt
                // werden, dass sie angezeigt werden. Mit dieser Methode werden nicht gültige Zeilen ausgefiltert
                if ((zertObjekt == "Courseware") || (zertObjekt == "Trainer"))
                {
                    // Trace for Courseware with rows A(level 0), B(1), C(2), D(3,
                    // CoursewareDetail). D matches, so HideEbene1 is set and D becomes level 2. C
                    // sees HideEbene1, sets HideEbene2 and is hidden. B sees HideEbene2, sets
                    // HideEbene3 and stays visible. A sees HideEbene3 and stays visible. The view
                    // shows A, B, D.
                    for (int i = coll.Count - 1; i >= 0; i--)
                    {
                        coll[i]["Sort"] = i % coll.Count;
                        int ebene = coll[i].Field<int>("Ebene");
                        Guid pk = (Guid)coll[i][0];
                        if (ebene == 3)
                        {
                            // Only detail rows of the requested object type survive at level 3.
                            // For Courseware they are moved up to level 2, taking the place of
                            // their hidden level-2 parent.
                            if (coll[i].Field<string>("TabellenName") == (zertObjekt + "Detail"))
                            {
                                HideEbene1 = true;
                                if (zertObjekt == "Courseware")
                                    coll[i]["Ebene"] = 2;
                            }
                            else
                            {
                                coll[i]["Hide"] = true;
                            }
                        }
                        else if (ebene == 2)
                        {
                            // A level-2 row stays visible only for Trainer and only when it has a
                            // matching detail row below it. HideEbene1 is then reset so that the
                            // next parent going upward starts fresh.
                            if (HideEbene1)
                            {
                                HideEbene2 = true;
                                if (zertObjekt == "Courseware")
                                    coll[i]["Hide"] = true;
                            }
                            else
                            {
                                coll[i]["Hide"] = true;
                            }

                            HideEbene1 = false;
                        }
                        else if (ebene == 1)
                        {
                            // A level-1 row stays visible only if some level-2 row below it had a
                            // match. Both lower flags are reset before the walk moves on to the
                            // rows above.
                            if (HideEbene2)
                            {
                                HideEbene3 = true;
                            }
                            else
                            {
                                coll[i]["Hide"] = true;
                            }

                            HideEbene1 = false;
                            HideEbene2 = false;
                        }
                        else if (ebene == 0)
                        {
                            // A level-0 row stays visible only when a visible branch lies beneath
                            // it. All flags are cleared so the next top-level group going upward
                            // is judged on its own.
                            if (HideEbene3)
                            {
                            }
                            else
                            {
                                coll[i]["Hide"] = true;
                            }
                            HideEbene3 = false;
                            HideEbene1 = false;
                            HideEbene2 = false;
                        }
                    }
                }
                else if (zertObjekt == "ShowAll")
                {
                    // ShowAll hides nothing and only fills Sort. For any other object type no row
                    // is hidden and Sort stays empty.
                    for (int i = coll.Count - 1; i >= 0; i--)
                        coll[i]["Sort"] = i % coll.Count;
                }
                dt.AcceptChanges();
                dt.DefaultView.RowFilter = "Hide = 0";

                // für Zertifizierung Trainer alle Trainer heraussuchen, sowohl selbstständige als auch die bei Partnern angestellten
                if (zertObjekt == "Trainer")
                {
                    // Regroups trainers into a new tree. Each trainer name (a level-3 row) becomes
                    // a top row, with the level-0 and level-1 rows it was found under placed
                    // beneath it. The clone keeps the schema of dt but none of its rows.
                    DataTable ndt = dt.Clone();
                    Dictionary<string, Tuple<DataRow, Dictionary<string, Tuple<DataRow, Dictionary<string, DataRow>>>>> dict = new Dictionary<string, Tuple<DataRow, Dictionary<string, Tuple<DataRow, Dictionary<string, DataRow>>>>>();
                    // Sorted by Sort, which here is the original row order, so the level-0 and
                    // level-1 rows that ar records always precede the trainer rows beneath them. A
                    // trainer row met before any such row would leave ar empty and cause a
                    // NullReferenceException.
                    DataRow[] dr = dt.Select("Hide = 0", "Sort");
                    DataRow[] ar = new DataRow[3];
                    for (int i = 0; i < dr.Length; i++)
                    {
                        int ebene = dr[i].Field<int>("Ebene");
                        string key = dr[i]["Bezeichnung"].ToString();
                        switch (ebene)
                        {
                            case 3:
                                // The dictionary is keyed by names: trainer name, then level-0
                                // name, then level-1 name. A trainer that shows up again under the
                                // same level-0 and level-1 names is added only once.
                                if (dict.ContainsKey(key))
                                {
                                    var t = dict[key];
                                    key = ar[0]["Bezeichnung"].ToString();
                                    if (t.Item2.ContainsKey(key))
                                    {
                                        var t2 = t.Item2[key];
                                        key = ar[1]["Bezeichnung"].ToString();
                                        if (!t2.Item2.ContainsKey(key))
                                            t2.Item2.Add(key, ar[1]);
                                    }
                                    else
                                    {
                                        t.Item2.Add(key, new Tuple<DataRow, Dictionary<string, DataRow>>(
                                            ar[0],
                                            new Dictionary<string, DataRow>
                                            {
                                                { ar[1]["Bezeichnung"].ToString(), ar[1] }
                                            }
                                        ));
                                    }
                                }
                                else
                                {
                                    dict.Add(key, new Tuple<DataRow, Dictionary<string, Tuple<DataRow, Dictionary<string, DataRow>>>>(
                                        dr[i],
                                        new Dictionary<string, Tuple<DataRow, Dictionary<string, DataRow>>>
                                        {
                                            { ar[0]["Bezeichnung"].ToString(),
                                            new Tuple<DataRow,Dictionary<string, DataRow>>(
                                                    ar[0],
                                                    new Dictionary<string, DataRow>
                                                    {
                                                        {ar[1]["Bezeichnung"].ToString(), ar[1] }
                                                    }
                                                ) }
                                        }
                                    ));
                                }
                                break;
                            // Levels 0 to 2 only record the most recent row of their level, so
                            // that the next trainer row knows its current parents.
                            case 2:
                                ar[2] = dr[i];
                                break;
                            case 1:
                                ar[1] = dr[i];
                                break;
                            case 0:
                                ar[0] = dr[i];
                                break;
                        }
                    }
                    // Sort in the new table is renumbered from 1 in the order the rows are
                    // written, and Ebene is set to 0, 1 and 2 for trainer, former level 0 and
                    // former level 1.
                    int j = 1;
                    foreach (var t in dict.Values)
                    {
                        DataRow ndr = t.Item1;
                        ndr = ndt.Rows.Add(ndr.ItemArray);
                        ndr["Ebene"] = 0;
                        ndr["Sort"] = j++;
                        foreach (var t2 in t.Item2.Values)
                        {
                            ndr = t2.Item1;
                            // The same level-0 or level-1 row can end up under several trainers,
                            // so each copy gets a fresh key. The key is written on the source row
                            // before its values are copied, which changes that row in dt as well.
                            ndr["PK_Zertifizierung"] = Guid.NewGuid();
                            ndr = ndt.Rows.Add(ndr.ItemArray);
                            ndr["Ebene"] = 1;
                            ndr["Sort"] = j++;
                            foreach (var dr2 in t2.Item2.Values)
                            {
                                ndr = dr2;
                                ndr["PK_Zertifizierung"] = Guid.NewGuid();
                                ndr = ndt.Rows.Add(ndr.ItemArray);
                                ndr["Ebene"] = 2;
                                ndr["Sort"] = j++;
                            }

                        }
                    }
                    ndt.AcceptChanges();
                    // The new table takes the place of dt in base.Daten. The caller keeps its own
                    // reference to the old table, because dt is passed by value.
                    base.Daten.Tables.Remove(dt);
                    dt = ndt;
                    base.Daten.Tables.Add(ndt);
                }
            }
        }

        /// <summary>
        /// For a row, returns the largest Sort of the level-1 rows before it, and then the largest
        /// Sort of the level-0 rows before that one. For example, with Sorts 0(L0), 1(L1), 3(L0),
        /// 4(L1) and the row at 5, the results are 4 and 3. Max throws an InvalidOperationException
        /// when no such row exists.
        /// </summary>
        private static void getMaxParent(DataTable dt, DataRow dr, out int maxParent, out int maxFirst)
        {
            int mp = maxParent = dt.AsEnumerable()
                                       .Where(drp => (drp.Field<int>("Ebene") == 1) &&
                                             (drp.Field<int>("Sort") < dr.Field<int>("Sort")))
                                       .Select(drp => drp.Field<int>("Sort"))
                                       .Max();
            maxFirst = dt.AsEnumerable()
                                 .Where(drp => (drp.Field<int>("Ebene") == 0) &&
                                       (drp.Field<int>("Sort") < mp))
                                 .Select(drp => drp.Field<int>("Sort"))
                                 .Max();
        }

        public void GetDaten(Guid? fk_zertauftrag)
        {
            // DataSet.Clear removes the rows of every table but keeps the tables themselves, so
            // later merges land in the existing schemas.
            DsDaten.Clear();
            getDsTableZertifizierung(fk_zertauftrag);
            // The filter helper tables are derived from the freshly loaded rows, so they must be
            // built after getDsTableZertifizierung has set dtZert.
            AddDtKDLFilter(dtZert);
            AddDtKatFilter(dtZert);
            AddDtErgZertFilter(dtZert);
            AddDtErgKoFilter(dtZert);
            GetDatenZertifikatDruckJournal(Guid.Empty);

            mergeMetadatenToDsDaten();

            // The relation dataset is recreated even on the web, but it is filled only for the
            // desktop client.
            dsZertRel = new DataSet();
            if (!ApplicationSettings.IsWebApp)
                BuildDsReleation(dtZert, "");

        }

        private DataTable getDsTableZertifizierung(Guid? fk_zertauftrag, bool keepData = false)
        {
            // The result is both stored in the dtZert field and returned. Convert.ToString turns a
            // null key into an empty string.
            return dtZert = addDsTable(_Zertifizierung, "Zertifizierung", true, keepData, Convert.ToString(fk_zertauftrag));
        }
        /// <summary>
        /// Copies every row into table T followed by its Ebene and links each T_i to T_(i+1)
        /// through PK_Zertifizierung and FK_Vorgaenger. For example, a maximum level of 2 gives T0,
        /// T1 and T2 plus the relations R0 and R1. When the source table is empty, the maximum
        /// level is taken as 0.
        /// </summary>
        private void BuildDsReleation(DataTable dt, string filter)
        {
            DataSet ds = dsZertRel;
            // Clear keeps the tables and relations from earlier calls and drops only their rows,
            // so both can be reused.
            ds.Clear();
            int maxEbene = dt.Rows.Count == 0 ? 0 : (int)dt.Compute("max(Ebene)", filter);
            // Die Tables bei Bedarf hinzufügen
            if (filter == "")
            {
                // Tables are created only when the filter is empty; with a filter, tables from an
                // earlier run must already exist for every level that is selected.
                for (int i = 0; i <= maxEbene; i++)
                {
                    if (!ds.Tables.Contains("T" + i.ToString()))
                    {
                        DataTable dth = dt.Clone();
                        dth.TableName = "T" + i.ToString();
                        ds.Tables.Add(dth);
                    }
                }
            }
            int ebene = 0;
            Guid? PK = Guid.Empty;
            foreach (DataRow dr in dt.Select(filter, ""))
            {
                ebene = dr.Field<int>("Ebene");
                // ImportRow keeps each row's values and row state, and the level decides the
                // target table, so every level up to maxEbene needs a table.
                ds.Tables["T" + dr.Field<int>("Ebene")].ImportRow(dr);
            }
            //// Die Tabellen anhand der Ebene aufteilen und Parent-Child-Relations aufbauen
            if (dt.DefaultView.RowFilter == "")
            {
                for (int i = 0; i < maxEbene; i++)
                {
                    if (!ds.Relations.Contains("R" + i.ToString()))
                    {
                        // DataRelationCollection.Add also creates constraints by default. Every
                        // child's FK_Vorgaenger must then match a parent key one level up, and
                        // parent keys must be unique, while constraints are enforced.
                        ds.Relations.Add("R" + i.ToString(),
                            ds.Tables["T" + i.ToString()].Columns["PK_Zertifizierung"],
                            ds.Tables["T" + (i + 1).ToString()].Columns["FK_Vorgaenger"]);
                    }
                }
            }
        }
        public void GetDatenArchiv(Guid? fk_kunde, string tableName, DateTime timestamp, Guid? fk_konzertsaison, Guid? fk_VerarbeitungsProduktZuVerarbeiter)
        {
            // The third argument is true only for the desktop client. The timestamp is sent as
            // text in the current culture's format.
            DataTable dt = addDsTable("ZertifizierungArchiv", "ZertifizierungArchiv", !ApplicationSettings.IsWebApp,
                Convert.ToString(fk_kunde),
                tableName,
                Convert.ToString(fk_konzertsaison),
                timestamp.ToString(),
                Convert.ToString(fk_VerarbeitungsProduktZuVerarbeiter));
            // The four helper tables are rebuilt from the archive rows and replace those built
            // from the live rows, since they use the same table names.
            AddDtErgKoFilter(dt);
            AddDtErgZertFilter(dt);
            AddDtKDLFilter(dt);
            AddDtKatFilter(dt);
        }

        public void GetDatenArchiv(Guid? fk_kunde, string tableName, DateTime timestamp, Guid? fk_konzertsaison)
        {
            // The extra product key is passed as null, which the five-argument overload sends as
            // an empty string.
            GetDatenArchiv(fk_kunde, tableName, timestamp, fk_konzertsaison, null);
        }

        /// <summary>
        /// Refresh des KDL-Filter wenn in der Maske der RadioButton KD/Kat.gewechselt wird
        /// </summary>
        public void RefreshKDLFilter()
        {
            // KDL-Filter wird hier aufgebaut
            // Variable dt mit DataTable "Zertifizierung" übergeben 
            AddDtKDLFilter(DsDaten.Tables["Zertifizierung"]);
        }
        /// <summary>
        /// Hilfsdaten für den KDL-(Konzertdienstleistungs-)Filter aufbauen und der DsDaten-Collection hinzufügen.
        /// </summary>
        /// <param name="dt">
        /// DataTable
        /// </param>
        private void AddDtKDLFilter(DataTable dt)

        {
            // Existing helper rows are cleared before the merge, so entries from a previous load
            // do not remain next to the new ones.
            if (DsDaten.Tables.Contains("hilKDLFilter")) DsDaten.Tables["hilKDLFilter"].Clear();
            // Distinct over an anonymous type compares by value, so each pair of service key and
            // name appears once. Field<Guid> throws if a matching row has no service key.
            var kdlList = (from Zert in dt.Rows.Cast<System.Data.DataRow>()
                           where Zert.Field<int>("FK_ZertObjektType") == 3060895
                           orderby Zert.Field<string>("KonzertdienstleistungName")
                           select new { FK_Konzertdienstleistung = Zert.Field<Guid>("FK_Konzertdienstleistung"), KonzertdienstleistungName = Zert.Field<string>("KonzertdienstleistungName") })
                           .Distinct();
            DataTable dtKDL = CustomLINQtoDataSetMethods.CopyToDataTable(kdlList);
            dtKDL.TableName = "hilKDLFilter";
            addRowAll(dtKDL);
            dtKDL.AcceptChanges();
            DsDaten.Merge(dtKDL);
        }
        public void RefreshErgZertFilter()
        {
            AddDtErgZertFilter(DsDaten.Tables["Zertifizierung"]);
        }
        /// <summary>
        /// Hilfsdaten für den Filter nach den Ergebnissen (FK_BioStatus) aufbauen.
        /// Im Grunde das Gleiche wie für den Konformitässtatus. Beides nur Metadaten,
        /// nur ergänzt um Einträge die vorhanden sind, in der Metadatentable aber nicht aufgeführt werden 
        /// </summary>
        /// <param name="dt">DataTable</param>
        private void AddDtErgZertFilter(DataTable dt)
        {
            // Only rows with a status that is neither null nor 0 count. The null check is separate
            // because a null int? is also unequal to 0.
            if (DsDaten.Tables.Contains("hilZertErg")) DsDaten.Tables["hilZertErg"].Clear();
            var kdlList = (from Zert in dt.Rows.Cast<System.Data.DataRow>()
                           where Zert.Field<int?>("FK_BioStatus") != 0 && Zert.Field<int?>("FK_BioStatus") != null
                           orderby Zert.Field<string>("BioStatus")
                           select new
                           {
                               FK_BioStatus = Zert.Field<int?>("FK_BioStatus"),
                               BioStatus = Zert.Field<string>("BioStatus")
                           }
                             ).Distinct();
            // Created as hilKoErg and renamed to hilZertErg only after the meta rows are added.
            // Until then it shares its name with the table built by AddDtErgKoFilter.
            DataTable dtKDL = new DataTable("hilKoErg");
            dtKDL.Columns.Add("PK_Erg", typeof(int));
            dtKDL.Columns.Add("Ergebnis", typeof(string));
            CustomLINQtoDataSetMethods.CopyToDataTable(kdlList, dtKDL, null);
            // The meta entries go to the top, and then the blank row for "nothing selected" is
            // inserted at position 0 above them.
            AddDBNullFilter(dtKDL);
            dtKDL.TableName = "hilZertErg";
            // Leerzeile in die Tabelle einfügen
            InsertRowForNothingSelected(dtKDL, 0);
            dtKDL.AcceptChanges();
            DsDaten.Merge(dtKDL);
        }

        private void AddDBNullFilter(DataTable dtKDL)
        {
            // Walks the meta rows from last down to index 1, so row 0 is never copied, and skips
            // entries whose key is 0. Because each copy is inserted at position 0, the original
            // order is kept: meta rows a, b, c end up as a, b, c at the top. The (int) cast
            // requires the first column to be int, and the metadata table must exist.
            for (int i = DsMeta.Tables["hilDBNullFilter"].Rows.Count - 1; i > 0; i--)
            {
                DataRow dr = DsMeta.Tables["hilDBNullFilter"].Rows[i];
                if ((int)dr[0] != 0)
                {
                    DataRow ndr = dtKDL.NewRow();
                    ndr[0] = dr[0];
                    ndr[1] = dr[1];
                    dtKDL.Rows.InsertAt(ndr, 0);
                }
            }
        }

        public void RefreshErgKoFilter()
        {
            AddDtErgKoFilter(DsDaten.Tables["Zertifizierung"]);
        }
        /// <summary>
        /// Hilfsdaten für den Filter nach den Ergebnissen aufbauen.
        /// Im Grunde das Gleiche wie für den BioStatus. Beides nur Metadaten,
        /// nur ergänzt um Einträge die vorhanden sind, in der Metadatentable aber nicht aufgeführt werden 
        /// </summary>
        /// <param name="dt">DataTable</param>
        private void AddDtErgKoFilter(DataTable dt)
        {
            // Same steps as the BioStatus variant but on FK_StatusK, and it ends with addRowAll
            // instead of a blank row.
            if (DsDaten.Tables.Contains("hilKoErg")) DsDaten.Tables["hilKoErg"].Clear();
            var kdlList = (from Zert in dt.Rows.Cast<System.Data.DataRow>()
                           where Zert.Field<int?>("FK_StatusK") != 0 && Zert.Field<int?>("FK_StatusK") != null
                           orderby Zert.Field<string>("StatusK")
                           select new
                           {
                               FK_StatusK = Zert.Field<int?>("FK_StatusK"),
                               StatusK = Zert.Field<string>("StatusK")
                           }
                              ).Distinct();
            DataTable dtKDL = new DataTable("hilKoErg");
            dtKDL.Columns.Add("PK_Erg", typeof(int));
            dtKDL.Columns.Add("Ergebnis", typeof(string));
            CustomLINQtoDataSetMethods.CopyToDataTable(kdlList, dtKDL, null);
            AddDBNullFilter(dtKDL);
            dtKDL.TableName = "hilKoErg";
            addRowAll(dtKDL);
            dtKDL.AcceptChanges();
            DsDaten.Merge(dtKDL);
        }
        public void RefreshKatFilter()
        {
            AddDtKatFilter(DsDaten.Tables["Zertifizierung"]);
        }
        private void AddDtKatFilter(DataTable dt)
        {
            if (DsDaten.Tables.Contains("hilKatFilter")) DsDaten.Tables["hilKatFilter"].Clear();
            // Field<bool> throws when ShowInKDL holds DBNull, so every row needs a value there.
            var kdlList = (from Zert in dt.Rows.Cast<System.Data.DataRow>()
                           where Zert.Field<bool>("ShowInKDL") == true
                           orderby Zert.Field<string>("ZertObjektTypeKatLng")
                           select new
                           {
                               FK_ZertObjektTypeKat = Zert.Field<int>("FK_ZertObjektTypeKat"),
                               ZertObjektTypeKatLng = Zert.Field<string>("ZertObjektTypeKatLng")
                           }
                      ).Distinct();
            DataTable dtKDL = CustomLINQtoDataSetMethods.CopyToDataTable(kdlList);
            addRowAll(dtKDL);
            dtKDL.TableName = "hilKatFilter";
            DsDaten.Merge(dtKDL);
        }
        private string addAnd(System.Text.StringBuilder sb)
        {
            // Example: with "(A)" already in the builder, the next condition is prefixed with "
            // and "; with an empty builder, nothing is added.
            return sb.Length > 0 ? " and " : "";
        }
        #region Filter für das Dataset

        /// <summary>
        /// Setzt die Filter im Data View Manager des Relations-Datasets.
        /// Während des Setzens werden die Constraints des Datasets abgeschaltet.
        /// </summary>
        /// <param name="ds">Das DataSet</param>
        /// <param name="fk_KDL">FK Konzert-Dienstleistung</param>
        /// <param name="fk_ZertObjektTypeKat">Kategorie</param>
        /// <param name="fk_ergKO">FK_StatusK (Konformitätsstatus)</param>
        /// <param name="fk_ergZert">FK_BioStatus (Ergebnis-Status)</param>
        /// <param name="fk_gueltigBis">FK bei Gültigkeitsstatus-Filter</param>
        /// <param name="gueltigBisVon">Gültigkeit von</param>
        /// <param name="gueltigBisBis">Gültigkeit bis</param>
        /// <param name="fk_ZertDatum">FK bei ZertifizierungsdatumsFilter</param>
        /// <param name="zertDatumVon">Bereich Zertifizierungsdatum von</param>
        /// <param name="zertDatumBis">Bereich Zertifizierungsdatum bis</param>
        /// <param name="filter">Rowfilter von der Maske</param>
        public void FilterZertifizierung(DataSet ds, Guid? fk_KDL, int fk_ZertObjektTypeKat, int fk_ergKO, int fk_ergZert, int fk_gueltigBis, DateTime? gueltigBisVon, DateTime? gueltigBisBis, int fk_ZertDatum, DateTime? zertDatumVon, DateTime? zertDatumBis, string filter)
        {

            // Constraints on the relation dataset are switched off while the filters are set and
            // switched back on at the end.
            dsZertRel.EnforceConstraints = false;
            StringBuilder sbKDL = new StringBuilder();
            // A service filter accepts the chosen key or any FK_MS1 of the rows of that service
            // type in dtZert. For example, the key G with two such rows holding M1 and M2 gives
            // three alternatives joined with "or".
            if (fk_KDL != null && fk_KDL != Guid.Empty)
            {
                sbKDL.Append("(FK_Konzertdienstleistung ='" + fk_KDL.ToString() + "'");
                var konzs = (from Zert in dtZert.Rows.Cast<System.Data.DataRow>()
                             where Zert.Field<int>("FK_ZertObjektType") == 3060895
                             select new { PK_KDLMS = Zert.Field<Guid>("FK_MS1") }
                             ).Distinct();
                foreach (var cnz in konzs) sbKDL.Append("or FK_Konzertdienstleistung ='" + cnz.PK_KDLMS.ToString() + "'");
                sbKDL.Append(")");
            }
            // The category filter also lets through rows that are neither categories nor shown in
            // the service list, so plain entries are not filtered out.
            if (fk_ZertObjektTypeKat != 0) sbKDL.Append(string.Format("{0} ( FK_ZertobjektTypeKat={1} or (IsKategorie =false and ShowInKDL =false))  ",
                                                           addAnd(sbKDL),
                                                           fk_ZertObjektTypeKat.ToString()));
            // DataViewSettings are indexed in table order, and BuildDsReleation added T0 before
            // T1.
            DataViewManager dvm = dsZertRel.DefaultViewManager;
            dvm.DataViewSettings[0].RowFilter = "<filter 1 goes here>";
            dvm.DataViewSettings[1].RowFilter = "<filter 2 goes here>";
            // Turning enforcement back on checks all rows again and throws a ConstraintException
            // if any relation or key rule is broken.
            dsZertRel.EnforceConstraints = true;
        }
        #endregion


        // gibt die Infos für den PDG Vertrag zurück
        public DataTable GetZertifizierungDruckZuVertragsstatus(string PK_ZertifizierungDruck)
        {
            IDataAccessObject dao;

            // The print key is passed as text, exactly as the caller supplied it.
            dao = getDataAccessObject("ZertifizierungDruckZuVertragsstatus");
            return dao.GetDaten(new string[] { PK_ZertifizierungDruck });
        }
        public void GetDatenHist(Guid? fk_zertauftrag, string tableName, Guid? fk_produkt)
        {
            // Convert.ToString sends a null order or product key as an empty string.
            DataTable dt = FillDatenTable("ZertifizierungAuftragHist",
                                          new string[] { 
																		Convert.ToString(fk_zertauftrag),
																		tableName,
                                        Convert.ToString(fk_produkt)
                                      });
            // The table is renamed before merging so that Merge, which matches tables by name,
            // fills hilHistory. Its old rows are cleared first.
            dt.TableName = "hilHistory";
            if (DsDaten.Tables.Contains("hilHistory")) DsDaten.Tables["hilHistory"].Clear();
            DsDaten.Merge(dt);
        }

        public void GetDatenZertifikatsdruck(string fk_kunde, string fk_konzertsaison, string fk_konzertsammelauftrag)
        {
            // This method may run before any other load, so the dataset is created here when it is
            // missing.
            if (DsDaten == null)
                DsDaten = new DataSet();

            IDataAccessObject dao;
            dao = getDataAccessObject("ZertifizierungDruck");
            DataTable dt = dao.GetDatenSuche(new string[] { fk_kunde, fk_konzertsaison, fk_konzertsammelauftrag });
            // Merge matches tables by name, so clearing helps only if the search result is itself
            // named ZertifizierungDruck.
            if (DsDaten.Tables.Contains("ZertifizierungDruck")) DsDaten.Tables["ZertifizierungDruck"].Clear();
            DsDaten.Merge(dt);
        }

        public void GetDatenZertifikatDruckJournal(Guid PK_ZertifizierungDruck)
        {
            IDataAccessObject dao;

            dao = getDataAccessObject("ZertifizierungDruckJournal");
            // GetDaten(Guid?) calls this with Guid.Empty, and a journal insert calls it again with
            // the actual print key.
            DataTable dt = dao.GetDaten(new string[] { PK_ZertifizierungDruck.ToString() });
            if (DsDaten.Tables.Contains("ZertifizierungDruckJournal")) DsDaten.Tables["ZertifizierungDruckJournal"].Clear();
            DsDaten.Merge(dt);
        }
        public void InsertDatenZertifikatDruckJournalEintrag(Guid PK_ZertifizierungDruck, ZertifizierungDruckJournalAktionen Aktion)
        {
            // The short form always reloads the journal after inserting.
            InsertDatenZertifikatDruckJournalEintrag(PK_ZertifizierungDruck, Aktion, true);
        }

        public void InsertDatenZertifikatDruckJournalEintrag(Guid PK_ZertifizierungDruck, ZertifizierungDruckJournalAktionen Aktion, bool ReloadJournal)
        {
            ProzedurParameterCollection ppc = new ProzedurParameterCollection();

            ppc.Add("@PK_ZertifizierungDruck", PK_ZertifizierungDruck);
            ppc.Add("@FK_ZertifikatsDruckJournal", (int)Aktion);
            // new Guid(User) throws a FormatException when the user string is not a valid Guid.
            ppc.Add("@FK_User", new Guid(User));

            ExecuteProcedur("eCert_ZertifizierungDruckJournal@Ins", ppc);
            // Without the reload, DsDaten keeps the journal as it was before the insert.
            if (ReloadJournal)
                GetDatenZertifikatDruckJournal(PK_ZertifizierungDruck);
        }

        /// <summary>
        /// Stores the printed flag for the documents of one print through the stored procedure,
        /// together with the acting user.
        /// </summary>
        public void UpdateZertifizierungDruckDokumente(Guid PK_ZertifizierungDruck, bool Printed)
        {
            ProzedurParameterCollection ppc = new ProzedurParameterCollection();

            ppc.Add("@PK_ZertifizierungDruck", PK_ZertifizierungDruck);
            ppc.Add("@DocumentIsPrinted", Printed);
            ppc.Add("@FK_User", new Guid(User));

            ExecuteProcedur("eCert_ZertifizierungDruckDokumenteSetPrinted@Upd", ppc);
        }

        /// <summary>
        /// Dataset updaten
        /// </summary>
        public void Update()
        {

            IDataAccessObject da;
            IDataAccessObject daCheck;

            try
            {
                da = getDataAccessObject("Zertifizierung", true);
                daCheck = getDataAccessObject("KonCheckZertifizierung", true);
                BeginnTran();
                DataTable dt = DsDaten.Tables["Zertifizierung"];

                // The modified rows are picked before da.Update, so the selection holds the rows
                // as edited before the save. Added and deleted rows are not part of it.
                DataRow[] dr = dt.Select(string.Empty, string.Empty, DataViewRowState.ModifiedCurrent);

                da.Update(dt);
                // The check object receives only the rows picked above, and only when at least one
                // row was modified, inside the same transaction as the main update.
                if (dr.Length > 0)
                {
                    dr[0].BeginEdit();
                    dr[0].EndEdit();
                    daCheck.Update(dr);
                }
                CommitTran();
            }
            catch
            {
                // Any failure rolls back both updates. The bare throw rethrows the original
                // exception with its stack trace intact.
                RollBackTran();
                throw;
            }
        }

        public void UpdateZertDruckDokumente(DataTable dt)
        {
            IDataAccessObject da;
            try
            {
                // Writes every pending change of the given table in a single transaction; a
                // failure rolls it back and rethrows.
                da = getDataAccessObject("ZertifizierungDruckDokumente", true);
                BeginnTran();
                da.Update(dt);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Laden eines neuen Datensatzes für die Zertifiozierung
        /// </summary>
        /// <param name="param"></param>
        /// <returns>DataTable</returns>
        public DataTable GetNewDaten(string[] param)
        {
            DataTable dt;
            IDataAccessObject dao;

            dao = getDataAccessObject("Zertifizierung");
            // The language and user of this object are copied onto the data access object before
            // loading.
            dao.Sprache = this.Sprache;
            dao.User = this.User;
            dt = dao.GetDaten(param);
            return dt;
        }

        /// <summary>
        /// Auswahlliste für die Zertifiierer 
        /// </summary>
        /// <param name="Nachname"></param>
        /// <param name="Vorname"></param>
        /// <returns>DataTable</returns>
        public DataTable Get_Zertifizierer(string Code, string Nachname, string Vorname)
        {
            // The empty table created here is replaced by the query result.
            DataTable dt = new DataTable();
            IDataAccessObject dao;

            dao = getDataAccessObject("Get_Zertifizierer");
            dao.Sprache = this.Sprache;
            dao.User = this.User;
            dt = dao.GetDaten(new string[] { Code, Nachname, Vorname });
            return dt;
        }

        public DataTable Get_JahrKonZertDienstleistungZuKunde(string FK_Kunde)
        {
            DataTable dt;
            IDataAccessObject dao;

            dao = getDataAccessObject("Get_JahrKonZertDienstleistungZuKunde");
            dao.Sprache = this.Sprache;
            dao.User = this.User;
            dt = dao.GetDaten(new string[] { FK_Kunde });
            // When the customer has no entries, one placeholder row with an empty key and the text
            // "Leer" is added, so callers always get at least one row. Column 0 must accept a Guid
            // and column 1 a string.
            if (dt.Rows.Count == 0)
            {
                DataRow dr = dt.NewRow();
                dr[0] = new Guid(Guid.Empty.ToString());
                dr[1] = "Leer";
                dt.Rows.Add(dr);

            }
            return dt;
        }

        public object Get_KonZertDienstleistungZuKundeGueltigBis(string FK_Kunde, string FK_KonZertDienstleistung)
        {
            DataTable dt;
            object ret = DBNull.Value;
            IDataAccessObject dao;

            dao = getDataAccessObject("Get_JahrKonZertDienstleistungZuKunde");
            dao.Sprache = this.Sprache;
            dao.User = this.User;
            // Uses the same data access object as Get_JahrKonZertDienstleistungZuKunde, but with
            // the service key as a second parameter.
            dt = dao.GetDaten(new string[] { FK_Kunde, FK_KonZertDienstleistung });

            // Returns the first column of the first row, or DBNull.Value when the query finds
            // nothing.
            if (dt.Rows.Count > 0)
            {
                ret = dt.Rows[0][0];
            }
            return ret;
        }

        public DataTable DTDokumente(string fk_zertifizierungDruck, bool AktuellerStand)
        {
            DataTable dt;
            IDataAccessObject dao;

            dao = getDataAccessObject("ZertifizierungDruckDokumente");
            // bool.ToString sends the flag as "True" or "False".
            dt = dao.GetDaten(new string[] { fk_zertifizierungDruck, AktuellerStand.ToString() });
            return dt;
        }

        public DataTable DTDokumente(string fk_zertifizierungDruck)
        {
            // Without the flag, the documents are requested with AktuellerStand false.
            return DTDokumente(fk_zertifizierungDruck, false);
        }

        /// <summary>
        /// Uebernimmt das IST vom Vorjahr, je nach Ueberpruefung entweder auf JaNein oder JaNeinK
        /// </summary>
        /// <param name="kontrollModus">Pruefung des KontrollModus is der Enum in eCInterface</param>
        /// <param name="dtZert"> Referenz auf der DataTable</param>
        /// <param name="zertifiziererName">FullName des aktuellen Benutzers</param>
        public void vonVorJahrUebernehmen(KontrollModusEnum kontrollModus, DataTable dtZert, string zertifiziererName)
        {
            // Both check modes copy the previous year's status into the control columns JaNeinK,
            // FK_StatusK and StatusK. Every other mode copies it into the certification columns
            // and also sets the date, validity and certifier.
            if ((kontrollModus == KontrollModusEnum.Prüfung) || (kontrollModus == KontrollModusEnum.Prüfung_Ohne_Erfassung_vorhandener_Produkte))
            {
                // Starts at row 1, so the first row is never changed.
                for (int zeile = 1; zeile < dtZert.Rows.Count; zeile++)
                {
                    DataRow dr = dtZert.Rows[zeile];
                    object ivj = dr["FK_StatusVJ"];
                    // Rows without a previous-year status are left untouched. RowStateID "-1"
                    // marks the copied rows as changed.
                    if (ivj != null && ivj != DBNull.Value)
                    {
                        dr["JaNeinK"] = 1;
                        dr["FK_StatusK"] = ivj;
                        dr["StatusK"] = dr["StatusVJ"];
                        dr["RowStateID"] = "-1";
                    }
                }
            }
            else
            {
                for (int zeile = 1; zeile < dtZert.Rows.Count; zeile++)
                {
                    DataRow dr = dtZert.Rows[zeile];
                    object ivj = dr["FK_StatusVJ"];
                    if (ivj != null && ivj != DBNull.Value)
                    {
                        dr["JaNein"] = 1;
                        dr["FK_BioStatus"] = ivj;
                        dr["BioStatus"] = dr["StatusVJ"];
                        dr["RowStateID"] = "-1";
                        // The certification date becomes today, the validity is taken from
                        // GueltigBisSoll, and the certifier becomes the current user.
                        dr["ZertifiziertAm"] = DateTime.Today;
                        dr["GueltigBis"] = dr["GueltigBisSoll"];
                        dr["ZertifiziererName"] = zertifiziererName;
                        dr["FK_Zertifizierer"] = Midetec.eCLib.User.PK_Person;
                    }
                }
            }
        }

        /// <summary>
        /// Uebernimmt das IST vom Vorschlag auf JaNein
        /// </summary>
        /// <param name="dtZert">Referenz auf der DataTable</param>
        public void vonVorschlagUebernehmen(DataTable dtZert, string zertifiziererName)
        {
            // Starts at row 1 like vonVorJahrUebernehmen. Every later row gets the control values,
            // even when those are empty.
            for (int zeile = 1; zeile < dtZert.Rows.Count; zeile++)
            {
                DataRow dr = dtZert.Rows[zeile];
                dr["JaNein"] = dr["JaNeinK"];
                dr["FK_BioStatus"] = dr["FK_StatusK"];
                dr["BioStatus"] = dr["StatusK"];
                dr["RowStateID"] = "-1"; // muss die Row dpch auch als geändert angezeigt werden
                // Date, validity and certifier are set only when the copied answer is 1. For
                // example, a row with JaNeinK 0 gets JaNein 0 and keeps its old date.
                if (Convert.ToString(dr["JaNein"]) == "1")
                {
                    dr["ZertifiziertAm"] = DateTime.Today;
                    dr["GueltigBis"] = dr["GueltigBisSoll"];
                    dr["ZertifiziererName"] = zertifiziererName;
                    dr["FK_Zertifizierer"] = Midetec.eCLib.User.PK_Person;
                }
            }
        }

        /// <summary>
        /// Datenübernahme mit User-Abfrage oder gemäss den Einstellungen
        /// Die User-Abfrage wird nur einmal gemacht, solange bis die Maske geschlossen wird!
        /// </summary>
        /// <param name="dr">DataRow</param>
        /// <param name="colSet">Spalte int der Datenset-Row wo der Wert gesetzt werden soll</param>
        /// <param name="setTimesTampAnwer">
        /// Call-Back-Flag für die Rückgabe un die Überschreiben-Abfrage</param>
        /// <param name="setZertifiziererAnswer">Call-Back-Zertifizierer</param>
        public void setData(DataRow dr, string colSet, bool setTimesTampAnwer, bool setZertifiziererAnswer, string zertName)
        {
            // Returns at once when the locked column's text is exactly "true" or the edited cell
            // is empty.
            object val = dr[colSet];
            if ((dr["locked"].ToString() == "true") || (val == null) || (val == DBNull.Value))
                return;
            bool setDateZert = true;
            bool setZert = true;
            // Both flags start from the settings, and only "true" turns them on here. The steps
            // below can switch them on for other cases.
            bool DatumOverWrite = (ZertfiziertAmUberschreiben == "true");
            bool ZertifiziererOverWrite = (ZertfiziererUberschreiben == "true");
            bool setOhneHiglightDate = false;
            // The row is marked as changed before any column-specific step.
            dr["RowStateID"] = "-1";
            // With a value present: FK_StatusK sets JaNeinK to 1, JaNein stamps today's date, and
            // FK_BioStatus sets JaNein to 1 and GueltigBis from GueltigBisSoll. The JaNein case
            // with answer 1 and the FK_BioStatus case then request the date step below.
            if (colSet == "FK_StatusK")
                if (val == DBNull.Value) dr["JaNeinK"] = 0; else dr["JaNeinK"] = 1;
            else if (colSet == "JaNein") {
                dr["ZertifiziertAm"] = DateTime.Today;
                if (Convert.ToString(dr["JaNein"]) == "1") setOhneHiglightDate = true;
            }
            else if (colSet == "FK_BioStatus")
                if (val == DBNull.Value) { dr["JaNein"] = 0; setOhneHiglightDate = true; dr["GueltigBis"] = null; }
                else { dr["JaNein"] = 1; setOhneHiglightDate = true; dr["GueltigBis"] = dr["GueltigBisSoll"]; }
            else if (colSet == "FK_BezugSaison")
                if (val == DBNull.Value)
                {
                    dr["FK_BezugSaison"] = 0;
                    dr["BezugSaison"] = System.DBNull.Value;
                }

            // The date is replaced by GetZertAm when the setting is "true" or the row has no date
            // yet. With "frage" it is replaced only when the caller passes a true answer. For
            // example, with "frage" and a false answer, a JaNein edit keeps the today's date
            // stamped above.
            if (setOhneHiglightDate) {
                if ((DatumOverWrite == true) || (Convert.ToString(dr["ZertifiziertAm"]) == "")) 
                    dr["ZertifiziertAm"] = GetZertAm(dr["FK_Konzertdienstleistung"].ToString());
                else if ("true" == ZertfiziertAmUberschreiben || ("frage" == ZertfiziertAmUberschreiben && setDateZert && setTimesTampAnwer))
                {
                    DatumOverWrite = true;
                    dr["ZertifiziertAm"] = GetZertAm(dr["FK_Konzertdienstleistung"].ToString());
                }
                else DatumOverWrite = false;
                setDateZert = false;
            }
            // An edit of the certifier column itself never triggers this step.
            if (colSet != "FK_Zertifizierer")
            {
                // The current user takes over as certifier when the setting is "true", when the
                // row has no certifier, or when its certifier is already the current user. With
                // "frage", a true answer from the caller is needed.
                if ((ZertifiziererOverWrite == true) || (Convert.ToString(dr["FK_Zertifizierer"]) == "") || (Convert.ToString(dr["FK_Zertifizierer"]) == Midetec.eCLib.User.PK_Person))
                    ZertifiziererOverWrite = true;
                else if ("true" == ZertfiziererUberschreiben || ("frage" == ZertfiziererUberschreiben && setZert && setZertifiziererAnswer))
                {
                    ZertifiziererOverWrite = true; 
                }
                else ZertifiziererOverWrite = false;
                setZert = false;
            }
            // The certifier key and the name supplied by the caller are written together.
            if (ZertifiziererOverWrite == true)
            {
                // Two different user sources appear here. The comparison above uses
                // Midetec.eCLib.User.PK_Person, the value written here comes from the ticket of
                // BusinessBaseObject.
                dr["FK_Zertifizierer"] = new Guid(BusinessBaseObject.Ticket.User.PK_Person);
                dr["ZertifiziererName"] = zertName;
            }
        }

        public DateTime GetZertAm(string fk_kdl)
        {
            // Rows.Find throws a MissingPrimaryKeyException if the table has no primary key.
            DataRow dr = DtZertDatumEqualKontrollDatum.Rows.Find(fk_kdl);
            // Returns the date part of the control date stored for the service. When the service
            // has no row or no date, it returns today, so a control date of 14:30 on a given day
            // becomes midnight of that day.
            if ((dr != null) && (dr["DatumKontrolle"] != DBNull.Value))
                return ((DateTime)dr["DatumKontrolle"]).Date;
            else
                return DateTime.Today;
        }

        #endregion
    }
}
