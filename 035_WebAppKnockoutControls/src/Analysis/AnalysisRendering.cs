/*
 * Turns a flat transaction table into an indented JSON string of sales and purchase transactions,
 * each with its line items. Rows with LineFlag 0 are heads. For each head the table is queried
 * again for rows with LineFlag 1 and the same Mode and FK_RowID, and those rows become its lines.
 * Weights are formatted together with their units, linking statuses become color names through
 * getColorName, and missing foreign keys set mismatch flags. The table given to the constructor is
 * held by reference and read again on every call to getRenderObjectString.
 */
using System;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using System.IO;
using Newtonsoft.Json.Linq;

using Midetec.Core.Data;


namespace WebApp.KnockoutControls.Analysis
{
    public class AnalysisRendering
    {
        /// <summary>
        /// Status codes compared against the TransactionLinkingStatus and
        /// TransactionLineLinkingStatus columns. Any other value, including 0, yields no color
        /// name.
        /// </summary>
        private const int LinkingStatusValid = 3094940;
        private const int LinkingStatusInvalid = 3094941;
        private const int LinkingStatusIgnored = 3094942;

        private DataTable _dtTransactions;

        /// <summary>
        /// Maps a status code to a color name for the client. An unmatched code gives an empty
        /// string rather than null.
        /// </summary>
        private String getColorName(int linkStatus)
        {
            switch (linkStatus)
            {
                case LinkingStatusValid:
                    return "linkStatusGreen";
                case LinkingStatusInvalid:
                    return "linkStatusRed";
                case LinkingStatusIgnored:
                    return "linkStatusAmber";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns null for both null and DBNull, so a missing database value comes through as JSON
        /// null instead of the empty string that DBNull.ToString gives.
        /// </summary>
        private string getField(object  field)
        {
            if(field != null && field != DBNull.Value)
			    return field.ToString();
            else
                return  null;
        }


        public String getRenderObjectString()
        {
           var dt = _dtTransactions;
           var transactions = new Transactions();
           // Starts at 2 decimals and is replaced only when the table has the
           // EinheitFaktorRundungStellen column. The last value read carries over to later heads
           // and lines.
           var precision = 2;

           foreach (var r in dt.Select("LineFlag = 0"))
           {
               int mode = r.Field<int>("Mode");
               var dr = new TransactionHead();

               var purchaseWeight = r.FieldI<decimal>("PurchaseWeight", 0.0m);
               var purchaseWeightUnit = r.FieldI<string>("PurchaseWeightUnit", null);
               if (dt.Columns.Contains("EinheitFaktorRundungStellen"))
                   precision = r.FieldI<int>("EinheitFaktorRundungStellen", 2);
               // Example: weight 1234.5 with unit kg and precision 2 gives "1,234.50 kg" under an
               // English culture, because the N format uses the current culture's separators.
               // Without a unit the text stays unset.
               if (!String.IsNullOrEmpty(purchaseWeightUnit))
                   dr.PurchaseTotalWeightWithUnit = purchaseWeight.ToString("N" + precision) + " " + purchaseWeightUnit;

               var salesWeight = r.FieldI<decimal>("SalesWeight", 0.0m);
               var salesWeightUnit = r.FieldI<string>("SalesWeightUnit", null);
               if (!String.IsNullOrEmpty(salesWeightUnit))
                   dr.SalesTotalWeightWithUnit = salesWeight.ToString("N" + precision) + " " + salesWeightUnit;

               dr.PurchaseInvoiceNumber = getField(r["PurchaseInvoiceNumber"]);
               dr.PurchasePersonName = getField(r["PurchasePersonName"]);
               dr.SalesInvoiceNumber = getField(r["SalesInvoiceNumber"]);
               dr.SalesPersonName = getField(r["SalesPersonName"]);
               dr.TransactionPk = getField(r["FK_Transaction"]);
               // Convert.ToInt32 of a null string gives 0, so a missing status becomes 0 and then
               // an empty color name.
               dr.TransactionLinkingStatus = Convert.ToInt32(getField(r["TransactionLinkingStatus"]));
               dr.TransactionLinkingStatusColor = getColorName(dr.TransactionLinkingStatus);

               int rowId = r.Field<int>("FK_RowID");

               // A head whose sales or purchase transaction key is DBNull is flagged as mismatched
               // on that side.
               if (r["FK_SupplierManagementSalesTransaction"] == DBNull.Value)
               {
                   dr.SalesMissMatch = true;
               }

               if (r["FK_SupplierManagementPurchaseTransaction"] == DBNull.Value)
               {
                   dr.PurchaseMissMatch = true;
               }
			
			   // Both counters start at zero and count only lines whose key on that side is
			   // present.
			   dr.PurchaseLineItems=dr.SalesLineItems=0;
			
           	   // Lines belong to this head when Mode and FK_RowID match. Both are ints, so the
           	   // filter text contains plain numbers.
           	   foreach (var line in dt.Select("LineFlag = 1 AND Mode = " + mode.ToString() + " AND FK_RowID = " + rowId.ToString()))
           	   {
				    var l = new TransactionLine
           	   					                              {											
																	PurchaseProductName = getField(line["PurchaseLineProductName"]),
																	PurchaseProductSpeciesName = getField(line["PurchaseLineSpeciesName"]),
																	SalesProductName = getField(line["SalesLineProductName"]),
																	SalesProductSpeciesName= getField(line["SalesLineSpeciesName"])
                                                              };

                    purchaseWeight = line.FieldI<decimal>("PurchaseWeight", 0.0m);
                    purchaseWeightUnit = line.FieldI<string>("PurchaseWeightUnit", null);
                    if (dt.Columns.Contains("EinheitFaktorRundungStellen"))
                        precision = r.FieldI<int>("EinheitFaktorRundungStellen", 2);
                    if (!String.IsNullOrEmpty(purchaseWeightUnit))
                        l.PurchaseWeightWithUnit = purchaseWeight.ToString("N" + precision) + " " + purchaseWeightUnit;

                    salesWeight = line.FieldI<decimal>("SalesWeight", 0.0m);
                    salesWeightUnit = line.FieldI<string>("SalesWeightUnit", null);
                    if (!String.IsNullOrEmpty(salesWeightUnit))
                        l.SalesWeightWithUnit = salesWeight.ToString("N" + precision) + " " + salesWeightUnit;

                    l.TransactionLineLinkingStatus = Convert.ToInt32(getField(line["TransactionLineLinkingStatus"]));
                    l.TransactionLineLinkingStatusColor = getColorName(l.TransactionLineLinkingStatus);

				// A line counts toward the head's sales or purchase total only when its key on
				// that side is set. Otherwise the line itself is flagged.
				if (line["FK_SupplierManagementSalesTransactionLine"] != DBNull.Value)
                    dr.SalesLineItems++;
                else
					l.SalesLineMissMatch=true;
				
				if(line["FK_SupplierManagementPurchaseTransactionLine"] != DBNull.Value)
				    dr.PurchaseLineItems++;                                            
                else
					l.PurchaseLineMissMatch=true;
				   dr.TransactionLines.Add(l);                                              
           	   }
           		
                  // Mode 1 goes to the sales list. Every other mode, not only 2, goes to the
                  // purchase list.
                  if (r.Field<int>("Mode") == 1) // 1 === sales transaction
                    transactions.SalesTransactionList.Add(dr);
                  else  //2 === purchase transaction
    			    transactions.PurchaseTransactionList.Add(dr);
       	}

    	var settings = new JsonSerializerSettings
    	           	{                  						
	             		NullValueHandling = NullValueHandling.Include,
	             		MissingMemberHandling = MissingMemberHandling.Ignore,
	             		ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
	             		DefaultValueHandling = DefaultValueHandling.Include,
	             		StringEscapeHandling =StringEscapeHandling.EscapeHtml
	             	};

        var strWriter = new StringWriter();
    	var writer = new JsonTextWriter(strWriter) {Formatting = Formatting.Indented};

		JsonSerializer.Create(settings).Serialize(writer, transactions);        
        return strWriter.ToString();
        }

        public AnalysisRendering(DataTable dtTransactions)
        {
            _dtTransactions = dtTransactions;
        }
    }
}
