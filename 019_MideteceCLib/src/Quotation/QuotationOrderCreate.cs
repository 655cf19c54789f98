/*
 * Groups a quotation's service rows into order rows, one group per KonzertSaison, inside the
 * in-memory DsDaten set, and then saves the source table. GetDaten or GetDatenForAdditionalService
 * loads the source rows, builds the KZA, KZANew and KZAChild tables and the "KZAChild" relation,
 * and then runs CalculateOrders. CalculateOrders sends each source row through UpdateKZA, which
 * either picks an existing order through CanAssign or makes one with CreateOrder. Assign then
 * moves the row into KZAChild. UnAssign, RecalculateMandatedTime and ClearUnusedOrders edit that
 * grouping afterwards. GetMetaDaten must have run first, because CreateOrder reads Reihung from
 * its hilKonzertSaison table.
 */
using System;
using System.Data;
using System.Linq;

using Midetec.Core;
using ValnoVio.eCInterfaces;

using IDataAccessLayerBase;

namespace Midetec.eCLib.Quotation
{
    /// <summary>
    /// Creates the orders of a quotation from its service items.
    /// </summary>
    public class QuotationOrderCreate : eCDataLib, IDataLib
    {
        /// <summary>
        /// Names used both as table names in DsDaten and as access-object names passed to
        /// getDataAccessObject and addDsTable.
        /// </summary>
        public const string STR_QuotationOrderCreate = "QuotationOrderCreate";
        public const string STR_QuotationOrderCreateAdditionalService = "QuotationOrderCreateAdditionalService";
        public const string STR_QuotationOrderCreateKZAChild = "QuotationOrderCreateKZAChild";
        public const string STR_QuotationOrderCreateKZA = "QuotationOrderCreateKZA";
        public const string STR_QuotationOrderCreateKZANew = "QuotationOrderCreateKZANew";




        /// <summary>
        /// Static, so the meta DataSet is shared by every instance: one GetMetaDaten call serves
        /// all of them, and a later call replaces it for all.
        /// </summary>
        static private DataSet _dsMeta = null;
        protected override DataSet _DsMeta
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

        public override void GetMetaDaten()
        {
            #region create metachema
            // The three lookup tables are renamed so that other members can reach them by fixed
            // names. CreateOrder calls Rows.Find on hilKonzertSaison, which needs that table to
            // carry a primary key.
            DsMeta = new DataSet();

            DataSet ds = DsMeta;


            IDataAccessObject doKonZertSaisonCmb = this.getDataAccessObject("KonZertSaisonCmb");
            DataTable dtKonzertSaison = doKonZertSaisonCmb.GetDaten();
            dtKonzertSaison.TableName = "hilKonzertSaison";
            ds.Tables.Add(dtKonzertSaison);

            IDataAccessObject doControlType = this.getDataAccessObject("AlleKontrollArten");
            DataTable dtKontrollArten = doControlType.GetDaten();
            dtKontrollArten.TableName = "hilKontrollArten";
            ds.Tables.Add(dtKontrollArten);

            IDataAccessObject doKonzertDienstleistung = this.getDataAccessObject("KonzertDienstleistungCmb");
            DataTable dtKonzertDienstleistung = doKonzertDienstleistung.GetDaten();
            dtKonzertDienstleistung.TableName = "hilKonzertDienstleistung";
            ds.Tables.Add(dtKonzertDienstleistung);
            #endregion
        }

        #region properties
        public DataTable DT_QuotationOrderCreate
        {
            get
            {
                return DsDaten.Tables[QuotationOrderCreate.STR_QuotationOrderCreate];
            }
        }

        public DataTable DT_QuotationOrderCreateKZA
        {
            get
            {
                return DsDaten.Tables[QuotationOrderCreate.STR_QuotationOrderCreateKZA];
            }
        }

        public DataTable DT_QuotationOrderCreateKZANew
        {
            get
            {
                return DsDaten.Tables[QuotationOrderCreate.STR_QuotationOrderCreateKZANew];
            }
        }

