/*
 * Loads and saves, for one sales declaration item, the links between processed products and
 * processors. The constructor chooses between the sales and purchase declaration variants and sets
 * the table name, while the data access key is always the sales constant. GetDaten fetches the
 * table on first use and later merges refreshed rows into it, matching rows by two foreign keys,
 * and then merges metadata in. Metadata holds the weight-unit factor table "hilGewichtsEinheit",
 * and Update writes the table in a transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCLib.UmsatzDeklarationLizenzen;

namespace Midetec.eCLib.Umsatzdeklaration
{
    public class UmsatzDeklarationZuVerarbeitungsproduktZuVerarbeiter : eCDataLib, IDataLib
    {
        public const string STR_UmsatzDeklarationZuVerarbeitungsproduktZuVerarbeiter = "UmsatzDeklarationZuVerarbeitungsproduktZuVerarbeiter";
        /// <summary>
        /// Static, so all instances share one metadata set, whichever declaration type they were
        /// built for.
        /// </summary>
        private static DataSet _dsMeta;

        public UmsatzDeklarationZuVerarbeitungsproduktZuVerarbeiter(UmsatzdeklarationTypEnum typ) :
            base()
        {
            // Bezugsdeklaration uses its own table name. Umsatzdeklaration and any other value use
            // the constant name.
            switch (typ)
            {
                case UmsatzdeklarationTypEnum.Bezugsdeklaration:
                    TableName = "BezugsdeklarationZuVerarbeitungsproduktZuVerarbeiter";
                    CheckLanguage(TableName, STR_UmsatzDeklarationZuVerarbeitungsproduktZuVerarbeiter);
                    break;
                case UmsatzdeklarationTypEnum.Umsatzdeklaration:
                default:
                    TableName = STR_UmsatzDeklarationZuVerarbeitungsproduktZuVerarbeiter;
                    break;
            }

        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public override void GetMetaDaten()
        {
            DataSet dsMetaDaten = DsMeta = new DataSet();
            // The lookup table is created under the name "hilGewichtsEinheit", which
            // DtHilEinheitFaktor relies on.
            DataTable dtHilNum1 = getDataAccessObject("EinheitFaktorCmb").GetDaten(new string[] { "2" }, "hilGewichtsEinheit");
            dsMetaDaten.Tables.Add(dtHilNum1);
        }

        public string TableName { get; private set; }

        public DataTable DtHilEinheitFaktor
        {
            get { return DsMetaDaten.Tables["hilGewichtsEinheit"]; }
        }
        public DataTable DtUmsatzDeklarationZuVerarbeitungsproduktZuVerarbeiter
        {
            get { return DsDaten.Tables[TableName]; }
        }

        void IDataLib.GetDaten(string[] param)
        {
        }
        public void GetDaten(Guid pk_UmsatzDeklarationZuUmsatzDeklarationAbsatzPosten, Guid fk_Umsatzdeklaration, Guid fk_UmsatzdeklarationAbsatzPosten, bool nurSpezielle, bool unlockProducts)
        {
            // On the first call the table is missing and is fetched through addDsTable. The two
            // flags are passed as "1" or "0".
            DataTable dt = DsDaten.Tables[TableName];
            if (dt == null)
                addDsTable(STR_UmsatzDeklarationZuVerarbeitungsproduktZuVerarbeiter, TableName, true,
                            pk_UmsatzDeklarationZuUmsatzDeklarationAbsatzPosten.ToString(),
                            fk_Umsatzdeklaration.ToString(),
                            fk_UmsatzdeklarationAbsatzPosten.ToString(),
                            nurSpezielle ? "1" : "0",
                            unlockProducts ? "1" : "0");
            else
                using (DataTable dtz = getDataAccessObject(STR_UmsatzDeklarationZuVerarbeitungsproduktZuVerarbeiter).GetDaten(new string[]{
                            pk_UmsatzDeklarationZuUmsatzDeklarationAbsatzPosten.ToString(),
                            fk_Umsatzdeklaration.ToString(),
                            fk_UmsatzdeklarationAbsatzPosten.ToString(),
                            nurSpezielle ? "1" : "0",
                            unlockProducts ? "1" : "0",
                        }, TableName))
                {
                    // The keys of both tables are temporarily set to the two foreign-key columns,
                    // so Merge matches refreshed rows to existing ones by that pair. For example,
                    // a refreshed (A,P1) updates the existing (A,P1), while its local edits are
                    // kept because preserveChanges is true, and (A,P2) is added. The pair must be
                    // unique in both tables, or setting the key throws. The original key is
                    // restored afterwards.
                    var pky = dt.PrimaryKey;
                    dt.PrimaryKey = new DataColumn[] { dt.Columns["FK_UmsatzDeklarationZuUmsatzDeklarationAbsatzPosten"], dt.Columns["FK_VerarbeitungsproduktZuVerarbeiter"] };
                    dtz.PrimaryKey = new DataColumn[] { dtz.Columns["FK_UmsatzDeklarationZuUmsatzDeklarationAbsatzPosten"], dtz.Columns["FK_VerarbeitungsproduktZuVerarbeiter"] };
                    dt.Merge(dtz, true, MissingSchemaAction.Add);
                    dt.PrimaryKey = pky;
                }
            // Metadata is merged in on both paths, after either the first load or a refresh.
            mergeMetadatenToDsDaten();
        }

        public void Update()
        {
            // The sales constant is the access key even when TableName is the purchase declaration
            // table. A failed write is rolled back and rethrown.
            IDataAccessLayerBase.IDataAccessObject skda = getDataAccessObject(STR_UmsatzDeklarationZuVerarbeitungsproduktZuVerarbeiter, true);
            try
            {
                BeginnTran();
                skda.Update(DtUmsatzDeklarationZuVerarbeitungsproduktZuVerarbeiter);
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
