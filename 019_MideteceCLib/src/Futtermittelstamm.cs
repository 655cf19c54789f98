/*
 * Loads one Futtermittelstamm selection with its three dependent tables (AlterNativerCode,
 * StatusHistory and StatusWelvoViaHistory), joins them by PK_Futtermittelstamm and saves all four
 * in one transaction. GetDaten builds a temporary DataSet with relations, clears DsDaten and
 * merges that set and the meta tables into it. Update addresses the four tables by position, so
 * their order in DsDaten must match the load order.
 */
using System.Data;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    /// <summary>
    /// Futtermittelstamm Zusammenfassung: FKT-901-0056-01: Futtermittelstamm 
    /// </summary>
    public class Futtermittelstamm : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Futtermittelstamm()
        {
        }
        public Futtermittelstamm(string objectName) : base(objectName)
        {
        }
        public Futtermittelstamm(string[] objectName) : base(objectName)
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds;
            ds = DsMeta;

            // Hilfsdaten aus Dal holen
            ds.Tables.Add(GetHilfsDaten("FuttermittelArt", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("CodeArt", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("StatusArt", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("GrundfutterTyp", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("FutterKategorie", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("AusgabeKategorie", StDeletedRow.Show));
        }

        public void GetDaten(string[] param)
        {
            var ds = new DataSet();

            IDataAccessLayerBase.IDataAccessObject iData1;
            iData1 = this.getDataAccessObject("Futtermittelstamm");

            IDataAccessLayerBase.IDataAccessObject iData2;
            iData2 = this.getDataAccessObject("AlterNativerCodeZuFuttermittelstamm");

            IDataAccessLayerBase.IDataAccessObject iData3;
            iData3 = this.getDataAccessObject("StatusHistoryZuFuttermittelstamm");

            IDataAccessLayerBase.IDataAccessObject iData4;
            iData4 = this.getDataAccessObject("StatusWelvoViaHistoryZuFuttermittelstamm");

            // Each of the four queries receives the same param array.
            ds.Tables.Add(iData1.GetDaten(param));
            ds.Tables.Add(iData2.GetDaten(param));
            ds.Tables.Add(iData3.GetDaten(param));
            ds.Tables.Add(iData4.GetDaten(param));

            // Relations.Add with default arguments also creates a unique constraint on
            // PK_Futtermittelstamm and foreign key constraints on the child tables, so a child row
            // without a matching parent makes the add throw.
            ds.Relations.Add("FuttermittelAlterNativerCode",
                     ds.Tables["Futtermittelstamm"].Columns["PK_Futtermittelstamm"], ds.Tables["AlterNativerCodeZuFuttermittelstamm"].Columns["FK_Futtermittelstamm"]);

            ds.Relations.Add("FuttermittelStatusHistory",
                    ds.Tables["Futtermittelstamm"].Columns["PK_Futtermittelstamm"], ds.Tables["StatusHistoryZuFuttermittelstamm"].Columns["FK_Futtermittelstamm"]);

            ds.Relations.Add("FuttermittelStatusWelvoViaHistory",
                    ds.Tables["Futtermittelstamm"].Columns["PK_Futtermittelstamm"], ds.Tables["StatusWelvoViaHistoryZuFuttermittelstamm"].Columns["FK_Futtermittelstamm"]);

            DsMetaDaten.Merge(MetaDaten);

            this.DsDaten.Clear();
            this.DsDaten.Merge(ds);
            this.DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            // All four access objects are obtained before the transaction starts, so a failure
            // here leaves no transaction open.
            IDataAccessLayerBase.IDataAccessObject iData1 = this.getDataAccessObject("Futtermittelstamm", true);
            IDataAccessLayerBase.IDataAccessObject iData2 = this.getDataAccessObject("AlterNativerCodeZuFuttermittelstamm", true);
            IDataAccessLayerBase.IDataAccessObject iData3 = this.getDataAccessObject("StatusHistoryZuFuttermittelstamm", true);
            IDataAccessLayerBase.IDataAccessObject iData4 = this.getDataAccessObject("StatusWelvoViaHistoryZuFuttermittelstamm", true);

            try
            {
                this.BeginnTran();
                // The parent table is written first, then its three child tables in load order.
                iData1.Update(this.DsDaten.Tables[0]);
                iData2.Update(this.DsDaten.Tables[1]);
                iData3.Update(this.DsDaten.Tables[2]);
                iData4.Update(this.DsDaten.Tables[3]);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                // The bare throw rethrows with the original stack trace after the rollback.
                throw;
            }
        }
    }
}
