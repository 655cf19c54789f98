/*
 * Loads, creates and saves one fishing operator, keyed by PK_Person, together with its catching
 * details and, when loaded, its link to a certification unit. GetDaten or GetDatenWithCertUnit
 * fill the tables. createNewWithCertUnit adds a link row and an operator row with an empty key,
 * and the PK_FishingOp setter later moves a chosen key into the operator row, the detail rows and
 * the first link row. Update writes the operator, the details and the link in one transaction.
 */
using System;
using System.Linq;
using ValnoVio.eCInterfaces;
using Midetec.eCLib;
using IDataAccessLayerBase;
using System.Windows.Forms;
using System.Data;
using BusinessLayerBase;


namespace ValnoVio.eCLib.MSC
{
    public class FishingOperator : Midetec.eCLib.eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the metadata set is shared by every FishingOperator instance.
        /// </summary>
        private static DataSet _dsMeta = null;

        private const String FishingOp = "FishingOperator";
        private const String FishingOpCD = "FishingOperatorCatchingDetail";
        private const String FishingOpCertUnit = "CertificationUnitZuFishingOperator";

        private const String FK_Person = "FK_Person";

        public const String OBJEKT = FishingOp;
        public const String OBJEKTSUCHE = "FishingOperatorSuche";

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public bool isNew
        {
            get
            {
                DataTable tbl = DsDaten.Tables[FishingOp];
                if (tbl == null) return false;
                // Unlike CertificationUnit.isNew, any number of rows is accepted here; only the
                // first row's state counts.
                return tbl.Rows.Count > 0 && tbl.Rows[0].RowState == DataRowState.Added;
            }
        }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet meta = this.DsMeta;
            meta.Tables.Add(GetHilfsDaten("FisheryGearType", StDeletedRow.Show));
            meta.Tables.Add(GetHilfsDaten("FisheryVessel", StDeletedRow.Show));
            meta.Tables.Add(GetHilfsDaten("FisheryCatchingUnit", StDeletedRow.Show));
            meta.Tables.Add(GetHilfsDaten("VesselNumber", StDeletedRow.Show));
        }

        public Guid PK_FishingOp
        {
            get
            {
                Guid pk = Guid.Empty;
                // Returns Guid.Empty when the operator table is missing or empty; only the first
                // row is read.
                if (DsDaten.Tables.Contains(FishingOp))
                {
                    DataTable tbl = DsDaten.Tables[FishingOp];

                    if (tbl.Rows.Count > 0)
                        pk = (Guid)tbl.Rows[0]["PK_Person"];
                }
                return pk;
            }
            set
            {
                // Assigning the current key again does nothing, so every row keeps its state.
                if (value.Equals(PK_FishingOp))
                    return;

                DataTable tbl;

                if (DsDaten.Tables.Contains(FishingOp)
                    && (tbl = DsDaten.Tables[FishingOp]).Rows.Count > 0)
                {
                    tbl.Rows[0]["PK_Person"] = value;
                    // AcceptChanges clears pending changes on every row of this table, because
                    // SetAdded works only on an Unchanged row. The row is then inserted under the
                    // new key instead of updating the old one.
                    tbl.AcceptChanges();
                    tbl.Rows[0].SetAdded();
                }

                if (DsDaten.Tables.Contains(FishingOpCD))
                {
                    if ((tbl = DsDaten.Tables[FishingOpCD]).Rows.Count > 0)
                    {
                        // Setting FK_Person makes the existing detail rows Modified, so they are
                        // written as updates; added and deleted rows keep their state. The default
                        // gives new detail rows the new key.
                        foreach (DataRow row in tbl.Rows)
                        {
                            // Deleted rows are skipped, because writing a field of a deleted row
                            // throws.
                            if (row.RowState == DataRowState.Deleted)
                                continue;
                            // A Modified row is accepted first, so its current values become the
                            // originals before the key change.
                            if (row.RowState == DataRowState.Modified)
                                row.AcceptChanges();
                            row[FK_Person] = value;
                        }
                    }
                    // The default is set even when there are no detail rows yet.
                    tbl.Columns[FK_Person].DefaultValue = value;
                }

                if (DsDaten.Tables.Contains(FishingOpCertUnit)
                    && (tbl = DsDaten.Tables[FishingOpCertUnit]).Rows.Count > 0)
                {
                    // Only the first link row receives the new operator key.
                    tbl.Rows[0]["FK_FishingOperator"] = value;
                }
            }
        }

        public void GetDaten(String[] param)
        {
            addDsTable(getDataAccessObject(FishingOp).GetDaten(param));

            DataTable tbl = getDataAccessObject(FishingOpCD).GetDaten(param);
            // param[0] must be a Guid string; it becomes the default FK_Person of new detail rows,
            // which also get the fixed FK_CatchingUnit default below.
            tbl.Columns[FK_Person].DefaultValue = new Guid(param[0]);
            tbl.Columns["FK_CatchingUnit"].DefaultValue = 3041177;
            addDsTable(tbl);

            if (!DsDaten.Tables.Contains(DsMeta.Tables[0].TableName))
                DsDaten.Merge(DsMeta);
        }

        public void GetDatenWithCertUnit(params String[] param)
        {
            // The link table is read with all parameters; the operator tables are then read with
            // param[0] alone.
            addDsTable(getDataAccessObject(FishingOpCertUnit).GetDaten(param));

            GetDaten(new String[] { param[0] });
        }

        public void GetDatenSuche(params String[] param)
        {
            DataTable tab = getDataAccessObject(FishingOp).GetDatenSuche(param);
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

                getDataAccessObject(FishingOp, true).Update(DsDaten.Tables[FishingOp]);
                getDataAccessObject(FishingOpCD, true).Update(DsDaten.Tables[FishingOpCD]);
                // The link table is written only when it has been loaded.
                if (DsDaten.Tables.Contains(FishingOpCertUnit))
                    getDataAccessObject(FishingOpCertUnit, true).Update(DsDaten.Tables[FishingOpCertUnit]);

                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();

                throw;
            }
        }

        public void createNewWithCertUnit(Guid fk_CertUnit)
        {
            // The operator starts with Guid.Empty as its key; the PK_FishingOp setter later
            // replaces it in this row and in the link row.
            Guid pk_FishingOp = Guid.Empty;

            GetDatenWithCertUnit(new String[] { fk_CertUnit.ToString(), pk_FishingOp.ToString() });

            DataTable tab = DsDaten.Tables[FishingOpCertUnit];

            DataRow row = tab.NewRow();

            row["PK_CertificationUnitZuFishingOperator"] = Guid.NewGuid();
            row["FK_CertificationUnit"] = fk_CertUnit;
            row["FK_FishingOperator"] = pk_FishingOp;
            // Ticket.User.PK_Person must be a Guid string, or new Guid throws.
            row["FK_User"] = new Guid(Ticket.User.PK_Person);
            tab.Rows.Add(row);

            tab = DsDaten.Tables[FishingOp];

            row = tab.NewRow();
            row["PK_Person"] = pk_FishingOp;
            row["FK_User"] = new Guid(Ticket.User.PK_Person);
            tab.Rows.Add(row);
        }

        public bool showDetail()
        {
            // Reads the first operator row, so at least one row must be loaded. Returns true only
            // when FK_CatchingUnit is non-null and equals the fixed code below.
            Object catchingUnit = DsDaten.Tables[FishingOp].Rows[0]["FK_CatchingUnit"];
            return catchingUnit != DBNull.Value && Convert.ToInt32(catchingUnit) == 5000160;
        }
    }
}
