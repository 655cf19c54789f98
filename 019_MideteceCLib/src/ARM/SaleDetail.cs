#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Midetec.Core;
using Midetec.Core.Data;

#endregion

namespace Midetec.eCLib.ARM
{
    public class SaleDetail : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        public const string _ARM_SaleDetail = "ARM_SaleDetail";
        public const string _ARM_SaleDetailLine = "ARM_SaleDetailLine";
        public const string _ARM_TransactionAlreadyBooked = "ARM_Transaction_AlreadyBooked";

        // ---> SCMDEV-1264
        private const string PurchaseTransactionFromSalesMappingTableName = "SupplierManagementTemplateMappingTransaction";

        public enum TransactionTableType
        {
            ArmTransaction      = 10,
            ArmTransactionLine  = 11
        }
        // <--- SCMDEV-1264


        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        public override void GetMetaDaten()
        {
            DataSet dsMeta = this.DsMeta = new DataSet();

            //Transactiontype
            dsMeta.Tables.Add(this.GetHilfsDaten("SCM_Transaktiontype", eCDataLib.StDeletedRow.Show));

            IDataAccessLayerBase.IDataAccessObject Dao = this.getDataAccessObject("Waehrung");
            DsMeta.Tables.Add(Dao.GetDaten(new string[0], "hilWaehrung"));

            dsMeta.Tables.Add(this.GetHilfsDaten("Uhrzeitangabe", eCDataLib.StDeletedRow.Show));
            dsMeta.Tables.Add(this.InsertRowForNothingSelected(this.GetHilfsDaten("SourcingModel_ARM", eCDataLib.StDeletedRow.Show)));
            dsMeta.Tables.Add(this.InsertRowForNothingSelected(this.GetHilfsDaten("PhysicalForm_ARM", eCDataLib.StDeletedRow.Show)));
            dsMeta.Tables.Add(this.GetHilfsDaten("TransactionBookingStatus", eCDataLib.StDeletedRow.Show));
            dsMeta.Tables.Add(this.GetHilfsDaten("FairminedStatus_ARM", eCDataLib.StDeletedRow.Show));
            dsMeta.Tables.Add(this.GetHilfsDaten("TransactionLinkingStatus", eCDataLib.StDeletedRow.Show));      // SCMDEV-576
        }

        public DataTable DtARM_SaleDetail
        {
            get { return DsDaten.Tables[_ARM_SaleDetail]; }
        }

        public DataTable DtARM_SaleDetailLine
        {
            get { return DsDaten.Tables[_ARM_SaleDetailLine]; }
        }

        private DataTable DtARM_SaleDetailOld { set; get; }

        private DataTable DtARM_SaleDetailLineOld { set; get; }

        /// <summary>
        /// Convenient access to the TransactionType currently represented by this DataSet.
        /// 
        /// Use this instead of ...rows[0]["FK_TransactionType"] because typing is important.
        /// 
        /// Precondition: DtSaleDetail has one row already.
        /// </summary>
        public GruppeZuTransactionType.TransactionType TransactionType
        {
            get
            {
                return (GruppeZuTransactionType.TransactionType) DtARM_SaleDetail.Rows[0]["FK_TransactionType"];
            }
        }

        /// <summary>
        /// Convenient access to the CurrentStatus currently represented by this DataSet.
        /// 
        /// Use this instead of ...rows[0]["FK_TransactionStatus"] because typing is important.
        /// 
        /// Precondition: DtSaleDetail has one row already.
        /// </summary>
        // ---> SCMDEV - 576
        public Sale.TransactionBookingStatus CurrentStatus
        {
            get
            {
                return (Sale.TransactionBookingStatus)DtARM_SaleDetail.Rows[0]["FK_TransactionStatus"];
            }
        }

        public Sale.TransactionScmLinkingStatus LinkingStatus
        {
            get
            {
                return (Sale.TransactionScmLinkingStatus)DtARM_SaleDetail.Rows[0]["FK_LinkingStatus"];
            }
        }

        /// <summary>
        /// If the data is stored in the database, the check is true.
        /// The check is set in DtSaleDetail and is necessary for the process save as.
        /// </summary>
        public bool SavedInDatabase
        {
            get
            {
                return (bool)this.DtARM_SaleDetail.Rows[0]["SavedInDatabase"];
            }
        }

