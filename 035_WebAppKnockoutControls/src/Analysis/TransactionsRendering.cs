/*
 * Turns a DataTable of per-person, per-species weights into indented JSON. getRenderObjectString
 * first scans every row to collect each distinct person key with its first-seen name, split by the
 * Mode column. It then calls AddTransactionVol for each person in name order, purchases before
 * sales. AddTransactionVol selects that person's rows for the mode, builds one Species entry per
 * row, sums own and matched weights, and formats them with a decimal count and unit text. It
 * appends the resulting PersonHead to the matching list of a TransactionVolumes root, which is
 * then serialized. Transactions, TransactionHead and TransactionLine are separate JSON models for
 * transaction heads and their lines.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Midetec.Core.Data;
using Newtonsoft.Json;

namespace WebApp.KnockoutControls.Analysis
{
    /// <summary>
    /// Groups transaction heads into sales and purchase lists. Both lists are created with the
    /// object and exposed read-only, so callers fill them with Add and cannot replace them.
    /// </summary>
    public class Transactions
    {
        [DataMember(Name = "salesTransactionList")]
        public List<TransactionHead> SalesTransactionList => _salesTransactions;

		[DataMember(Name = "purchaseTransactionList")]
        public List<TransactionHead> PurchaseTransactionList => _purchaseTransactions;
		
        private readonly List<TransactionHead> _salesTransactions = new List<TransactionHead>();
        private readonly List<TransactionHead> _purchaseTransactions = new List<TransactionHead>();

        public Transactions() { }
    }

    // Transaction = head = Vorgang
    public class TransactionHead
    {
        [JsonProperty(PropertyName = "transactionPk")]
        public string TransactionPk { get; set; }
        [JsonProperty(PropertyName = "transactionLinkingStatus")]
        public int TransactionLinkingStatus { get; set; }
        [JsonProperty(PropertyName = "transactionLinkingStatusColor")]
        public string TransactionLinkingStatusColor { get; set; }

        [JsonProperty(PropertyName = "purchasePersonName")]
        public string PurchasePersonName { get; set; }
        [JsonProperty(PropertyName = "purchaseInvoiceNumber")]
        public string PurchaseInvoiceNumber { get; set; }
        [JsonProperty(PropertyName = "purchaseLineItems")]
        public int PurchaseLineItems { get; set; }
        [JsonProperty(PropertyName = "purchaseMissMatch")]
        public bool PurchaseMissMatch { get; set; }
        [JsonProperty(PropertyName = "purchaseTotalWeightWithUnit")]
        public string PurchaseTotalWeightWithUnit { get; set; }

        [JsonProperty(PropertyName = "salesPersonName")]
        public string SalesPersonName { get; set; }
        [JsonProperty(PropertyName = "salesInvoiceNumber")]
        public string SalesInvoiceNumber { get; set; }
        [JsonProperty(PropertyName = "salesLineItems")]
        public int SalesLineItems { get; set; }
        [JsonProperty(PropertyName = "salesMissMatch")]
        public bool SalesMissMatch { get; set; }
        [JsonProperty(PropertyName = "salesTotalWeightWithUnit")]
        public string SalesTotalWeightWithUnit { get; set; }

		/// <summary>
		/// The line list exists from construction, so it is not null when lines are added or
		/// serialized.
		/// </summary>
		[DataMember(Name = "transactionLines")]
		public List<TransactionLine> TransactionLines => _lines;

        private readonly List<TransactionLine> _lines = new List<TransactionLine>();

        public TransactionHead() { }
    }

    // Line = row = Zeile
    public class TransactionLine
    {
        [JsonProperty(PropertyName = "transactionLineLinkingStatus")]
        public int TransactionLineLinkingStatus { get; set; }
        [JsonProperty(PropertyName = "transactionLineLinkingStatusColor")]
        public string TransactionLineLinkingStatusColor { get; set; }

        [JsonProperty(PropertyName = "purchaseProductName")]
        public string PurchaseProductName { get; set; }
        [JsonProperty(PropertyName = "purchaseProductSpeciesName")]
        public string PurchaseProductSpeciesName { get; set; }
        [JsonProperty(PropertyName = "purchaseWeightWithUnit")]
        public string PurchaseWeightWithUnit { get; set; }
        [JsonProperty(PropertyName = "purchaseLineMissMatch")]
        public bool PurchaseLineMissMatch { get; set; }

        [JsonProperty(PropertyName = "salesProductName")]
        public string SalesProductName { get; set; }
        [JsonProperty(PropertyName = "salesProductSpeciesName")]
        public string SalesProductSpeciesName { get; set; }
        [JsonProperty(PropertyName = "salesWeightWithUnit")]
        public string SalesWeightWithUnit { get; set; }
        [JsonProperty(PropertyName = "salesLineMissMatch")]
        public bool SalesLineMissMatch { get; set; }
    }

    public class TransactionVolumesOverviewRendering
    {
        /// <summary>
        /// Rows are read by column name through FieldI, with a default value given for each column:
        /// FK_Person, PersonName, Mode, FK_Kulturstamm, SpeciesName, OwnWeight, MatchedWeight,
        /// EinheitFaktorRundungStellen, EinheitBezeichnungKurz and FK_PersonLink.
        /// </summary>
        private readonly DataTable _dtTransactions;

        public TransactionVolumesOverviewRendering(DataTable dtTransactions) 
        {
            _dtTransactions = dtTransactions;
        } 

        /// <summary>
        /// Builds one PersonHead from a person key and name for the given mode. It appends it to
        /// the purchase list for Purchase, and to the sales list otherwise.
        /// </summary>
        private void AddTransactionVol(TransactionVolumes renderTransactions, Mode mode, KeyValuePair<System.Guid, string> p)
        {
            var person = new PersonHead() { PkPerson = p.Key.ToString(), PersonName = p.Value };
			// Decimal count and unit start at 2 and empty, and each row overwrites them, so the
			// sums below use the last row's values.
			var productType = 2;
			var unitShortTerm = "";
			var ownWeightWithUnitSum = 0.0M;
			var matchedWeightWithUnitSum = 0.0M;

            // Only rows of this person and mode are taken, sorted by SpeciesName, so the species
            // list comes out in alphabetical order.
            foreach (DataRow rrow in _dtTransactions.Select($"FK_Person = '{person.PkPerson}' AND Mode = {(int)mode}", "SpeciesName"))
            {
			    var fkSpecies             = rrow.FieldI("FK_Kulturstamm", new System.Guid());
			    var speciesName           = rrow.FieldI("SpeciesName", "");
			    var ownWeight             = System.Convert.ToDecimal(rrow.FieldI("OwnWeight", 0.0));
			    var matchedWeight         = System.Convert.ToDecimal(rrow.FieldI("MatchedWeight", 0.0));
			    // This integer becomes the digit count of the N format. For example, 2 with 1234.5
			    // gives 1,234.50 in an en-US culture, followed by a space and the unit text.
			    productType               = rrow.FieldI("EinheitFaktorRundungStellen", 0);
			    unitShortTerm             = rrow.FieldI("EinheitBezeichnungKurz", (string)null);

                // The link key is taken from the first matching row only; later rows do not
                // overwrite it.
                if (string.IsNullOrEmpty(person.FkPersonLink))
                    person.FkPersonLink   = rrow.FieldI("FK_PersonLink", new System.Guid()).ToString();

                ownWeightWithUnitSum     += ownWeight;
                matchedWeightWithUnitSum += matchedWeight;

                // A zero weight becomes an empty string instead of a formatted 0.00.
                person.Species.Add(new Species()
                    {
                        FkSpecies = fkSpecies.ToString(),
                        SpeciesName = speciesName,
                        OwnWeightWithUnit = ownWeight != 0M ? ownWeight.ToString("N" + productType) + " " + unitShortTerm : "",
                        MatchedWeightWithUnit = matchedWeight != 0M ? matchedWeight.ToString("N" + productType) + " " + unitShortTerm : ""
                    });
            }

            // A sum of exactly zero becomes an empty string, and so does the result when no rows
            // match.
            person.OwnWeightWithUnitSum = ownWeightWithUnitSum != 0M ? ownWeightWithUnitSum.ToString("N" + productType) + " " + unitShortTerm : "";
            person.MatchedWeightWithUnitSum = matchedWeightWithUnitSum != 0M ? matchedWeightWithUnitSum.ToString("N" + productType) + " " + unitShortTerm : "";

            if (mode == Mode.Purchase)
                renderTransactions.PurchaseTransactionList.Add(person);
            else
                renderTransactions.SalesTransactionList.Add(person);
        }
		
        /// <summary>
        /// Renders the data.
        /// </summary>
        public string getRenderObjectString()
        {
			var dt = _dtTransactions;
            var renderTransactions = new TransactionVolumes();
			// Keyed by person Guid, so each person appears once per mode; the name from the first
			// row seen for a person is kept.
			var sales = new Dictionary<System.Guid, string>();
			var purchase = new Dictionary<System.Guid, string>();
			
			foreach (DataRow dr in dt.Rows)				
			{
				var fkPerson          = dr.FieldI("FK_Person", new System.Guid());
				var personName        = dr.FieldI("PersonName", "");
				var mode              = dr.FieldI("Mode", 0);
				
				// Any Mode value other than Sales (1) is collected as a purchase person.
				if (mode == (int)Mode.Sales)
				{
					if (!sales.ContainsKey(fkPerson))
						sales.Add(fkPerson, personName);
				}
				else
				{
					if (!purchase.ContainsKey(fkPerson))
						purchase.Add(fkPerson, personName);
				}
			}
			
			// Each dictionary is ordered by person name before rendering, so both JSON lists are
			// alphabetical by name.
			foreach (var p in purchase.OrderBy(x => x.Value))
                AddTransactionVol(renderTransactions, Mode.Purchase, p);
                    
			foreach (var p in sales.OrderBy(x => x.Value))
                AddTransactionVol(renderTransactions, Mode.Sales, p);
						
			// Nulls and default values are written rather than dropped. Characters such as < and >
			// in strings are escaped as Unicode sequences.
			var jsonSerializer = new JsonSerializer()
			{
				NullValueHandling = NullValueHandling.Include,
				MissingMemberHandling = MissingMemberHandling.Ignore,
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				DefaultValueHandling = DefaultValueHandling.Include,
				StringEscapeHandling = StringEscapeHandling.EscapeHtml
			};
			
			var stringWriter = new StringWriter();
			var writer = new JsonTextWriter(stringWriter) { Formatting = Formatting.Indented };
			
			jsonSerializer.Serialize(writer, renderTransactions);

			return stringWriter.ToString();
        }
		
		//helper method
		private string getField(object field)
		{
			if (field == null || field == System.DBNull.Value)
				return null;
				
			return field.ToString();
		}

        /// <summary>
        /// Root object that getRenderObjectString serializes, holding one PersonHead per distinct
        /// person in each mode.
        /// </summary>
        private class TransactionVolumes
        {
            [DataMember(Name = "salesTransactionList")]
            public List<PersonHead> SalesTransactionList => _salesTransactions;

            [DataMember(Name = "purchaseTransactionList")]
            public List<PersonHead> PurchaseTransactionList => _purchaseTransactions;

            private readonly List<PersonHead> _salesTransactions = new List<PersonHead>();
            private readonly List<PersonHead> _purchaseTransactions = new List<PersonHead>();
        }
		
        private class PersonHead
        {
            /// <summary>
            /// Species is created here and its setter is private, so AddTransactionVol adds to it
            /// directly.
            /// </summary>
            public PersonHead()
            {
                Species = new List<Species>();
            }
            
            [JsonProperty(PropertyName = "pkPerson")]
            public string PkPerson { get; set; }
			
            [JsonProperty(PropertyName = "fkPersonLink")]
            public string FkPersonLink { get; set; }
			
            [JsonProperty(PropertyName = "personName")]
            public string PersonName { get; set; }

            [JsonProperty(PropertyName = "ownWeightWithUnitSum")]
            public string OwnWeightWithUnitSum { get; set; }
            [JsonProperty(PropertyName = "matchedWeightWithUnitSum")]
            public string MatchedWeightWithUnitSum { get; set; }

            [DataMember(Name = "species")]
            public List<Species> Species { get; private set; }
        }

        private class Species
        {
            [JsonProperty(PropertyName = "fkSpecies")]
            public string FkSpecies { get; set; }

            [JsonProperty(PropertyName = "speciesName")]
            public string SpeciesName { get; set; }

            // Sorten Zeilen Spalte 1: Eigener Hauptprodukt Zerspanungsmenge / Bereinigungsmenge
            [JsonProperty(PropertyName = "ownWeightWithUnit")]
            public string OwnWeightWithUnit { get; set; }

            // Sorten Zeilen Spalte 2: vom Partner an mich gestellte Menge (ein- oder ausgehend)
            [JsonProperty(PropertyName = "matchedWeightWithUnit")]
            public string MatchedWeightWithUnit { get; set; }
        }
		
        /// <summary>
        /// The numeric values are compared with the table's Mode column, as an int in
        /// getRenderObjectString and inside the Select filter.
        /// </summary>
        private enum Mode
        {
			Sales = 1,		// eingehend
			Purchase = 2	// ausgehend
		}
    }
}
