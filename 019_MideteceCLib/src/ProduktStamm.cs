/*
 * Manages the product master hierarchy: flat and tree views of ProduktStamm rows, category lists,
 * alternative codes and raw-product links, plus a fixed mapping from key strings to the kinds in
 * BetriebsMittelArtEnum. Load methods either return a table straight from a data access object
 * (the Get methods) or add it to DsDaten through addDsTable (the load methods and GetDaten).
 * Several of them keep what they loaded in DsDaten so later calls reuse it. GetDaten loads the
 * working tables and merges the metadata; Update then writes the product, web-category,
 * alternative-code and raw-product tables and runs UP_CodeGes, all in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    /// <summary>
    /// Abhandlung der Produktstammstrukturen
    /// </summary>
    public class ProduktStamm : eCDataLib, IDataLib
    {

        /// <summary>
        /// Default is what evalBetriebsMittelArtEnum returns for any key that matches none of the
        /// constants below.
        /// </summary>
        public enum BetriebsMittelArtEnum
        {
            Default,    //kein Betriebsmittel

            Düngemittel,
            Pflanzenschutzmittel,
            Pflanzenstärkungsmitel,
            Reinigungsmittel,
            Schädlingsbekämpfungsmittel,
            Futtermittel,
            Vermehrungsmaterial,
            Bio_Tiere,
            ZusatzStoffe,
            vonKontrollstelle,
        }

        //Root-Id für die Hauptkategorien
        public static readonly Guid PK_ProduktStammRoot = Guid.Empty;

        //Root-Id für die Betriebsmittel
        public static readonly Guid PK_BetriebsmittelRoot = new Guid("E6AF0717-4649-41DE-824E-6FB0B5B4E05A");

        //Art des Betriebsmittels
        public static readonly Guid _PK_vonKontrollstelle = new Guid("E7FAC9DC-30D9-420B-ABD0-EC2356A0E883");



        #region properties
        /// <summary>
        /// Dataset mit den Hilfs-Metadaten für die BL-Ebene
        /// </summary>
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// ID für Düngemittel
        /// </summary>
        public const string PK_Düngemittel = "703448A6-C5DF-4A34-AAE1-06DFBD43D1A6";
        /// <summary>
        /// ID für Pflanzenschutzmittel
        /// </summary>
        public const string PK_Pflanzenschutzmittel = "B0C8C44B-3D10-4C30-8AF0-D0ADE266E7A4";
        /// <summary>
        /// The key strings are upper case, which evalBetriebsMittelArtEnum relies on after
        /// upper-casing its input; PK_vonKontrollstelle has the same value as the Guid field
        /// _PK_vonKontrollstelle.
        /// </summary>
        public const string PK_Pflanzenstärkungsmitel = "9D7189B4-1646-4881-9598-7D8A3A1D0367";
        public const string PK_Reinigungsmittel = "462B2A75-4585-43AE-95C8-87B5C8F30AF1";
        public const string PK_Schädlingsbekämpfungsmittel = "51AB850F-A182-4BDC-B59A-021A2F3BF5C5";
        //Betriebsmittel:
        public const string PK_Futtermittel = "A2C97C33-C646-4DB6-A0AF-439FBAAC688F";
        public const string PK_Vermehrungsmaterial = "54040AA7-87BE-4C8F-BD00-47A50E72DA2F";
        public const string PK_Bio_Tiere = "1FDC2546-BEDF-415A-A51C-E45A0369A9D5";
        public const string PK_vonKontrollstelle = "E7FAC9DC-30D9-420B-ABD0-EC2356A0E883";
        public const string PK_ZusatzStoffe = "5F692CFF-F5D0-49E6-AE4F-83592A4EC1E6";

        /// <summary>
        /// PK_Betriebsmittel has no enum member, so evalBetriebsMittelArtEnum maps it to Default.
        /// </summary>
        public const string PK_Betriebsmittel = "0ACD928B-82CD-4350-907E-2D206273E45B";
        #endregion



        //Konstanten im Dataset:
        public const string _ProduktStamm = "ProduktStamm";
        /// <summary>
        /// Table names used as keys into DsDaten; the tree constant is spelled ProdukstammTree and
        /// has to be used exactly as written.
        /// </summary>
        public const string _ProdukstammTree = "ProdukstammTree";

        public const string _ProduktStammKategorien = "ProduktStammKategorien";


        /// <summary>
        /// Abruf der Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            // Replaces the shared metadata set on each call; the tables below are later looked up
            // by their names.
            this.DsMeta = new DataSet();
            DataSet dse = this.DsMeta;

            dse.Tables.Add(this.GetHilfsDatenLeer("WZ_ProduktStammKategorie"));
            dse.Tables.Add(this.GetHilfsDatenLeer("AgrovetWebKategorie"));
            dse.Tables.Add(this.GetHilfsDatenLeer("WelvoViaWebKategorie"));
            dse.Tables.Add(this.GetHilfsDaten("ProduktStammAlternativerCodeArt", StDeletedRow.Show));
            // CodeArt rows are renamed to hilProduktStammAlternativerCodeArt and merged rather
            // than added, so if a table of that name is already present its rows are combined
            // instead of Tables.Add failing on the duplicate name.
            DataTable dtTmp = this.GetHilfsDaten("CodeArt", StDeletedRow.Show);
            dtTmp.TableName = "hilProduktStammAlternativerCodeArt";
            dse.Merge(dtTmp);
            IDataAccessLayerBase.IDataAccessObject DAOTmp = 
                getDataAccessObject(BusinessLayerBase.BusinessBaseObject.DALName.eCCustomized, "EinheitFaktor");
            DataTable dtEinheitFaktor = DAOTmp.GetDaten();
            // The unit-factor table is renamed so that it can be looked up under the expected
            // name.
            dtEinheitFaktor.TableName = "hilEinheitFaktor";
            InsertRowForNothingSelected(dtEinheitFaktor);
            dse.Tables.Add(dtEinheitFaktor);

            dse.Tables.Add(this.GetHilfsDatenLeer("Einheit"));
            dse.Tables.Add(this.GetHilfsDatenLeer("Qualitaetsmerkmal"));
        }

        #region Constructor

        /// <summary>
        /// Standard-Konstruktor
        /// </summary>
        public ProduktStamm()
        {
        }

        #endregion


        /// <summary>
        /// Liste der alle Produktstamm-Datensätze aus dem Dataset
        /// holen
        /// </summary>
        public DataTable DtProduktStamm
        {
            get
            {
                // Returns null while the table has not been loaded, since the DataTableCollection
                // name indexer does not throw for a missing table.
                return this.DsDaten.Tables[_ProduktStamm];
            }
        }

        /// <summary>
        /// Liste der Produktstamm-Datensätze welche keine Unterobjekte haben aus dem Dataset
        /// holen
        /// </summary>
        public DataTable DtTopProduktStamm
        {
            get
            {
                // TopProduktStamm is added by GetDaten; before that this returns null.
                return this.DsDaten.Tables["TopProduktStamm"];
            }
        }

        /// <summary>
        /// Liste der Produktstamm-Tree -Datensätze welche keine Unterobjekte haben aus dem Dataset
        /// holen
        /// </summary>
        public DataTable DtProdukstammTree
        {
            get
            {
                // Filled by loadProduktStammTree; getProduktstammKeys and getProduktStammNamen
                // read it and need it loaded.
                return this.DsDaten.Tables[_ProdukstammTree];
            }
        }

        /// <summary>
        /// Abruf der Daten
        /// </summary>
        /// <param name="param">Where-Bedigungen und Parameter für den Abruf</param>
        public void GetDaten(string[] param)
        {
            //Produkte, die keine Unterobjekte haben. Zum Einfügen unter ADMIN.
            addDsTable(_ProduktStamm, "TopProduktStamm", !IDataAccessLayerBase.ApplicationSettings.IsWebApp, new string[]{ "0" });
            //Ebene 1 der Produktstämme. Diese Prdoukte können Subprodukte haben, welche auch schon geladen sind.
            DataTable dt = addDsTable(_ProduktStamm, new string[] { "1" });

            //Webkategorien der Produktstämme
            addDsTable("ProduktStammWebKategorie");

            // Guid.Empty loads the alternative codes for the empty key and leaves the code view
            // filtered to it until another product is chosen.
            GetAlterNativerCodeZuProduktstamm(Guid.Empty);

            // Null as product key; RohprodukteZuKulturstamm is the table Update later writes back.
            GetKulturenZuRohprodukt(null);

            // The metadata is merged in first; the view settings below touch only the level-1
            // table.
            mergeMetadatenToDsDaten();
            dt.DefaultView.AllowNew = true;
            dt.DefaultView.AllowDelete = true;
            dt.DefaultView.AllowEdit = true;
            // New level-1 rows start with AllowAddSubproduct set to true; the column must be
            // present in the loaded data.
            dt.Columns["AllowAddSubproduct"].DefaultValue = true;
        }

        public void GetAlterNativerCodeZuProduktstamm(Guid PK_ProduktStamm)
        {
            // Queries only when the table is absent or holds no row for this product, so a second
            // call for a product that has codes reuses the rows already in DsDaten, while a
            // product with no codes is queried again on every call. Rows for other products stay,
            // because Merge adds to the table.
            if (
                !DsDaten.Tables.Contains("AlterNativerCodeZuProduktstamm") ||
                DsDaten.Tables["AlterNativerCodeZuProduktstamm"].Select("FK_ProduktStamm = '" + PK_ProduktStamm.ToString() + "'").Length == 0) {
                    IDataAccessLayerBase.IDataAccessObject DaoAlternativerCode;
                    DaoAlternativerCode = this.getDataAccessObject("AlterNativerCodeZuProduktstamm");
                    this.DsDaten.Merge(DaoAlternativerCode.GetDaten(new string[] { PK_ProduktStamm.ToString() }));
            }
            // The view filter, not the table, limits what bound controls see to this product.
            this.DsDaten.Tables["AlterNativerCodeZuProduktstamm"].DefaultView.RowFilter = "FK_ProduktStamm = '" + PK_ProduktStamm.ToString() + "'";
        }

        public void GetRohproduktZuProduktstamm(Guid PK_ProduktStamm)
        {
                IDataAccessLayerBase.IDataAccessObject DaoRohproduktZuKulturstamm;

                DaoRohproduktZuKulturstamm = this.getDataAccessObject("RohproduktZuProduktstamm");
                // Unlike the alternative codes, this table is cleared before each load, so it
                // holds only the rows from the last requested product.
                if (DsDaten.Tables.Contains("RohproduktZuProduktstamm")) DsDaten.Tables["RohproduktZuProduktstamm"].Clear();
                this.DsDaten.Merge(DaoRohproduktZuKulturstamm.GetDaten(new string[] {PK_ProduktStamm.ToString()}));
        }


        public DataTable GetProduktStammTree(Guid pk_ProduktStammRoot, int maxEbene)
        {
            // A maxEbene below 1 sends null instead of a level number: 0 gives null and 3 gives
            // "3". The table is returned without being added to DsDaten.
            return getDataAccessObject(_ProdukstammTree).GetDaten(new string[] { pk_ProduktStammRoot.ToString(), maxEbene < 1 ? null : maxEbene.ToString() });
        }

        /// <summary>
        /// Produktstammstrukturdaten für das DataSet bis zur gegebenen Baumebene per DAO abrufen
        /// </summary>
        public DataTable loadProduktStammTree(Guid pk_ProduktStammRoot, int maxEbene)
        {
            // Same parameters as GetProduktStammTree, but the result goes into DsDaten through
            // addDsTable, where DtProdukstammTree finds it.
            return addDsTable(_ProdukstammTree, new string[] { pk_ProduktStammRoot.ToString(), maxEbene < 1 ? null : maxEbene.ToString() });
        }

        public DataTable GetProduktStammKategorien(Guid pk_ProduktStammRoot, params Guid[] remove)
        {
            // Requests level "1" under the table name ProduktStammKategorien; Rows.Find below
            // needs the result to carry a primary key.
            DataTable dt = getDataAccessObject(_ProdukstammTree).GetDaten(new string[] { pk_ProduktStammRoot.ToString(), "1" }, _ProduktStammKategorien);
            //Sonderlösung upps - lügen lösung - der root knoten kommt mit dazu - diesen löschen wir
            DataRow dr = dt.Rows.Find(pk_ProduktStammRoot);
            if (dr != null) dr.Delete();
            
            if (remove != null) 
                for (int i = 0; i < remove.Length; i++)
                {
                    dr = dt.Rows.Find(remove[i]);
                    if (dr != null) dr.Delete();
                }
            
            // AcceptChanges removes the deleted rows for good instead of leaving them marked
            // deleted, so they vanish from the table and would not be sent to the database as
            // deletes.
            dt.AcceptChanges();

            return dt;
        }

        public DataTable loadProduktStammKategorien(Guid pk_ProduktStammRoot, params Guid[] remove)
        {
            // The first loaded table is kept: later calls return it unchanged, even with a
            // different root or remove list.
            DataTable dt = DsDaten.Tables[_ProduktStammKategorien];
            if (dt == null)
            {
                dt = addDsTable(GetProduktStammKategorien(pk_ProduktStammRoot, remove));
            }
            return dt;
        }


        #region Stamm+Treeprodukte

        /// <summary>
        /// Zu einer Treeliste von Produktstämmen wird die Liste der PKs der
        /// selektierten Produktstämme zurück geliefert
        /// </summary>
        /// <param name="keys">Array von PKs von Tree-Produktstämmen</param>
        /// <returns>Array von PKs von Produktstämmen</returns>
        public string[] getProduktstammKeys(string[] keys)
        {
            // Maps selected tree-node keys to distinct ProduktStamm keys in first-seen order.
            // Unknown nodes, nodes without a product, the empty Guid and the Betriebsmittel root
            // are skipped, and each key is returned as a lower-case string; two selected nodes
            // pointing to the same product give one entry.
            List<string> l = new List<string>();
            List<Guid> ids = new List<Guid>();

            DataTable dt = DtProdukstammTree;
            for (int i = 0; i < keys.Length; i++)
            {
                Guid pk = TB.strToGuid(keys[i]);
                DataRow dr = dt.Rows.Find(pk);
                if (dr != null && dr["PK_ProduktStamm"] != DBNull.Value)
                {
                    pk = (Guid)dr["PK_ProduktStamm"];
                    if (pk != Guid.Empty && pk != PK_BetriebsmittelRoot && !ids.Contains(pk))
                    {
                        ids.Add(pk);
                        l.Add(pk.ToString().ToLower());
                    }
                }
            }

            return l.ToArray();
        }

        /// <summary>
        /// Zu einer Treeliste von Produktstämmen wird die Liste der Namen der
        /// selektierten Produktstämme zurück geliefert
        /// </summary>
        /// <param name="keys">Array von PKs von Tree-Produktstämmen</param>
        /// <returns>Array von Namen von Produktstämmen</returns>
        public string[] getProduktStammNamen(string[] keys)
        {
            // Same selection rules as getProduktstammKeys, but returns the Bezeichnung of each
            // distinct product instead of its key.
            List<string> l = new List<string>();
            List<Guid> ids = new List<Guid>();

            DataTable dt = DtProdukstammTree;
            for (int i = 0; i < keys.Length; i++)
            {
                Guid pk = TB.strToGuid(keys[i]);
                DataRow dr = dt.Rows.Find(pk);
                if (dr != null && dr["PK_ProduktStamm"] != DBNull.Value)
                {
                    pk = (Guid)dr["PK_ProduktStamm"];
                    if (pk != Guid.Empty && pk != PK_BetriebsmittelRoot && !ids.Contains(pk))
                    {
                        ids.Add(pk);
                        l.Add((string)dr["Bezeichnung"]);
                    }
                }
            }

            return l.ToArray();
        }


        #endregion

        /// <summary>
        /// Merge bestimmter Tabellen für die Webapp (ProduktStamm und ProduktStammWebKategorie, 
        /// sowie MetaTabellen)
        /// </summary>
        /// <returns>Dataset für die Webapp</returns>
        public DataSet getWebDataSet()
        {
            // Merges the metadata on every call and returns the live DsDaten, so changes made by
            // the caller affect this object.
            mergeMetadatenToDsDaten();
            return DsDaten;
        }

        /// <summary>
        /// Übergibt alle Änderungen in der Datenbank
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject LDataAccessObject = this.getDataAccessObject(_ProduktStamm, true);
                IDataAccessLayerBase.IDataAccessObject LDataAccessObjectWebkategorien = this.getDataAccessObject("ProduktStammWebKategorie", true);
                IDataAccessLayerBase.IDataAccessObject LDataAccessObjectAlterNativerCodeZuProduktstamm= this.getDataAccessObject("AlterNativerCodeZuProduktstamm", true);
                IDataAccessLayerBase.IDataAccessObject LDataAccessObjectRohprodukteZuKulturstamm = this.getDataAccessObject("RohprodukteZuKulturstamm", true);

                //now save everything again..
                this.BeginnTran();

                // The product table is written first, then the three link tables, all under the
                // transaction begun above.
                LDataAccessObject.Update(this.DsDaten.Tables[_ProduktStamm]);
                LDataAccessObjectWebkategorien.Update(this.DsDaten.Tables["ProduktStammWebKategorie"]);
                LDataAccessObjectAlterNativerCodeZuProduktstamm.Update(this.DsDaten.Tables["AlterNativerCodeZuProduktstamm"]);
                LDataAccessObjectRohprodukteZuKulturstamm.Update(this.DsDaten.Tables["RohprodukteZuKulturstamm"]);


                // UP_CodeGes runs after the table updates with an empty Guid and an empty
                // @CodeVor, on the same transaction Trans and with 30 as last argument, so its
                // changes commit or roll back together with the updates.
                ExecuteCommandNonQuery(
                    "UP_CodeGes",
                    System.Data.CommandType.StoredProcedure,
                    new[]{
                        new IDataAccessLayerBase.ProzedurParameter("@PK_Produktstamm", Guid.Empty),
                        new IDataAccessLayerBase.ProzedurParameter("@CodeVor", "")}, 
                    Trans, 30);

                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Eine einzelne Art eines Betriebsmittels liefern
        /// </summary>
        /// <param name="pk_BetriebsmittelArt"></param>
        /// <returns></returns>
        public static BetriebsMittelArtEnum evalBetriebsMittelArtEnum(string pk_BetriebsmittelArt)
        {
            // Upper-casing lets a lower-case form of a key string match its constant; any other
            // string, including PK_Betriebsmittel or a key in braces, yields Default.
            switch (pk_BetriebsmittelArt.ToUpper())
            {
                case PK_Düngemittel: return BetriebsMittelArtEnum.Düngemittel;
                case PK_Pflanzenschutzmittel: return BetriebsMittelArtEnum.Pflanzenschutzmittel;
                case PK_Pflanzenstärkungsmitel: return BetriebsMittelArtEnum.Pflanzenstärkungsmitel;
                case PK_Reinigungsmittel: return BetriebsMittelArtEnum.Reinigungsmittel;
                case PK_Schädlingsbekämpfungsmittel: return BetriebsMittelArtEnum.Schädlingsbekämpfungsmittel;
                case PK_Futtermittel: return BetriebsMittelArtEnum.Futtermittel;
                case PK_Vermehrungsmaterial: return BetriebsMittelArtEnum.Vermehrungsmaterial;
                case PK_Bio_Tiere: return BetriebsMittelArtEnum.Bio_Tiere;
                case PK_vonKontrollstelle: return BetriebsMittelArtEnum.vonKontrollstelle;
                case PK_ZusatzStoffe: return BetriebsMittelArtEnum.ZusatzStoffe;
                default: return BetriebsMittelArtEnum.Default;
            }
        }

        public void GetKulturenZuRohprodukt(String PK_ProduktStamm)
        {
            // The product key goes in the second parameter slot with null in the first;
            // RegisterAutoSetPK is applied to the table addDsTable returns.
            RegisterAutoSetPK(addDsTable("RohprodukteZuKulturstamm", new string[] { null, PK_ProduktStamm }));
        }

    }

}