        /// <summary>
        /// Convenient access to the PK_SupplierManagementSalesTransaction currently represented by this DataSet.
        /// Use this instead of ...rows[0]["PK_SupplierManagementSalesTransaction"] because typing is important.
        /// </summary>
        public Guid PkSale
        {
            get
            {
                return (Guid)this.DtARM_SaleDetail.Rows[0]["PK_SupplierManagementSalesTransaction"];
            }
        }

        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {
        }

        public void GetDaten(Guid pk_ARM_SaleDetail)
        {
            // The first call loads the header by its key. The second loads the lines by
            // transaction key, with the first parameter left null.
            addDsTable(_ARM_SaleDetail, new[] {
                pk_ARM_SaleDetail.ToString(),
            });

            addDsTable(_ARM_SaleDetailLine, new[] {
                null,
                pk_ARM_SaleDetail.ToString(),
            });

            // Defaults are set only for an existing transaction. An empty key loads empty tables,
            // and the creating methods call SetDefaultValues once their header row exists.
            if (pk_ARM_SaleDetail != Guid.Empty) { SetDefaultValues(); }
        }

        /// <param name="FK_Kunde"></param>
        /// <param name="FK_PersonUser"></param>
        /// <param name="onlyAktive">Default = true. If TRUE, get only active Produkte</param>
        /// 
        public void GetServiceDaten(string FK_Kunde, Guid FK_PersonUser, bool onlyAktive = true)
        {
            // 26.11.2014, get all Produkte. Einschränkung der Produkte wird in der UI gemacht(vom Benutzer ausgewählt) 
            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("ARM_ProdukteZuPersonVerarbeiter");
            DsDaten.Tables.Add(dao.GetDaten(
                new string[]
                {
                    FK_PersonUser.ToString()
                }, "AlleProdukte"));


            #region SCMFT-128
            // Starts from the active products. When inactive products are also allowed, each
            // product already used on a line that is not in the active list is appended, so
            // existing lines can still show their product.
            DataRow[] arr = DsDaten.Tables["AlleProdukte"].Select("Aktiv = 1");
            if (!onlyAktive)
            {
                foreach (DataRow rowARM_SaleLine in this.DtARM_SaleDetailLine.Rows)
                {
                    bool isFound = false;
                    foreach (DataRow rowActivePerson in arr)
                    {
                        if (rowActivePerson["FK_ProduktStamm"] is Guid && rowARM_SaleLine["FK_Produkt"] is Guid && (Guid)rowActivePerson["FK_ProduktStamm"] == (Guid)rowARM_SaleLine["FK_Produkt"])
                        {
                            isFound = true;
                            break;
                        }
                    }

                    if (!isFound)
                    {
                        // Only the first matching row is taken, so a product appears once even if
                        // it occurs several times in the list.
                        DataRow[] rowsLast = DsDaten.Tables["AlleProdukte"].Select("FK_ProduktStamm = '" + rowARM_SaleLine["FK_Produkt"] + "'");

                        if (rowsLast.Length > 0)
                        {
                            List<DataRow> list = arr.ToList();
                            list.Add(rowsLast[0]);
                            arr = list.ToArray();
                        }
                    }
                }
            }
            #endregion SCMFT-128

            // A cloned empty table is the fallback because CopyToDataTable throws on an empty
            // sequence; the resulting table always has the source columns.
            DataTable dtCopy = DsDaten.Tables["AlleProdukte"].Clone();
            if (arr.Length > 0)
            {
                dtCopy = arr.CopyToDataTable();
            }

            dtCopy.TableName = "hilAlleProdukte";
            DsDaten.Tables.Add(dtCopy);

            // Goldreinheit
            IDataAccessLayerBase.IDataAccessObject daoEinheitFaktorCmb = this.getDataAccessObject("EinheitFaktorCmb");
            daoEinheitFaktorCmb.Sprache = this.Sprache;
            // Purity list for the selection box. The full gold factor table loaded next is what
            // GoldFinenessCalc and the purity limits read.
            this.DsDaten.Tables.Add(daoEinheitFaktorCmb.GetDaten(new[] { "2" /* Purity */  }));

            // Also the complete Goldreinheit factors as reference.
            this.addDsTable("EinheitFaktorCmb", "EinheitFaktorGold", false, new[] { "8" });
        }

