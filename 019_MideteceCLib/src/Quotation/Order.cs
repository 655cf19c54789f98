/*
 * Prepares invoice line data and runs quotation price calculations through two data access objects
 * supplied from outside. CalculateBillingItem sends one billing item's inputs, plus its price
 * tiers as XML, to the calculation object. It then writes the returned prices, discounts and net
 * totals back into the CalcParameters object and into the tier DataRows. CalculateSummaryValues
 * does the same for a whole quotation: it serializes the billing item rows to XML and stores the
 * returned rows in the parameters. The remaining classes are plain data holders, and
 * QuotationOrder is a Quotation with no members of its own.
 */
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web.ModelBinding;

namespace Midetec.eCLib.Quotation
{
    /// <summary>
    /// Flags and line items for creating an invoice from a quotation.
    /// </summary>
    public class CreateInvoiceParameters
    {
        public bool PartiallyInvoiced { get; set; }
        public bool CompletelyInvoiced { get; set; }
        public bool SetOrderFullFilled { get; set; }
        public CreateInvoiceBillingItem[] BillingItems { get; set; }
    }

    public class CreateInvoiceBillingItem
    {
        /// <summary>
        /// Keeps the caller's quantity in QuantityBasis and stores a unit Amount. For quantity 4
        /// and total 100, Quantity stays 4 and Amount is 25. With tieredFixedPrice the total is one
        /// fixed price, so Quantity becomes 1 and Amount becomes 100, while QuantityBasis keeps 4.
        /// </summary>
        public CreateInvoiceBillingItem(Guid PK_QuotationBillingItem, Guid FK_Artikel, Guid PK_QuotationBillingItemPreisStaffel, decimal quantity, decimal discount, decimal total, bool invoiceFinished, bool tieredFixedPrice)
        {
            this.PK_QuotationBillingItem = PK_QuotationBillingItem;
            this.FK_Artikel = FK_Artikel;
            this.PK_QuotationBillingItemPreisStaffel = PK_QuotationBillingItemPreisStaffel;
            Quantity = quantity;
            Discount = discount;
            QuantityBasis = Quantity;
            if(tieredFixedPrice)
            {
                Quantity = 1;
                Amount = total;
            }
            else
            {
                // A zero quantity gives an Amount of 0 instead of dividing by zero.
                if (quantity == 0)
                    Amount = 0;
                else
                    Amount = total / quantity;
            }
            InvoiceFinished = invoiceFinished;
        }
        public Guid FK_Artikel { get; set; }
        public Guid PK_QuotationBillingItem { get; set; }
        public Guid PK_QuotationBillingItemPreisStaffel { get; set; }

        public decimal Quantity { get; set; }
        public decimal QuantityBasis { get; set; }
        public decimal Amount { get; set; }
        public decimal Discount { get; set; }
        public bool InvoiceFinished { get; set; }
    }

    #region Quotation Calc

    /// <summary>
    /// Wraps the line calculation object and the summary calculation object. Each method fills its
    /// parameter object in place rather than returning a value.
    /// </summary>
    public class QuotationCalc
    {
        private IDataAccessLayerBase.IDataAccessObject objCalc;
		private IDataAccessLayerBase.IDataAccessObject objCalcSum;

		/// <summary>
		/// Calculation kinds of a billing item (FK_Berechnungsart): 12 and 21 are the two discount kinds.
		/// </summary>
		public enum BerechnungsArt
		{
			DISKONT = 12,
			DISKONT_TIERED_FIXED_PRICE = 21
		}

		public QuotationCalc(IDataAccessLayerBase.IDataAccessObject objCalc, IDataAccessLayerBase.IDataAccessObject objCalcSum)
		{
			this.objCalc = objCalc;
			this.objCalcSum = objCalcSum;
		}

        #region Main Function

        /// <summary>
        /// Serves as input and output of CalculateBillingItem: KundenPreis, Rabatt, RabattAbs,
        /// GesamtNetto and TreueRabatt are overwritten with the calculated results.
        /// </summary>
        public class CalcParameters
        {
            public Guid FK_Artikel { get; set; }
            public Guid FK_Person { get; set; }
            public bool RundungJePos { get; set; }
            public bool Pauschal { get; set; }
            public decimal Menge { get; set; }
            public decimal KundenPreis { get; set; }
            public decimal Rabatt { get; set; }
            public decimal RabattAbs { get; set; }
            public bool IsRabattAbs { get; set; }
            public decimal TreueRabatt { get; set; }
            public decimal GesamtNetto { get; set; }
            public decimal GesamtNettoQuotation { get; set; }
            public int FK_Berechnungsart { get; set; }
            public bool Degression { get; set; }
            public bool TieredFixedPrice { get; set; }
            public DateTime Timestamp { get; set; }
            public DataRow[] PreisStaffelRows { get; set; }
            public bool CalcRabatt { get; set; }
            public bool CalcPreis { get; set; }
        }