        public DataTable DT_QuotationOrderCreateKZAChild
        {
            get
            {
                return DsDaten.Tables[QuotationOrderCreate.STR_QuotationOrderCreateKZAChild];
            }
        }
        #endregion

        public void GetDaten(Guid PK_Quotation)
        {
            // The source table must be added before the Clone below, because KZAChild copies its
            // schema, including the FK_KZA column that the relation uses.
            addDsTable(QuotationOrderCreate.STR_QuotationOrderCreate, new string[] { GuidEx.ToSelParamStr(PK_Quotation) });
            var dtKZA = new System.Data.DataTable(QuotationOrderCreate.STR_QuotationOrderCreateKZA);
            dtKZA.Columns.Add("PK_KZA", typeof(Guid));
            dtKZA.Columns.Add("FK_KonzertSaison", typeof(Guid));
            dtKZA.Columns.Add("PlanStartDate", typeof(DateTime));
            dtKZA.Columns.Add("TargetDate", typeof(DateTime));
            var colKZADauer = dtKZA.Columns.Add("Kontrolldauer", typeof(decimal));
            // A default of 0 lets UpdateKZA add a duration to a fresh order without meeting
            // DBNull.
            colKZADauer.DefaultValue = 0;
            dtKZA.Columns.Add("KontrolleVon", typeof(DateTime));
            dtKZA.Columns.Add("KontrolleBis", typeof(DateTime));
            dtKZA.Columns.Add("Reihung", typeof(int));
            this.addDsTable(dtKZA);
            
            var dtKZANew = new System.Data.DataTable(QuotationOrderCreate.STR_QuotationOrderCreateKZANew);
            dtKZANew.Columns.Add("PK_KZA", typeof(Guid));
            dtKZANew.Columns.Add("FK_KonzertSaison", typeof(Guid));
            dtKZANew.Columns.Add("PlanStartDate", typeof(DateTime));
            dtKZANew.Columns.Add("TargetDate", typeof(DateTime));
            this.addDsTable(dtKZANew);

            // Clone copies only the columns and constraints, not the rows, so KZAChild starts
            // empty and can take whole rows from the source by ItemArray.
            var dtKZAChild = DT_QuotationOrderCreate.Clone();
            dtKZAChild.TableName = QuotationOrderCreate.STR_QuotationOrderCreateKZAChild;
            this.addDsTable(dtKZAChild);

            // This Relations.Add overload also creates constraints. PK_KZA must be unique, and
            // every KZAChild row's FK_KZA must match an existing KZA row or be null, which is why
            // Assign sets the key before it copies the row.
            DsDaten.Relations.Add("KZAChild", dtKZA.Columns["PK_KZA"], dtKZAChild.Columns["FK_KZA"]);
            CalculateOrders();
            // Adds one blank KZANew row whose FK_KonzertSaison is Guid.Empty.
            CreateOrderNewTempl(Guid.Empty);
        }

