/*
 * Keeps SOP version rows, their product links and their unit links as tables in the inherited
 * DsDaten set, and writes them back through data access objects inside transactions. The expected
 * order is GetServiceDaten to load the customer's services, then GetVersionHistory to load or
 * create versions and the link tables. Next comes GetDatenForSpecificVersion, which copies one
 * version's rows into tables whose names end in Identifier, then edits such as addUnit, and
 * finally Update. Drafts carry RowStateID -1, and EditVersion copies RowStateID 0 rows into new
 * drafts. Metadata lives in a static DataSet that every instance shares.
 */
namespace Midetec.eCLib.ARM
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data;
    using System.Xml.Serialization;
    using Midetec.Core;
    using Midetec.Core.Data;
    using ValnoVio.Shared;
    using ValnoVio.eCInterfaces;
    using System.Security.Cryptography;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using IDataAccessLayerBase;


    #region SOP

    public class SOP : eCDataLib, IDataLib
    {
        #region Constants

        /// <summary>
        /// Table and data access object names. DtSOP, DtProductToSop and DtUnitToSop append
        /// Identifier to the first three names to reach the per-version copies instead of the base
        /// tables.
        /// </summary>
        public const string _SOP = "ARM_SOP";
        public const string _ProductToSop = "ARM_ProductToSop";
        public const string _UnitToSop = "ARM_UnitToSop";
        public const string _Units = "ARM_Units";
        public const string _UnitType = "ARM_UnitType";

        #endregion Constants

        #region Private Fields

        /// <summary>
        /// Static, so the metadata that GetMetaDaten loads is shared by every SOP instance through
        /// the _DsMeta override.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        /// <summary>
        /// Key of the single selected version. GetVersionHistory sets it only when exactly one row
        /// matches the preselected state and service, and addUnit writes it into FK_SOP.
        /// </summary>
        private System.Guid actualPK_Sop;
        /// <summary>
        /// Kept across Update calls: it is passed to UpdateZertifizierungProdukte and replaced by
        /// that method's return value.
        /// </summary>
        private System.Nullable<System.DateTime> DateTimeZert = null;

        #endregion Private Fields

        #region Public Properties

        public System.Guid SelectedKDL { get; set; }
        public System.Guid Seleted_ID { get; set; }
        /// <summary>
        /// -1 marks a draft row. GetVersionHistory sets -2 when no SOP row exists at all.
        /// </summary>
        public int SelectedRowStateID { get; set; }
        public System.Guid ActualPK_Sop { get { return this.actualPK_Sop; } set { this.actualPK_Sop = value; } }
        public System.Guid PrimaryService { get; set; }
        public System.Guid SecondaryService { get; set; }
        public string Identifier { get; set; }
        /// <summary>
        /// Resolves to the copy named ARM_SOP plus Identifier that GetDatenForSpecificVersion
        /// creates, not to the full ARM_SOP table. DataSet.Tables returns null until that copy
        /// exists.
        /// </summary>
        public System.Data.DataTable DtSOP
        {
            get
            {
                return DsDaten.Tables[_SOP + Identifier];
            }
        }

        public System.Data.DataTable DtProductToSop
        {
            get
            {
                return DsDaten.Tables[_ProductToSop + Identifier];
            }
        }

        /// <summary>
        /// Unlike the tables above, the units table carries no Identifier suffix. loadUnits fills
        /// it.
        /// </summary>
        public System.Data.DataTable DtUnits
        {
            get
            {
                return DsDaten.Tables[_Units];
            }
        }

        public System.Data.DataTable DtUnitToSop
        {
            get
            {
                return DsDaten.Tables[_UnitToSop + Identifier];
            }
        }
        /// <summary>
        /// GetVersionHistory builds this table with one row per RowStateID.
        /// </summary>
        public System.Data.DataTable DtVersions
        {
            get
            {
                return DsDaten.Tables["Versions"];
            }
        }
        /// <summary>
        /// GetServiceDaten fills this table, and GetVersionHistory reads it to decide which
        /// services need drafts.
        /// </summary>
        public System.Data.DataTable DtServices
        {
            get
            {
                return DsDaten.Tables["KonZertDienstleistungZuKunde"];
            }
        }
        /// <summary>
        /// Read from the metadata set, so GetMetaDaten must have run first.
        /// </summary>
        public System.Data.DataTable DtUnitTypes
        {
            get
            {
                return DsMeta.Tables["hilARM_UnitType"];
            }
        }

        #endregion Public Properties

        #region Protected Properties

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

        #endregion Protected Properties

        #region Public Methods

        /// <summary>
        /// Metadaten holen
        /// </summary>
        public override void GetMetaDaten()
        {
            // Neues leeres DataSet holen
            DsMeta = new DataSet();

            // alle Produkte holen
            DsMeta.Tables.Add(GetAlleProdukte("AlleProdukte"));

            // Unit types are stored under a fixed table name so that DtUnitTypes can find them.
            IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject(_UnitType);
            DataTable dt = dataAccessObject.GetDaten();
            dt.TableName = "hilARM_UnitType";
            DsMeta.Tables.Add(dt);
        }

        // Seite initial aufrufen
        void IDataLib.GetDaten(string[] param)
        {
            // Loading goes through GetServiceDaten and GetVersionHistory instead, so this
            // interface call does nothing.
            return;
        }

        public void GetServiceDaten(string FK_Kunde)
        {
            // The window runs from a fixed start to the last day of the next calendar year. For
            // example, a call made during year Y ends on 31 December of Y+1.
            DateTime KonzertVon = new DateTime(2003, 1, 1);
            DateTime KonzertBis = new DateTime(DateTime.Now.AddYears(1).Year, 12, 31);
            // Parameters go by position: the customer key, Guid.Empty as text, the two window
            // bounds, then two fixed values. The resulting table is reached through DtServices.
            System.Data.DataTable dt = addDsTable("KonZertDienstleistungZuKunde", new string[]{ FK_Kunde,
                                                                                                    Guid.Empty.ToString(),
                                                                                                    KonzertVon.ToString(),
                                                                                                    KonzertBis.ToString(),
                                                                                                    "0",
                                                                                                    "1"});
        }

        /// <summary>
        /// Loads all SOP rows for the service and person, makes sure each current service has a
        /// draft, builds the Versions summary and preselects the first row. Services are read from
        /// DtServices, so GetServiceDaten must run first whenever drafts have to be created or
        /// checked.
        /// </summary>
        public void GetVersionHistory(System.Guid PK_KDL, string PK_Person)
        {
            bool isDraft = false;
            bool isNew = false;
            // Today's date in the fixed yyyy-MM-dd form that the Select filters below embed.
            string heutesDatum = DateTime.Today.ToString("yyyy-MM-dd");
            // SOPs fuer die pk_kdl holen
            addDsTable(_SOP, _SOP, true, false, new string[] { PK_KDL.ToString(), PK_Person });
            // wurde keine Version gefunden, neue versionen anlegen fuer jeden Service
            if (DsDaten.Tables[_SOP].Rows.Count == 0)
            {
                isNew = true;
                // A current service has FK_MasterService equal to Guid.Empty, is primary or
                // secondary, began on or before today, and has no end date or one after today.
                foreach (DataRow dr in DtServices.Select("FK_MasterService = '00000000-0000-0000-0000-000000000000' and (PrimaryService = true or SecondaryService = true) and DienstleistungVon <= '" + heutesDatum + "' and (DienstleistungBis is null or DienstleistungBis > '" + heutesDatum + "')"))
                {
                    Guid newId = GuidEx.NewCombGuid();
                    DataRow newRow = DsDaten.Tables[_SOP].NewRow();
                    newRow["PK_Sop"] = newId;
                    newRow["ID"] = GuidEx.NewCombGuid();
                    newRow["FK_Person"] = PK_Person;
                    newRow["SOP_ID"] = "";
                    newRow["Name"] = "";
                    // -1 marks the row as a draft. isNew is the flag updateSOP looks for when
                    // choosing rows to write.
                    newRow["RowStateID"] = -1;
                    newRow["FK_KDL"] = dr["FK_KonzertDienstleistung"];
                    newRow["VersionName"] = AttributBez(_SOP, "NewVersion", "New Version");
                    newRow["isNew"] = true;
                    DsDaten.Tables[_SOP].Rows.Add(newRow);
                }
                // Writes the new drafts before the draft-suffix step and the grouping below read
                // the table.
                updateSOP();
            }

            // versioNamen fuer die drafts holen
            DataRow[] draftRows = DsDaten.Tables[_SOP].Select("RowStateID = -1");
            foreach (DataRow dr in draftRows)
            {
                isDraft = true;
                // The suffix is added only in memory and the row is accepted, so it never
                // reaches the database.
                dr["VersionName"] = dr["VersionName"] + " " + AttributBez(_SOP, "Draft", "(Draft)");
                dr.AcceptChanges();
            }

            // Runs only for loaded drafts. Drafts created just above already match the current
            // services.
            if (isDraft && !isNew)
            {
                var kdl = new List<string>();
                var existingKdl = new List<string>();
                foreach (DataRow dr in DtServices.Select("FK_MasterService = '00000000-0000-0000-0000-000000000000' and (PrimaryService = true or SecondaryService = true) and DienstleistungVon <= '" + heutesDatum + "' and (DienstleistungBis is null or DienstleistungBis > '" + heutesDatum + "')"))
                {
                    kdl.Add("'" + dr["FK_KonzertDienstleistung"].ToString() + "'");
                }
                // Without this entry the filters below would end in an operator with nothing after
                // it. A quoted empty string keeps them valid, giving for example FK_KDL <> ''.
                if (kdl.Count == 0) kdl.Add("''");

                // pruefen ob draft Versionen ohne services exist
                bool deleted = false;

                // With current services 'a' and 'b', the filter reads RowStateID = -1 and FK_KDL
                // <> 'a' and FK_KDL <> 'b', so drafts of services that are no longer current are
                // deleted.
                foreach (var dr in DsDaten.Tables[_SOP].Select(string.Format("RowStateID = -1 and FK_KDL <> {0}", string.Join(" and FK_KDL <> ", kdl.ToArray()))))
                {
                    deleted = true;
                    dr.Delete();
                }

                if (deleted)
                {
                    // Deletions are written in their own transaction, and only when at least one
                    // row was deleted.
                    var dao = getDataAccessObject(_SOP, true);
                    try
                    {
                        BeginnTran();
                        dao.Update(DsDaten.Tables[_SOP]);
                        CommitTran();
                    }
                    catch
                    {
                        RollBackTran();
                        throw;
                    }
                }

                // wurde keine Version gefunden, neue versionen anlegen fuer jeden Service
                foreach (DataRow dr in DsDaten.Tables[_SOP].Select(string.Format("RowStateID = -1 and (FK_KDL = {0})", string.Join(" or FK_KDL = ", kdl.ToArray()))))
                {
                    // Collects each current service that still has a draft, quoted the same way as
                    // kdl so that Except below can compare them.
                    existingKdl.Add("'" + dr["FK_KDL"].ToString() + "'");
                }

                // Except compares the quoted strings. For example, services 'a' and 'b' with a
                // draft only for 'a' leave newKdl as 'b'.
                var newKdl = kdl.Except(existingKdl).ToList();
                if (newKdl.Count > 0)
                {
                    var created = false;

                    // Each service row whose key is in newKdl gets a new draft, built the same way
                    // as in the first creation loop.
                    foreach (DataRow dr in DtServices.Select(string.Format("FK_KonzertDienstleistung = {0}", string.Join(" or FK_KonzertDienstleistung = ", newKdl.ToArray()))))
                    {
                        Guid newId = GuidEx.NewCombGuid();
                        DataRow newRow = DsDaten.Tables[_SOP].NewRow();
                        newRow["PK_Sop"] = newId;
                        newRow["FK_Person"] = PK_Person;
                        newRow["SOP_ID"] = "";
                        newRow["Name"] = "";
                        newRow["RowStateID"] = -1;
                        newRow["FK_KDL"] = dr["FK_KonzertDienstleistung"];
                        newRow["VersionName"] = AttributBez(_SOP, "NewVersion", "New Version");
                        newRow["isNew"] = true;
                        DsDaten.Tables[_SOP].Rows.Add(newRow);
                        created = true;
                    }

                    // Saved only when at least one row was added.
                    if (created)
                        updateSOP();
                }
            }

            // Groups every SOP row by RowStateID and keeps the smallest VersionName in each group.
            // For example, rows (-1, 'A (Draft)'), (-1, 'B (Draft)') and (0, 'V1') give the two
            // rows (-1, 'A (Draft)') and (0, 'V1').
            DataTable distinctKDLgroup = DsDaten.Tables[_SOP].AsEnumerable()
                .GroupBy(r => new { RowStateID = r["RowStateID"] })
                .Select(g => new
                {
                    g.Key.RowStateID,
                    VersionName = g.Min(x => x.Field<string>("VersionName"))
                }).CopyToDataTable();

            distinctKDLgroup.TableName = "Versions";
            addDsTable(distinctKDLgroup);
            if (DsDaten.Tables[_SOP].Rows.Count > 0)
            {
                // The first row decides the preselected state, service and ID. actualPK_Sop is set
                // only when exactly one row has that state and service.
                SelectedRowStateID = int.Parse(DsDaten.Tables[_SOP].Rows[0]["RowStateID"].ToString());
                SelectedKDL = DsDaten.Tables[_SOP].Rows[0]["FK_KDL"].GuidFromValue();
                Seleted_ID = DsDaten.Tables[_SOP].Rows[0]["ID"].GuidFromValue();
                DataRow[] sopRows = DsDaten.Tables[_SOP].Select($"RowStateID = {SelectedRowStateID} and FK_KDL = '{SelectedKDL}'");
                if (sopRows.Length == 1) actualPK_Sop = new Guid(sopRows[0]["PK_Sop"].ToString());
                // Link tables are loaded for the whole person, not per version.
                // GetDatenForSpecificVersion later filters them by FK_SOP.
                addDsTable(_ProductToSop, _ProductToSop, false, new string[] { PK_Person });
                addDsTable(_UnitToSop, _UnitToSop, false, new string[] { PK_Person });
            }
            else
                SelectedRowStateID = -2;
        }
        /// <summary>
        /// Produkte speichern
        /// </summary>
        private void updateProduct()
        {
            // neue Zeilen hinueberkopieren
            DsDaten.Tables[_ProductToSop].Merge(DtProductToSop);
            // Datenbank Aktualisieren
            IDataAccessObject dataAccessObject = getDataAccessObject(_ProductToSop, true);

            try
            {
                //Datenbank Transaktion starten
                BeginnTran();
                // The base table is saved after the Merge above has pulled in the Identifier
                // copy's rows and changes. Any failure rolls back and rethrows.
                dataAccessObject.Update(DsDaten.Tables[_ProductToSop]);
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }
        /// <summary>
        /// Saves the rows flagged isNew. AcceptChanges first turns every pending change into
        /// unchanged, then only the isNew rows are marked modified, so the data access object sends
        /// just those rows as updates rather than inserts. Any other pending change in the table is
        /// not written.
        /// </summary>
        private void updateSOP()
        {
            // pruefen ob neue versionen exisitieren die ohne draften angelegt wurden
            List<string> kdl = new List<string>();
            DsDaten.Tables[_SOP].AcceptChanges();
            foreach (DataRow dr in DsDaten.Tables[_SOP].Select("isNew = 1"))
            {
                dr.SetModified();
                kdl.Add("'" + dr["FK_KDL"].ToString() + "'");
            }
            // Nothing is written when no row carries isNew.
            if (kdl.Count > 0)
            {
                // Datenbank Aktualisieren
                IDataAccessObject dataAccessObject = getDataAccessObject(_SOP, true);

                try
                {
                    //Datenbank Transaktion starten
                    BeginnTran();
                    dataAccessObject.Update(DsDaten.Tables[_SOP]);
                    CommitTran();
                    // Clears isNew on every row of those services, for example with the filter
                    // FK_KDL = 'a' or FK_KDL = 'b'. The AcceptChanges call afterwards keeps the
                    // cleared flag from becoming a pending change.
                    foreach (DataRow dr in DsDaten.Tables[_SOP].Select($"FK_KDL = {string.Join(" or FK_KDL = ", kdl.ToArray())}"))
                    {
                        dr["isNew"] = false;
                    }
                    DsDaten.Tables[_SOP].AcceptChanges();
                }
                catch (Exception)
                {
                    RollBackTran();
                    throw;
                }
            }
        }
        /// <summary>
        /// Copies one version and its product and unit links into tables named with Identifier.
        /// Nothing happens unless exactly one SOP row has this key.
        /// </summary>
        public void GetDatenForSpecificVersion(System.Guid PK_SOP, string PK_Person)
        {
            // only one or rows from _SOP with the specific PK are allowed
            DataRow[] drSOP = DsDaten.Tables[_SOP].Select($"PK_Sop = '{PK_SOP}'");
            if (drSOP.Length == 1)
            {
                // create new _SOP table because we only need one row
                System.Data.DataTable dtDest = DsDaten.Tables[_SOP].Clone();
                dtDest.TableName = _SOP + Identifier;
                dtDest.ImportRow(drSOP[0]);
                dtDest.AcceptChanges();
                addDsTable(dtDest, false, false, false);
                // if selected Version is a draft, get also values from the active row (has to be only of it exists)
                string filterProductToSop = $"FK_SOP = '{PK_SOP}'";
                // For a draft, the filter also takes product links that have no FK_SOP and Aktiv =
                // 1. In the filter, "and" binds before "or".
                if (int.Parse(dtDest.Rows[0]["RowStateID"].ToString()) == -1) filterProductToSop = $"(FK_SOP = '{PK_SOP}' or FK_SOP is null and Aktiv = 1)";
                System.Data.DataTable dtProducts = DsDaten.Tables[_ProductToSop].Clone();
                dtProducts.TableName = _ProductToSop + Identifier;
                foreach (DataRow dr in DsDaten.Tables[_ProductToSop].Select(filterProductToSop))
                {
                    dtProducts.ImportRow(dr);
                }
                // add _ProductToSop table with Identifier name
                addDsTable(dtProducts, false, false, false);

                // delete non active products from the draft
                if (SelectedRowStateID < 0 && DtProductToSop.TableName.Contains("Actual"))
                {
                    // Runs only when SelectedRowStateID is negative and Identifier contains
                    // 'Actual', since the base table name does not. Inactive links in the copy are
                    // deleted and then saved through updateProduct.
                    bool update = false;
                    foreach (var pRows in DtProductToSop.Select("Aktiv = 0"))
                    {
                        pRows.Delete();
                        update = true;
                    }
                    if (update)
                    {
                        updateProduct();
                    }
                }

                // create new _UnitToSop table because we only need one row
                System.Data.DataTable dtUnit = DsDaten.Tables[_UnitToSop].Clone();
                dtUnit.TableName = _UnitToSop + Identifier;
                // Unit links keep only this version's rows, without the extra rows that drafts get
                // for products.
                foreach (DataRow dr in DsDaten.Tables[_UnitToSop].Select($"FK_SOP = '{PK_SOP}'"))
                {
                    dtUnit.ImportRow(dr);
                }
                addDsTable(dtUnit, false, false, false);
            }
        }
        /// <summary>
        /// Units are loaded by name and type. A type of "-1" means no type filter and becomes null.
        /// </summary>
        public void loadUnits(string name = null, string unitType = null)
        {
            // abfragen ob ein Filter vorhanden ist
            if (unitType == "-1") unitType = null;

            // gewaehlte Orgs holen
            addDsTable(_Units, new string[] { name, unitType });
        }
        /// <summary>
        /// Adds an unsaved unit link to the Identifier copy for the selected version. The argument
        /// is a key of DtUnits; a key that is not there leaves drUnits null, and the field reads
        /// below then throw.
        /// </summary>
        public void addUnit(Guid PK_Person)
        {
            DataRow drUnits = DtUnits.Rows.Find(PK_Person);
            // add new Row for this Org
            DataRow newRow = DtUnitToSop.NewRow();
            newRow["PK_UnitToSop"] = GuidEx.NewCombGuid();
            // ActualPK_Sop must already point at the version, as GetVersionHistory sets it.
            newRow["FK_SOP"] = ActualPK_Sop;
            newRow["FK_Person"] = PK_Person;
            newRow["VorspPlusNumm"] = drUnits["UnitId"];
            newRow["VName"] = drUnits["UnitName"];
            newRow["GroupName"] = drUnits["UnitType"];
            DtUnitToSop.Rows.Add(newRow);
        }
        /// <summary>
        /// Creates drafts only if the requested key is in the Identifier copy and no draft exists
        /// yet. Each RowStateID 0 row is copied into a new draft named "Neu" with isNew set.
        /// </summary>
        public void EditVersion(Guid PK_Sop, string PK_Person)
        {
            // get requested Row
            DataRow drSop = DtSOP.Rows.Find(PK_Sop);
            // search for drafts
            DataRow[] drafts = DsDaten.Tables[_SOP].Select("RowStateID = -1");
            if (drSop != null && drafts.Length == 0)
            {

                foreach (var dr in DsDaten.Tables[_SOP].Select("RowStateID = 0"))
                {
                    Guid newId = GuidEx.NewCombGuid();
                    DataRow newRow = DsDaten.Tables[_SOP].NewRow();
                    newRow["PK_Sop"] = newId;
                    newRow["SOP_ID"] = dr["SOP_ID"];
                    newRow["FK_Person"] = dr["FK_Person"];
                    newRow["RowStateID"] = -1;
                    newRow["FK_KDL"] = dr["FK_KDL"];
                    newRow["Name"] = dr["Name"];
                    newRow["VersionName"] = "Neu";
                    newRow["isNew"] = true;
                    DsDaten.Tables[_SOP].Rows.Add(newRow);
                }

                // Datenbank Aktualisieren
                IDataAccessObject dataAccessObject = getDataAccessObject(_SOP, true);

                try
                {
                    //Datenbank Transaktion starten
                    BeginnTran();
                    // The new drafts are Added rows, so this save inserts them.
                    dataAccessObject.Update(DsDaten.Tables[_SOP]);
                    CommitTran();
                }
                catch (Exception)
                {
                    RollBackTran();
                    throw;
                }
            }
        }
        /// <summary>
        /// Aenderungen speicher
        /// </summary>
        public void Update()
        {
            // Saves the version, product and unit base tables together in one transaction.
            IDataAccessObject dataAccessObjectSop = getDataAccessObject(_SOP, true);
            IDataAccessObject dataAccessObjectProduct = getDataAccessObject(_ProductToSop, true);
            IDataAccessObject dataAccessObjectUnit = getDataAccessObject(_UnitToSop, true);

            try
            {
                //Datenbank Transaktion starten
                BeginnTran();

                DataTable dt = DsDaten.Tables[_SOP];
                // Looks for drafts that have ApprovedOn set. The first one's FK_Person drives the
                // follow-up calls after the commit.
                DataRow[] SOPs = dt.Select($"RowStateID = -1 and ApprovedOn is not null");
                var FK_Person = Guid.Empty;
                if (SOPs.Length != 0)
                {
                    FK_Person = Guid.Parse(SOPs[0]["FK_Person"].ToString());
                }
                // The SOP rows are saved first, then product links, then unit links, all inside
                // the same transaction.
                dataAccessObjectSop.Update(dt);
                dataAccessObjectProduct.Update(DsDaten.Tables[_ProductToSop]);
                dataAccessObjectUnit.Update(DsDaten.Tables[_UnitToSop]);
                CommitTran();

                // Runs only when such a draft was found. It calls the history procedure for that
                // person, then updates certification data for User.KonzertSaison.PK_KonzertSaison
                // and keeps the returned value in DateTimeZert.
                if (FK_Person != Guid.Empty)
                {
                    ExecuteProcedur("eCert_ARM_SOPHistory@Upd",
                                    new ProzedurParameter() { Name = "@FK_Person", Value = FK_Person });

                    Zertifizierung zertifizierungen = new Zertifizierung();
                    DateTimeZert = zertifizierungen.UpdateZertifizierungProdukte(FK_Person, null, null, Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison, DateTimeZert, Zertifizierung.ZertObjektTypeKat.ARM_SOP, null, null, null, true);
                }
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }

        #endregion Public Methods
    }

    #endregion SOP
}
