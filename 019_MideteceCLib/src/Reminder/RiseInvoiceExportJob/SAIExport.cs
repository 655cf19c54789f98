/*
 * Plain data-transfer classes with no behaviour, used to carry a quotation, an invoice with its
 * items, and the people and addresses linked to them. QuotationModel and InvoiceModel hold
 * PersonModel references, and PersonModel holds its AddressModel list, so one quotation or invoice
 * object carries its whole object graph. Nothing sets defaults or checks values, so an unset Guid
 * is Guid.Empty, an unset DateTime is DateTime.MinValue, numbers are zero, and strings and lists
 * are null until a caller fills them.
 */
using System;
using Midetec.eCLib.Quotation;

namespace Midetec.eCLib.Reminder.RiseInvoiceExportJob
{
    /// <summary>
    /// Quotation header data: three Guid keys, numbering and revision fields, four person
    /// references, one-off and recurring amounts, dates, status codes, currency and activation
    /// fields.
    /// </summary>
    public class QuotationModel
    {
        /// <summary>
        /// The three Guid keys are independent properties; nothing here keeps them equal or
        /// non-empty, so a consumer must not assume one can stand in for another.
        /// </summary>
        public Guid PK_Quotation { get; set; }
        public Guid ExternalPrimaryKey { get; set; }
        public Guid QuotationId { get; set; }
        public String AxProjectId { get; set; }

        public String ReferenceNumber { get; set; }
        public String QuotationLanguage { get; set; }
        public Int32 Revision { get; set; }
        public String Number { get; set; }
        public String Subject { get; set; }

        public String Name { get; set; }

        /// <summary>
        /// The four person properties are separate references that may be null or point to the same
        /// PersonModel instance; no code here fills or links them.
        /// </summary>
        public PersonModel QuotationPerson { get; set; }
        public PersonModel QuotationPersonContact { get; set; }
        public PersonModel BillingPerson { get; set; }
        public PersonModel BillingPersonContact { get; set; }

        /// <summary>
        /// The two amounts are kept apart; there is no total property, so any sum must be computed
        /// by the caller.
        /// </summary>
        public Decimal AmountOneOff { get; set; }
        public Decimal AmountRecurring { get; set; }
        public Int32 FK_RecurringPeriod { get; set; }
        /// <summary>
        /// These DateTime values are non-nullable, so "no date" shows up as DateTime.MinValue
        /// rather than null and must be tested that way.
        /// </summary>
        public DateTime LastRevisionDate { get; set; }
        public DateTime OrderDate { get; set; }
        public DateTime DocumentDate { get; set; }
        public DateTime ValidUntil { get; set; }
        public Int32 FK_QuotationStatus { get; set; }
        /// <summary>
        /// QuotationType is the enum from Midetec.eCLib.Quotation, the same type the quotation
        /// generation job passes to Quotation.Create.
        /// </summary>
        public QuotationType QuotationType { get; set; }
        public String InternalNotesHtmlFormat { get; set; }
        public String InternalNotesText { get; set; }
        public String AuditProjectName { get; set; }
        public Int32 FK_InvoicingType { get; set; }
        public Int32 InvoicingStatus { get; set; }
        public Decimal ExchangeRate { get; set; }
        public String Currency { get; set; }

        public String UserActivated { get; set; }
        public DateTime TimeStampActivated { get; set; }
        public String UserOrder { get; set; }
    }

