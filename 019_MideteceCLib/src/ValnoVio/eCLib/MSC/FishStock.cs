/*
 * Loads, creates and saves one fish stock together with its regional-division and fishery-region
 * child tables in the inherited DsDaten set. GetDaten fills the three tables for a stock key and
 * sets each child table's FK_FishStock default to that key. createNewFishStock and
 * LoadFishStockTemplate build a new stock on top of GetDaten, and Update writes all three tables
 * in one transaction. CertificationUnit owns one instance and reads PK_FishStock to link its unit
 * row.
 */
using System;
using System.Data;
using System.Linq;
using Midetec.Core;
using ValnoVio.eCInterfaces;
using Midetec.eCLib;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace ValnoVio.eCLib.MSC
{
    public class FishStock : Midetec.eCLib.eCDataLib, IDataLib
    {
        public const String OBJEKT = "FishStock";

        public const String OBJEKTSUCHE = "FishStockSearch";


        public const String FISHSTOCK = "FishStock";

        private const String FishStockRegDev = "FisheryRegionalDevision";
        private const String FishStockFAOReg = "FishStockZuFisheryRegion";

        /// <summary>
        /// Static, so the metadata set is shared by every FishStock instance.
        /// </summary>
        private static DataSet _dsMeta = null;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Guid PK_FishStock
        {
            get
            {
                Guid pk = Guid.Empty;
                DataTable tbl;
                // Returns Guid.Empty unless the stock table is loaded and has a row; only the
                // first row counts.
                if (DsDaten.Tables.Contains(FISHSTOCK) && (tbl = Daten.Tables[FISHSTOCK]) != null && tbl.Rows.Count > 0)
                    pk = (Guid)tbl.Rows[0]["PK_FishStock"];
                return pk;
            }
        }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet meta = this.DsMeta;
            meta.Tables.Add(GetHilfsDatenLeer("FisheryRegion", StDeletedRow.Show));
            IDataAccessObject dao1 = this.getDataAccessObject("KulturStammSuche");
            meta.Tables.Add(dao1.GetDaten(new string[] { null, null, "0", null, "0" }));
        }

        public void GetDaten(String[] param)
        {
            // param[0] must be a Guid string, since the defaults below parse it.
            addDsTable(FISHSTOCK, param);
            // The data object named FisheryRegionalDevision is read with a null first parameter
            // and the stock key second. It is stored under the table name
            // FishStockRegionalDevision, and all later access uses that name.
            addDsTable(FishStockRegDev, "FishStockRegionalDevision", false, new string[] { null, param[0] });
            DsDaten.Tables["FishStockRegionalDevision"].Columns["FK_FishStock"].DefaultValue = new Guid(param[0]);
            addDsTable(getDataAccessObject(FishStockFAOReg).GetDaten(param));
            DsDaten.Tables[FishStockFAOReg].Columns["FK_FishStock"].DefaultValue = new Guid(param[0]);
            if (!DsDaten.Tables.Contains(DsMeta.Tables[0].TableName))
                DsDaten.Merge(DsMeta);
        }

        public Guid createNewFishStock()
        {
            // Loads with the new key so the tables and child defaults exist, then adds a stock row
            // holding only its key. Nothing is saved until Update, and the key is returned for the
            // caller's foreign key.
            Guid pk_FS = GuidEx.NewCombGuid();

            GetDaten(new String[] { pk_FS.ToString() });

            DataTable fishTab = Daten.Tables[FISHSTOCK];

            DataRow fishRow = fishTab.NewRow();
            fishRow["PK_FishStock"] = pk_FS;
            fishTab.Rows.Add(fishRow);

            return pk_FS;
        }

        public void LoadFishStockTemplate(String pk_template)
        {
            Guid pk_FS = createNewFishStock();

            // The template must exist, because Rows[0] of its stock table is read. An unknown key
            // throws after the new stock is already in DsDaten.
            DataTable fishStockTable = getDataAccessObject(FISHSTOCK).GetDaten(pk_template);
            DataTable resFishDevtTable = getDataAccessObject(FishStockRegDev).GetDaten(new string[] { null, pk_template });
            DataTable faoFishDevTable = getDataAccessObject(FishStockFAOReg).GetDaten(pk_template);

            DataRow row = DsDaten.Tables[FISHSTOCK].Rows[0];

            row["StockName"] = fishStockTable.Rows[0]["StockName"];
            row["FK_KulturStamm"] = fishStockTable.Rows[0]["FK_KulturStamm"];
            row["LocalDevision"] = fishStockTable.Rows[0]["LocalDevision"];
            row["SpawningTime"] = fishStockTable.Rows[0]["SpawningTime"];
            row["SpawningText"] = fishStockTable.Rows[0]["SpawningText"];
            row["Anmerkung"] = fishStockTable.Rows[0]["Anmerkung"];
            row["Wissenschaftlich"] = fishStockTable.Rows[0]["Wissenschaftlich"];
            // Vorlage records the template's key on the copy.
            row["Vorlage"] = fishStockTable.Rows[0]["PK_FishStock"];
            row["FK_User"] = new Guid(Ticket.User.PK_User);
            row["TimeStamp"] = DateTime.Now;

            // Jetzt alle Daten mergen
            foreach (DataRow newRow in resFishDevtTable.Rows)
                DsDaten.Tables["FishStockRegionalDevision"].Rows.Add(newRow.ItemArray);

            foreach (DataRow newRow in faoFishDevTable.Rows)
                DsDaten.Tables[FishStockFAOReg].Rows.Add(newRow.ItemArray);

            // Every row in both child tables, copied ones included, gets a new primary key, the
            // new stock key, the current time and the user. The copies therefore insert as new
            // rows tied to the new stock, not to the template.
            foreach (DataRow row2Check in DsDaten.Tables["FishStockRegionalDevision"].Rows)
            {
                row2Check["PK_FisheryRegionalDevision"] = Guid.NewGuid();
                row2Check["FK_FishStock"] = pk_FS;
                row2Check["TimeStamp"] = DateTime.Now;
                row2Check["FK_User"] = new Guid(Ticket.User.PK_User);
            }
            DsDaten.Tables["FishStockRegionalDevision"].Columns["FK_FishStock"].DefaultValue = pk_FS;

            foreach (DataRow row2Check in DsDaten.Tables[FishStockFAOReg].Rows)
            {
                row2Check["PK_FishStockZuFisheryRegion"] = Guid.NewGuid();
                row2Check["FK_FishStock"] = pk_FS;
                row2Check["TimeStamp"] = DateTime.Now;
                row2Check["FK_User"] = new Guid(Ticket.User.PK_User);
            }
            DsDaten.Tables[FishStockFAOReg].Columns["FK_FishStock"].DefaultValue = pk_FS;
        }

        public void GetDatenSuche(params String[] param)
        {
            DataTable tab = getDataAccessObject(FISHSTOCK).GetDatenSuche(param);
            // Search rows are renamed to FishStockSearch, so they sit in DsDaten beside the
            // FishStock table under their own name.
            tab.TableName = OBJEKTSUCHE;
            addDsTable(tab);
            if (!DsDaten.Tables.Contains(DsMeta.Tables[0].TableName))
                DsDaten.Merge(DsMeta);
        }

        public void Update()
        {
            try
            {
                this.BeginnTran();

                // The stock table is written before the two child tables that carry its key; any
                // failure rolls back and rethrows.
                getDataAccessObject(FISHSTOCK, true).Update(DsDaten.Tables[FISHSTOCK]);
                getDataAccessObject(FishStockRegDev, true).Update(DsDaten.Tables["FishStockRegionalDevision"]);
                getDataAccessObject(FishStockFAOReg, true).Update(DsDaten.Tables[FishStockFAOReg]);

                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();

                throw;
            }
        }
    }
}
