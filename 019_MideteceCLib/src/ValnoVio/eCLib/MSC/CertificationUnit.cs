/*
 * Loads, edits and saves one certification unit and its dependent tables (fishery link, fishery
 * regions, regional divisions, fishing operators and catches) as DataTables in the inherited
 * DsDaten set. GetDaten, or getDatenZuFishery for a unit reached through its fishery link, must
 * run first. It fills the tables, sets each child table's FK_CertificationUnit default to the unit
 * key, and loads the referenced stock into the owned FishStock object. Update then writes the
 * stock and the unit tables inside one transaction, while fishing-operator links are written at
 * once by their own add and delete methods. Overview and search lists go into separate tables with
 * their own delete and copy operations.
 */
using System;
using System.Globalization;
using System.Linq;
using Midetec.Core;
using ValnoVio.eCInterfaces;
using Midetec.eCLib;
using IDataAccessLayerBase;
using System.Windows.Forms;
using BusinessLayerBase;


using System.Data;

namespace ValnoVio.eCLib.MSC
{
    public class CertificationUnit : Midetec.eCLib.eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the metadata set stored through _DsMeta is shared by every CertificationUnit
        /// instance.
        /// </summary>
        private static DataSet _dsMeta = null;

        /// <summary>
        /// Created on the first GetDaten call and reused afterwards; ObjFishStock returns null
        /// before that, while Update and createNewFishStock dereference it.
        /// </summary>
        private FishStock objFishStock = null;

        private FishingOperator objFishingOperator = null;

        /// <summary>
        /// Fishery key as a Guid string; CreateNewCertificationUnitRows parses it with new Guid, so
        /// a null or malformed value throws there.
        /// </summary>
        private String pk_Fischery = null;

        // Table Name
        private const String CertUnit = "CertificationUnit";
        private const String CertUnitZuFishery = "FisheryZuCertificationUnit";
        private const String CertUnitFAORegion = "CertificationUnitZuFisheryRegion";
        private const String CertUnitRegDev = "FisheryRegionalDevision";
        private const String FK_FishStock = "FK_FishStock";
        private const String CertUnitFishOp = "CertificationUnitZuFishingOperator";
        private const String CertUnitCatch = "CertificationUnitZuTotalCatch";

        // Für Objektsuche
        public const String OBJEKT = "CertificationUnit";
        public const String OBJEKTSUCHE = "FisheryZuCertificationUnit";
        public const String OBJEKTOVERVIEW = "FisheryZuCertificationUnitOverView";

        /// <summary>
        /// Cached result of checkForCB, stored as the text "true" or "false"; null means no check
        /// has run yet.
        /// </summary>
        private String isCBMember = null;

        /// <summary>
        /// Set by checkForCB to the first non-null FK_PersonKST it finds, or directly through
        /// FK_KontrollStelle.
        /// </summary>
        private String kst = null;

        /// <summary>
        /// CertificationUnit
        /// </summary>
        public CertificationUnit(String pk_Fischery)
        {
            this.pk_Fischery = pk_Fischery;
        }

        public FishStock ObjFishStock
        {
            get { return objFishStock; }
        }

        public FishingOperator ObjFishingOperator
        {
            get 
            {
                // Created on first access, so this property never returns null.
                if (objFishingOperator == null)
                    objFishingOperator = new FishingOperator();
                return objFishingOperator; 
            }
        }

        public Guid PK_CertUnit
        { 
            get 
            { 
                Guid pk = Guid.Empty;
                // Returns Guid.Empty when the unit table is not loaded or has no rows. Only the
                // first row is read, and a DBNull key there would make the cast throw.
                if (DsDaten.Tables.Contains(CertUnit))
                {
                    DataTable tbl = DsDaten.Tables[CertUnit];

                    if (tbl.Rows.Count > 0)
                        pk = (Guid)tbl.Rows[0]["PK_CertificationUnit"];
                }
                return pk; 
            }
        }

        public bool isNew
        {
            get
            {
                DataTable tbl = DsDaten.Tables[CertUnit];
                if (tbl == null) return false;
                // The collection indexer returns null for an unloaded table, giving false;
                // otherwise true only when exactly one unit row exists and it is still in the
                // Added state.
                return tbl.Rows.Count == 1 && tbl.Rows[0].RowState == DataRowState.Added; ;
            }
        }