    /// <summary>
    /// Invoice header with one billing person, amounts, status codes, export counters and flags,
    /// plus its line items in InvoiceItems.
    /// </summary>
    public class InvoiceModel
    {
        public String Number { get; set; }
        public String Description { get; set; }
        public DateTime Date { get; set; }
        public PersonModel Person { get; set; }
        public Int32 FK_Status { get; set; }
        public String Processor { get; set; }
        /// <summary>
        /// MinAmount and MaxAmount are plain values; nothing here enforces MinAmount not exceeding
        /// MaxAmount.
        /// </summary>
        public Decimal MinAmount { get; set; }
        public Decimal MaxAmount { get; set; }
        public String InvoiceText { get; set; }
        public String AlternativeText { get; set; }
        public Int32 ItemPositionGroupping { get; set; }
        public Decimal GrosskundenRabattAbBetrag { get; set; }
        public Decimal MajorCustomerDiscountValue { get; set; }
        /// <summary>
        /// Guid property that stays Guid.Empty unless a caller assigns it.
        /// </summary>
        public Guid CollectiveKey_reLock { get; set; }
        public Decimal Rounding { get; set; }
        public DateTime DocumentDate { get; set; }
        public DateTime BookingDate { get; set; }
        public String PaymentFormCode { get; set; }
        public String PaymentFormReferenceNo { get; set; }
        public String UIDNr { get; set; }
        public String EmployeeAbrivation { get; set; }
        public String Language { get; set; }
        /// <summary>
        /// Counters start at zero on a new instance; no code here increments them.
        /// </summary>
        public Int32 FibuExportCount { get; set; }
        public Int32 LastFibuExportNumber { get; set; }
        public Boolean Cancellation { get; set; }
        public Boolean Credit { get; set; }
        public DateTime FibuSumDate { get; set; }
        public Decimal FibuSum { get; set; }
        public Int32 Year { get; set; }
        public Boolean FixDatum { get; set; }
        /// <summary>
        /// Guid.Empty when unset, like the other Guid keys in this file.
        /// </summary>
        public Guid FK_Mandant { get; set; }
        public Int32 FK_AddressType { get; set; }
        public Decimal ExchangeRate { get; set; }
        public String PaymentStatusAnm { get; set; }
        public Int32 FK_PaymentStatus { get; set; }
        public String MultiClient { get; set; }
        public Int32 FK_BillingType { get; set; }
        public Boolean Paid { get; set; }
        public Boolean IsSubInvoice { get; set; }
        public Boolean CreateAxInvoice { get; set; }

        /// <summary>
        /// Null until assigned, so callers must create the list before adding items or test for
        /// null before iterating.
        /// </summary>
        public System.Collections.Generic.List<InvoiceItemModel> InvoiceItems { get; set; }
    }
    /// <summary>
    /// One invoice line: item identity, price and quantities, discounts, VAT, rounding and
    /// calculation settings, quantity limits and links to the quotation billing item and item
    /// records.
    /// </summary>
    public class InvoiceItemModel
    {
        public Boolean Locked { get; set; }
        public String ItemNumber { get; set; }
        public String Item { get; set; }
        public String Description { get; set; }
        /// <summary>
        /// Price, quantities and TotalNet are stored independently; no property computes TotalNet
        /// from Price and Quantity, so a producer must keep them consistent itself.
        /// </summary>
        public Decimal Price { get; set; }
        public Decimal Quantity { get; set; }
        public Decimal BaseQuantity { get; set; }
        public Decimal TotalNet { get; set; }
        public Decimal QuantityPerPrice { get; set; }
        public Decimal Discount { get; set; }
        public Decimal LoyaltyDiscount { get; set; }
        public Decimal VAT { get; set; }
        public String Unit { get; set; }
        /// <summary>
        /// The quantity range pairs (Min/Max, RegressiveQuantityFrom/To) are not validated against
        /// each other here.
        /// </summary>
        public Decimal MinQuantity { get; set; }
        public Decimal MaxQuantity { get; set; }
        public Decimal PercentOffsetOfQuantity { get; set; }
        public Boolean FlatRate { get; set; }
        public Boolean MultipleCalculation { get; set; }
        public Decimal Denomination { get; set; }
        /// <summary>
        /// Unlike InvoiceModel.Rounding, which is a Decimal, this Rounding is a String, so the two
        /// cannot be assigned directly to each other.
        /// </summary>
        public String Rounding { get; set; }
        public Int32 FK_CalculationType { get; set; }
        public Boolean Degression { get; set; }
        public Int32 DecimalPlaces { get; set; }
        public String Country { get; set; }
        public Decimal PercentChargedToThirdPerson { get; set; }
        public Decimal UpperLowerLimit { get; set; }
        public Boolean FillItem { get; set; }
        public Int32 MajorCustomerDiscount { get; set; }
        public Int32 RoundingDifferenceItems { get; set; }
        public Decimal RegressiveQuantityFrom { get; set; }
        public Decimal RegressiveQuantityTo { get; set; }
        public String IncomeAmount { get; set; }
        public String CommentExtern { get; set; }
        /// <summary>
        /// Link Guids default to Guid.Empty, which is how an item with no linked quotation billing
        /// item or item record appears.
        /// </summary>
        public Guid FK_QuotationBillingItem { get; set; }
        public Guid FK_Item { get; set; }
        public Decimal QuantityCalculatede { get; set; }
        public Decimal RecognizedAmount { get; set; }
        public Boolean FromSubInvoice { get; set; }
        public Boolean TieredFixedPrice { get; set; }
        public Int32 CountSumarizedBillingItem { get; set; }
    }