        /// <summary>
        /// 23.11.2014: überprüft, ob alle Produkte in DtARM_SaleDetail auch in der Auswahlliste mit aktiven Produkten sind.
        /// </summary>
        /// <returns>true - wenn alles stimmt</returns>
        public bool ValidateProdukteGewaehltAktiv()
        {
            // Fails on the first line whose product is not active. With no lines at all, the
            // result is true.
            DataRow[] arr = DsDaten.Tables["AlleProdukte"].Select("Aktiv = 1");

            foreach (DataRow rowARM_SaleLine in this.DtARM_SaleDetailLine.Rows)
            {
                bool isFound = false;
                foreach (DataRow rowActivePerson in arr)
                {
                    // Lines with an empty product never match, so they also make the check fail.
                    if (
                        rowARM_SaleLine["FK_Produkt"] is Guid
                        && rowActivePerson["FK_ProduktStamm"] is Guid
                        && (Guid)rowARM_SaleLine["FK_Produkt"] == (Guid)rowActivePerson["FK_ProduktStamm"]
                        )
                    {
                        isFound = true;
                        break;
                    }
                }

                if (!isFound)
                {
                    return false;
                }
            }

            return true;
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject daoCommon         = this.getDataAccessObject(_ARM_SaleDetail, true);
            IDataAccessLayerBase.IDataAccessObject daoCommonLine     = this.getDataAccessObject(_ARM_SaleDetailLine, true);
            IDataAccessLayerBase.IDataAccessObject daoDenormWeight   = this.getDataAccessObject("ARM_SaleWeightDenormLink", true);   // SCMSERV-52

            // All writes share one transaction. Any failure rolls everything back and rethrows, so
            // an old version is never cancelled without the new one being stored.
            try
            {
                this.BeginnTran();

                // The weight unit is forced to kilogram on every save unless the header is being
                // deleted. Writing a field of a deleted row would throw.
                if (this.DtARM_SaleDetail.Rows[0].RowState != DataRowState.Deleted) this.DtARM_SaleDetail.Rows[0].SetFieldI("FK_WeightUnit", 25, false);   // 25 = Kilogram      // SCMDEV-577

                // The Old tables are written first. During a rebooking this stores the
                // cancellation of the booked version before the new version is inserted.
                if (this.DtARM_SaleDetailOld    != null) daoCommon.Update(this.DtARM_SaleDetailOld);
                if (this.DtARM_SaleDetailLineOld != null) daoCommonLine.Update(this.DtARM_SaleDetailLineOld);

                if (this.DtARM_SaleDetailOld != null && this.DtARM_SaleDetailOld.Rows.Count > 0)
                {
                    DataRow rowARM_SaleDetail = this.DtARM_SaleDetailOld.Rows[0];
                    // An empty edit cycle before the denormalised weight link update. The current
                    // header below gets the same treatment.
                    rowARM_SaleDetail.BeginEdit();
                    rowARM_SaleDetail.EndEdit();    // See below
                    daoDenormWeight.Update(new[] { rowARM_SaleDetail });
                }

                // Gold grades are derived from the purity percentage right before saving, so only
                // rows that are added or changed are recalculated.
                SetGoldKaratInAllChangedOrAddedRows(DtARM_SaleDetailLine); 

                daoCommon.Update(this.DtARM_SaleDetail);
                daoCommonLine.Update(this.DtARM_SaleDetailLine);

                if (this.DtARM_SaleDetail.Rows.Count > 0)                           // SCMSERV-52
                {
                    DataRow rowARM_SaleDetail = this.DtARM_SaleDetail.Rows[0];      // SCMSERV-52
                    rowARM_SaleDetail.BeginEdit();                                  // SCMSERV-52
                    rowARM_SaleDetail.EndEdit();                                    // SCMSERV-52   Hack for Service. Force Update event on the Service.
                    daoDenormWeight.Update(new[] { rowARM_SaleDetail });            // SCMSERV-52
                }

                this.CommitTran();

                // Set only after commit succeeds. A failed save leaves the flag as it was.
                if (this.DtARM_SaleDetail.Rows.Count == 1)
                {
                    this.DtARM_SaleDetail.Rows[0].SetField("SavedInDatabase", true);
                    this.DtARM_SaleDetail.Rows[0].AcceptChanges();
                }
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        public void Delete()
        {
            // Nothing happens when there is no header or when it is already cancelled, so repeated
            // deletes do no harm.
            if (this.DtARM_SaleDetail.Rows.Count == 0 || this.CurrentStatus == Sale.TransactionBookingStatus.Storniert) return;
            // A booked transaction is never physically deleted; it is only marked as cancelled.
            // Transactions not yet booked are removed together with their lines.
            if (this.CurrentStatus == Sale.TransactionBookingStatus.Gebucht)
            {
                this.DtARM_SaleDetail.Rows[0].SetField("FK_TransactionStatus", (int) Sale.TransactionBookingStatus.Storniert);
            }
            else
            {
                this.DeleteRows(this.DtARM_SaleDetail, string.Empty);
                this.DeleteRows(this.DtARM_SaleDetailLine, string.Empty);
            }
            this.Update();
        }

        public void SubmitCopyOldDtIfSubmitted()
        {
            // The copies are taken only for booked transactions. Submit needs them to cancel the
            // previous version.
            if (this.CurrentStatus == Sale.TransactionBookingStatus.Gebucht)
            {
                this.DtARM_SaleDetailOld = this.DtARM_SaleDetail.Copy();
                this.DtARM_SaleDetailLineOld = this.DtARM_SaleDetailLine.Copy();
            }
        }

        public void SubmitDeleteOldDt()
        {
            this.DtARM_SaleDetailOld = null;
            this.DtARM_SaleDetailLineOld = null;
        }

        public void Submit()
        {
            // A single header that is neither booked nor cancelled just moves to submitted. A
            // booked one is rebooked in the branch below. A cancelled one, or a table without
            // exactly one row, is ignored.
            if (this.DtARM_SaleDetail.Rows.Count == 1 && this.CurrentStatus != Sale.TransactionBookingStatus.Gebucht && this.CurrentStatus != Sale.TransactionBookingStatus.Storniert)
            {
                this.DtARM_SaleDetail.Rows[0].SetField("FK_TransactionStatus", (int)Sale.TransactionBookingStatus.Eingereicht);
                this.Update();
            }
            // ---> SCMDEV-600
            else if (this.DtARM_SaleDetail.Rows.Count == 1 && this.CurrentStatus == Sale.TransactionBookingStatus.Gebucht)
            {
                // A booked transaction with no pending changes in header or lines is left as it
                // is, so no cancellation and no new copy are created.
                if (this.DtARM_SaleDetail.GetChanges() == null && this.DtARM_SaleDetailLine.GetChanges() == null) return;
                
                // Cleared here because the rows are about to become a new, unsaved transaction.
                // Update sets it back to true only after a successful commit.
                this.DtARM_SaleDetail.Rows[0].SetField("SavedInDatabase", false);
                List<Guid> lstNewPK = new List<Guid>();
                //Remove new deleted rows
                for (int i = this.DtARM_SaleDetailLine.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow rowSaleDetailLine = this.DtARM_SaleDetailLine.Rows[i];
                    if (rowSaleDetailLine.RowState == DataRowState.Deleted)
                    {
                        // Hilfszeilen entfernen
                        this.DtARM_SaleDetailLine.Rows.Remove(rowSaleDetailLine);
                    } // <--- SCMDEV-599
                    // Store all new added Keys(Hotfix for double primary key calculation)
                    else if (rowSaleDetailLine.RowState == DataRowState.Added)
                    {
                        // Keys of lines added since the last load are collected so the loop below
                        // can tell them apart from lines that already exist in the database.
                        lstNewPK.Add(rowSaleDetailLine.FieldI("PK_SupplierManagementSalesTransactionLine", new Guid()));
                    }
                } // <--- SCMDEV-600

                // One new header key is shared by all lines, so every line is moved onto the same
                // new transaction.
                Guid newPkSupplierManagementSalesTransaction = GuidEx.NewCombGuid();

                // ---> SCMDEV-740
                // Dictionary for mapping updated FK_CancellationSalesTransactionLine
                Dictionary<Guid, Guid> dicPKs = new Dictionary<Guid, Guid>();
                // Every remaining line, old or new, gets a fresh key. The booked rows are kept
                // unchanged in the Old tables, which Update cancels.
                foreach (DataRow rowSaleDetailLine in this.DtARM_SaleDetailLine.Rows)
                {
                    Guid newPkSupplierManagementSalesTransactionLine = GuidEx.NewCombGuid();
                    Guid pkCurrentSupplierManagementSalesTransactionLine =
                        rowSaleDetailLine.Field<Guid>("PK_SupplierManagementSalesTransactionLine");

                    // ---> SCMDEV-740
                    dicPKs.Add(pkCurrentSupplierManagementSalesTransactionLine, newPkSupplierManagementSalesTransactionLine);

                    // Key "PK_SupplierManagementSalesTransactionLine" is not set before so it is an old existing entry
                    if (!lstNewPK.Contains(pkCurrentSupplierManagementSalesTransactionLine))
                    {
                        rowSaleDetailLine.SetField("FK_CancellationSalesTransactionLine", pkCurrentSupplierManagementSalesTransactionLine);
                    }   // <--- SCMDEV-740

                    rowSaleDetailLine.SetField("PK_SupplierManagementSalesTransactionLine",
                        newPkSupplierManagementSalesTransactionLine);
                    rowSaleDetailLine.SetField("FK_SupplierManagementSalesTransaction",
                        newPkSupplierManagementSalesTransaction);
                }

                // The header key changes last, after all lines have been given the new foreign
                // key.
                this.DtARM_SaleDetail.Rows[0].SetFieldI("PK_SupplierManagementSalesTransaction", newPkSupplierManagementSalesTransaction, false);

                // AcceptChanges and SetAdd make every row count as Added, so Update inserts a new
                // transaction instead of updating the booked one.
                this.DtARM_SaleDetail.AcceptChanges();
                base.SetAdd(this.DtARM_SaleDetail);

                this.DtARM_SaleDetailLine.AcceptChanges();
                base.SetAdd(this.DtARM_SaleDetailLine);

                // The copy taken by SubmitCopyOldDtIfSubmitted is marked as cancelled. Without
                // that copy the Old table is null here, so SubmitCopyOldDtIfSubmitted must run
                // before Submit on a booked transaction.
                this.DtARM_SaleDetailOld.Rows[0].SetFieldI("FK_TransactionStatus", (int)Sale.TransactionBookingStatus.Storniert, false);
                this.Update();
            } // <--- SCMDEV-600
        }

        /// <summary>
        /// The method is called by the "SASWindow".
        /// </summary>
        /// <param name="fkTransactiontyp"></param>
        /// <param name="fksupplier"></param>
        /// <param name="suppliername"></param>
        /// <param name="fkseller"></param>
        public Guid CreateNewData(int fkTransactiontyp, Guid fksupplier, string suppliername, Guid fkseller)
        {
            //Neues Sale anlegen
            this.GetDaten(Guid.Empty);

            //Neues ARM_SaleDetail anlegen 
            DataRow rowSaleDetailNew = this.newRow(this.Daten.Tables[_ARM_SaleDetail]);
            Guid newPk = rowSaleDetailNew.FieldI("PK_SupplierManagementSalesTransaction", new Guid());
            rowSaleDetailNew.SetFieldI("FK_TransactionType", fkTransactiontyp, false);
            rowSaleDetailNew.SetFieldI("FK_PersonSeller", fkseller, false);
            rowSaleDetailNew.SetFieldI("Name", suppliername, false);   // SCMDEV-262
            rowSaleDetailNew.SetFieldI("FK_PersonBuyer", fksupplier, false);
            rowSaleDetailNew.SetFieldI("FK_CreationType", (int)Sale.TransactionCreationType.New);
            rowSaleDetailNew.SetFieldI("FK_TransactionStatus", (int)Sale.TransactionBookingStatus.InErfassung);           // SCMDEV-577
            rowSaleDetailNew.SetFieldI("InvoiceDate", DateTime.Today);   // SCMSERV-46
            rowSaleDetailNew.SetFieldI("FK_WeightUnit", 25, false);   // 25 = Kilogram                                        // SCMDEV-577
            rowSaleDetailNew.SetFieldI("SavedInDatabase", false, false);   // SCMSERV-52

            SetDefaultValues();

            return newPk;
        }

        /// <remarks>
        /// Tested with SaleDetailTests.
        /// </remarks>
        private void SetDefaultValues()
        {
            // New lines automatically belong to the current header. This needs exactly one header
            // row, which PkSale reads.
            DtARM_SaleDetailLine.Columns["FK_SupplierManagementSalesTransaction"].DefaultValue = PkSale;

            if (this.TransactionType == GruppeZuTransactionType.TransactionType.CertificatePool)    // At this point, DtArmSaleDetail must contain one Row.
            {
                DataTable dt = DsDaten.Tables["hilAlleProdukte"];

                //Certificate pool Produkt: copper
                Guid pkCertPool = new Guid("52a5d6cf-c1fe-4455-889f-e6a62d17b9e7");

                //Certificate pool: nur copper
                if (dt != null)
                {
                    // Backwards loop so deleting rows does not skip entries. Every product except
                    // the certificate pool product is removed, and rows with no product are
                    // removed too.
                    for (int i = dt.Rows.Count - 1; i >= 0; i--)
                    {
                        DataRow row = dt.Rows[i];
                        if (row["FK_ProduktStamm"] == DBNull.Value || (row["FK_ProduktStamm"] != DBNull.Value && (Guid)row["FK_ProduktStamm"] != pkCertPool))
                            row.Delete();
                    }

                    // AcceptChanges actually removes the deleted rows, so the selection list shows
                    // only the remaining product.
                    dt.AcceptChanges();
                }

                DtARM_SaleDetailLine.Columns["FK_Produkt"].DefaultValue = pkCertPool;
                DtARM_SaleDetailLine.Columns["FK_ProduktStandard"].DefaultValue = 3112942;
            }
        }

        /// <summary>
        /// This method checks that a Transaction with the same Key Informations(Transactiontype, Seller, Buyer, InvoiceNumber, InvoiceDate) is already booked.
        /// </summary>
        /// <remarks>
        /// Tested with SaleDetailTests.
        /// </remarks>
        public bool TransactionIsAlreadyBooked()
        {
            // The check needs exactly one header. With none or several, it reports not booked.
            if (this.DtARM_SaleDetail.Rows.Count != 1)
                return false;

            var rowCurrentSaleDetail = this.DtARM_SaleDetail.Rows[0];
            string invoiceNumber = rowCurrentSaleDetail.FieldI("InvoiceNumber", "");
            // A missing invoice date is treated as today, and missing persons as an empty key, so
            // the lookup still runs.
            DateTime invoiceDate = rowCurrentSaleDetail.FieldI("InvoiceDate", DateTime.Today);
            Guid fkSellerPerson  = rowCurrentSaleDetail.FieldI("FK_PersonSeller", Guid.Empty);
            Guid fkBuyerPerson   = rowCurrentSaleDetail.FieldI("FK_PersonBuyer", Guid.Empty);
            bool alreadyBooked = false;
            
            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject(_ARM_TransactionAlreadyBooked);
            dao.Sprache = this.Sprache;
            DataTable dtTransaction = dao.GetDaten(new[] {"1", fkBuyerPerson.ToString(), fkSellerPerson.ToString(), invoiceDate.ToString(), invoiceNumber});
            // With no result row the transaction counts as not booked.
            if(dtTransaction.Rows.Count > 0)
                alreadyBooked = dtTransaction.Rows[0].FieldI("AlreadyBooked", false);

            return alreadyBooked;
        }

        /// <summary>
        /// This method is called from "SASWindow".
        /// This method generates a new Sale from a selected Purchase 
        /// </summary>
        /// <param name="fkPurchase"></param>
        /// <param name="suppliername"></param>
        /// <param name="fkseller"></param>
        public Guid GenerateNewSaleFromPurchase(Guid fkPurchase, string suppliername, Guid fkseller)
        {
            // get Purchase
            PurchaseDetail curPurchase = new PurchaseDetail();
            curPurchase.GetDaten(fkPurchase);
            // The purchase must exist; an unknown key leaves no row here and indexing throws.
            DataRow curPurchaseRow = curPurchase.DtARM_PurchaseDetail.Rows[0];

            // Neues Sale anlegen
            this.GetDaten(Guid.Empty);

            // ---> SCMDEV-1264
            // Neues ARM_SaleDetail anlegen 
            DataRow rowSaleDetailNew = this.newRow(this.Daten.Tables[_ARM_SaleDetail]);
            Guid newPk = rowSaleDetailNew.FieldI("PK_SupplierManagementSalesTransaction", new Guid());

            // Get all the linking columns data
            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject(PurchaseTransactionFromSalesMappingTableName);
            // The mapping table decides which purchase columns are copied into which sale columns.
            // An empty mapping only fails in debug builds, and in release builds the sale is
            // created with no copied values.
            DataTable dtMapping = dao.GetDaten(new string[2]);
            if (dtMapping.Rows.Count == 0)
                Debug.Fail("Check mapping in Table " + PurchaseTransactionFromSalesMappingTableName);
            
            rowSaleDetailNew.SetFieldI("FK_TransactionStatus", (int)Sale.TransactionBookingStatus.InErfassung, false);             // SCMDEV-577
            rowSaleDetailNew.SetFieldI("SavedInDatabase", false, false);

            // SCMDEV-1264 header
            foreach (DataRow rowMapping in dtMapping.Select("TableType = " + (int)TransactionTableType.ArmTransaction))
            {
                string purchaseColumn = rowMapping.Field<string>("PurchaseColumn");
                string salesColumn = rowMapping.Field<string>("SalesColumn");

                // Check if data exist for that column
                Debug.Assert(curPurchaseRow.Table.Columns.Contains(purchaseColumn), "Table does not contain Template defined column.");
                // Missing or null purchase values are skipped, so the defaults of the new row
                // remain.
                if (curPurchaseRow.Table.Columns.Contains(purchaseColumn) && IsNotNull(curPurchaseRow[purchaseColumn]))
                    rowSaleDetailNew[salesColumn] = curPurchaseRow[purchaseColumn];
            }

            // Set after the mapping so the supplied name overrides any mapped value.
            rowSaleDetailNew.SetFieldI("Name", suppliername, false);

            // Called after the mapping has copied the transaction type, because the certificate
            // pool defaults depend on it.
            SetDefaultValues();

            // lines
            foreach (DataRow rowPurchaseDetailLine in curPurchase.DtARM_PurchaseDetailLine.Rows)
            {
                // newRow adds the line with the defaults from SetDefaultValues, including the new
                // header key, before the mapped values are written over them.
                DataRow rowDestinationLine = this.newRow(this.DtARM_SaleDetailLine);

                // SCMDEV-1264 lines
                foreach (DataRow rowMapping in dtMapping.Select("TableType = " + (int)TransactionTableType.ArmTransactionLine))
                {
                    string purchaseColumn = rowMapping.Field<string>("PurchaseColumn");
                    string salesColumn = rowMapping.Field<string>("SalesColumn");

                    // Check if data exist for that column
                    Debug.Assert(rowPurchaseDetailLine.Table.Columns.Contains(purchaseColumn), "Table does not contain Template defined column.");
                    if (rowPurchaseDetailLine.Table.Columns.Contains(purchaseColumn) && IsNotNull(rowPurchaseDetailLine[purchaseColumn]))
                        rowDestinationLine[salesColumn]= rowPurchaseDetailLine[purchaseColumn];
                }
            } // <--- SCMDEV-1264

            // set invoiceType
            rowSaleDetailNew["FK_TransactionType"] = FromTemplateTransactionType(fkseller, rowSaleDetailNew.FieldI("FK_TransactionType", 3111419));
            return newPk;
        }   // SCMSERV-76

        /// <summary>
        /// Checks if the currentInvoiceType selection is supported by the user
        /// otherwise returns the first possible InvoiceType
        /// </summary>
        /// <param name="fkuser">The person for what account data should be retrieved</param>
        /// <param name="currentTransactionType">The current invoice type to be checked</param>
        /// <returns>the to be checked invoice type or a another invoice type if it is not supported for the user</returns>
        private int FromTemplateTransactionType(Guid fkuser, int currentTransactionType)
        {
            // get alloed sales for user:
            Sale curSale = new Sale();
            curSale.GetDatenSaleAllowedForPerson(fkuser);
            DataTable dtAllowedForPerson = curSale.DtARM_SaleAllowedForPerson;
            // Rows.Contains searches by primary key, so the allowed table must have its primary
            // key set to the transaction type. If nothing is allowed, Rows[0] throws.
            if (dtAllowedForPerson.Rows.Contains(currentTransactionType))
            {
                return currentTransactionType;
            }
            else
                // return first allowed
                return dtAllowedForPerson.Rows[0].FieldI<int>("PK_TransactionType", 3111419); // A&SL
        }   // SCMDEV-576

        /// <summary>
        /// <para>
        /// This method takes an argument specifying a Gold Purity as an integer (as stored in the
        /// database) OR a Gold Purity as a percentage of gold encoded in double[0..100] and returns
        /// the ID of the Purity as defined in the database (a string.)
        /// </para>
        /// <para>
        /// It is assumed, that a proper internal initialization has taken place.
        /// </para>
        /// <para>
        /// If the goldPurity was specified, the first entry which is less than or equal to
        /// the specified Purity in % is used (the Lookup table has to be sorted by Faktor DESC
        /// for this to work.)
        /// </para>
        /// </summary>
        /// <remarks>
        /// Business logic is tested with biz.ARM.SaleDetailTests::TestFindLookup().
        /// 
        /// data > eApp is responsible to supply the proper data and resultant object
        /// in an EType[Editable, SqlBacked].
        /// </remarks>
        public string GoldFinenessCalc(int? pkGoldKarat = null, double? goldPurity = null)
        {
            string ret = string.Empty;
            DataTable dt = this.Daten.Tables[@"EinheitFaktorGold"];

            // A grade key returns its rounded factor as text. Otherwise a percentage returns the
            // key of the highest grade whose rounded factor does not exceed it. Neither argument,
            // or no match, gives an empty string.
            if (pkGoldKarat != null)
            {
                // Rows.Find needs a primary key on the gold factor table.
                DataRow rw = dt.Rows.Find(pkGoldKarat);
                if (rw != null)
                {
                    double d         = rw.FieldI<double>("Faktor", 0);
                    int    rounding  = rw.FieldI<int>("RundungStellen", 0);
                    // Factors are compared and returned after rounding to the number of places
                    // stored per row, rounding midpoints away from zero.
                    double d2        = Math.Round(d, rounding, MidpointRounding.AwayFromZero);
                    ret              = d2.ToString(CultureInfo.InvariantCulture);
                }
            }
            else if (goldPurity != null)
            {
                // Sorted descending, so the first factor at or below the purity is the closest
                // grade. For example, with factors 99.99, 91.6 and 75, a purity of 92 gives the
                // 91.6 grade, and a purity of 70 gives no grade.
                foreach (DataRow r in dt.Select(null, "Faktor desc"))
                {
                    double d = r.FieldI<double>("Faktor", 0);
                    int rounding = r.FieldI<int>("RundungStellen", 0);
                    double d2 = Math.Round(d, rounding, MidpointRounding.AwayFromZero);

                    if (goldPurity >= d2)
                    {
                        ret = r.FieldI<int>("PK_EinheitFaktor", 0).ToString(CultureInfo.InvariantCulture);
                        break;
                    }
                }
            }

            return ret;
        }   // SCMATWR-77

        /// <param name="dt"></param>
        /// <remarks>SCMATWR-77</remarks>
        private void SetGoldKaratInAllChangedOrAddedRows(DataTable dt)
        {
            foreach (DataRow rw in dt.Rows)
            {
                if (rw.RowState == DataRowState.Added || rw.RowState == DataRowState.Modified)
                {
                    decimal percent = rw.FieldI<decimal>("Purity_Percentage", default(decimal));
                    var byId = GoldFinenessCalc(null, Convert.ToDouble(percent));
                    int k = -1;
                    // When no grade matches, TryParse fails on the empty string and sets k to 0,
                    // so 0 is written, not -1.
                    int.TryParse(byId, out k);
                    rw.SetFieldI("Purity_Karat", k, false);
                }
            }
        }

        /// <remarks>Tested with ValuesTests::GetLowestConfiguredGoldPurity().</remarks>
        public double GetLowestConfiguredGoldPurity()
        {
            DataTable dt = this.Daten.Tables[@"EinheitFaktorGold"];
            // After sorting descending the last row has the lowest factor. An empty table gives 0.
            var rows = dt.Select(null, "Faktor desc");
            DataRow r = rows.LastOrDefault();

            if (r != null)
            {
                double d        = r.FieldI<double>("Faktor", 0);
                int rounding    = r.FieldI<int>("RundungStellen", 0);
                double d2       = Math.Round(d, rounding, MidpointRounding.AwayFromZero);
                return d2; // Min: again, (#SDD744) "Select" does return things in a sorted sequence, because we specified a sort key," even it is not a column name.
            }

            return 0D;
        }

        /// <remarks>Tested with ValuesTests::GetHighestConfiguredGoldPurity().</remarks>
        public double GetHighestConfiguredGoldPurity()
        {
            DataTable dt = this.Daten.Tables[@"EinheitFaktorGold"];
            // The first row after the descending sort has the highest factor. An empty table gives
            // 100.
            var rows = dt.Select(null, "Faktor desc");
            DataRow r = rows.FirstOrDefault();

            if (r != null)
            {
                double d = r.FieldI<double>("Faktor", 0);
                int rounding = r.FieldI<int>("RundungStellen", 0);
                double d2 = Math.Round(d, rounding, MidpointRounding.AwayFromZero);
                return d2; // Max: The first row in ... .Sort("desc") because Select does return things in a sorted sequence, because we specified a sort key," even it is not a column name.
            }

            return 100D;
        }   // SCMSERV-71
    }
}