        public void CalculateBillingItem(CalcParameters parameters)
        {
            // GesamtNetto is cleared first, so the previous result is never carried into the new
            // one.
            parameters.GesamtNetto = 0;

            // The seventeen arguments are positional, so their order must match what the
            // calculation object expects. Booleans go in as bit strings, and the price tiers go in
            // as XML or null.
            DataTable dt = objCalc.GetDaten(
                parameters.FK_Artikel.ToString(),
                parameters.FK_Person.ToString(),
                parameters.Degression.ToBitStr(),
                GetXmlFromPreisstaffel(parameters.PreisStaffelRows),
                parameters.CalcPreis.ToBitStr(),
                parameters.CalcRabatt.ToBitStr(),
                parameters.Menge.ToString(),
                parameters.KundenPreis.ToString(),
                parameters.Rabatt.ToString(),
                parameters.RabattAbs.ToString(),
                parameters.IsRabattAbs.ToBitStr(),
                parameters.Timestamp.ToDBSelString(),
                parameters.RundungJePos.ToBitStr(),
                parameters.Pauschal.ToBitStr(),
                parameters.GesamtNettoQuotation.ToString(),
                parameters.FK_Berechnungsart.ToString(),
                parameters.TieredFixedPrice.ToBitStr());

            DataRow dr = dt.Rows[0];
            
            // ResultType 1 means one result row per price tier. Any other value means a single row
            // holding the totals for the whole item.
            if ((int)dr["ResultType"] == 1)
            {
                // Every tier is reset first, so a tier missing from the result ends up unused,
                // with zero quantity, discount and total.
                foreach (DataRow d in parameters.PreisStaffelRows)
                {
                    d["Used"] = false;
                    d["Menge"] = 0;
                    d["Rabatt"] = 0;
                    d["GesamtNetto"] = 0;
                }

                foreach (DataRow r in dt.Rows)
                {
                    // Result rows are matched to tier rows by comparing the result's PK with
                    // PK_QuotationBillingItemPreisStaffel. Result rows without a match are skipped
                    // here.
                    DataRow d = parameters.PreisStaffelRows.FirstOrDefault(dr0 => (Guid)dr0["PK_QuotationBillingItemPreisStaffel"] == (Guid)r["PK"]);
                    if (d != null)
                    {
                        d["PreisEH"] = r["Preis"];
                        d["Rabatt"] = r["Rabatt"];
                        d["GesamtNetto"] = r["Gesamt"];
                        d["Menge"] = r["Menge"];
                        d["Used"] = true;
                    }
                }
                // The item total is the sum of Gesamt over all result rows, including rows that
                // matched no tier.
                parameters.GesamtNetto = Convert.ToDecimal(dt.Compute("Sum(Gesamt)", ""));
            }
            else
            {
                parameters.KundenPreis = (decimal)dr["Preis"];
                parameters.Rabatt = (decimal)dr["Rabatt"];
                parameters.RabattAbs = (decimal)dr["RabattAbs"];
                parameters.GesamtNetto = (decimal)dr["GesamtNetto"];
                parameters.TreueRabatt = (decimal)dr["TreueRabatt"];
            }
        }

        /// <summary>
        /// Input for CalculateSummaryValues. SummaryRows receives the result.
        /// </summary>
        public class CalcSummaryParameters
        {
            public string Language { get; set; }
            public Guid PK_Quotation { get; set; }
            public Guid FK_Person { get; set; }
            public Guid FK_Rechnungsvorlage { get; set; }
            public decimal GesamtNetto { get; set; }
            public decimal TreueRabatt { get; set; }
            public bool RundungJePos { get; set; }
            public DataRow[] BillingItemRows { get; set; }

            public DataRow[] SummaryRows { get; set; }
        }

        public void CalculateSummaryValues(CalcSummaryParameters parameters)
        {
            // The fixed "0" fills a positional slot between the billing item XML and the language.
            DataTable dt = objCalcSum.GetDaten(parameters.PK_Quotation.ToSelParamStr(), 
                parameters.FK_Person.ToSelParamStr(), 
                parameters.FK_Rechnungsvorlage.ToSelParamStr(), 
                parameters.RundungJePos.ToBitStr(),
                GetBillingItemsXml(parameters.BillingItemRows),
                "0", parameters.Language);
            // Select() with no filter returns every row of the result table.
            parameters.SummaryRows = dt.Select();
        }
        #endregion
        #region Helper Function