        public String PK_Fischery
        {
            get { return pk_Fischery; }
            set { pk_Fischery = value; }
        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public bool IsCBMember
        {
            get
            {
                bool CBMember = false;

                // TryParse fails on the initial null, so the first read runs checkForCB, which
                // stores "true" or "false" for later reads.
                if (Boolean.TryParse(isCBMember, out CBMember))
                    return CBMember;
                else
                    return checkForCB();
            }
        }

        public string FK_KontrollStelle
        {
            get { return kst; }
            set { kst = value; }
        }

        public override void GetMetaDaten()
        {
            // Each call replaces the metadata set with a fresh one holding the lookup tables
            // below; the load methods merge it into DsDaten only when its first table is absent.
            this.DsMeta = new DataSet();
            DataSet meta = this.DsMeta;
            meta.Tables.Add(this.GetHilfsDatenLeer("FisheryGearType", StDeletedRow.Hide));
            meta.Tables.Add(this.GetHilfsDatenLeer("FisheryRegion", StDeletedRow.Show));
            meta.Tables.Add(this.GetHilfsDatenLeer("UOCStatus", StDeletedRow.Show));
            meta.Tables.Add(getAlleMonate("Months", true));
            meta.Tables.Add(getAnzahlJahre("Year", 10));
            IDataAccessObject dao1 = this.getDataAccessObject("KulturStammSuche");
            meta.Tables.Add(dao1.GetDaten(new string[] { null, null, "0", "0", "0" }));
        }

        /// <summary>
        /// GetDaten-Methode für Fraktionsübernahme
        /// </summary>
        public void GetDaten(Guid pk_FisheryZuCertificationUnit, Guid pk_Person)
        {
            // The first Guid becomes param[0]. GetDaten also uses it as the key for the child
            // tables and for their FK_CertificationUnit default.
            GetDaten(new String[] { pk_FisheryZuCertificationUnit.ToString(), pk_Person.ToString() });
        }

        public void GetDaten(String[] param)
        {
            if (objFishStock == null)
                objFishStock = new FishStock();


            // param[0] must be a Guid string; it is parsed before any table is read, so a bad key
            // throws before DsDaten changes.
            Guid pk_CertUnit = new Guid(param[0]);
            String[] keys = new String[] { param[0] };

            // The unit table is read with every parameter, while the child tables below receive
            // only the unit key.
            DataTable certUnit = getDataAccessObject(CertUnit).GetDaten(param);

            addDsTable(certUnit);

            // The stock is loaded only when a unit row exists; otherwise the FishStock object
            // holds no stock tables.
            if (certUnit.Rows.Count > 0)
                objFishStock.GetDaten(new String[] { System.Convert.ToString(certUnit.Rows[0]["FK_FishStock"]) });

            certUnit = getDataAccessObject(CertUnitFAORegion).GetDaten(keys);
            // The column default gives rows added later this unit's key without setting it by
            // hand; the same is done for each child table.
            certUnit.Columns["FK_CertificationUnit"].DefaultValue = pk_CertUnit;
            addDsTable(certUnit);

            certUnit = getDataAccessObject(CertUnitRegDev).GetDaten(keys);
            addDsTable(certUnit);
            certUnit.Columns["FK_CertificationUnit"].DefaultValue = pk_CertUnit;

            certUnit = getDataAccessObject(CertUnitFishOp).GetDatenSuche(keys);
            certUnit.Columns["FK_CertificationUnit"].DefaultValue = pk_CertUnit;
            addDsTable(certUnit);

            certUnit = getDataAccessObject(CertUnitCatch).GetDatenSuche(keys);
            certUnit.Columns["FK_CertificationUnit"].DefaultValue = pk_CertUnit;
            certUnit.Columns["EhText"].DefaultValue = "t";
            certUnit.Columns["EhFaktor"].DefaultValue = "1";
            certUnit.Columns["EhStellen"].DefaultValue = "3";
            addDsTable(certUnit);

            // Merges the metadata only when its first table is missing from DsDaten, so repeated
            // loads do not add the lookup tables twice. DsMeta must hold at least one table.
            if (!DsDaten.Tables.Contains(DsMeta.Tables[0].TableName))
                DsDaten.Merge(DsMeta);
        }

        /// <summary>
        /// Ein CertUnit-Objekt, dass auf einem FisheryZuCertificationUnit basiert.
        /// </summary>
        public void getDatenZuFishery(params String[] param)
        {
            // The link table is read with all parameters; GetDaten then receives param[0] alone as
            // the unit key. CreateNewCertificationUnitRows passes the unit key first and the
            // fishery key second.
            addDsTable(CertUnitZuFishery, param);
            GetDaten(new string[] { param[0] });
        }

        public void getDatenSuche(params String[] param)
        {
            addDsTable(getDataAccessObject(CertUnitZuFishery).GetDatenSuche(param));
            if (!DsDaten.Tables.Contains(DsMeta.Tables[0].TableName))
                DsDaten.Merge(DsMeta);
        }

        /// <summary>
        /// Daten für das Overview einlesen.
        /// </summary>
        public void getDatenOverview(params String[] param)
        {
            addDsTable(OBJEKTOVERVIEW, param);
            // Also fills RolleZuPerson for the current user with the search method;
            // Ticket.User.PK_User must be a Guid string.
            this.FillDaten("RolleZuPerson", new Guid(Ticket.User.PK_User), BusinessBaseObject.SearchMethod.search);
        }

        /// <summary>
        /// Speichern der CertUnit-Daten, d.h. der FLUSs. Gleichzeitig müssen FishStock-Daten gespeichert werden.
        /// </summary>
        public void Update()
        {
            // Before the transaction, the unit row's FK_FishStock is pointed at the loaded stock
            // when that stock has a key and the two differ. Guid.Equals is false for DBNull, so an
            // empty foreign key is filled as well.
            Guid pk_FishStock = this.objFishStock.PK_FishStock;
            Object fk_FishStock = DsDaten.Tables[CertUnit].Rows[0]["FK_FishStock"];

            if (pk_FishStock != Guid.Empty && !pk_FishStock.Equals(fk_FishStock))
                DsDaten.Tables[CertUnit].Rows[0]["FK_FishStock"] = pk_FishStock;

            try
            {
                this.BeginnTran();

                // The stock is saved first; any exception from it reaches the catch below, which
                // rolls back and rethrows.
                objFishStock.Update();

                DataTable certTbl = DsDaten.Tables[CertUnit];

                Boolean fullSeason = false;

                // A full season overrides the month fields with 1 and 12 before they are turned
                // into dates.
                if (Boolean.TryParse(StringFromColumn(certTbl, "FullSeason"), out fullSeason) && fullSeason)
                {
                    certTbl.Rows[0]["MonthFrom"] = 1;
                    certTbl.Rows[0]["MonthTo"] = 12;

                }

                int month;

                // For example, MonthFrom 3 becomes the 1st of March of the current year. An empty,
                // unparsable or zero month clears the date, and a month above 12 makes the
                // DateTime constructor throw, which leads to a rollback.
                if (int.TryParse(StringFromColumn(certTbl, "MonthFrom"), out month) && month > 0)
                    certTbl.Rows[0]["FishingSeasonFrom"] = new DateTime(DateTime.Now.Year, month, 1);
                else
                    certTbl.Rows[0]["FishingSeasonFrom"] = DBNull.Value;

                // For example, MonthTo 2 becomes the last day of February through DaysInMonth,
                // which is the 29th in a leap year.
                if (int.TryParse(StringFromColumn(certTbl, "MonthTo"), out month) && month > 0)
                    certTbl.Rows[0]["FishingSeasonTo"] = new DateTime(DateTime.Now.Year, month, DateTime.DaysInMonth(DateTime.Now.Year, month));
                else
                    certTbl.Rows[0]["FishingSeasonTo"] = DBNull.Value;

                // The unit row is written before its link and child tables.
                getDataAccessObject(CertUnit, true).Update(certTbl);

                // The fishery link table exists only after getDatenZuFishery, so it is written
                // only when present. The fishing-operator table is not written in this method.
                if (DsDaten.Tables.Contains(CertUnitZuFishery))
                    getDataAccessObject(CertUnitZuFishery, true).Update(DsDaten.Tables[CertUnitZuFishery]);

                getDataAccessObject(CertUnitFAORegion, true).Update(DsDaten.Tables[CertUnitFAORegion]);
                getDataAccessObject(CertUnitRegDev, true).Update(DsDaten.Tables[CertUnitRegDev]);
                getDataAccessObject(CertUnitCatch, true).Update(DsDaten.Tables[CertUnitCatch]);

                this.CommitTran();
            }
            catch
            {
                // Undoes the transaction on any failure and rethrows the original exception.
                this.RollBackTran();

                throw;
            }
        }


        public void UpdateOverViewDel(String pk)
        {
            UpdateOverViewDel(ConvertEx.GuidFromString(pk));
        }

        public void UpdateOverViewDel(Guid pk)
        {
            // Prozedure findet sich im Ordner FLUs
            IDataAccessObject dao = getDataAccessObject(OBJEKTOVERVIEW, true);

            try
            {
                this.BeginnTran();

                // Zuerst muss die CertUnit gelöscht werden (DbCascade löscht den Rest)
                DataTable tbl = DsDaten.Tables[OBJEKTOVERVIEW];

                // Rows.Find needs a primary key on the overview table. The row is deleted locally,
                // and the Update call below sends that deletion.
                DataRow row = tbl.Rows.Find(pk);
                row.Delete();

                dao.Update(tbl);

                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }


        public void UpdateOverViewCopy(String pk)
        {
            UpdateOverViewCopy(ConvertEx.GuidFromString(pk));
        }

        public void UpdateOverViewCopy(Guid pk)
        {
            // Uses the data object named CertificationUnitCopy but hands it the overview table.
            IDataAccessObject dao = getDataAccessObject(OBJEKT + "Copy", true);

            try
            {
                this.BeginnTran();

                DataTable daten = DsDaten.Tables[OBJEKTOVERVIEW];
                DataRow row2Copy = daten.Rows.Find(pk);

                // An Unchanged row carries no pending change, so it is marked Modified and gets
                // passed to the copy object; Added or Modified rows keep their state.
                if (DataRowState.Unchanged.Equals(row2Copy.RowState))
                    row2Copy.SetModified();

                dao.Update(daten);

                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }


        public void UpdateFishingOperatorDel(String pk)
        {
            // Deletes the link row and writes it immediately, outside any transaction; the table
            // must already have been loaded by GetDaten.
            DataTable tab = DsDaten.Tables[CertUnitFishOp];
            DataRow row = tab.Rows.Find(pk);
            row.Delete();
            getDataAccessObject(CertUnitFishOp).Update(tab);
        }


        public bool addCertUnitToFishery(String pk_FisheryZuCertificationUnit)
        {
            // Searches the link table loaded by getDatenSuche; no match returns false without
            // writing anything.
            DataRow[] rows = DsDaten.Tables[CertUnitZuFishery].Select(String.Format("PK_FisheryZuCertificationUnit = '{0}'", pk_FisheryZuCertificationUnit));

            if (rows.Length == 0)
                return false;

            // SetAdded turns the found row into an insert, so Update writes it as a new link;
            // SetAdded throws unless the row is Unchanged.
            rows[0].SetAdded();

            getDataAccessObject(CertUnitZuFishery).Update(rows);

            // Afterwards, the overview is reloaded for that row's fishery.
            getDatenOverview(rows[0]["FK_Fishery"].ToString());

            return true;
        }

        public void addFishingOpToFishery(String fk_FishinOperator)
        {
            DataTable tbl = DsDaten.Tables[CertUnitFishOp];

            // FK_CertificationUnit is not set here; it comes from the column default set in
            // GetDaten.
            DataRow row = tbl.NewRow();
            row["PK_CertificationUnitZuFishingOperator"] = Guid.NewGuid();
            row["FK_FishingOperator"] = new Guid(fk_FishinOperator);
            tbl.Rows.Add(row);

            getDataAccessObject(CertUnitFishOp).Update(tbl);

            // After the immediate write, the table is read again for the current unit and passed
            // to addDsTable with its default restored.
            tbl = getDataAccessObject(CertUnitFishOp).GetDatenSuche(new string[] { this.PK_CertUnit.ToString() });
            tbl.Columns["FK_CertificationUnit"].DefaultValue = this.PK_CertUnit;
            addDsTable(tbl);
        }


        public void createNewFishStock()
        {
            // The owned FishStock loads tables for a new key and returns it. Only the first unit
            // row receives the key, and nothing is saved until Update.
            this.DsDaten.Tables[CertUnit].Rows[0]["FK_FishStock"] = this.objFishStock.createNewFishStock();
        }

        public void createNewFishingOperator()
        {
            // PK_CertUnit is Guid.Empty when no unit row is loaded, and that value is then passed
            // on unchanged.
            this.ObjFishingOperator.createNewWithCertUnit(this.PK_CertUnit);
        }

        /// <summary>
        /// Builds a new unit for pk_Fischery: the unit row, a new fish stock and the fishery link
        /// row. Nothing is written until Update. pk_Fischery and Midetec.eCLib.User.PK_Person must be Guid
        /// strings.
        /// </summary>
        public void CreateNewCertificationUnitRows()
        {
            Guid pk_CertUnit = GuidEx.NewCombGuid();

            // The new key is loaded first, so the tables and their FK_CertificationUnit defaults
            // exist before rows are added to them.
            getDatenZuFishery(pk_CertUnit.ToString(), pk_Fischery);

            DataTable certUnitTbl = Daten.Tables[CertUnit];
            DataRow certUnitRow = certUnitTbl.NewRow();
            certUnitRow["PK_CertificationUnit"] = pk_CertUnit;
            certUnitRow["FK_User"] = new Guid(Midetec.eCLib.User.PK_Person);
            certUnitRow["GearType"] = 0;
            // The stock is created in the owned FishStock, whose rows Update saves before the unit
            // row.
            certUnitRow["FK_FishStock"] = objFishStock.createNewFishStock();
            certUnitTbl.Rows.Add(certUnitRow);

            DataTable fisheryZCUTbl = Daten.Tables[CertUnitZuFishery];
            DataRow fisheryZCURow = fisheryZCUTbl.NewRow();
            fisheryZCURow["PK_FisheryZuCertificationUnit"] = Guid.NewGuid();
            fisheryZCURow["FK_CertificationUnit"] = pk_CertUnit;
            fisheryZCURow["FK_Fishery"] = new Guid(pk_Fischery);
            fisheryZCURow["Timestamp"] = DateTime.Now;
            fisheryZCURow["FK_User"] = new Guid(Midetec.eCLib.User.PK_Person);
            fisheryZCUTbl.Rows.Add(fisheryZCURow);
        }

        private DataTable getSeasons()
        {
            // Builds rows with PK 0 to 12 from the 13 entries of MonthNames for the user's UI
            // culture, so PK 0 holds the first month. new CultureInfo throws if SpracheUI is not a
            // known culture name.
            DataTable tbl = new DataTable("FishingSeason");
            tbl.Columns.Add("PK", typeof(Int32));
            tbl.Columns.Add("Bezeichnung", typeof(String));
            tbl.PrimaryKey = new DataColumn[] { tbl.Columns[0] };

            CultureInfo cl = new CultureInfo(Ticket.User.SpracheUI);

            for (int i = 0; i < 13; i ++)
                tbl.Rows.Add(i, cl.DateTimeFormat.MonthNames[i]);

            return tbl;
        }

        private bool checkForCB()
        {
            bool isCB = false;

            IDataAccessObject dao = getDataAccessObject("ConformationKontrollstelle");
            DataTable tbl = dao.GetDaten();

            // Only the first row with a non-null FK_PersonKST is used, even when several rows
            // match.
            DataRow[] rows = tbl.Select("FK_PersonKST is not null");

            if (rows.Length > 0)
            {
                kst = rows[0]["FK_PersonKST"].ToString();

                isCBMember = "true";
                isCB = true;

                // If the lookup table is loaded and contains that person, its default view is
                // filtered down to that person.
                if (DsMetaDaten.Tables.Contains("hilCodeKST")
                    && DsMetaDaten.Tables["hilCodeKST"].Select("PK_Person ='" + kst + "'").Length > 0)
                    DsMetaDaten.Tables["hilCodeKST"].DefaultView.RowFilter = "PK_Person='" + kst + "'";
            }
            else
            {
                // A negative result is cached as "false", so later reads of IsCBMember skip the
                // query.
                isCBMember = "false";
            }

            return isCB;
        }
    }
}