    /// <summary>
    /// A person with name fields, type codes, login data, web flags and a list of addresses.
    /// </summary>
    public class PersonModel
    {
        /// <summary>
        /// Typed as object, so the caller must know the real key type to cast it; two boxed keys
        /// compared with == compare references, not values, so use Equals.
        /// </summary>
        public object PrimaryKey { get; set; }
        public String Title { get; set; }
        public String Qualification { get; set; }
        public String FirstName { get; set; }
        public String LastName { get; set; }
        public String HomeName { get; set; }
        public String AdditionalInfo { get; set; }
        public Int32 FK_OrganisationType { get; set; }
        public Int32 FK_PersonType { get; set; }
        public String Language { get; set; }
        public String Login { get; set; }
        public String Password { get; set; }
        public String Comment { get; set; }
        public Boolean ShowInWeb { get; set; }
        public Boolean WebOnlyUser { get; set; }
        public String CompanyNameAccount { get; set; }
        public Boolean SetDefaultClient { get; set; }

        /// <summary>
        /// Null until assigned; a person with no addresses may carry either null or an empty list.
        /// </summary>
        public System.Collections.Generic.List<AddressModel> Addresses { get; set; }
    }

    /// <summary>
    /// One address of a person: street lines, post code, city and region fields, country ISO code,
    /// type codes and a Default flag.
    /// </summary>
    public class AddressModel
        {
            /// <summary>
            /// Key properties here are object as in PersonModel, so the same casting and Equals
            /// rule applies.
            /// </summary>
            public object PrimaryKey { get; set; }
            public Boolean UseExistingAddress { get; set; }
            public object PersonPrimaryKeyForExistingAddress { get; set; }
            public object PersonPrimaryKey { get; set; }
            public String AddressName { get; set; }
            public Int32 FK_AddressType { get; set; }
            public Int32 FK_DeliveryService { get; set; }
            public String StreetOne { get; set; }
            public String StreetTwo { get; set; }
            /// <summary>
            /// PostCodeId is an Int32 and PostCode a String; both exist side by side and nothing
            /// keeps them in step.
            /// </summary>
            public Int32 PostCodeId { get; set; }
            public String PostCode { get; set; }
            public Int32 IneCode { get; set; }
            public String City { get; set; }
            public String Community { get; set; }
            public String District { get; set; }
            public String State { get; set; }
            public String CountryIsoCode { get; set; }
            public String PathDescription { get; set; }
            /// <summary>
            /// Nothing here stops several addresses in one list from having Default set to true.
            /// </summary>
            public Boolean Default { get; set; }
        }
}