        public void GetDatenForAdditionalService(Guid PK_Quotation)
        {
            // Same steps as GetDaten. The only difference is this addDsTable call, which also
            // passes STR_QuotationOrderCreateAdditionalService.
            addDsTable(QuotationOrderCreate.STR_QuotationOrderCreateAdditionalService, QuotationOrderCreate.STR_QuotationOrderCreate, true, new string[] { GuidEx.ToSelParamStr(PK_Quotation) });
            var dtKZA = new System.Data.DataTable(QuotationOrderCreate.STR_QuotationOrderCreateKZA);
            dtKZA.Columns.Add("PK_KZA", typeof(Guid));
            dtKZA.Columns.Add("FK_KonzertSaison", typeof(Guid));
            dtKZA.Columns.Add("PlanStartDate", typeof(DateTime));
            dtKZA.Columns.Add("TargetDate", typeof(DateTime));
            var colKZADauer = dtKZA.Columns.Add("Kontrolldauer", typeof(decimal));
            colKZADauer.DefaultValue = 0;
            dtKZA.Columns.Add("KontrolleVon", typeof(DateTime));
            dtKZA.Columns.Add("KontrolleBis", typeof(DateTime));
            dtKZA.Columns.Add("Reihung", typeof(int));
            this.addDsTable(dtKZA);

            var dtKZANew = new System.Data.DataTable(QuotationOrderCreate.STR_QuotationOrderCreateKZANew);
            dtKZANew.Columns.Add("PK_KZA", typeof(Guid));
            dtKZANew.Columns.Add("FK_KonzertSaison", typeof(Guid));
            dtKZANew.Columns.Add("PlanStartDate", typeof(DateTime));
            dtKZANew.Columns.Add("TargetDate", typeof(DateTime));
            this.addDsTable(dtKZANew);

            var dtKZAChild = DT_QuotationOrderCreate.Clone();
            dtKZAChild.TableName = QuotationOrderCreate.STR_QuotationOrderCreateKZAChild;
            this.addDsTable(dtKZAChild);

            DsDaten.Relations.Add("KZAChild", dtKZA.Columns["PK_KZA"], dtKZAChild.Columns["FK_KZA"]);
            CalculateOrders();
            CreateOrderNewTempl(Guid.Empty);
        }

        private void CalculateOrders()
        {
            if (DT_QuotationOrderCreate.Rows.Count == 0)
                return;   

            // Select returns a snapshot array of the non-deleted rows. Assign deletes each row
            // from this table while the loop runs, so looping over Rows directly would change the
            // collection under the enumerator.
            var rows = DT_QuotationOrderCreate.Select("", "", System.Data.DataViewRowState.CurrentRows );
            

            foreach (var row in rows)
            {
                this.UpdateKZA(row);
            }
        }

        /// <summary>
        /// Rebuilds each order's Kontrolldauer from its child rows the same way UpdateKZA builds
        /// it: the first child adds EinzelDauer, and every later child adds ZusatzDauer. For
        /// example, children (EinzelDauer 5, ZusatzDauer 2) then (EinzelDauer 4, ZusatzDauer 1)
        /// give 5 + 1 = 6. An order with no children gets 0.
        /// </summary>
        public void RecalculateMandatedTime()
        {
            foreach (DataRow itemRow in DT_QuotationOrderCreateKZA.Rows)
            {
                Decimal duration = 0;
                Guid PK_KZA = itemRow.Field<Guid>("PK_KZA");
                bool SelfAssessment = true;
                foreach (var row in DT_QuotationOrderCreateKZAChild.Select(String.Format("FK_KZA = '{0}'", PK_KZA)))
                {
                    if (SelfAssessment)
                        duration += row.Field<Decimal>("EinzelDauer");
                    else
                        duration += row.Field<Decimal>("ZusatzDauer");
                    // Despite its name, this flag only marks the first child seen. It is not read
                    // from the row.
                    SelfAssessment = false;
                }

                itemRow["Kontrolldauer"] = duration;
            }
        }

