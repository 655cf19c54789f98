/*
 * Loads, filters and saves processing-product rows for a processor search on top of eCDataLib.
 * GetMetaDaten fills one static lookup DataSet shared by all instances. GetDaten then runs a
 * stored-procedure search into the VerarbeitungsproduktSuche table, keeps the KZA selection flags
 * users set across re-queries, prepares the copy table and merges the lookup tables in.
 * InitZbdDaten narrows the views to rows with ZBD codes. Update writes the copy, product and
 * optional ingredient tables in one transaction. CheckProductIDUnique only works after
 * GetDatenVerarbeitungsProduktZuVerarbeiterAllProducts has loaded its table.
 */
using System;
using IDataAccessLayerBase;
using System.Linq;
using System.Data;
using BusinessLayerBase;
using DataAccessLayerBase;
using Midetec.Core;
using Midetec.eCLib.ProzedurAdapter;

namespace Midetec.eCLib
{
    public class VerarbeitungsproduktSuche : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        public const String _VerarbeitungsproduktSuche = "VerarbeitungsproduktSuche";
        public const String _VerarbeitungsproduktCopyOptions = "VerarbeitungsproduktCopyOptions";

        /// <summary>
        /// Static, so one GetMetaDaten call replaces the lookup data for every instance in the
        /// process.
        /// </summary>
        static DataSet _dsMeta;

        /// <summary>
        /// Routes the base class's meta-data access to the shared static field instead of
        /// per-instance storage.
        /// </summary>
        protected override System.Data.DataSet _DsMeta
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

        public VerarbeitungsproduktSuche()
        {
            // Only this constructor registers the search table in AutoClearDataTables; the DataSet
            // constructor leaves that setting untouched.
            this.AutoClearDataTables = new string[] { _VerarbeitungsproduktSuche };
        }

        #region CTOR mit DataSet

        public VerarbeitungsproduktSuche(DataSet daten)
        {
            this.Daten = daten;
        }

        #endregion CTOR mit DataSet

        #region Meta-Daten fuer die DropDownBoxen

        public override void GetMetaDaten()
        {
            // A fresh DataSet is built on each call, so lookup tables from an earlier call are not
            // kept.
            this.DsMeta = new DataSet();

            DataSet dsMeta = this.DsMeta;

            dsMeta.Tables.Add(this.GetHilfsDaten("FilterAktiv", true, eCDataLib.StDeletedRow.Show));

            IDataAccessObject daoSaison = this.getDataAccessObject("KonZertSaison");
            // The array holds one null element, while the other lookups pass an empty array.
            dsMeta.Tables.Add(daoSaison.GetDaten(new string[1]));

            ProduktStammSuche ps = new ProduktStammSuche();
            // These three calls differ only in the third argument. Each result is renamed so the
            // three tables can coexist, and InitZbdDaten filters them by these names.
            DataTable dt = ps.GetProduktStamm(null, null, "1026310",
                null, null, null, null, false);
            dt.TableName = "Zertifikatsgruppe";
            dsMeta.Tables.Add(dt);

            dt = ps.GetProduktStamm(null, null, "1026312", null, null, null, null, false);
            dt.TableName = "Produktkategorie";
            dsMeta.Tables.Add(dt);

            dt = ps.GetProduktStamm(null, null, "1026308", null, null, null, null, false);
            dt.TableName = "Sachbezeichnung";
            dsMeta.Tables.Add(dt);

            IDataAccessObject kdl = this.getDataAccessObject("KonZertDienstleistung");
            dsMeta.Tables.Add(kdl.GetDatenSuche(new string[0]));

            IDataAccessObject brand = this.getDataAccessObject("Brand");
            // Merge is used here because these results bring their own table names; Tables.Add
            // would throw if a name were already present.
            dsMeta.Merge(brand.GetDaten(new string[0]));

            IDataAccessObject status = this.getDataAccessObject("ZertStatusZuKonzertDienstleistung");
            dsMeta.Merge(status.GetDaten(new string[0]));

            dsMeta.Tables.Add(this.getDataAccessObject("KonZertDienstleistungNachAttribut").GetDaten());


            IDataAccessObject daoVw = getDataAccessObject("GesuchVerantwortliche");
            DataTable dtVw = daoVw.GetDaten(new string[0]);
            // Renamed so the table is found under the hil prefix rather than its source name.
            dtVw.TableName = "hilGesuchVerantwortliche";
            dsMeta.Tables.Add(dtVw);


            //Kontrollstellenadmins anzeigen
            //Konstanten CPCI_ECGROUP_KONTROLLSTELLE_L = 71
            dsMeta.Merge(FillDaten("GruppeZuPersonSystem", new String[] { "71" }, SearchMethod.ByParentUID, "Kontrollstelle"));
        }

