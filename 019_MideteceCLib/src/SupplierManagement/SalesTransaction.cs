/*
 * Sales counterpart of PurchaseTransaction. The constructors either wrap a DataSet or load one
 * header through GetDaten. GetDaten clears the three sales tables, reloads them by header key and,
 * for an empty key, adds a new header row with defaults under a comb GUID. When the current person
 * has exactly one own company structure, that structure becomes the seller.
 * PurchaseTransaction.generateTransactionFromSales loads sales data through the key constructor
 * and reads these tables by name.
 */
using System;
using System.Data;

namespace Midetec.eCLib.SupplierManagement
{
    public class SalesTransaction : Transaction
    {
        #region Constants
        public const string SalesTransactionTableName = "SupplierManagementSalesTransaction";
        public const string SalesTransactionLineTableName = "SupplierManagementSalesTransactionLine";
        public const string SalesTransactionLineBatchInfoTableName = "SupplierManagementSalesTransactionLineBatchInfo";
        #endregion

        #region Constructors
        /// <summary>
        /// Wraps an existing DataSet without loading; pkPcPerson defaults to Guid.Empty.
        /// </summary>
        public SalesTransaction(DataSet daten, Guid pkPcPerson = new Guid())
            : base(daten, TransactionMode.Sales, pkPcPerson)
        {
            this.setDefaultValues();
        }

        public SalesTransaction(Guid pkSupplierManagementSalesTransaction, Guid pkPcPerson = new Guid())
            : base(TransactionMode.Sales, pkPcPerson)
        {
            GetDaten(pkSupplierManagementSalesTransaction);
        }
        #endregion

        #region Methoden

        private void GetDaten(Guid pkSupplierManagementSalesTransaction)
        {
            // Tables are cleared from child to parent: batch info, lines, header.
            if (this.DsDaten.Tables[SalesTransactionLineBatchInfoTableName] != null)
                this.DsDaten.Tables[SalesTransactionLineBatchInfoTableName].Clear();

            if (this.DsDaten.Tables[SalesTransactionLineTableName] != null)
                this.DsDaten.Tables[SalesTransactionLineTableName].Clear();

            if (this.DsDaten.Tables[SalesTransactionTableName] != null)
                this.DsDaten.Tables[SalesTransactionTableName].Clear();

        

            Guid pkLocalHeader = pkSupplierManagementSalesTransaction;
            // An empty key gets a new comb GUID, used both as the header PK and as the table
            // filter.
            if (pkLocalHeader == Guid.Empty)
                pkLocalHeader = Core.GuidEx.NewCombGuid();

            this.DtTransaction = this.addDsTable(SalesTransactionTableName, pkLocalHeader.ToString());
            this.DtTransaction.Columns["SavedInDatabase"].DefaultValue = false;
            this.DtTransaction.Columns["FK_CreationType"].DefaultValue = (int)TransactionCreationType.ManualBooking;
         
            this.DtTransactionLine = this.addDsTable(SalesTransactionLineTableName, null, pkLocalHeader.ToString());
            this.DtTransactionLineBatchInfo = this.addDsTable(SalesTransactionLineBatchInfoTableName, null, null, pkLocalHeader.ToString());
          

            // Only a new transaction gets a default header row; a loaded one keeps its stored
            // header.
            if (pkSupplierManagementSalesTransaction == Guid.Empty)
            {
                DataRow dr = this.DtTransaction.NewRow();
                dr["PK_SupplierManagementSalesTransaction"] = pkLocalHeader;
                dr["TimeStampAnl"] = dr["TimeStamp"] = DateTime.Now;
                dr["InvoiceDate"] = DateTime.Today;
                dr["FK_UserAnl"] = dr["FK_User"] = new Guid(Midetec.eCLib.User.PK_Person);
                dr["Del"] = 0;
                dr["FK_TransactionStatus"] = (int)TransactionStatus.Neu;
                dr["FK_WeightUnit"] = (int)BBEnum.Weight.Kilogramm;
                dr["InvoiceNumber"] = string.Empty;
                this.DtTransaction.Rows.Add(dr);

                // Unlike the purchase side, there is no booking-status check; the seller is set
                // whenever exactly one row comes back.
                CompanyStructure companyStructure = new CompanyStructure();
                DataTable dt = companyStructure.GetDatenOwnPerson(this.PcPkPerson);

                //Wenn nur eine CompanyStructure vorhanden ist, den Seller darauf setzen.
                if (dt.Rows.Count == 1)
                {
                    Guid pkPerson = dt.Rows[0].Field<Guid>("PK_CompanyStructureDenorm");
                    setPerson(pkPerson, SellerOrBuyerPersonType.Seller);

                }
            }
            

            // Runs for new and loaded transactions alike.
            setDefaultValues();
        }

        #endregion
    }
}