        /// <summary>
        /// First fit. The row goes into the first order of the same KonzertSaison that CanAssign
        /// accepts and adds its ZusatzDauer there. Otherwise a new order is created and the row
        /// adds its EinzelDauer. The casts throw if any of the three key columns holds DBNull.
        /// </summary>
        public void UpdateKZA(DataRow row)
        {
            var PK_KonzertDienstleistung = (Guid)row["FK_KonzertDienstleistung"];
            var PK_KontrollArt = (Guid)row["FK_KontrollArt"];
            var PK_KonzertSaison = (Guid)row["FK_KonzertSaison"];

            //get all rows in the orders for the given KonzertSaison
            System.Data.DataRow[] rowsKZA = DT_QuotationOrderCreateKZA.Select(String.Format("FK_KonzertSaison = '{0}'", PK_KonzertSaison) , "", System.Data.DataViewRowState.CurrentRows);

            bool isAssigned = false;
            foreach (var rowKZA in rowsKZA)
            {
                //check if we can assign the row
                if (this.CanAssign(row, rowKZA))
                {
                    // The duration is added before Assign runs. Assign checks CanAssign again, but
                    // that check matches the one just made, so the two stay consistent.
                    rowKZA["Kontrolldauer"] = rowKZA.Field<decimal>("Kontrolldauer") + row.Field<decimal>("ZusatzDauer");
                    //create assignment
                    this.Assign(row, rowKZA);
                    isAssigned = true;
                    break;
                }
            }

            //check if it's already assigned
            if (!isAssigned)
            {
                //create new order for this KonzertSaison
                System.Data.DataRow rowKZA = CreateOrder(PK_KonzertSaison);
                rowKZA["Kontrolldauer"] = rowKZA.Field<decimal>("Kontrolldauer") + row.Field<decimal>("EinzelDauer");
                //create assignment
                this.Assign(row, rowKZA);
                isAssigned = true;
            }
        }

        /// <summary>
        /// Moves a source row into KZAChild under rowKZA and returns false when CanAssign rejects
        /// it. A source row that already carries an FK_KZA with no matching order passes that key,
        /// and its TargetDate, to the order. This replaces the Guid that CreateOrder generated.
        /// </summary>
        public bool Assign(DataRow row, DataRow rowKZA)
        {
            //double-check if we can assign        
            if (!CanAssign( row, rowKZA))
                return false;

            System.Data.DataRow[] rowsOrderExisting = DT_QuotationOrderCreateKZA.Select(string.Format("PK_KZA = '{0}'", row["FK_KZA"]));

            if (row["FK_KZA"] != DBNull.Value && rowsOrderExisting.Length == 0)
            {
                //this is the new order, set the key
                rowKZA["PK_KZA"] = row["FK_KZA"];
                rowKZA["TargetDate"] = row["TargetDate"];
            }
            else
            {
                //update the key
                row["FK_KZA"] = rowKZA["PK_KZA"];
            }
            // With false, the loaded row keeps an Added or Modified state rather than being
            // accepted. Because FK_KZA is set above, the relation constraint finds its parent.
            DT_QuotationOrderCreateKZAChild.LoadDataRow(row.ItemArray, false);
            // A row that was added in memory disappears from the source table, while a row loaded
            // from the database stays as Deleted.
            row.Delete();
            return true;
        }

        /// <summary>
        /// Reverse of Assign for a KZAChild row: it copies the row back to the source table with no
        /// order key, then deletes the child. The order's Kontrolldauer is left unchanged, and
        /// RecalculateMandatedTime can rebuild it.
        /// </summary>
        public void UnAssign(DataRow row)
        {
            row["FK_KZA"] = System.DBNull.Value;
            this.DT_QuotationOrderCreate.LoadDataRow(row.ItemArray, false);
            row.Delete();
        }

        /// <summary>
        /// Guid.Empty gets Reihung 0. Any other id copies Reihung from hilKonzertSaison, and an id
        /// missing there makes Find return null so the indexer throws.
        /// </summary>
        public DataRow CreateOrder(Guid FK_KonzertSaison)
        {
            var newKZARow = this.DT_QuotationOrderCreateKZA.NewRow();
            //set the primary key - this will be stored in the orders as a reference
            newKZARow["PK_KZA"] = Guid.NewGuid();
            newKZARow["FK_KonzertSaison"] = FK_KonzertSaison;
            if (FK_KonzertSaison == Guid.Empty)
                newKZARow["Reihung"] = 0;
            else
                newKZARow["Reihung"] = this.DsMeta.Tables["hilKonzertSaison"].Rows.Find(FK_KonzertSaison)["Reihung"];
            DT_QuotationOrderCreateKZA.Rows.Add(newKZARow);

            return newKZARow;
        }

