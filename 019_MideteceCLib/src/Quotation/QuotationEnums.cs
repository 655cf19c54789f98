namespace Midetec.eCLib.Quotation
{
    /// <summary>
    /// enum for QaDB47.QuotationSummary
    /// </summary>
    public enum QuotationSummary
    {
        /// <summary>
        /// The numbers are 1, 10 and 100 rather than consecutive. Keep them as they are, since they
        /// are the values QuotationSummary rows are matched on.
        /// </summary>
        Total = 100,
        Mwst = 10,
        Netto = 1
    }
    /// <summary>
    /// enum for QaDB47.QuotationStatus
    /// </summary>
    public enum QuotationStatus
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Entwurf
        /// </summary>
        Draft = 3119407,

        /// <summary>
        /// Aktiv
        /// </summary>
        Active = 3119408,

        /// <summary>
        /// Gewonnen
        /// </summary>
        Won = 3119409,

        /// <summary>
        /// Kuendigung
        /// </summary>
        Closed = 3119411,

        /// <summary>
        /// Draft Order
        /// </summary>
        DraftOrder = 3121297,

        /// <summary>
        /// Active Order
        /// </summary>
        ActiveOrder = 3121265,

        /// <summary>
        /// Cancelled
        /// </summary>
        Cancelled = 3121266,

        /// <summary>
        /// Fulfilled
        /// </summary>
        Fulfilled = 3121267,

        // The spellings of the quotation search. Its status filters list the same four quotation
        // and four order keys as the finance evaluation (AuswertungFinanzen) does.
        /// <summary>
        /// Kopiert (in einen Auftrag übernommen)
        /// </summary>
        Copied = Won,

        /// <summary>
        /// Abgelaufen
        /// </summary>
        Expired = Closed,

        /// <summary>
        /// Auftrag (Entwurf)
        /// </summary>
        Order = DraftOrder,

        /// <summary>
        /// Verloren
        /// </summary>
        Lose = Cancelled
    }

    /// <summary>
    /// enum for QaDB47.QuotationBillingItemType
    /// </summary>
    public enum QuotationBillingItemType
    {
        /// <summary>
        /// Billingitem
        /// </summary>
        BillingItem = 1,

        /// <summary>
        /// Text
        /// </summary>
        Text = 2
    }

    /// <summary>
    /// enum for QaDB47.QuotationItemType
    /// </summary>
    public enum QuotationItemType
    {
        /// <summary>
        /// Billingitem
        /// </summary>
        BillingItem = 1,

        /// <summary>
        /// NonRepeatedCharging
        /// </summary>
        NonRepeatedCharging = 2
    }

    /// <summary>
    /// enum for QaDB47.QuotationType, et zist immer bei insert das entspricht dem zB von FK_Quotation bei der Stueckzahl (wegen integritaetspruefung)
    /// </summary>
    public enum QuotationType
    {
        /// <summary>
        /// unspecified
        /// </summary>
        Unspecified = 0,
        /// <summary>
        /// Quotation
        /// </summary>
        Quotation = 1,
        /// <summary>
        /// Quotationtemplate
        /// </summary>
        QuotationTemplate = 2,

        /// <summary>
        /// QuotationOrder
        /// </summary>
        Order = 3,
        /// <summary>
        /// QuotationComposeTemplate
        /// </summary>
        QuotationComposeTemplate = 4

    }

    /// <summary>
    /// the state of invoicing
    /// </summary>
    public enum InvoicingStatus
    {
        /// <summary>
        /// None is 0, the default of any unset InvoicingStatus field. An invoicing state that was
        /// never assigned therefore reads as None, not as an error.
        /// </summary>
        None = 0,
        /// <summary>
        /// PartiallyInvoiced and CompletelyInvoiced are adjacent keys, but compare by member rather
        /// than by numeric order.
        /// </summary>
        PartiallyInvoiced = 3121452,
        CompletelyInvoiced = 3121453
    }
}