        #endregion Meta-Daten fuer die DropDownBoxen

        #region Eigenschaften

        public DataTable DtKonZertDienstleistungNachAttribut
        {
            // The DataTableCollection indexer returns null if this table has not been loaded.
            get { return DsDaten.Tables["KonZertDienstleistungNachAttribut"]; }
        }

        public DataTable DtVerarbeitungsproduktSuche
        {
            get { return GetDataTable(_VerarbeitungsproduktSuche, false); }
        }

        #endregion Eigenschaften

        public void GetZBDData()
        {
            // Loads the ZBD service table into the data set with a single parameter "0".
            this.addDsTable("ZBDKonzertdienstleistung", new String[] { "0" });
        }


        #region ValnoVio.eCInterfaces.IDataLib Members

        /// <summary>
        /// Called through the interface, this loads nothing; the public GetDaten overload is the
        /// real search entry point.
        /// </summary>
        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {
        }

        #endregion ValnoVio.eCInterfaces.IDataLib Members

        public void GetDatenVerarbeitungsProduktZuVerarbeiterAllProducts(String FK_Verarbeiter)
        {
            this.addDsTable("VerarbeitungsProduktZuVerarbeiterAllProducts", new String[] { FK_Verarbeiter });
        }

        /// <summary>
        /// Prüft ob die ID ein einziges Mal vorkommt, es wird beim eigenen Datensatz nicht geprüft
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="PK_VerarbeitungsprodZuVerarbeiter"></param>
        /// <returns></returns>
        public bool CheckProductIDUnique(string ID, string PK_VerarbeitungsprodZuVerarbeiter)
        {
            // A missing ID counts as unique, so products without an ID never fail this check.
            if (string.IsNullOrEmpty(ID))
                return true;

            else
            {
                // Quotes are doubled to keep the filter expression valid. For ID A'1 and key k,
                // the filter becomes ProductID = 'A''1' and PK_VerarbeitungsproduktZuVerarbeiter
                // <> 'k', which excludes the row being edited. A null key becomes an empty string.
                DataRow[] rows = DsDaten.Tables["VerarbeitungsProduktZuVerarbeiterAllProducts"]
                    .Select(string.Format("ProductID = '{0}' and PK_VerarbeitungsproduktZuVerarbeiter <> '{1}'",
                        ID.Replace("'", "''"),
                        (PK_VerarbeitungsprodZuVerarbeiter ?? string.Empty).Replace("'", "''")));

                // Any other row with the same ProductID makes the ID non-unique.
                if (rows.Length == 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Every filter is turned into a string and passed by position. The order of the array
        /// below must match what the procedure adapter expects.
        /// </summary>
        public void GetDaten(
            Guid fk_Verarbeiter, int filterAktiv,
            string bezeichnung, DateTime? aktivVon, DateTime? aktivBis, DateTime? inaktivVon,
            DateTime? inaktivBis, Guid fk_Saison, Guid fk_Person, Guid fk_ZertGrp, Guid fk_ProdKat,
            Guid[] fk_KDL, Guid fk_Brand, String artikelNr, String verarbeiter,
            Guid certService, int certStatus, Guid fk_PersonKS, bool nonGmoSearch = false,
            bool isZBD = false, bool isInitSearch = false, bool isKzaProductSearch = false,
            Guid? FK_KZA = null)
        {
            // 1410 Wenn KS-Suche und und Berechtigte Person, dann Default-Konzertstelle belegen
            if (nonGmoSearch && fk_PersonKS == Guid.Empty && !IsUserKontrollstellenAdminRolle)
            {
                // Only the out parameter is used. It overwrites fk_PersonKS with the user's
                // default control point; the boolean result is discarded.
                bool defaultKZUser = Ticket.User.IsUserInGruppeConformation(
                    71, out fk_PersonKS);
            }

            // Snapshot of rows the user flagged, taken before the reload replaces the table. It is
            // null if the table or the flag columns are missing. Each tuple holds key,
            // SelectedKzaProductSearch, NotInspected and InWorkflowAdded, and the casts assume
            // these values are not DBNull.
            var originalKzaProductSearch = DtVerarbeitungsproduktSuche == null ||
                                           !DtVerarbeitungsproduktSuche.Columns.Contains(
                                               "SelectedKzaProductSearch") ||
                                           !DtVerarbeitungsproduktSuche.Columns.Contains("NotInspected")
                ? null
                : DtVerarbeitungsproduktSuche
                    .Select("SelectedKzaProductSearch = true or NotInspected = true")
                    .Select(dr => new Tuple<Guid, bool, bool, bool>(
                        (Guid)dr["PK_VerarbeitungsproduktZuVerarbeiter"],
                        (bool)dr["SelectedKzaProductSearch"], (bool)dr["NotInspected"],
                        (bool)dr["InWorkflowAdded"]))
                    .ToArray();

            // Chooses the standard stored-procedure variant for the product search.
            BusinessLayerBase.PA.DataAccessProzedurAdapter daoVW = this.getProzedurAdapter(
                ProzedurAdapter.ProzedurAdapterModul.Produkte,
                ProzedurAdapter.ProzedurAdapterKategorie.VerarbeitungsproduktSuche,
                Midetec.eCLib.ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);

            // Missing dates are sent as DateTime.MinValue. fk_KDL is joined with a pipe and skips
            // empty Guids, so [g1, Empty, g2] becomes "g1|g2"; a null or empty array sends null.
            this.addDsTable(
                ((DataAccessBaseObject)daoVW).GetDaten(
                    new string[] {             fk_Verarbeiter.ToSelParamStr()
                                 ,                    filterAktiv.ToString_IFGreater(0)
                                 ,                    bezeichnung
                                 ,                    (aktivVon ?? DateTime.MinValue).ToDBSelString()
                                 ,                    (aktivBis ?? DateTime.MinValue).ToDBSelString()
                                 ,                    (inaktivVon ?? DateTime.MinValue).ToDBSelString()
                                 ,                    (inaktivBis ?? DateTime.MinValue).ToDBSelString()
                                 ,                    fk_Saison.ToSelParamStr()
                                 ,                    fk_Person.ToSelParamStr()
                                 ,                    fk_ZertGrp.ToSelParamStr()
                                 ,                    fk_ProdKat.ToSelParamStr()
                                 ,                    (fk_KDL != null && fk_KDL.Length > 0) ? String.Join("|", fk_KDL.Where(f => f != Guid.Empty).Select(f => f.ToString()).ToArray()) : null
                                 ,                    fk_Brand.ToSelParamStr()
                                 ,                    artikelNr
                                 ,                    verarbeiter
                                 ,                    certService.ToSelParamStr()
                                 ,                    certStatus.ToString_IFGreater(0)
                                 ,                    nonGmoSearch.ToBitStr()
                                 ,                    fk_PersonKS.ToSelParamStr()
                                 ,                    isZBD.ToBitStr()
                                 ,                    isInitSearch.ToBitStr()
                                 ,                    isKzaProductSearch.ToBitStr()
                                 ,                    (FK_KZA ?? Guid.Empty).ToSelParamStr()
                                 }, VerarbeitungsproduktSuche._VerarbeitungsproduktSuche));

            if (originalKzaProductSearch != null)
            {
                foreach (var kzaSearch in originalKzaProductSearch)
                {
                    // Rows.Find needs a primary key on the search table. Flagged rows the new
                    // search no longer returns are skipped.
                    var dr = DtVerarbeitungsproduktSuche.Rows.Find(kzaSearch.Item1);
                    if (dr != null)
                    {
                        dr["SelectedKzaProductSearch"] = kzaSearch.Item2;
                        dr["NotInspected"] = kzaSearch.Item3;
                        dr["InWorkflowAdded"] = kzaSearch.Item4;
                    }
                }
                // Marks the restored flags as unchanged, so they do not remain pending changes for
                // a later Update.
                DtVerarbeitungsproduktSuche.AcceptChanges();
            }

            // Tabelle für Copy anlegen bzw. mergen
            this.addDsTable("VerarbeitungsproduktCopy", (string[])null);
            // The Contains check keeps repeated searches from adding the column twice, which would
            // throw DuplicateNameException.
            if (!this.DsDaten.Tables["VerarbeitungsproduktCopy"].Columns.Contains("PK_VerarbeitungsproduktZuVerarbeiterNeuReturn"))
                this.DsDaten.Tables["VerarbeitungsproduktCopy"].Columns.Add("PK_VerarbeitungsproduktZuVerarbeiterNeuReturn");

            // Puts the lookup tables into the working data set so both can be read from one place.
            this.DsDaten.Merge(this.DsMetaDaten);


        }

        public void MergeMetaDaten()
        {
            this.DsDaten.Merge(this.DsMetaDaten);

            // Only the lookup views are filtered; the search table view and a second merge are
            // skipped.
            this.InitZbdDaten(true, false);
        }

        public Guid CreateVerarbeitungsprodukt(Guid fkVerarbeiter)
        {
            // The first column of the new row holds its key, which is returned to the caller.
            // FK_Verarbeiter is set on this row and also as the column default for rows created
            // afterwards.
            DataRow neu = this.newRow(this.Daten.Tables[_VerarbeitungsproduktSuche]);
            Guid id = neu.Field<Guid>(0);
            neu["FK_Verarbeiter"] = fkVerarbeiter;
            neu.Table.Columns["FK_Verarbeiter"].DefaultValue = fkVerarbeiter;

            return id;
        }

        public void InitZbdDaten(bool onlyMetaDaten = false, bool mergeMetadaten = false)
        {
            // The three tables below must already be in Daten; otherwise the indexer returns null
            // and setting RowFilter throws.
            if (mergeMetadaten) this.Daten.Merge(MetaDaten);
            // RowFilter only narrows the DefaultView; rows without a ZBD code stay in the table.
            this.Daten.Tables["Zertifikatsgruppe"].DefaultView.RowFilter = "ZBDCode is not null";
            this.Daten.Tables["Produktkategorie"].DefaultView.RowFilter = "ZBDCode is not null";
            this.Daten.Tables["Sachbezeichnung"].DefaultView.RowFilter = "ZBDCode is not null";
            // A product row stays visible if any one of its three ZBD code columns is set.
            if (!onlyMetaDaten) this.Daten.Tables[_VerarbeitungsproduktSuche].DefaultView.RowFilter = "ZBDCode is not null or ZBDCodeGruppe is not null or ZBDCodeKategorie is not null";

        }

        public void Update()
        {
            IDataAccessObject daoProdukt = this.getDataAccessObject(_VerarbeitungsproduktSuche, true);
            IDataAccessObject daoCopy = this.getDataAccessObject("VerarbeitungsproduktCopy", true);
            IDataAccessObject daoVjZV = this.getDataAccessObject("VerarbeitungsproduktZutaten", true);
            try
            {
                // Copy rows are written before product rows, and all writes share this
                // transaction.
                this.BeginnTran();

                daoCopy.Update(this.DsDaten.Tables["VerarbeitungsproduktCopy"]);
                daoProdukt.Update(this.DsDaten.Tables[_VerarbeitungsproduktSuche]);

                // The ingredient table is optional and saved only when it has been loaded.
                if (this.DsDaten.Tables.Contains("VerarbeitungsproduktZutaten"))
                    daoVjZV.Update(this.DsDaten.Tables["VerarbeitungsproduktZutaten"]);

                CommitTran();
            }
            catch (Exception)
            {
                // Any failure undoes every write in the transaction, then the original exception
                // is rethrown unchanged.
                RollBackTran();
                throw;
            }
        }

        public void getVerarbeiterFromPerson(string pk_person, string art = "V")
        {

            IDataAccessObject getVerarbeiter = this.getDataAccessObject("VerarbeiterFromPerson");
            // Merges the processors found for the person; art defaults to "V".
            this.DsDaten.Merge(getVerarbeiter.GetDaten(new string[] { pk_person, art }));


        }

        /// <summary>
        /// Filtert die verfügber Produkte im WebUI Produkt Sitemap zu einem Kunden
        /// </summary>
        /// <param name="fkKunde"></param>
        public void FilterKDLZuKunde(Guid fkKunde)
        {
            // Loads the customer's product filter rows by primary key into the data set.
            this.FillDaten("WebKDLProductFilter", fkKunde, SearchMethod.ByPrimaryKey);
        }

        public Guid GetFkKonZertSaison(Guid fkKonZertSaison)
        {
            // An empty key is replaced by the current season, the first column of the first
            // KonZertSaison row with Aktuell=1. If no row is current, Guid.Empty is returned.
            // GetMetaDaten must have run first.
            if (fkKonZertSaison == Guid.Empty)
            {
                var currentSaison = this.DsMetaDaten.Tables["KonZertSaison"].Select("Aktuell=1");
                if (currentSaison.Length > 0)
                    fkKonZertSaison = currentSaison[0].Field<Guid>(0);
            }
            return fkKonZertSaison;
        }

        /// <summary>
        /// DataRow als gelöscht markieren. (vorher auswählen)
        /// </summary>
        public void Delete()
        {
            // The marked row is saved immediately through Update, in the same transaction as any
            // other pending changes.
            this.setDel(_VerarbeitungsproduktSuche);
            this.Update();
        }





    }
}