        /// <summary>
        /// Adds a row only to KZANew, which has no relation or duration columns, so it never takes
        /// children.
        /// </summary>
        public DataRow CreateOrderNewTempl(Guid FK_KonzertSaison)
        {
            var newKZARow = this.DT_QuotationOrderCreateKZANew.NewRow();
            //set the primary key - this will be stored in the orders as a reference
            newKZARow["PK_KZA"] = Guid.NewGuid();
            newKZARow["FK_KonzertSaison"] = FK_KonzertSaison;
            DT_QuotationOrderCreateKZANew.Rows.Add(newKZARow);

            return newKZARow;
        }



        /// <summary>
        /// Rules, checked against the order's current children: the row and the order must share a
        /// KonzertSaison. A self-assessment row needs an empty order. Any other row needs the order
        /// to have no child with the same FK_KonzertDienstleistung and no child with a different
        /// flag. For example, an order holding one non-self-assessment row for service A accepts a
        /// service B row but rejects another A row or a self-assessment row.
        /// </summary>
        public bool CanAssign(DataRow row, DataRow rowKZA)
        {
            System.Data.DataRow[] rows = rowKZA.GetChildRows("KZAChild");
            //we can only assign rows in the same KonzertSaison
            if ((Guid)rowKZA["FK_KonzertSaison"] != (Guid)row["FK_KonzertSaison"])
                return false;

            //if so we need some additional checks
            bool SelfAssessment = (bool)row["Selfassessment"];
            if (SelfAssessment)
            {
                //self assessments can only be assigned in a empty order
                return rows.Count() == 0;
            }
            else
            {
                //we can only assign types which are currently not assigned
                bool FK_KonzertDienstleistungIsNotContained = (rows.Any(r => (Guid)r["FK_KonzertDienstleistung"] == (Guid)row["FK_KonzertDienstleistung"]));
                // Despite its name, this is true when the service is already in the order, which
                // blocks the assignment.
                if (FK_KonzertDienstleistungIsNotContained)
                    return false;

                //we can only assign to orders whose rows all have the same self assessment flag
                bool SelfAssessmentNotIdentical = (rows.Any(r => (bool)r["SelfAssessment"] != (bool)row["SelfAssessment"]));
                if (SelfAssessmentNotIdentical)
                    return false;

                //assignment is fine
                return true;
            }
        }


        public void ClearUnusedOrders()
        {
            // Works on a snapshot again because rows are deleted inside the loop. Orders with an
            // empty KonzertSaison are kept even when they have no children.
            foreach (System.Data.DataRow rowKZA in DT_QuotationOrderCreateKZA.Select("", "", System.Data.DataViewRowState.CurrentRows))
            {
                if ((Guid)rowKZA["FK_KonzertSaison"] == Guid.Empty)
                {
                    //skip
                    continue;
                }

                if (rowKZA.GetChildRows("KZAChild").Length == 0)
                    rowKZA.Delete();
            }
        }

        /// <summary>
        /// not used
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            // The string-parameter entry point always throws, so callers must use the Guid
            // overload.
            throw new NotSupportedException();
        }

        public void Update()
        {
            // Only the source table is written. The KZA, KZANew and KZAChild tables are built in
            // memory by this class.
            IDataAccessObject dao = getDataAccessObject(QuotationOrderCreate.STR_QuotationOrderCreate, true);
            try
            {
                #region <Begin Update-Transaction>
                // The transaction opens before dao.Update so that a failure partway through can be
                // rolled back as a whole.
                this.BeginnTran();
                #endregion <Begin Update-Transaction>
                dao.Update(DsDaten.Tables[QuotationOrderCreate.STR_QuotationOrderCreate]);
                #region <Commit Update-Transaction>
                this.CommitTran();
                #endregion <Commit Update-Transaction>
            }
            catch
            {
                #region <Roll-Back Update-Transaction>
                this.RollBackTran();
                #endregion <Roll-Back Update-Transaction>
                // Rethrowing with a bare throw after the rollback keeps the original exception and
                // its stack trace for the caller.
                throw;
            }
        }
    }
}