        /// <summary>
        /// Builds a Rows/Row XML document with one element per billing item, using the defaults
        /// given to FieldI. The Rabatt attribute carries the absolute discount column RabattAbs,
        /// and RabattPercent carries the percentage column Rabatt.
        /// </summary>
        private string GetBillingItemsXml(DataRow[] rows)
        {
            var result = from dr in rows
                         select new System.Xml.Linq.XElement("Row",
                                     new System.Xml.Linq.XAttribute("FK_QuotationItem", dr.FieldI<Guid>("FK_QuotationItem", Guid.Empty)),
                                     new System.Xml.Linq.XAttribute("FK_Artikel", dr.FieldI<Guid>("FK_Artikel", Guid.Empty)),
                                     new System.Xml.Linq.XAttribute("FK_Perioden", dr.FieldI<int>("FK_Perioden", 0)),
                                     new System.Xml.Linq.XAttribute("DiskontArtikel", dr.FieldI<bool>("DiskontArtikel", false)),
                                     new System.Xml.Linq.XAttribute("GrosskundenRabatt", dr.FieldI<bool>("GrosskundenRabatt", false)),
                                     new System.Xml.Linq.XAttribute("UStSatz", dr.FieldI<decimal>("UStSatz", 0)),
                                     new System.Xml.Linq.XAttribute("Rabatt", dr.FieldI<decimal>("RabattAbs", 0)),
                                     new System.Xml.Linq.XAttribute("RabattPercent", dr.FieldI<decimal>("Rabatt", 0)),
                                     new System.Xml.Linq.XAttribute("GesamtNetto", dr.FieldI<decimal>("GesamtNetto", 0))
                                 );

            return new System.Xml.Linq.XDocument(new System.Xml.Linq.XElement("Rows", result)).ToString();
        }

        /// <summary>
        /// Treats total as the net amount after a percentage discount and returns the discount
        /// amount. For discount 20 and total 80, the gross is 80*100/80 = 100 and the result is 20.
        /// </summary>
        public decimal GetAbsoluteDiscount(decimal discount, decimal total)
        {
            // A discount of 100 would make the divisor zero, so it returns 0, the same as no
            // discount.
            if (discount == 0 || discount == 100) return 0;
            decimal prozent = total * 100 / (100 - discount);
            return discount * prozent / 100;
        }

        public decimal GetAbsoluteDiscount(DataRow row)
        {
            decimal discountProcent = row.FieldI("Rabatt", 0M);
            decimal total = row.FieldI("GesamtNetto", 0M);
            return GetAbsoluteDiscount(discountProcent, total);
        }

        private string GetXmlFromPreisstaffel(DataRow[] rows)
        {
            // With no tiers, null is sent instead of an empty XML document.
            if (rows.Length == 0) return null;

            var result = from dr in rows
                         select new System.Xml.Linq.XElement("Row",
                                     new System.Xml.Linq.XAttribute("PK_QuotationBillingItemPreisStaffel", dr["PK_QuotationBillingItemPreisStaffel"]),
                                     new System.Xml.Linq.XAttribute("VonMenge", dr["VonMenge"]),
                                     new System.Xml.Linq.XAttribute("BisMenge", dr["BisMenge"]),
                                     new System.Xml.Linq.XAttribute("PreisEH", dr["PreisEH"])
                                 );

            return new System.Xml.Linq.XDocument(new System.Xml.Linq.XElement("Rows", result)).ToString();
        }

        #endregion
    }

    #endregion

    #region Helper Classes

    /// <summary>
    /// Nests quotation services, then service types, then billing items keyed by Guid.
    /// </summary>
    internal class CalcBillingItemService
    {
        public Guid PK_QuotationService { get; set; }
        public List<CalcBillingItemServiceType> Types { get; } = new List<CalcBillingItemServiceType>();
    }

    internal class CalcBillingItemServiceType
    {
        public Guid PK_QuotationServiceType { get; set; }
        public Dictionary<Guid, CalcBillingItem> BillingItems { get; } = new Dictionary<Guid, CalcBillingItem>();
    }

    internal class CalcBillingItem
    {
        public Guid PK_Artikel { get; set; }
        public Guid FK_KonzertSaison { get; set; }
        public Guid FK_KontrollArt { get; set; }
        public bool MehrfachVerrechnung { get; set; }
    }

    #endregion

    #region Auftrag

    public class QuotationOrder : Quotation
    {
    }

    #endregion
}
