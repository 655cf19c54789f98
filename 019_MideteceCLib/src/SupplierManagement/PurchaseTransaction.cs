/*
 * Builds purchase transactions in the shared Transaction data model. The constructors either wrap
 * a given DataSet or load one header through GetDaten. GetDaten clears the three purchase tables
 * (batch info, lines, header), reloads them by header key and, for a new transaction, adds a
 * default header row. generateTransactionFromSales uses GetDaten to start an empty purchase, then
 * copies header, line and batch-info values from a loaded sales transaction column by column, as
 * listed per table type in a mapping table. A dictionary from sales line PK to new purchase line
 * PK carries the line links into the batch-info rows, so lines must be copied before batch infos.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Midetec.Core;

namespace Midetec.eCLib.SupplierManagement
{
	/// <summary>
	/// Purchase side of Transaction. The table-name constants are the names GetDaten uses to find,
	/// clear and reload the header, line and batch-info tables in DsDaten.
	/// </summary>
	public class PurchaseTransaction : Transaction
	{
		#region Constants
		public const string PurchaseTransactionTableName = "SupplierManagementPurchaseTransaction";
		public const string PurchaseTransactionLineTableName = "SupplierManagementPurchaseTransactionLine";
		public const string PurchaseTransactionLineBatchInfoTableName = "SupplierManagementPurchaseTransactionLineBatchInfo";
        /// <summary>
        /// Mapping table read only by generateTransactionFromSales; each row pairs a PurchaseColumn
        /// with a SalesColumn for one TableType.
        /// </summary>
        private const string PurchaseTransactionFromSalesMappingTableName = "SupplierManagementTemplateMappingTransaction";
        #endregion

        #region Constructors
        /// <summary>
        /// Wraps an existing DataSet without loading anything; new Guid() makes pkPcPerson default
        /// to Guid.Empty.
        /// </summary>
        public PurchaseTransaction(DataSet daten, Guid pkPcPerson = new Guid())
            : base(daten, TransactionMode.Purchase, pkPcPerson)
        {
            this.setDefaultValues();
        }

        /// <summary>
        /// Loads the transaction with the given PK; passing Guid.Empty instead creates a new one
        /// through GetDaten.
        /// </summary>
        public PurchaseTransaction(Guid pkSupplierManagementPurchaseTransaction, Guid pkPcPerson = new Guid())
            : base(TransactionMode.Purchase, pkPcPerson)
        {
            GetDaten(pkSupplierManagementPurchaseTransaction);
        }
        #endregion

        #region Methoden
        /// <summary>
        /// Rebuilds all purchase tables for one header key; the tables are cleared from child to
        /// parent (batch info, lines, header) so no rows of an earlier transaction stay beside the
        /// new ones.
        /// </summary>
        private void GetDaten(Guid pkSupplierManagementPurchaseTransaction)
        {
            if (DsDaten.Tables[PurchaseTransactionLineBatchInfoTableName] != null)
                DsDaten.Tables[PurchaseTransactionLineBatchInfoTableName].Clear();

            if (DsDaten.Tables[PurchaseTransactionLineTableName] != null)
                DsDaten.Tables[PurchaseTransactionLineTableName].Clear();

            if (DsDaten.Tables[PurchaseTransactionTableName] != null)
                DsDaten.Tables[PurchaseTransactionTableName].Clear();

            this.PkTransaction = Guid.Empty;

            Guid pkLocalHeader = pkSupplierManagementPurchaseTransaction;
            // An empty key means a new transaction: a fresh comb GUID then serves as both the
            // header PK and the filter for all three tables.
            if (pkLocalHeader == Guid.Empty)
                pkLocalHeader = GuidEx.NewCombGuid();

            this.DtTransaction = this.addDsTable(PurchaseTransactionTableName, pkLocalHeader.ToString());
            // These column defaults apply to rows created after this point, including the new
            // header row below.
            this.DtTransaction.Columns["SavedInDatabase"].DefaultValue = false;
            this.DtTransaction.Columns["FK_CreationType"].DefaultValue = (int)TransactionCreationType.ManualBooking;

            // The header key goes into a different argument position for each table: second for
            // the header, third for lines, fourth for batch infos.
            this.DtTransactionLine = this.addDsTable(PurchaseTransactionLineTableName, null, pkLocalHeader.ToString());
            this.DtTransactionLineBatchInfo = this.addDsTable(PurchaseTransactionLineBatchInfoTableName, null, null, pkLocalHeader.ToString());
            
            // Tests the caller's argument rather than pkLocalHeader, which is never empty at this
            // point.
            if (pkSupplierManagementPurchaseTransaction == Guid.Empty)
            {
                DataRow dr = this.DtTransaction.NewRow();
                dr["PK_SupplierManagementPurchaseTransaction"] = pkLocalHeader;
                // Creation and change stamps share one DateTime.Now value, while the invoice date
                // is today's date without a time part.
                dr["TimeStampAnl"] = dr["TimeStamp"] = DateTime.Now;
                dr["InvoiceDate"] = DateTime.Today;
                // Creator and editor are both the logged-on user; new Guid(string) throws
                // FormatException if PK_Person is not a GUID string.
                dr["FK_UserAnl"] = dr["FK_User"] = new Guid(Midetec.eCLib.User.PK_Person);
                dr["Del"] = 0;
                dr["FK_TransactionStatus"] = (int)TransactionStatus.Neu;
                dr["FK_WeightUnit"] = (int)BBEnum.Weight.Kilogramm;
                dr["InvoiceNumber"] = string.Empty;
                this.DtTransaction.Rows.Add(dr);

                // The buyer is only set automatically when the transaction is not yet booked
                // (Gebucht); SalesTransaction has no such check.
                if (this.CurrentTransactionStatus != TransactionStatus.Gebucht)
                {
                    CompanyStructure companyStructure = new CompanyStructure();
                    DataTable dt = companyStructure.GetDatenOwnPerson(this.PcPkPerson);

                    //Wenn nur eine CompanyStructure vorhanden ist, den Buyer darauf setzen.
                    if (dt.Rows.Count == 1)
                    {
                        // With zero or several company structure rows the buyer stays unset.
                        Guid pkPerson = dt.Rows[0].Field<Guid>("PK_CompanyStructureDenorm");
                        setPerson(pkPerson, SellerOrBuyerPersonType.Buyer);
                    }
                }
            }

            // Runs for new and loaded transactions alike, after any new header row has been added.
            setDefaultValues();
        }

        /// <summary>
        /// Zwei Zeilen, die gleich aussehen können von unterschiedlichen Transaktionen kommen, 
        /// aber nicht von unterschiedlichen Transaktionszeilen einer Transaktion
        /// </summary>
        /// <param name="pkSupplierManagementSalesTransaction"></param>        
        public void generateTransactionFromSales(Guid pkSupplierManagementSalesTransaction)
        {
            //Sales Transaction
            var sales = new SalesTransaction(pkSupplierManagementSalesTransaction);
            // Loads the source sales transaction by key; the table names match the
            // SalesTransaction constants.
            DataTable dtHeaderSales = sales.DsDaten.Tables["SupplierManagementSalesTransaction"];
            DataTable dtLinesSales = sales.DsDaten.Tables["SupplierManagementSalesTransactionLine"];
            DataTable dtLineBatchInfoSales = sales.DsDaten.Tables["SupplierManagementSalesTransactionLineBatchInfo"];

            // Without exactly one sales header the method returns before GetDaten, so this object
            // keeps its current data.
            if (dtHeaderSales.Rows.Count != 1) return;

            //New Purchase transaction
            GetDaten(Guid.Empty);            

            DataTable dtMapping;
            var data = this.getDataAccessObject(PurchaseTransactionFromSalesMappingTableName);
            // All mapping rows are read once and filtered by table type below.
            dtMapping = data.GetDaten(new string[] { null, null });

            // First header row, expected to be the one GetDaten just added for the new purchase.
            DataRow drPurchaseHeader = this.DtTransaction.Rows[0];
            DataRow drSalesHeader = dtHeaderSales.Rows[0];

            // The link to the source sales header is set whatever the mapping contains.
            drPurchaseHeader["FK_SupplierManagementSalesTransactionLink"] = drSalesHeader["PK_SupplierManagementSalesTransaction"];

            //Header
            string sTableType = ((int)TransactionTableType.Transaction).ToString(CultureInfo.InvariantCulture);
            // The enum value is formatted with the invariant culture, so a value n always gives
            // the filter "TableType = n".
            foreach (DataRow row in dtMapping.Select("TableType = " + sTableType))
            {
                var purchaseCol = row.Field<string>("PurchaseColumn");
                var salesCol = row.Field<string>("SalesColumn");
                if (!CheckMappingColumns(this.DtTransaction, dtHeaderSales, purchaseCol, salesCol))
                {
                    continue;
                }
                // Null sales values are skipped, so the purchase column keeps its default.
                // Example: a mapping row with PurchaseColumn and SalesColumn both InvoiceNumber
                // replaces the empty invoice number only when IsNotNull accepts the sales value.
                if (IsNotNull(drSalesHeader[salesCol]))
                {
                    drPurchaseHeader[purchaseCol] = drSalesHeader[salesCol];
                }
            }
         
            //Positions-Mapping-Dictionary
            var dicPurchaseSalesTransactionLine = new System.Collections.Generic.Dictionary<Guid, Guid>();

            //Zeilen

            // Currentcheck damit die Transaction-Line auch angelegt wird, 
            // in generell die Zuordnung von Linien auf Header definiert ist

            sTableType = ((int)TransactionTableType.TransactionLine).ToString(CultureInfo.InvariantCulture);
            // Lines are copied only if at least one line mapping exists; with none, the purchase
            // gets no lines and the dictionary stays empty.
            bool bDtLinesMapping = dtMapping.Select("TableType = " + sTableType).Any();
            if (bDtLinesMapping)
            {
                foreach (DataRow srSalesTransactionLine in dtLinesSales.Rows)
                {
                    DataRow drPurchaseTransactionLine = this.DtTransactionLine.NewRow();
                    var pkSalesTransactionLine = srSalesTransactionLine.Field<Guid>("PK_SupplierManagementSalesTransactionLine");
                    var pkPurchaseTransactionLine = drPurchaseTransactionLine.Field<Guid>("PK_SupplierManagementPurchaseTransactionLine");

                    // Records the sales line PK against the new purchase line PK for the
                    // batch-info step. Dictionary.Add throws ArgumentException on a repeated sales
                    // line PK, which the summary above rules out within one transaction.
                    dicPurchaseSalesTransactionLine.Add(pkSalesTransactionLine, pkPurchaseTransactionLine);

                    foreach (DataRow row in dtMapping.Select("TableType = " + sTableType))
                    {
                        var purchaseCol = row.Field<string>("PurchaseColumn");
                        var salesCol = row.Field<string>("SalesColumn");
                        if (!CheckMappingColumns(this.DtTransactionLine, dtLinesSales, purchaseCol, salesCol))
                        {
                            continue;
                        }
                        if (IsNotNull(srSalesTransactionLine[salesCol]))
                        {
                            drPurchaseTransactionLine[purchaseCol] = srSalesTransactionLine[salesCol];
                        }
                    }

                    // Every generated line is marked fully linked (Vollständig), after the mapped
                    // values, so a mapping cannot override this value.
                    int intLinkingStatus = (int)TransactionLinkingStatus.Vollständig;
                    drPurchaseTransactionLine.SetField("FK_LinkingStatus", intLinkingStatus);

                    this.DtTransactionLine.Rows.Add(drPurchaseTransactionLine);
                }
            }

            //Chargen - Infos

            sTableType = ((int)TransactionTableType.TransactionLineBatchInfo).ToString(CultureInfo.InvariantCulture);
            // Batch infos are copied only if at least one batch-info mapping exists.
            bool bDtLineBatchInfos = dtMapping.Select("TableType = " + sTableType).Any();
            if (bDtLineBatchInfos)
            {
                foreach (DataRow dr in dtLineBatchInfoSales.Rows)
                {
                    DataRow drPurchaseTransactionLineBatch = this.DtTransactionLineBatchInfo.NewRow();
                    Guid salesTransactionLine = dr.Field<Guid>("FK_SupplierManagementSalesTransactionLine");
                    // Re-points the batch row to the purchase line made from its sales line; this
                    // needs the line step to have run, because the indexer throws
                    // KeyNotFoundException for a sales line that is not in the dictionary.
                    drPurchaseTransactionLineBatch.SetField("FK_SupplierManagementPurchaseTransactionLine", dicPurchaseSalesTransactionLine[salesTransactionLine]);

                    foreach (DataRow row in dtMapping.Select("TableType = " + sTableType))
                    {
                        var purchaseCol = row.Field<string>("PurchaseColumn");
                        var salesCol = row.Field<string>("SalesColumn");
                        if(!CheckMappingColumns(this.DtTransactionLineBatchInfo, dtLineBatchInfoSales, purchaseCol, salesCol))
                        {
                            continue;
                        }
                        if (IsNotNull(dr[salesCol]))
                        {
                            drPurchaseTransactionLineBatch[purchaseCol] = dr[salesCol];
                        }
                    }
                
                    // The row joins the table only after all mapped columns are set.
                    this.DtTransactionLineBatchInfo.Rows.Add(drPurchaseTransactionLineBatch);
                }
            }

            
        }

        /// <summary>
        /// Checks one mapping row against both tables before any value is copied, checking the
        /// purchase column first. A missing column logs a warning, raises a Debug.Fail assertion in
        /// debug builds and returns false, so the caller skips only that mapping row.
        /// </summary>
        private bool CheckMappingColumns(DataTable dtPurchase, DataTable dtSales, string colPurchase, string colSales)
        {
            if (dtPurchase.Columns.IndexOf(colPurchase) < 0)
            {
                Logger.Warn("PurchaseTransactionFromSalesTemplate: PurchaseColumn " + colPurchase + " not found.");
                Debug.Fail("Column " + colPurchase + " not found in Table " + dtPurchase.TableName + ". Check mapping in Table " + PurchaseTransaction.PurchaseTransactionFromSalesMappingTableName);
                return false;
            }

            if (dtSales.Columns.IndexOf(colSales) < 0)
            {
                Logger.Warn("PurchaseTransactionFromSalesTemplate: SalesColumn " + colSales + " not found.");
                Debug.Fail("Column " + colSales + " not found in Table " + dtSales.TableName + ". Check mapping in Table " + PurchaseTransaction.PurchaseTransactionFromSalesMappingTableName);
                return false;                
            }

            return true;
        }
        #endregion

    }
}
