/*
 * Loads one table named by the class constant and its lookup tables, then saves that table. The
 * lookup tables live in a DataSet held in a static field. GetMetaDaten fills that DataSet with an
 * empty helper table and a combo table, which HilUmsatzDeklarationProduktKategorieCmb reads back.
 * GetDaten adds the main table and sets default values for new rows, and Update writes the table
 * inside a transaction.
 */
using System.Data;
using Midetec.Core.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
    public class DefaultVerarbeitungsprodukt : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class reads and replaces the same metadata DataSet
        /// through _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;
        public DefaultVerarbeitungsprodukt() : base() {}
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        public const string _DefaultVerarbeitungsprodukt = "DefaultVerarbeitungsprodukt";

        public override void GetMetaDaten()
        {
            // Assigning a new DataSet here replaces the metadata seen by all instances, not just
            // this one.
            DataSet ds = DsMeta = new DataSet();
            // Called with an empty parameter array; the second argument is the table name that
            // HilUmsatzDeklarationProduktKategorieCmb later looks up in DsMetaDaten.
            DataTable tbl = getDataAccessObject("UmsatzDeklarationProduktKategorieCmb").GetDaten(new string[0], "hilUmsatzDeklarationProduktKategorieCmb");
            ds.Tables.Add(
                GetHilfsDatenLeer("UmsatzdeklarationTyp", StDeletedRow.Hide )
            );
            ds.Tables.Add(
                tbl
            );
        }

        public DataTable DtDefaultVerarbeitungsprodukt
        {
            get { return DsDaten.Tables[_DefaultVerarbeitungsprodukt]; }
        }

        public DataTable HilUmsatzDeklarationProduktKategorieCmb
        {
            get { return DsMetaDaten.Tables["hilUmsatzDeklarationProduktKategorieCmb"]; }
        }

        /// <summary>
        /// Explicit interface member with an empty body, so a call through IDataLib loads nothing;
        /// the parameterless GetDaten below does the loading.
        /// </summary>
        void IDataLib.GetDaten(string[] param) { }

        public void GetDaten()
        {
            DataTable tbl = addDsTable(_DefaultVerarbeitungsprodukt);
            RegisterAutoSetPK(tbl);
            tbl.Columns["Importprodukt"].DefaultValue = false;
            tbl.Columns["Eigenesprodukt"].DefaultValue = false;
            tbl.Columns["Markenproduktion"].DefaultValue = false;
            tbl.Columns["Handelsprodukt"].DefaultValue = false;
            tbl.Columns["WelvoVia"].DefaultValue = false;
            tbl.Columns["Info1"].DefaultValue = false;
            tbl.Columns["Info2"].DefaultValue = false;
            tbl.Columns["SetDateActivated"].DefaultValue = false;

            // Verarbeitungsprodukt is the only flag here that defaults to true for new rows; every
            // other flag above defaults to false.
            tbl.Columns["Verarbeitungsprodukt"].DefaultValue = true;
            tbl.Columns["Hofverarbeitungsprodukt"].DefaultValue = false;

            DataTable tbl1 = addDsTable("UmsatzDeklarationProduktKategorieCmb");
            // The foreign key default comes from the first row only, and only when the table has
            // rows; on an empty result the column keeps its previous default.
            if (tbl1.Rows.Count > 0)
            {
                tbl.Columns["FK_UmsatzDeklarationAbsatzPosten"].DefaultValue = tbl1.Rows[0]["PK_UmsatzDeklarationAbsatzPosten"];
            }
        }

        public void Update()
        {
            IDataAccessObject ida = getDataAccessObject(_DefaultVerarbeitungsprodukt, true);
            // If the update throws, the transaction is rolled back and the exception is rethrown
            // with its original stack.
            try
            {
                BeginnTran();
                ida.Update(DtDefaultVerarbeitungsprodukt);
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
