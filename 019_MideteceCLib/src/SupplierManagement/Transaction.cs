/*
 * Holds one sales or purchase transaction in memory and writes it to the database. The data sits
 * in four DataTables inside the inherited DsDaten dataset: a header, its lines, the lines' batch
 * info, and a one-row actions table. The mode chooses the table names, and the PK and FK column
 * names used throughout are built from those names. Both constructors attach a TableNewRow handler
 * that numbers Sort on new line and batch rows. submitTransaction and Delete persist through
 * saveTransaction, while saveReturnGoods performs its own narrower write. Re-submitting a booked
 * transaction cancels the stored version and saves a copy under fresh keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Midetec.Core;
using Midetec.Core.Data;
using Midetec.Core.Diagnostics;


namespace Midetec.eCLib.SupplierManagement
{
    /// <summary>
    /// Abstract, so it is only instantiated through derived classes, which reach the two protected
    /// constructors below.
    /// </summary>
    public abstract class Transaction : eCDataLib
    {
        public enum TransactionMode
        {
            Sales = 1,
            Purchase = 2
        }

        /// <summary>
        /// The header table; PkTransaction, the status, SavedInDatabase and the seller/buyer
        /// columns are all read from its row 0, and most members expect exactly one row.
        /// </summary>
        protected DataTable DtTransaction;

        /// <summary>
        /// Each line points to the header through column "FK_" + header table name, and each
        /// batch-info row points to its line through "FK_" + line table name.
        /// </summary>
        protected DataTable DtTransactionLine;
        protected DataTable DtTransactionLineBatchInfo;
        /// <summary>
        /// Holds the forwardingAction and PcPkPerson values in row 0; saveTransaction never writes
        /// this table, and TransactionWasChanged ignores it.
        /// </summary>
        protected DataTable DtTransactionActions;

        private ILog _logger;
        public ILog Logger { get { return _logger; } set { _logger = value; } }

        /// <summary>
        /// The constructor for an existing transaction looks this name up in the dataset it is
        /// given, so that dataset must already contain the table.
        /// </summary>
        public const string TransactionActionsTableName = "TransactionActions";

        /// <summary>
        /// These three names are filled only by setTableNameProperties, which both constructors
        /// call before any table is created or looked up.
        /// </summary>
        private string _transactionTableName;
        private string _transactionLineTableName;
        private string _transactionLineBatchInfoTableName;

        /// <summary>
        /// Primarykey der eingeloggten und berechtigten Person / Firma
        /// </summary>
        private Guid _pcPkPerson = Guid.Empty;

        /// <summary>
        /// On the first read the getter takes a non-null key from the actions row and caches it.
        /// Setting Guid.Empty changes nothing, so a key already stored in the row survives and is
        /// picked up by a later read. Any non-empty key is written back to row 0, which must exist.
        /// </summary>
        public Guid PcPkPerson
        {
            get
            {
                if (_pcPkPerson == Guid.Empty && IsNotNull(DtTransactionActions.Rows[0]["PcPkPerson"]))
                    _pcPkPerson = DtTransactionActions.Rows[0].Field<Guid>("PcPkPerson");
                return _pcPkPerson;

            }
            set
            {
                if (value != Guid.Empty && _pcPkPerson != value)
                {
                    _pcPkPerson = value;
                }
                if (_pcPkPerson != Guid.Empty)
                    DtTransactionActions.Rows[0].SetField("PcPkPerson", _pcPkPerson);
            }
        }
        /// <summary>
        /// setPerson writes to the Buyer* columns for Buyer and to the Seller* columns for any
        /// other value.
        /// </summary>
        public enum SellerOrBuyerPersonType
        {
            Buyer = 1,
            Seller = 2
        }
        #region Rolle CompanyType
        /// <summary>
        /// setPerson casts the Level1CompanyType column of a CompanyStructureDenorm row to this
        /// enum.
        /// </summary>
        public enum CompanyType
        {
            IGA = 3095071,
            IGA_CocCH = 0x002,
            IGA_Coc_LE = 0x003,

            GM = 3017981,
            GM_LE = 0x005,
            GM_LE_Site = 0x006,
        }

        #endregion

        #region Rolle TransactionForwardingAction
        /// <summary>
        /// EditTransaction is 1, and the next two members take 2 and 3. The value is stored as an
        /// int in the forwardingAction column, and saveReturnGoods acts only on ReturnGoods.
        /// </summary>
        public enum TransactionForwardingAction
        {
            EditTransaction = 1,
            PurchaseTransactionFromSales,
            ReturnGoods
        }

        #endregion
        #region Rolle TransactionStatus

        /// <summary>
        /// Stored as an int in FK_TransactionStatus. submitTransaction moves Neu to Gebucht. Delete
        /// marks a Gebucht transaction as Storniert but removes the rows of any other non-cancelled
        /// one.
        /// </summary>
        public enum TransactionStatus
        {
            /// <summary>
            /// noch nicht eingereicht
            /// </summary>
            Neu = 3095056,
            /// <summary>
            /// eingebucht und bestätigt
            /// </summary>
            Gebucht = 3095057,
            /// <summary>
            /// abgelehnt oder gelöscht
            /// </summary>
            Storniert = 3095058
        }

        #endregion
        #region Rolle CreationType
        public enum TransactionCreationType
        {
            ManualBooking = 3097275,
            ExcelUpload = 3097276,
            WebserviceUpload = 3100000
        }
        #endregion

        #region Rolle TransactionBookingStatus
        public enum TransactionLinkingStatus
        {
            Vollständig = 3094940,
            KeinOderTeilweisesMatching = 3094941,
            KeineÜbereinstimmung = 3094942,
            KeinePrüfungMöglich = 3094943
        }
        #endregion
        public enum FacilityType
        {
            Factory = 1,
            Fishery = 2
        }

        /// <summary>
        /// setDefaultValues uses Yes as the default value for the ClaimStatusMSC column of new
        /// lines.
        /// </summary>
        public enum ClaimStatus
        {
            Yes = 3097330,
            No = 3097331,
            Umaf = 3097332
        }

        #region Rolle COCScope
        public enum TransactionTableType
        {
            Transaction = 1,
            TransactionLine,
            TransactionLineBatchInfo
        }
        #endregion

        /// <summary>
        /// Returns the primary key of either the PK of a PurchaseTransaction or a SalesTransaction.
        /// </summary>
        private Guid _pkTransaction = Guid.Empty;
        /// <summary>
        /// The getter caches the key from header row 0, using the purchase PK column if the table
        /// has it and the sales column otherwise. It stays Guid.Empty while the header has zero
        /// rows or more than one.
        /// </summary>
        public Guid PkTransaction { get {
                if (_pkTransaction == Guid.Empty && DtTransaction.Rows.Count == 1)
                {
                    if(DtTransaction.Columns.IndexOf("PK_SupplierManagementPurchaseTransaction")>=0)
                       _pkTransaction = DtTransaction.Rows[0].Field<Guid>("PK_SupplierManagementPurchaseTransaction");
                    else
                       _pkTransaction = DtTransaction.Rows[0].Field<Guid>("PK_SupplierManagementSalesTransaction");
                }
                return _pkTransaction;
            }
            // The setter also writes the key into header row 0, which must exist. It then
            // re-points every current line whose FK differs, so after submitTransaction assigns a
            // new comb Guid, all imported lines carry that Guid.
            set
            {
                _pkTransaction = value;
                if (_pkTransaction != Guid.Empty)
                {
                    // The sales PK column is used unless the header lacks it. The FK name comes
                    // from swapping the prefix, for example PK_SupplierManagementSalesTransaction
                    // becomes FK_SupplierManagementSalesTransaction.
                    var pk = "PK_SupplierManagementSalesTransaction";
                    if (DtTransaction.Columns.IndexOf(pk) < 0)
                        pk = "PK_SupplierManagementPurchaseTransaction";
                    var fk = pk.Replace("PK_", "FK_");

                    if (DtTransaction.Rows[0].Field<Guid>(pk) != _pkTransaction)
                        DtTransaction.Rows[0].SetField(pk, value);

                    // The filter compares the FK column with the key's string form, so lines that
                    // already hold the new key are not touched.
                    foreach (var line in (DtTransactionLine.Select($"{fk} <> '{_pkTransaction.ToString()}'")))
                   {
                        if (line.RowState == DataRowState.Deleted) continue;
                        line.SetField(fk, _pkTransaction);
                    }

                }
            }
        }
        /// <summary>
        /// Set by the constructors. It decides which class submitTransaction uses to reload the
        /// stored version and which cancellation column the copied lines receive.
        /// </summary>
        public TransactionMode Mode { get; set; }

        /// <summary>
        /// Returns true if the transaction has been saved in the database.
        /// </summary>
        public bool TransactionIsSavedInDatabase
        {
            get
            {
                // Returns false when the header table is missing or does not have exactly one row.
                // With one row, SavedInDatabase must hold a bool, because Field<bool> cannot read
                // DBNull.
                var bRetVal = DtTransaction != null
                           && DtTransaction.Rows.Count == 1
                           && DtTransaction.Rows[0].Field<bool>("SavedInDatabase"); 
                return bRetVal;
            }
        }

        public TransactionStatus CurrentTransactionStatus
        {
            get
              {
                // Falls back to Neu when the header does not have exactly one row, so an empty
                // header counts as new.
                var currentTransactionStatus = TransactionStatus.Neu;
                if(DtTransaction != null && DtTransaction.Rows.Count == 1)
                {
                  currentTransactionStatus = (TransactionStatus) DtTransaction.Rows[0].Field<int>("FK_TransactionStatus");
                }
                return currentTransactionStatus;
            }
        }

        public TransactionForwardingAction ForwardingAction
        {
            get
            {
                // Reads row 0 of the actions table; the constructor for a new transaction seeds
                // that row with EditTransaction.
                return (TransactionForwardingAction)DtTransactionActions.Rows[0].Field<int>("forwardingAction");
            }
            set
            {
                int intValue = (int)value;
                DtTransactionActions.Rows[0].SetField("forwardingAction", intValue);
            }

        }



        /// <summary>
        /// Creates the three data tables with no columns, named after the mode, and registers them
        /// in DsDaten. The actions table is built with its two columns and a single row.
        /// </summary>
        protected Transaction(TransactionMode mode, Guid pkPcPerson)          //constructor for new transaction
        {
            Mode = mode;
            _logger = LogManager.GetLogger($"{mode.ToString()}TransactionLogger");
            setTableNameProperties(mode);
            DtTransaction = new DataTable(_transactionTableName);
            DtTransactionLine = new DataTable(_transactionLineTableName);
            DtTransactionLineBatchInfo = new DataTable(_transactionLineBatchInfoTableName);
            DsDaten.Tables.Add(DtTransaction);
            DsDaten.Tables.Add(DtTransactionLine);
            DsDaten.Tables.Add(DtTransactionLineBatchInfo);
#pragma warning disable 612
            DtTransactionActions = new DataTable(TransactionActionsTableName);
            var dcForwardingAction = new DataColumn("forwardingAction", typeof(int));
            DtTransactionActions.Columns.Add(dcForwardingAction);
            var dcPersonPk = new DataColumn("PcPkPerson", typeof(Guid));
            DtTransactionActions.Columns.Add(dcPersonPk);
#pragma warning restore 612
            DsDaten.Tables.Add(DtTransactionActions);
                // The actions row must exist before PcPkPerson is assigned at the end, because
                // that setter writes to Rows[0].
                var drTransferStatus = DtTransactionActions.NewRow();
            drTransferStatus.SetField(dcForwardingAction, (int)TransactionForwardingAction.EditTransaction);    //default value
            DtTransactionActions.Rows.Add(drTransferStatus);
            globalEventsAfterNew();
            PcPkPerson = pkPcPerson;
        }

        /// <summary>
        /// Adopts the caller's dataset and finds each table by name. A missing name yields null
        /// from the table collection, so the dataset must contain all four tables.
        /// </summary>
        protected Transaction(DataSet daten, TransactionMode mode, Guid pkPcPerson)          //constructor for existing transaction
        {
            Mode = mode;
            _logger = LogManager.GetLogger($"{mode.ToString()}TransactionLogger");
            setTableNameProperties(mode);
            DsDaten = daten;
            DtTransaction = daten.Tables[_transactionTableName];
            DtTransactionLine = daten.Tables[_transactionLineTableName];
            DtTransactionLineBatchInfo = daten.Tables[_transactionLineBatchInfoTableName];
            DtTransactionActions = daten.Tables[TransactionActionsTableName];
            globalEventsAfterNew();
            PcPkPerson = pkPcPerson;
        }

        /// <summary>
        /// Only Purchase gets the purchase names; every other mode uses the sales names.
        /// </summary>
        private void setTableNameProperties(TransactionMode mode)
        {
            if (mode == TransactionMode.Purchase)
            {
                _transactionTableName = "SupplierManagementPurchaseTransaction";
                _transactionLineTableName = "SupplierManagementPurchaseTransactionLine";
                _transactionLineBatchInfoTableName = "SupplierManagementPurchaseTransactionLineBatchInfo";
            }
            else
            {
                _transactionTableName = "SupplierManagementSalesTransaction";
                _transactionLineTableName = "SupplierManagementSalesTransactionLine";
                _transactionLineBatchInfoTableName = "SupplierManagementSalesTransactionLineBatchInfo";
            }
        }

        /// <summary>
        /// Removing the handler before adding it keeps DtNewRowSort attached once per table, even
        /// if this method runs again.
        /// </summary>
        private void globalEventsAfterNew()
        {
            DtTransactionLine.TableNewRow -= DtNewRowSort;
            DtTransactionLine.TableNewRow += DtNewRowSort;

            DtTransactionLineBatchInfo.TableNewRow -= DtNewRowSort;
            DtTransactionLineBatchInfo.TableNewRow += DtNewRowSort;
        }
        /// <summary>
        /// Sets each new row's Sort to the highest Sort among the table's non-deleted rows plus 1.
        /// For example, existing values 1, 2 and 5 give 6, and an empty table gives 1. New batch
        /// rows are numbered only among rows of the same line, and only when the line key is
        /// already set. Because the event fires inside NewRow(), that key can only come from the
        /// column's DefaultValue.
        /// </summary>
        private void DtNewRowSort(object sender, DataTableNewRowEventArgs dataTableNewRowEventArgs)
        {
            var dtNew = (DataTable)sender;				      //dt der NewRow
            var drNew = dataTableNewRowEventArgs.Row;							//neue row
            string strFilter = null;
            if (dtNew.TableName == _transactionLineBatchInfoTableName)
            {
                var transactionLinePk = drNew.FieldI<Guid>("FK_" + _transactionLineTableName, Guid.Empty);
                if (transactionLinePk != Guid.Empty)
                    strFilter = "FK_" + _transactionLineTableName + "='" + transactionLinePk + "'";
            }
            // A null filter selects every current row; FirstOrDefault yields 0 when no row
            // remains.
            var intSort = dtNew.Select(strFilter, "Sort DESC").Where(firstRow => !(firstRow.RowState == DataRowState.Deleted)).Select(firstRow => Convert.ToInt32(firstRow["Sort"])).FirstOrDefault();
            // `intSort += 1` increments the local value and also supplies the value that is
            // stored.
            drNew["Sort"] = intSort += 1;
        }

        /// <summary>
        /// Indexes columns by name, so it must run after the tables have their columns. The header
        /// key is captured as the line default at call time, and the PkTransaction setter later
        /// re-points existing lines but leaves this default unchanged.
        /// </summary>
        protected void setDefaultValues()
        {
            DtTransactionLine.Columns["FK_" + _transactionTableName].DefaultValue = PkTransaction;
          if(DtTransaction.Rows.Count == 1 && DtTransaction.Rows[0]["FK_WeightUnit"] != null)
            {
                DtTransactionLine.Columns["FK_WeightUnit"].DefaultValue = 8; //kg
            }

            DtTransactionLine.Columns["BatchNumbers"].DefaultValue = "";
            DtTransactionLine.Columns["ClaimStatusMSC"].DefaultValue = (int)ClaimStatus.Yes;
            RegisterAutoSetPK(DtTransactionLine);
            RegisterAutoSetPK(DtTransactionLineBatchInfo);
        }

        /// <summary>
        /// Returns without action when the header is empty or already cancelled. A booked
        /// transaction is kept and marked Storniert; otherwise all rows are deleted. Either way the
        /// result is saved. Pass false when the caller already holds the database transaction, as
        /// submitTransaction does.
        /// </summary>
        public void Delete(bool bTransactionIsHandledHere = true)
        {
            if ((DtTransaction.Rows.Count == 0) ||
                (CurrentTransactionStatus == TransactionStatus.Storniert)) return;
            var bTransactionBooked = CurrentTransactionStatus == TransactionStatus.Gebucht;
            if (bTransactionBooked)
            {
                DtTransaction.Rows[0].SetField("FK_TransactionStatus", (int)TransactionStatus.Storniert);
            }
            else
            {
                DeleteRows(DtTransaction, null);
                DeleteRows(DtTransactionLine, null);
                DeleteRows(DtTransactionLineBatchInfo, null);
            }

            saveTransaction(bTransactionIsHandledHere);
        }

        /// <summary>
        /// For each current line with Del = 0, rebuilds BatchNumbers from its batch rows in Sort
        /// order: at most five non-empty numbers joined by ", ". For example, batch rows A, empty
        /// and B give "A, B". lineAccepted stays true only if every batch row it reads is
        /// Unchanged.
        /// </summary>
        public virtual void refreshBatchInfoInTransactionLine()                                       //Chargennummern der nicht gelöschten Positionen aktualisieren
        {
            // The filter needs a Del column in the line table, and the inner query needs one in
            // the batch table.
            var dr = DtTransactionLine.Select("Del = 0", "Sort");
            foreach (var drTransaction in dr)
            {
                if (drTransaction.RowState == DataRowState.Deleted) continue;
                var strBatchNumber = "";                        //max. 5 Chargennummern anzeigen
                int intCount = 0;
                string pk = drTransaction.Field<Guid>("PK_" + _transactionLineTableName).ToString();
                var lineAccepted = true;
                foreach (var drAnlieferung in DtTransactionLineBatchInfo.Select("Del = 0 AND FK_" + _transactionLineTableName + "= '" + pk + "'", "Sort"))
                {
                    if (drAnlieferung.RowState == DataRowState.Deleted) continue;
                    if (drAnlieferung.RowState != DataRowState.Unchanged)
                        lineAccepted = false;
                    
                    if (IsNull(drAnlieferung["BatchNumber"]) || string.IsNullOrEmpty(drAnlieferung.Field<string>("BatchNumber"))) continue;
                    // Blank numbers are skipped before this check, so they do not count towards
                    // the five. Breaking here also ends the change check, so lineAccepted reflects
                    // only the rows read up to that point.
                    if (intCount == 5) break;

                    if (strBatchNumber.Length > 0) strBatchNumber += ", ";
                    strBatchNumber += drAnlieferung.Field<string>("BatchNumber");
                    intCount++;
                }
                drTransaction.SetFieldI("BatchNumbers", strBatchNumber, lineAccepted);
            }
        }

        /// <summary>
        /// Loads one CompanyStructureDenorm row by key and copies its three person levels into
        /// header row 0. It returns silently unless exactly one row is found. Each level's columns
        /// are cleared first, so an absent level leaves DBNull. NameAndAddress ends up with the
        /// name of the last level present; for example, with levels 1 and 2 set and level 3 null it
        /// holds level 2's name.
        /// </summary>
        public virtual void setPerson(Guid pkCompanyStructureDenorm, SellerOrBuyerPersonType type)
        {
           var daCsd = getDataAccessObject("CompanyStructureDenorm", false);
            var dtCsd = daCsd.GetDaten(new[] { pkCompanyStructureDenorm.ToString() });
            if (dtCsd.Rows.Count != 1) return;

            var drCsd = dtCsd.Rows[0];
            var dr = DtTransaction.Rows[0];

            // The prefix builds every column name, for example Buyer gives FK_PersonBuyer,
            // BuyerNameTemp and FK_PersonBuyerLegalEntity.
            var strSellerOrBuyer = "Seller";
            if (type == SellerOrBuyerPersonType.Buyer) strSellerOrBuyer = "Buyer";

            var enumCompanyType = (CompanyType)drCsd.Field<int>("Level1CompanyType");
            dr.SetField("FK_Person" + strSellerOrBuyer, DBNull.Value);
            dr.SetField(strSellerOrBuyer + "NameTemp", DBNull.Value);
            if (IsNotNull(drCsd["FK_Person_Ebene1"]))
            {
                var strPkPersonEbene1 = drCsd.Field<Guid>("FK_Person_Ebene1");
                dr.SetField("FK_Person" + strSellerOrBuyer, strPkPersonEbene1);
                var strFullName = getPersonName(strPkPersonEbene1);
                dr.SetField(strSellerOrBuyer + "NameTemp", strFullName);
                dr.SetFieldI(strSellerOrBuyer + "NameAndAddress", strFullName, false);
            }
            dr.SetField("FK_Person" + strSellerOrBuyer + "LegalEntity", DBNull.Value);
            dr.SetField(strSellerOrBuyer + "LegalEntityNameTemp", DBNull.Value);
            if (IsNotNull(drCsd["FK_Person_Ebene2"]))
            {
                var strPkPersonEbene2 = drCsd.Field<Guid>("FK_Person_Ebene2");
                dr.SetField("FK_Person" + strSellerOrBuyer + "LegalEntity", strPkPersonEbene2);
                var strFullName = getPersonName(strPkPersonEbene2);
                dr.SetField(strSellerOrBuyer + "LegalEntityNameTemp", strFullName);
                dr.SetFieldI(strSellerOrBuyer + "NameAndAddress", strFullName, false);
            }
            dr.SetField("FK_Person" + strSellerOrBuyer + "Site", DBNull.Value);
            dr.SetField(strSellerOrBuyer + "SiteNameTemp", DBNull.Value);
            if (IsNotNull(drCsd["FK_Person_Ebene3"]))
            {
                var strPkPersonEbene3 = drCsd.Field<Guid>("FK_Person_Ebene3");
                dr.SetField("FK_Person" + strSellerOrBuyer + "Site", strPkPersonEbene3);
                var strFullName = getPersonName(strPkPersonEbene3);
                dr.SetField(strSellerOrBuyer + "SiteNameTemp", strFullName);
                dr.SetFieldI(strSellerOrBuyer + "NameAndAddress", strFullName, false);
            }
            // Records which company structure row supplied the seller or buyer.
            dr.SetField("FK_CompanyStructureDenorm" + strSellerOrBuyer, pkCompanyStructureDenorm);
        }


        /// <summary>
        /// Runs a scalar stored procedure with the person key, the ShowNr1 flag and the current
        /// Sprache, then returns the result as a string.
        /// </summary>
        private string getPersonName(Guid pkPerson)
        {
            IDataAccessLayerBase.ProzedurParameter[] parameter = { 
                              new IDataAccessLayerBase.ProzedurParameter("PK_Person", pkPerson, SqlDbType.UniqueIdentifier),
								new IDataAccessLayerBase.ProzedurParameter("ShowNr1", true, SqlDbType.Bit),
								new IDataAccessLayerBase.ProzedurParameter("Sprache", Sprache, SqlDbType.NVarChar)};
            var oPerson = ExecuteProcedurScalar("eCert_SupplierManagement_PersonAdresse@Sel", parameter);
            return oPerson.ToString();
        }

        /// <summary>
        /// Calls GetMetaDaten when DsMetaDaten lacks the unit table, then returns the
        /// BezeichnungKurz of the first matching row, or "" when none matches. The key is formatted
        /// with the invariant culture so the filter sees a plain integer.
        /// </summary>
        protected string getEinheitBezeichnungKurz(int pkEinheitFaktor)
        {
            if (!DsMetaDaten.Tables.Contains("EinheitFaktorCmb"))
                GetMetaDaten();
            var dtEinheitFaktor = DsMetaDaten.Tables["EinheitFaktorCmb"];
            foreach (var drEinheitFaktor in dtEinheitFaktor.Select("PK_EinheitFaktor=" + pkEinheitFaktor.ToString(CultureInfo.InvariantCulture)))
            {
                return drEinheitFaktor.Field<string>("BezeichnungKurz");
            }
            return "";
        }


        /// <summary>
        /// Acts only on a booked transaction whose forwarding action is ReturnGoods. For each
        /// modified line it sets NetWeight to ReceivedWeight minus ReturnedWeight, counting null as
        /// 0; for example, 100 received and 15 returned gives 85. Lines and header are then written
        /// in one database transaction through the ReturnWeight and Denorm data access objects.
        /// </summary>
        public void saveReturnGoods()
        {
          if (ForwardingAction != TransactionForwardingAction.ReturnGoods) return;
          if (CurrentTransactionStatus != TransactionStatus.Gebucht) return;
            var daLineWithReturnWeight = getDataAccessObject(_transactionLineTableName+"ReturnWeight", true);
            var daTransactionDenorm = getDataAccessObject(_transactionTableName + "Denorm", true);
            try
            {
                foreach (DataRow transactionLineRow in DtTransactionLine.Rows)
                {
                    // Added and unchanged lines are skipped, so only edited lines have their net
                    // weight recomputed.
                    if (transactionLineRow.RowState != DataRowState.Modified) continue;
                    decimal receivedWeight = 0;
                    if (IsNotNull(transactionLineRow["ReceivedWeight"]))
                        receivedWeight = transactionLineRow.Field<decimal>("ReceivedWeight");
                    decimal returnedWeight = 0;
                    if (IsNotNull(transactionLineRow["ReturnedWeight"]))
                        returnedWeight = transactionLineRow.Field<decimal>("ReturnedWeight");
                    decimal netWeight = 0;
                    if (IsNotNull(transactionLineRow["NetWeight"]))
                        netWeight = transactionLineRow.Field<decimal>("NetWeight");
                    if(netWeight != receivedWeight - returnedWeight) transactionLineRow["NetWeight"] = receivedWeight - returnedWeight;
                }
                BeginnTran();
                daLineWithReturnWeight.Update(DtTransactionLine);
                if (DtTransaction.Rows.Count == 1)
                {
                    var drTransaction = DtTransaction.Rows[0];
                    drTransaction.BeginEdit();
                    drTransaction.EndEdit();
                    daTransactionDenorm.Update(new[] { drTransaction });
                }
                CommitTran();
                // This runs after the commit, and only the header row is accepted; line rows keep
                // whatever state the update left them in.
                if (DtTransaction.Rows.Count == 1)
                {
                    DtTransaction.Rows[0].SetField("SavedInDatabase", true);
                    DtTransaction.Rows[0].AcceptChanges();
                }
            }
            catch
            {
               RollBackTran();
               throw;
            }
        }
        

        /// <summary>
        /// Reports whether the header, line or batch tables have pending changes; submitTransaction
        /// uses it to skip re-booking when nothing changed.
        /// </summary>
        private bool TransactionWasChanged()
        {
           var dataChanged = DtTransaction.GetChanges() != null ||
                DtTransactionLine.GetChanges() != null ||
                DtTransactionLineBatchInfo.GetChanges() != null;
           return dataChanged;
        }
        /// <summary>
        /// A header that is neither booked nor cancelled gets status Gebucht and is saved. A booked
        /// header is re-booked only if something changed: in one database transaction the stored
        /// version is reloaded and cancelled, and the current data is saved as a new transaction
        /// under fresh keys. Cancelled headers and headers without exactly one row are left alone.
        /// </summary>
        public void submitTransaction()
        {
            var newTransactionStatus = ((int)TransactionStatus.Gebucht).ToString(CultureInfo.InvariantCulture);
            if(DtTransaction.Rows.Count == 1 
              && CurrentTransactionStatus != TransactionStatus.Gebucht
              && CurrentTransactionStatus != TransactionStatus.Storniert)
            {
                DtTransaction.Rows[0].SetField("FK_TransactionStatus", newTransactionStatus);
                saveTransaction();
            }
            else if (DtTransaction.Rows.Count == 1
              && CurrentTransactionStatus == TransactionStatus.Gebucht)
            {
                if (!TransactionWasChanged()) return;
                BeginnTran();
                try
                {
                    if (Mode == TransactionMode.Purchase)
                    {
                        // The stored version is loaded by key, with Guid.Empty as the person.
                        // Delete(false) makes its save join the database transaction opened above.
                        var oldPurchaseTransaction = new PurchaseTransaction(PkTransaction, Guid.Empty);
                        oldPurchaseTransaction.Delete(false);
                    }
                    else
                    {
                        var oldSalesTransaction = new SalesTransaction(PkTransaction, Guid.Empty);
                        oldSalesTransaction.Delete(false);
                    }
                    // Copy keeps the row states, which the loops below need to skip deleted rows
                    // and find added lines before the live tables are cleared.
                    var dtTransaction = DtTransaction.Copy();
                    var dtTransactionLine = DtTransactionLine.Copy();
                    var dtTransactionBatchInfo = DtTransactionLineBatchInfo.Copy();
                    //new transaction
                    DtTransaction.Rows.Clear();
                    DtTransactionLine.Rows.Clear();
                    DtTransactionLineBatchInfo.Rows.Clear();
                    // ImportRow carries over values and row state; the copy is flagged as not yet
                    // saved.
                    DtTransaction.ImportRow(dtTransaction.Rows[0]);
                    DtTransaction.Rows[0].SetField("SavedInDatabase", false);
                    // Keys of lines added in this edit; these lines get no cancellation reference.
                    var addedLines = new List<Guid>();
                    foreach (DataRow line in dtTransactionLine.Rows)
                    {
                        if (line.RowState != DataRowState.Deleted)
                        {
                            DtTransactionLine.ImportRow(line);
                            if (line.RowState == DataRowState.Added)
                                addedLines.Add(line.Field<Guid>("PK_" + _transactionLineTableName));
                        }
                    }
                    foreach (DataRow batch in dtTransactionBatchInfo.Rows)
                    {
                        if (batch.RowState != DataRowState.Deleted)
                            DtTransactionLineBatchInfo.ImportRow(batch);
                    }
                    // Assigning the new header key also re-points every imported line through the
                    // setter.
                    PkTransaction = GuidEx.NewCombGuid();
                    var dicLinePks = new Dictionary<Guid, Guid>();
                    //alle Positionen müssen als gelöscht dargestellt werden, die hinzugefügten nicht
                    foreach (DataRow line in DtTransactionLine.Rows)
                    {
                        // Each line gets a fresh key, and dicLinePks maps old keys to new ones so
                        // batch rows can follow their line. Lines that already existed reference
                        // their old key in the cancellation column, and both weights restart at 0.
                        var pkLineNew = GuidEx.NewCombGuid(); 
                        var pkLineOld = line.Field<Guid>("PK_" + _transactionLineTableName); 
                        dicLinePks.Add(pkLineOld, pkLineNew);
                        if (!addedLines.Contains(pkLineOld))
                        {
                            if (Mode == TransactionMode.Purchase)
                                line.SetField("FK_CancellationPurchaseTransactionLine", pkLineOld);
                                else
                                    line.SetField("FK_CancellationSalesTransactionLine", pkLineOld);
                        }
                        line.SetField("ReceivedWeight", 0);
                        line.SetField("ReturnedWeight", 0);
                        line.SetField("PK_" + _transactionLineTableName, pkLineNew);
                    }
                    foreach (DataRow batch in DtTransactionLineBatchInfo.Rows)
                    {
                        var pkBatchNew = GuidEx.NewCombGuid(); 
                        var pkLineOldChild = batch.Field<Guid>("FK_" + _transactionLineTableName);
                        // Every batch row must belong to a non-deleted line; otherwise the
                        // dictionary lookup throws KeyNotFoundException.
                        var pkLineNewChild = dicLinePks[pkLineOldChild];
                        batch.SetField("FK_" + _transactionLineTableName, pkLineNewChild);
                        batch.SetField("PK_" + _transactionLineBatchInfoTableName, pkBatchNew);
                    }
                    // AcceptChanges clears the imported states first, so every row reaches SetAdd
                    // as Unchanged.
                    DtTransaction.AcceptChanges();
                SetAdd(DtTransaction);
                    DtTransactionLine.AcceptChanges();
                SetAdd(DtTransactionLine);
                    DtTransactionLineBatchInfo.AcceptChanges();
                SetAdd(DtTransactionLineBatchInfo);
                    // Passing false lets the database transaction opened above cover the
                    // cancellation and the new copy together, committed on the next line.
                    saveTransaction(false);
                    CommitTran();
                }
                catch (Exception )
                {
                    RollBackTran();
                    throw;
                }
            }
        }

        /// <summary>
        /// Do not call this method directly use eiter submitTransaction(), saveReturnGoods() or Delete().
        /// </summary>
        /// <param name="bTransactionIsHandledHere"></param>
        public void saveTransaction(bool bTransactionIsHandledHere = true)
        {
            
            // bTransactionIsHandledHere decides whether this call opens, commits and rolls back
            // the database transaction itself or runs inside the caller's.
            var daTransaction = getDataAccessObject(_transactionTableName, true);
            var daTransactionLine = getDataAccessObject(_transactionLineTableName, true);
            var daTransactionLineBatchInfo = getDataAccessObject(_transactionLineBatchInfoTableName, true);
            var daTransactionDenorm = getDataAccessObject(_transactionTableName + "Denorm", true);
            try
            {
                if (bTransactionIsHandledHere) BeginnTran();
                // Before writing, FK_KulturStammTmp is copied into FK_KulturStamm on each current
                // line where only the temp key is set.
                foreach (DataRow transactionLineRow in DtTransactionLine.Rows)
                {
                    if (transactionLineRow.RowState == DataRowState.Deleted) continue;
                    var kulturStammPk = transactionLineRow.FieldI<Guid>("FK_KulturStammTmp", Guid.Empty);
                    if (kulturStammPk != Guid.Empty)
                        if (transactionLineRow.FieldI<Guid>("FK_KulturStamm", Guid.Empty) == Guid.Empty)
                            transactionLineRow.SetFieldI("FK_KulturStamm", kulturStammPk, false);
                }
                // Writes in parent-to-child order: header, then lines, then batch info, followed
                // by the header again through the Denorm object.
                daTransaction.Update(DtTransaction);
                daTransactionLine.Update(DtTransactionLine);
                daTransactionLineBatchInfo.Update(DtTransactionLineBatchInfo);
                if(DtTransaction.Rows.Count == 1)
                {
                    var drTransaction = DtTransaction.Rows[0];
                    drTransaction.BeginEdit();
                    drTransaction.EndEdit();
                    daTransactionDenorm.Update(new[] { drTransaction });
                }
                if (bTransactionIsHandledHere) CommitTran();
                // When the caller owns the database transaction, the flag is set and the header
                // accepted before that transaction commits.
                if (DtTransaction.Rows.Count == 1)
                {
                DtTransaction.Rows[0].SetField("SavedInDatabase", true);
                DtTransaction.Rows[0].AcceptChanges();
                }
            }
            catch
            {
                // Rolls back only a transaction this call opened, then rethrows the original
                // exception.
                if (bTransactionIsHandledHere) RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Asks the database whether a transaction for this mode already exists with the same
        /// invoice number, invoice date, seller and buyer. Missing values are sent as "", today and
        /// Guid.Empty. Returns false without a query unless the header has exactly one row.
        /// </summary>
        public bool TransactionIsAlreadyBooked()
        {
            if (DtTransaction.Rows.Count != 1) return false;  
            var dr = DtTransaction.Rows[0];
            var invoiceNumber = dr.FieldI<string>("InvoiceNumber", "");                    //#1
            var invoiceDate = dr.FieldI<DateTime>("InvoiceDate", DateTime.Today);          //#2
            var sellerPk = dr.FieldI<Guid>("FK_CompanyStructureDenormSeller", Guid.Empty); //#3
            var buyerPk = dr.FieldI<Guid>("FK_CompanyStructureDenormBuyer", Guid.Empty);   //#4
            IDataAccessLayerBase.ProzedurParameter[] parameter = { 
                              new IDataAccessLayerBase.ProzedurParameter("@Mode", (int)Mode, SqlDbType.Int),		
            new IDataAccessLayerBase.ProzedurParameter("CompanyStructureDenormBuyer", buyerPk, SqlDbType.UniqueIdentifier),
            new IDataAccessLayerBase.ProzedurParameter("CompanyStructureDenormSeller", sellerPk, SqlDbType.UniqueIdentifier),
            new IDataAccessLayerBase.ProzedurParameter("InvoiceDate", invoiceDate, SqlDbType.DateTime),
            new IDataAccessLayerBase.ProzedurParameter("InvoiceNumber", invoiceNumber, SqlDbType.NVarChar)
                              };
            var oRetVal = ExecuteProcedurScalar("eCert_SupplierManagementTransaction_AlreadyBooked@Sel", parameter);
            var bRetVal = (bool)oRetVal;
            return bRetVal; 
        }

        /// <summary>
        /// The backing field is static, so every instance of any class derived from Transaction
        /// shares one meta dataset.
        /// </summary>
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        private static DataSet _dsMeta;

        /// <summary>
        /// Assigns a fresh dataset to DsMeta, which replaces the shared one, and fills it with the
        /// unit factor table, the KulturStammSuche table and several lookup tables. The
        /// ClaimStatusMSC view is sorted by Reihung.
        /// </summary>
        public override void GetMetaDaten()
        {
            var meta = DsMeta = new DataSet();
            var daEinheitsFaktor = getDataAccessObject("EinheitFaktorCmb");
            daEinheitsFaktor.Sprache = Sprache;
            meta.Tables.Add(daEinheitsFaktor.GetDaten("2"));
            var daKulturStammSuche = getDataAccessObject("SupplierManagementKulturStammSuche");
            daKulturStammSuche.Sprache = Sprache;
            daKulturStammSuche.User = User;
            var dtKulturStammSuche = daKulturStammSuche.GetDaten(null, null, "0", "0", "0");
            // The result is renamed so it can be found as KulturStammSuche in the meta dataset.
            dtKulturStammSuche.TableName = "KulturStammSuche";
            meta.Tables.Add(dtKulturStammSuche);

            var dtTransactionCheckStatus = GetHilfsDaten("TransactionBookingStatus", eCDataLib.StDeletedRow.Show);
            meta.Tables.Add(dtTransactionCheckStatus);
          var dtTransactionLinkingStatus = GetHilfsDaten("TransactionLinkingStatus", eCDataLib.StDeletedRow.Show);
          meta.Tables.Add(dtTransactionLinkingStatus);

            var dtFisheryGearType = GetHilfsDatenLeer("FisheryGearType", eCDataLib.StDeletedRow.Show);
            meta.Tables.Add(dtFisheryGearType);
            var dtFisheryRegion = GetHilfsDatenLeer("FisheryRegion", eCDataLib.StDeletedRow.Show);
            meta.Tables.Add(dtFisheryRegion);
            var dtCocScope = GetHilfsDaten("COCScope", eCDataLib.StDeletedRow.Hide);
            meta.Tables.Add(dtCocScope);
            var dtClaimStatus = GetHilfsDaten("ClaimStatusMSC", eCDataLib.StDeletedRow.Show);
            meta.Tables.Add(dtClaimStatus);
            dtClaimStatus.DefaultView.Sort = "Reihung";
        }
    }
}
