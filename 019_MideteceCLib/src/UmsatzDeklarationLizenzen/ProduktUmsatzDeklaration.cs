/*
 * Loads, recalculates and saves one product turnover or purchase declaration, together with its
 * sales positions, products, tiered rows, discount scale and same-season data. All of these are
 * held as tables in the inherited DsDaten set. GetDaten has to run first: it fixes TableName from
 * the declaration type, and every table property and every later step finds its table by that name
 * plus a suffix. calcValues then computes on a copy of the product table and passes the results
 * through threshold, position, annual-fee, discount-scale, tiered and special-payment calculators
 * before it writes them back. Update saves the five editable tables in one transaction. Meta
 * lookup tables sit in a static DataSet that every instance shares.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Midetec.Core;
using Midetec.Core.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{
    /// <summary>
    /// One instance holds one declaration at a time. Its header is row 0 of the declaration table,
    /// and getUmsatzDeklarationRow and the currency and payment properties read it from there.
    /// </summary>
    public class ProduktUmsatzDeklaration : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {


        #region attributes

        /// <summary>
        /// Names of the data access objects and of the tables they fill. In GetDaten the same name
        /// is often the DAO name while the table is loaded under TableName plus a suffix, so for
        /// purchase declarations the table names differ from these constants.
        /// </summary>
        public const string _ProduktUmsatzdeklaration = "ProduktUmsatzdeklaration";
        public const string _ProduktUmsatzdeklarationAbsatzPosten = "ProduktUmsatzdeklarationAbsatzPosten";
        public const string _ProduktUmsatzdeklarationProdukte = "ProduktUmsatzdeklarationProdukte";
        private const string _ProduktUmsatzdeklarationTieredSystem = "ProduktUmsatzdeklarationTieredSystem";
        private const string _ProduktUmsatzdeklarationAbsatzPostenSelbeSaison = "ProduktUmsatzdeklarationAbsatzPostenSelbeSaison";
        private const string _ProduktUmsatzdeklarationProdukteSelbeSaison = "ProduktUmsatzdeklarationProdukteSelbeSaison";
        private const string _ProduktUmsatzdeklarationTieredSystemSelbeSaison = "ProduktUmsatzdeklarationTieredSystemSelbeSaison";
        private const string _UmsatzdeklarationRechnungenGesamteSaison = "UmsatzdeklarationRechnungenGesamteSaison";
        private const string _ProduktUmsatzdeklarationSelbeSaison = "ProduktUmsatzdeklarationSelbeSaison";
        private const string _UmsatzdeklarationZuUmsatzdeklarationRabattStaffel = "UmsatzdeklarationZuUmsatzdeklarationRabattStaffel";

        /// <summary>
        /// Static, so when GetMetaDaten or GetTexte changes the meta set in one instance, every
        /// other instance of this class sees the change.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        #endregion

        #region methods

        /// <summary>
        /// Replaces the shared meta set with a new one that holds two currency lists, the
        /// UmsatzdeklarationTexte helper table from GetHilfsDatenLeer and the unit/factor list
        /// requested with parameter "2". Tables added to the old set earlier, for example by
        /// GetTexte, are gone after this call.
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();

            dsMeta.Tables.Add(getDataAccessObject("Waehrung").GetDaten("hilVerWaehrung"));
            dsMeta.Tables.Add(getDataAccessObject("WaehrungCmb").GetDaten("hilDekWaehrung"));

            dsMeta.Tables.Add(GetHilfsDatenLeer("UmsatzdeklarationTexte", StDeletedRow.Show));

            DataTable dtEinheitFaktor = getDataAccessObject("EinheitFaktorCmb").GetDaten(new string[] { "2" }, "hilGewichtsEinheit");
            dsMeta.Tables.Add(dtEinheitFaktor);
        }

        /// <summary>
        /// Derives TableName from DeklarationTyp. Purchase declarations get their own table name,
        /// and every other value, including unknown ones, maps to the turnover name. GetDaten calls
        /// this on a first load, right after reading the type, and every suffixed table name used
        /// from then on depends on the result.
        /// </summary>
        private string checkMetaLanguage()
        {
            switch (DeklarationTyp)
            {
                case UmsatzdeklarationTypEnum.Bezugsdeklaration:
                    TableName = "ProduktBezugsdeklaration";
                    break;
                case UmsatzdeklarationTypEnum.Umsatzdeklaration:
                default:
                    TableName = _ProduktUmsatzdeklaration;
                    break;
            }

            return TableName;
        }

        /// <summary>
        /// liefert die HilfsTabelle mit allen Einheit-Respektive Faktor-Werten
        /// </summary>
        /// <returns>hilGewichtsEinheit</returns>
        public DataTable DtHilEinheitFaktor
        {
            get { return DsMeta.Tables["hilGewichtsEinheit"]; }
        }

        /// <summary>
        /// Set only by GetDaten during a first load, from FK_UmsatzdeklarationTyp in the header
        /// row. Before that it keeps the enum default.
        /// </summary>
        public UmsatzdeklarationTypEnum DeklarationTyp { get; private set; }

        /// <summary>
        /// This property and the suffix-based ones below look tables up through TableName. They
        /// return the loaded tables only after GetDaten has set that name, and DsDaten returns null
        /// for a name it does not contain.
        /// </summary>
        public DataTable DtProduktUmsatzDeklaration
        {
            get { return DsDaten.Tables[TableName]; }
        }

        public DataTable DtAbsatzPosten
        {
            get { return DsDaten.Tables[TableName + "AbsatzPosten"]; }
        }

        public DataTable DtProdukte
        {
            get { return DsDaten.Tables[TableName + "Produkte"]; }
        }
        public DataTable DtTieredSystem
        {
            get { return DsDaten.Tables[TableName + "TieredSystem"]; }
        }

        /// <summary>
        /// The table is created by berechneTiered during the first rearranging run. It then keeps
        /// that run's turnover per share so that later runs can compare against it.
        /// </summary>
        public DataTable DtReArrangeValues
        {
            get { return DsDaten.Tables["ReArrangeValues"]; }
        }

        /// <summary>
        /// Public read only. It is written only through checkMetaLanguage.
        /// </summary>
        public string TableName { get; private set; }

        /// <summary>
        /// Loaded under the DAO name itself, so this table and the invoice-sum table below keep the
        /// same name for both declaration types.
        /// </summary>
        public DataTable DtUmsatzdeklarationRabattStaffel
        {
            get { return DsDaten.Tables[_UmsatzdeklarationZuUmsatzdeklarationRabattStaffel]; }
        }

        public DataTable Dt_RechnungSummen
        {
            get { return DsDaten.Tables[_UmsatzdeklarationRechnungenGesamteSaison]; }
        }

        /// <summary>
        /// Other declarations of the same season, loaded by GetDaten and sorted by datumVon in the
        /// default view. At the end of calcValues the current header row is merged into this table.
        /// </summary>
        public DataTable Dt_UmsatzdeklarationSelbeSaison
        {
            get { return DsDaten.Tables[TableName + "SelbeSaison"]; }
        }

        public DataTable Dt_AbsatzPostenSelbeSaison
        {
            get { return DsDaten.Tables[TableName + "AbsatzPostenSelbeSaison"]; }
        }

        public DataTable Dt_ProdukteSelbeSaison
        {
            get { return DsDaten.Tables[TableName + "ProdukteSelbeSaison"]; }
        }

        public DataTable Dt_TieredSystemSelbeSaison
        {
            get { return DsDaten.Tables[TableName + "TieredSystemSelbeSaison"]; }
        }

        /// <summary>
        /// These three read the header row on every call and throw a NullReferenceException when no
        /// declaration is loaded. The two rates fall back to 1 when the column is DBNull.
        /// </summary>
        public string DeklarationWaehrung { get { return getUmsatzDeklarationRow()["DeklarationWaehrung"].ToString(); } }
        public decimal DeklarationBuchkurs { get { return ToDecimal(getUmsatzDeklarationRow()["DeklarationBuchKurs"], 1); } }
        public decimal VerrechnungsBuchkurs { get { return ToDecimal(getUmsatzDeklarationRow()["BuchkursVerr"], 1); } }

        /// <summary>
        /// Read-only snapshot of the declaration's special payment settings. The constructor
        /// derives the flags from the payment type, and calcValues uses them to decide how to
        /// handle the special payment positions.
        /// </summary>
        public class PaymentMethodInfo
        {
            public PaymentMethodInfo(bool paymentMethodChanged, decimal paymentProzent, decimal paymentWert, UmsatzDeklarationPayment fk_UmsatzDeklarationPayment, int countFacilities)
            {
                PaymentMethodChanged = paymentMethodChanged;
                PaymentProzent = paymentProzent;
                PaymentWert = paymentWert;
                FK_UmsatzDeklarationPayment = fk_UmsatzDeklarationPayment;
                CountFacilities = countFacilities;

                // Every type starts out as special. Only Default and values outside the enum cases
                // reset the flag, and for those calcValues skips the whole special payment block.
                // The two custom-percentage marketing types are also invoice-only, the limit and
                // per-site types are fixed-value, and the prepaid types add the once-per-season
                // flag.
                this.isSpecialPayment = true;
                switch (fk_UmsatzDeklarationPayment)
                {
                    case UmsatzDeklarationPayment.Custom_percentage_Marketing_contribution:
                        this.isCustomPercentage = true;
                        this.isInvoiceOnly = true;
                        break;
                    case UmsatzDeklarationPayment.Custom_percentage_Marketing_contribution_applied_to_product_level:
                        this.isCustomPercentage = true;
                        this.isInvoiceOnly = true;
                        break;
                    case UmsatzDeklarationPayment.Annual_limit_Marketing_contribution:
                        this.isFixedValue = true;
                        break;
                    case UmsatzDeklarationPayment.Biannual_limit_Marketing_contribution:
                        this.isFixedValue = true;
                        break;
                    case UmsatzDeklarationPayment.Quarter_limit_Marketing_contribution:
                        this.isFixedValue = true;
                        break;
                    case UmsatzDeklarationPayment.Custom_percentage_strategic_partnership_discount:
                        this.isCustomPercentage = true;
                        break;
                    case UmsatzDeklarationPayment.Annual_limit_strategic_partnership_discount:
                        this.isFixedValue = true;
                        break;
                    case UmsatzDeklarationPayment.Biannual_limit_strategic_partnership_discount:
                        this.isFixedValue = true;
                        break;
                    case UmsatzDeklarationPayment.Quarter_limit_strategic_partnership_discount:
                        this.isFixedValue = true;
                        break;
                    case UmsatzDeklarationPayment.Fee_per_site:
                        // Per-site fees are scaled here, so PaymentWert already holds the total
                        // for all sites. For example, 250 per site and CountFacilities 4 give
                        // 1000, and calcValues books that total unchanged for Fee_per_site.
                        PaymentWert = paymentWert * CountFacilities;
                        this.isFixedValue = true;
                        break;
                    case UmsatzDeklarationPayment.Annual_limit_Marketing_contribution_Prepaid:
                        this.isFixedValue = true;
                        this.isPrepaidAtOnceForSeason = true;
                        break;
                    case UmsatzDeklarationPayment.Biannual_limit_Marketing_contribution_Prepaid:
                        this.isFixedValue = true;
                        this.isPrepaidAtOnceForSeason = true;
                        break;
                    case UmsatzDeklarationPayment.Quarter_limit_Marketing_contribution_Prepaid:
                        this.isFixedValue = true;
                        this.isPrepaidAtOnceForSeason = true;
                        break;
                    case UmsatzDeklarationPayment.Default:
                    default:
                        this.isSpecialPayment = false;
                        break;
                }
            }

            public bool isSpecialPayment { get; private set; }
            public bool PaymentMethodChanged { get; private set; }
            public decimal PaymentProzent { get; private set; }
            public decimal PaymentWert { get; private set; }
            public UmsatzDeklarationPayment FK_UmsatzDeklarationPayment { get; private set; }
            public bool isLimitValue { get; private set; }
            public bool isFixedValue { get; private set; }
            public bool isPrepaidAtOnceForSeason { get; private set; }
            public bool isCustomPercentage { get; private set; }
            public bool isInvoiceOnly { get; private set; }
            public int CountFacilities { get; private set; }

        }

        /// <summary>
        /// Builds a new PaymentMethodInfo from the header row on each access, so changes made to
        /// the row, for example by UpdatePaymentMethod, show on the next read. Missing percentage
        /// and value count as zero. A payment type number outside the enum cases ends up in the
        /// constructor's default branch and is not treated as special.
        /// </summary>
        public PaymentMethodInfo SpecialPaymentMethod
        {
            get
            {
                DataRow dr = getUmsatzDeklarationRow();
                bool paymentMethodChanged = dr.FieldI<bool>("PaymentMethodChanged", false);
                decimal paymentProzent = ToDecimal(dr["PaymentProzent"], Decimal.Zero);
                decimal paymentWert = ToDecimal(dr["PaymentWert"], Decimal.Zero);
                UmsatzDeklarationPayment fk_UmsatzDeklarationPayment = (UmsatzDeklarationPayment)dr.FieldI<int>("FK_UmsatzDeklarationPayment", 0);
                int countFacilities = dr.FieldI<int>("CountFacilities", 0);
                PaymentMethodInfo pi = new PaymentMethodInfo(paymentMethodChanged, paymentProzent, paymentWert, fk_UmsatzDeklarationPayment, countFacilities);
                return pi;
            }
        }

        /// <summary>
        /// dies ist im Interface automatisch da aber es wird davon abgeraten wegen des fehlenden ReArrangedFlags (und wer weiss was noch)
        /// </summary>
        /// <param name="param"></param>
        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {
            // ruhig an die GetDaten mit den entsprechenden Parametern rangehen --> besser gleich das "ob ReArranged" reingeben
        }


        /// <summary>
        /// Daten zur Produkt Umsatzdeklaration mit der übergebenen PK_UmsatzDeklaration holen
        /// </summary>
        /// <param name="pk_UmsatzDeklaration"></param>
        public void GetDaten(Guid pk_UmsatzDeklaration, UmsatzdeklarationEdit editModus, bool reArranging, bool produkteUnlocked, bool turnoverUnlocked)
        {
            // Mode "1" is sent only for OnlySelectedFields, and every other edit mode sends "0".
            // The header and product loads also get the rearranging and unlock flags as "1"/"0"
            // strings.
            string selectModus = "0";
            if (editModus == UmsatzdeklarationEdit.OnlySelectedFields) selectModus = "1";

            // The discount-scale rows are loaded first and get three decimal columns that the load
            // does not supply. In editable runs of calcValues the scale entries write their
            // results into this table.
            var dtUmsatzRabattStaffel = addDsTable(_UmsatzdeklarationZuUmsatzdeklarationRabattStaffel, new string[] { pk_UmsatzDeklaration.ToString() });
            dtUmsatzRabattStaffel.AddColumn<decimal>("License");
            dtUmsatzRabattStaffel.AddColumn<decimal>("LicenseEffectiv");
            dtUmsatzRabattStaffel.AddColumn<decimal>("Discount");

            DataTable dtUmsatz;
            // On a reload TableName is already known, so the header is read into the table of that
            // name. On a first load the table arrives under the DAO name and is renamed once the
            // type is known. Either way the header needs at least one row, because Rows[0] is read
            // directly.
            if (DtProduktUmsatzDeklaration != null)
            {
                dtUmsatz = addDsTable(_ProduktUmsatzdeklaration, TableName, true, false, new string[] { pk_UmsatzDeklaration.ToString(), selectModus, reArranging ? "1" : "0", produkteUnlocked ? "1" : "0", turnoverUnlocked ? "1" : "0" });
            }
            else
            {
                dtUmsatz = addDsTable(_ProduktUmsatzdeklaration, new string[] { pk_UmsatzDeklaration.ToString(), selectModus, reArranging ? "1" : "0", produkteUnlocked ? "1" : "0", turnoverUnlocked ? "1" : "0" });
                DeklarationTyp = UmsatzdeklarationTypEnum.Umsatzdeklaration;
                // The cast requires FK_UmsatzdeklarationTyp to hold a non-null Int32. Any value
                // other than the purchase type leaves the declaration typed as a turnover
                // declaration.
                Int32 fk_Umsatzdeklaration = ((Int32)dtUmsatz.Rows[0]["FK_UmsatzdeklarationTyp"]);

                if (fk_Umsatzdeklaration == (int)UmsatzdeklarationTypEnum.Bezugsdeklaration)
                {
                    DeklarationTyp = UmsatzdeklarationTypEnum.Bezugsdeklaration;
                }

                // The rename has to come before the remaining loads, because each of them builds
                // its table name from TableName.
                dtUmsatz.TableName = checkMetaLanguage();
            }

            // Calculated columns that the load does not supply. Of these, only TieredDiscountOther
            // is filled in this method.
            dtUmsatz.AddColumn<decimal>("SummeUmsatzCF");
            dtUmsatz.AddColumn<decimal>("SummeUmsatzCFVerr");
            dtUmsatz.AddColumn<decimal>("SummeUmsatzNCF");
            dtUmsatz.AddColumn<decimal>("SummeUmsatzNCFVerr");
            dtUmsatz.AddColumn<decimal>("SummeUmsatzEDU");
            dtUmsatz.AddColumn<decimal>("SummeUmsatzEDUVerr");
            dtUmsatz.AddColumn<decimal>("TieredDiscountOther");

            DataRow dr = dtUmsatz.Rows[0];

            DataTable dtAbs = addDsTable(_ProduktUmsatzdeklarationAbsatzPosten, TableName + "AbsatzPosten", true, false, new string[] { pk_UmsatzDeklaration.ToString(), selectModus });
            // The sales position with ThresholdPosition = 1 supplies the minimum turnover and its
            // currency to the header. If several rows match, the first returned by Select wins. If
            // none matches, the header threshold becomes DBNull and the currency an empty string.
            DataRow[] pos = dtAbs.Select("ThresholdPosition = 1");
            if (pos.Length != 0)
            {
                DataRow threshold = pos[0];
                dr["Threshold"] = threshold["TurnoverThreshold"];
                dr["ThresholdCurrency"] = threshold["ThresholdCurrency"];
            }
            else
            {
                dr["Threshold"] = DBNull.Value;
                dr["ThresholdCurrency"] = string.Empty;
            }

            DataTable dtProdukte = addDsTable(_ProduktUmsatzdeklarationProdukte, TableName + "Produkte", true, false, new string[] { pk_UmsatzDeklaration.ToString(), selectModus, reArranging ? "1" : "0", produkteUnlocked ? "1" : "0", turnoverUnlocked ? "1" : "0" });

            // Defaults are set so that rows added later to the tiered table start complete: an
            // auto-set primary key, this declaration's key, both currencies from the header, and
            // zero or false for each decimal, bool and int column. The default view hides rows
            // with Del set and orders the rest by effective percentage.
            DataTable dtTiered = addDsTable(_ProduktUmsatzdeklarationTieredSystem, TableName + "TieredSystem", true, false, new string[] { pk_UmsatzDeklaration.ToString() });
            RegisterAutoSetPK(dtTiered);
            dtTiered.Columns["FK_UmsatzDeklaration"].DefaultValue = pk_UmsatzDeklaration;
            dtTiered.DefaultView.RowFilter = "Del = 0";
            dtTiered.DefaultView.Sort = "AnteilProzentEffektiv";
            dtTiered.Columns["DeklarationWaehrung"].DefaultValue = dr["DeklarationWaehrung"];
            dtTiered.Columns["VerrWaehrung"].DefaultValue = dr["VerrechnungsWaehrung"];
            foreach (DataColumn col in dtTiered.Columns)
            {
                if (col.DataType == typeof(decimal)) { col.DefaultValue = Decimal.Zero; continue; }
                if (col.DataType == typeof(bool)) { col.DefaultValue = false; continue; }
                if (col.DataType == typeof(int)) { col.DefaultValue = 0; continue; }
            }

            // The same-season tables are inputs to calcValues only. Update never passes them to a
            // data access object.
            addDsTable(_ProduktUmsatzdeklarationAbsatzPostenSelbeSaison, TableName + "AbsatzPostenSelbeSaison", true, false, new string[] { pk_UmsatzDeklaration.ToString() });
            addDsTable(_ProduktUmsatzdeklarationProdukteSelbeSaison, TableName + "ProdukteSelbeSaison", true, false, new string[] { pk_UmsatzDeklaration.ToString() });
            addDsTable(_ProduktUmsatzdeklarationTieredSystemSelbeSaison, TableName + "TieredSystemSelbeSaison", true, false, new string[] { pk_UmsatzDeklaration.ToString() });

            // Invoice sums for the whole season. calcValues uses them to compute the negative
            // amount when turnover is below the threshold.
            addDsTable(_UmsatzdeklarationRechnungenGesamteSaison, new string[] { pk_UmsatzDeklaration.ToString() });
            var dtUmsatzSelbeSaison = addDsTable(_ProduktUmsatzdeklarationSelbeSaison, TableName + "SelbeSaison", true, false, new string[] { pk_UmsatzDeklaration.ToString() });
            dtUmsatzSelbeSaison.DefaultView.Sort = "datumVon";

            // Select() without a filter returns the table's rows in table order, not in the
            // datumVon order of the default view. That order does not matter for the sum below.
            var selbeSaison = dtUmsatzSelbeSaison.Select();

            // Adds up TieredDiscount of the other same-season declarations, with DBNull counting
            // as zero. For example, -120 and -80 give -200, which is stored in the header's
            // TieredDiscountOther column.
            decimal tieredDiscountOther = 0;
            for (int i = 0; i < selbeSaison.Length; i++)
            {
                DataRow item = selbeSaison[i];
                tieredDiscountOther += ToDecimal(item["TieredDiscount"], Decimal.Zero);
            }
            dr["TieredDiscountOther"] = tieredDiscountOther;
            // Accepting changes leaves the header row Unchanged after loading, so the threshold
            // values and sums written above do not count as pending edits.
            dtUmsatz.AcceptChanges();
        }

        /// <summary>
        /// Re-reads the payment method archived under FK_UmsatzDeklarationPaymentMethodArchivAkt
        /// for this declaration's person and season, and copies the result row belonging to this
        /// declaration into the header. It returns true only when such a row is found. The header
        /// is only changed in memory; nothing is saved here.
        /// </summary>
        public bool UpdatePaymentMethod()
        {
            DataRow dr = getUmsatzDeklarationRow();
            var fk_UmsatzDeklarationPaymentMethodArchivAkt = dr.FieldI<Guid>("FK_UmsatzDeklarationPaymentMethodArchivAkt");
            var fk_Person = dr.FieldI<Guid>("FK_Person");
            var fk_Saison = dr.FieldI<Guid>("FK_Saison");
            // Field<Guid> throws InvalidCastException if the declaration key is DBNull.
            var pk_UmsatzDeklaration = dr.Field<Guid>("PK_UmsatzDeklaration");

            var result_method = false;
            // The result can cover several declarations, so only rows whose PK_UmsatzDeklaration
            // matches this header are copied. The using block disposes the table afterwards.
            using (var dtMethodUpdate = UpdateProduktUmsatzdeklarationPaymentMethod(fk_UmsatzDeklarationPaymentMethodArchivAkt, fk_Person, fk_Saison))
            {
                var rows = dtMethodUpdate.Select();
                for (int i = 0; i < rows.Length; i++)
                {
                    var item = rows[i];
                    Guid pk = item.Field<Guid>("PK_UmsatzDeklaration");
                    if (pk_UmsatzDeklaration == pk)
                    {
                        dr.BeginEdit();
                        // Clearing PaymentMethodChanged marks the header as matching the archived
                        // method. The new archive key, payment values, currency and TimeStamp are
                        // all taken from the result row.
                        dr["PaymentMethodChanged"] = false;
                        dr["FK_UmsatzDeklarationPaymentMethodArchiv"] = item["FK_UmsatzDeklarationPaymentMethodArchiv"];
                        dr["FK_UmsatzDeklarationPayment"] = item["FK_UmsatzDeklarationPayment"];
                        dr["UmsatzDeklarationPayment"] = item["UmsatzDeklarationPayment"];
                        dr["PaymentProzent"] = item["PaymentProzent"];
                        dr["PaymentWert"] = item["PaymentWert"];
                        dr["PaymentWaehrungISO"] = item["PaymentWaehrungISO"];
                        dr["TimeStamp"] = item["TimeStamp"];
                        dr.EndEdit();

                        result_method = true;
                    }
                }
                return result_method;
            }
        }
        
        /// <summary>
        /// Runs the UpdateProduktUmsatzdeklarationPaymentMethod data access object with archive
        /// key, person and season as strings and returns its table. The caller disposes that table,
        /// as UpdatePaymentMethod does.
        /// </summary>
        public DataTable UpdateProduktUmsatzdeklarationPaymentMethod(Guid fk_UmsatzDeklarationPaymentMethodArchiv, Guid fk_Person, Guid fk_Saison)
        {
            var result = getDataAccessObject("UpdateProduktUmsatzdeklarationPaymentMethod").GetDaten(new string[] { fk_UmsatzDeklarationPaymentMethodArchiv.ToString(), fk_Person.ToString(), fk_Saison.ToString() });
            return result;
        }

        /// <summary>
        /// ProduktUmsatzDeklaration speichern
        /// </summary>
        public void Update()
        {
            // Saves header, sales positions, products, tiered rows and discount scale in one
            // transaction, in that order. Any exception rolls the whole transaction back and is
            // rethrown with its original stack. The same-season, invoice and rearrange tables are
            // never written.
            IDataAccessObject daUmsatz = getDataAccessObject(_ProduktUmsatzdeklaration, true);
            IDataAccessObject daAbs = getDataAccessObject(_ProduktUmsatzdeklarationAbsatzPosten, true);
            IDataAccessObject daProd = getDataAccessObject(_ProduktUmsatzdeklarationProdukte, true);
            IDataAccessObject daTiered = getDataAccessObject(_ProduktUmsatzdeklarationTieredSystem, true);
            IDataAccessObject daRabattStaffel = getDataAccessObject(_UmsatzdeklarationZuUmsatzdeklarationRabattStaffel, true);

            try
            {
                BeginnTran();
                DataRow row = DtProduktUmsatzDeklaration.Rows[0];
                // Closing an edit cycle on the header row makes any proposed values current before
                // the header update reads the row.
                row.BeginEdit();
                row.EndEdit();
                daUmsatz.Update(DtProduktUmsatzDeklaration);
                daAbs.Update(DtAbsatzPosten);
                daProd.Update(DtProdukte);
                daTiered.Update(DtTieredSystem);
                daRabattStaffel.Update(DtUmsatzdeklarationRabattStaffel);

                CommitTran();
            }
            catch { RollBackTran(); throw; }
        }
        #endregion
        /// <summary>
        /// Recomputes every value of the loaded declaration. Products are calculated on a copy of
        /// DtProdukte, followed by threshold, sales positions, annual fee, discount scale, tiered
        /// split and special payment, in that order, because each step uses flags, lists or
        /// calculators from the steps before it. Any edit mode other than AllFields makes the run
        /// read-only: most row writes are skipped, the product copy is dropped, and the header
        /// values are accepted rather than left as edits.
        /// </summary>
        public void calcValues(UmsatzdeklarationEdit editModus, bool productsUnlocked, bool reaarranging, bool tiered, bool turnoverUnlocked = false)
        {
                // Read once at the start. Like the other header reads, it needs a loaded
                // declaration.
                var specialPayment = this.SpecialPaymentMethod;

            bool isReadOnly = (editModus != UmsatzdeklarationEdit.AllFields);
            DataRow drUmsatzDeklaration = getUmsatzDeklarationRow();

            // Field<bool> throws if keineJahresGebuehr is DBNull, so the header has to carry a
            // value.
            bool keineJahresGebuehr = drUmsatzDeklaration.Field<bool>("keineJahresGebuehr");

            UmsatzDeklarationCalc umsatzCalc = new UmsatzDeklarationCalc(drUmsatzDeklaration);


            decimal dekBuchkurs = umsatzCalc.DeklarationBuchKurs;
            decimal verrBuchkurs = umsatzCalc.BuchkursVerr;

            DataTable dtAbs = this.DtAbsatzPosten;

            // Working on a copy leaves DtProdukte untouched in read-only runs. BeginLoadData
            // switches off notifications, index maintenance and constraints on the copy until
            // EndLoadData near the end of the method.
            DataTable dtProduktUmsatzdeklarationProdukte = DtProdukte.Copy();
            dtProduktUmsatzdeklarationProdukte.BeginLoadData();


            // Debug.WriteLine is compiled only into debug builds, so the numbered timing
            // checkpoints appear only there.
            var watch = System.Diagnostics.Stopwatch.StartNew();
            bool unterUmsatzGrenze = false;
            System.Diagnostics.Debug.WriteLine("0 " + watch.ElapsedMilliseconds.ToString());

            #region thresholdRow

            var dtProduktUmsatzdeklarationAbsatzPostenSelbeSaison = Dt_AbsatzPostenSelbeSaison;
            var dtProduktUmsatzdeklarationProdukteSelbeSaison = Dt_ProdukteSelbeSaison;
            var dtRechnungSummen = Dt_RechnungSummen;
            var dtProduktUmsatzdeklarationTieredSystemSelbeSaison = Dt_TieredSystemSelbeSaison;

            // The first row with ThresholdPosition = 1 is used. MindestUmsatzCalc is built even
            // when there is no such row, so later steps always have a threshold object.
            DataRow drThreshold = null;
            var thresholdRows = dtAbs.Select("ThresholdPosition = 1");
            if (thresholdRows.Length != 0)
                drThreshold = thresholdRows[0];

            var threshold = new MindestUmsatzCalc(drThreshold);
            decimal thresholdRelevantTurnover = 0;
            decimal negativeBetrag = 0;

            // The threshold check runs only when a threshold position exists, TurnoverThreshold is
            // positive and products are locked. IstUnterUmsatzGrenze receives all current products
            // plus same-season products with a positive share, and returns the relevant turnover
            // through its out value. Below the limit, unterUmsatzGrenze is passed to every
            // ProduktCalc and tiered entry, and negativeBetrag is taken from the season's invoice
            // sums.
            if (drThreshold != null && threshold.TurnoverThreshold > Decimal.Zero && productsUnlocked == false)
            {
                DataRow[] allItems = dtProduktUmsatzdeklarationProdukte.Select();

                if (threshold.IstUnterUmsatzGrenze(allItems, dtProduktUmsatzdeklarationProdukteSelbeSaison.Select("AnteilProzent > 0"), dekBuchkurs, out thresholdRelevantTurnover))
                {
                    unterUmsatzGrenze = true;

                    DataRow[] allRechnungsSummenrows = dtRechnungSummen.Select();

                    negativeBetrag = threshold.RechnungenNegativAusweisen(allRechnungsSummenrows);

                    if (isReadOnly == false)
                        threshold.writeValues(drThreshold);
                }

                // SetThresholdValues runs whether or not the turnover was below the limit. When
                // the limit is reached, negativeBetrag stays 0.
                threshold.SetThresholdValues(thresholdRelevantTurnover, negativeBetrag, dekBuchkurs, verrBuchkurs);

                if (isReadOnly == false)
                {
                    threshold.writeValues(drThreshold);
                    // The header receives the relevant turnover only in editable runs.
                    drUmsatzDeklaration["ThresholdRelevantTurnover"] = threshold.ThresholdRelevantTurnover;
                }
            }
            #endregion

            #region absatzPosten
            // Only sales positions with ProduktKategorie = 1 take part. Each position finds its
            // products in the copy through FK_UmsatzDeklarationAbsatzPosten, with the key quoted
            // inside the filter expression.
            var rowsAbsatzPosten = dtAbs.Select("ProduktKategorie = 1");
            var produkteAktuell = new List<ProduktCalc>(dtProduktUmsatzdeklarationProdukte.Rows.Count);

            var absatzPostenlist = new List<AbsatzPostenCalc>();
            for (int i = 0; i < rowsAbsatzPosten.Length; i++)
            {
                DataRow drAbs = rowsAbsatzPosten[i];
                AbsatzPostenCalc absCalc = new AbsatzPostenCalc(drAbs);
                absatzPostenlist.Add(absCalc);

                DataRow[] produktRows = dtProduktUmsatzdeklarationProdukte.Select(string.Format("FK_UmsatzDeklarationAbsatzPosten = '{0}'", drAbs["FK_UmsatzDeklarationAbsatzPosten"]));

                List<ProduktCalc> produkte = new List<ProduktCalc>(produktRows.Length);
                for (int ii = 0; ii < produktRows.Length; ii++)
                {
                    DataRow drProd = produktRows[ii];

                    // Each product is calculated with both rates and written to its row in the
                    // copy. The copy reaches DtProdukte only through the Merge at the end of an
                    // editable run.
                    ProduktCalc prodCalc = new ProduktCalc(drProd, unterUmsatzGrenze);
                    prodCalc.calcValues(dekBuchkurs, verrBuchkurs);

                    prodCalc.writeValues(drProd);
                    produkte.Add(prodCalc);
                }

                // In rearranging runs, tiered declarations write the difference between the
                // position row and its recalculated products straight to the row, even when
                // read-only; non-tiered declarations leave the position alone. Otherwise the
                // position adds up its products. If UseArtikelIfPossible is set and an article is
                // present, it also receives the fee looked up for person, article and base total.
                if (reaarranging)
                {
                    if (tiered == true)
                        absCalc.calcDifferenz(drAbs, produkte).writeDifference(drAbs);
                }
                else
                {
                    absCalc.AddValues(produkte);
                    if (absCalc.UseArtikelIfPossible && absCalc.FK_Artikel != Guid.Empty)
                    {
                        var liznzgebuehr = getLizGebuehr(absCalc.FK_Person.ToString(), absCalc.FK_Artikel.ToString(), absCalc.GesamtbetragBasis.ToString());
                        absCalc.SetLizenzGebuehr(liznzgebuehr, dekBuchkurs, verrBuchkurs);
                    }
                    if (isReadOnly == false)
                        absCalc.writeValues(drAbs);
                }

                // Every current product is collected here whichever branch was taken. This list is
                // the only product input of the tiered split.
                produkteAktuell.AddRange(produkte);
            }
            #endregion

            #region selbeSaison
            // Same-season products are appended as new ProduktCalc objects that are not
            // recalculated and have the below-threshold flag false. The combined list feeds the
            // annual fee, the discount scale and the relevant sums below.
            var produkteAllePositionenSelbeSaison = new List<ProduktCalc>(produkteAktuell);

            // die Produkte aus den Vorsaisonen kommen NICHT ins Tiered!!!
            var rowsProdukteSelbeSaison = dtProduktUmsatzdeklarationProdukteSelbeSaison.Select();
            for (int i = 0; i < rowsProdukteSelbeSaison.Length; i++)
            {
                produkteAllePositionenSelbeSaison.Add(new ProduktCalc(rowsProdukteSelbeSaison[i], false));
            }
            #endregion

            #region jahresgebuehr
            // The first sales position with JahresGebuehr = 1 is used. berechneJahresGebuehr also
            // handles the case where there is none.
            DataRow drJahresGeb = null;
            var jahresGebRows = dtAbs.Select("JahresGebuehr = 1");
            if (jahresGebRows.Length != 0)
            {
                drJahresGeb = jahresGebRows[0];
            }
            var jahresGeb = berechneJahresGebuehr(drJahresGeb, isReadOnly, keineJahresGebuehr, verrBuchkurs, dtAbs, produkteAllePositionenSelbeSaison);
            #endregion

            #region rabattStaffel
            // The scale list is built once and shared. berechneRabatt and berechneTiered read its
            // tiers, and the loop below stores License and Discount on each entry.
            var rabattStaffel = UmsatzStaffelCalc.GetStaffel(DtUmsatzdeklarationRabattStaffel);
            var rabatt = berechneRabatt(tiered, isReadOnly, dekBuchkurs, verrBuchkurs, dtAbs, dtProduktUmsatzdeklarationAbsatzPostenSelbeSaison, rabattStaffel, produkteAllePositionenSelbeSaison);
            #endregion

            #region tiered
            var tieredList = new List<TieredSystemCalc>();
            if (tiered)
            {
                tieredList = berechneTiered(reaarranging, isReadOnly, keineJahresGebuehr, dekBuchkurs, verrBuchkurs, unterUmsatzGrenze, dtProduktUmsatzdeklarationTieredSystemSelbeSaison, rabattStaffel, drThreshold, threshold, produkteAktuell, drJahresGeb, jahresGeb);
            }
            #endregion

            #region rabattStaffelWerte
            // Adds up fee and turnover of every discount-relevant product, current and
            // same-season, that has a positive base fee. Products with a zero or negative fee are
            // left out of both sums.
            decimal tieredRelevantLicenseFee = 0;
            decimal tieredRelevantTurnover = 0;
            int rabattCount = 0;
            for (int i = 0; i < produkteAllePositionenSelbeSaison.Count; i++)
            {
                if (produkteAllePositionenSelbeSaison[i].RelevantRabattStaffel && produkteAllePositionenSelbeSaison[i].LizenzgebuehrBasis > 0)
                {
                    tieredRelevantLicenseFee += produkteAllePositionenSelbeSaison[i].LizenzgebuehrBasis;
                    tieredRelevantTurnover += produkteAllePositionenSelbeSaison[i].SummeUmsatzBasis;
                    rabattCount++;
                }
            }
            umsatzCalc.TieredRelevantTurnover = tieredRelevantTurnover;
            umsatzCalc.TieredRelevantLicenseFee = tieredRelevantLicenseFee;
            // Each tier contributes its share of the relevant fee times its percentage, as a
            // negative amount. With tiers 0–1000 at 0%, 1000–5000 at 10% and 5000–99999 at 20%,
            // and a fee of 3000, the tiers give License 1000/Discount 0, then 2000/200, then 0/0,
            // so tieredDiscountFull is -200. A tier whose lower bound is not below the fee gets
            // zeros.
            var tieredDiscountFull = 0M;
            for (int i = 0; i < rabattStaffel.Count; i++)
            {
                decimal von = rabattStaffel[i].VonWert;
                decimal bis = rabattStaffel[i].BisWert;
                decimal prozent = rabattStaffel[i].AbzungProzent;

                if (bis < tieredRelevantLicenseFee)
                {
                    decimal diff = bis - von;
                    decimal res = ((diff) * (prozent / 100));
                    tieredDiscountFull -= res;
                    rabattStaffel[i].License = Decimal.Round(diff, 2);
                    rabattStaffel[i].Discount = Decimal.Round(res, 2);
                }
                else if (tieredRelevantLicenseFee > von)
                {
                    decimal diff = tieredRelevantLicenseFee - von;
                    decimal res = ((diff) * (prozent / 100));
                    tieredDiscountFull -= res;
                    rabattStaffel[i].License = Decimal.Round(diff, 2);
                    rabattStaffel[i].Discount = Decimal.Round(res, 2);
                }
                else
                {
                    rabattStaffel[i].License = 0M;
                    rabattStaffel[i].Discount = 0M;
                }
                // Tier results are written to the scale table only in editable runs.
                if (isReadOnly == false)
                {
                    rabattStaffel[i].writeValues(DtUmsatzdeklarationRabattStaffel);
                }
            }
            umsatzCalc.TieredDiscountFull = tieredDiscountFull;
            // TieredDiscount keeps only the part not yet counted in TieredDiscountOther. For
            // example, a full discount of -200 with TieredDiscountOther at -120 leaves -80.
            umsatzCalc.TieredDiscount = umsatzCalc.TieredDiscountFull - umsatzCalc.TieredDiscountOther;
            #endregion

            System.Diagnostics.Debug.WriteLine("8 " + watch.ElapsedMilliseconds.ToString());

            AbsatzPostenSpecialPaymentCalc specialPaymentCalc = null;

            DataRow drSpecialPaymentPosition = null;

            // The special payment needs the fee total and the relevant turnover. Tiered runs take
            // reduced fees and relevant turnover from the tiered entries. Other runs take each
            // product's fee and count its turnover when PaymentProzent is positive
            // (custom-percentage types) or, for other types, when AnteilProzent is positive.
            if (specialPayment.isSpecialPayment)
            {
                decimal lizenzGebuehrenSumme = 0;
                decimal lizenzGebuehrRelevant = 0;
                if (tiered)
                {
                    for (int li = 0; li < tieredList.Count; li++)
                    {
                        lizenzGebuehrenSumme += tieredList[li].LizenzgebuehrReduziertVerr;
                        lizenzGebuehrRelevant += tieredList[li].SummeUmsatzRelevant;
                    }
                }
                else
                {
                    for (int li = 0; li < produkteAktuell.Count; li++)
                    {
                        lizenzGebuehrenSumme += produkteAktuell[li].LizenzGebuehrVerr;

                        if (specialPayment.isCustomPercentage == true)
                        {
                            if (produkteAktuell[li].PaymentProzent > 0)
                                lizenzGebuehrRelevant += produkteAktuell[li].SummeUmsatz;
                        }
                        else
                        {
                            if (produkteAktuell[li].AnteilProzent > 0)
                                lizenzGebuehrRelevant += produkteAktuell[li].SummeUmsatz;
                        }
                    }
                }

                DataRow drSpecialPayment = null;
                DataRow drSpecialPaymentAbzug = null;
                DataRow[] specialPaymentRows;

                // Two special payment positions are used, told apart by their
                // FK_UmsatzDeklarationAbsatzPostenAuswirkung value: the first receives positive or
                // zero differences, the second negative ones. The asserts require exactly one of
                // each, but only in debug builds; in other builds a missing row leaves its
                // variable null.
                specialPaymentRows = dtAbs.Select("SpecialPaymentPosition = 1 and FK_UmsatzDeklarationAbsatzPostenAuswirkung = 3025756");
                System.Diagnostics.Debug.Assert(specialPaymentRows.Length == 1);

                if (specialPaymentRows.Length != 0)
                {
                    drSpecialPayment = specialPaymentRows[0];
                }

                specialPaymentRows = dtAbs.Select("SpecialPaymentPosition = 1 and FK_UmsatzDeklarationAbsatzPostenAuswirkung = 3025757");
                System.Diagnostics.Debug.Assert(specialPaymentRows.Length == 1);
                if (specialPaymentRows.Length != 0)
                {
                    drSpecialPaymentAbzug = specialPaymentRows[0];
                }

                System.Diagnostics.Debug.Assert(drSpecialPayment != null);

                AbsatzPostenSpecialPaymentCalc specialPaymentCalcSelbeSaison = new AbsatzPostenSpecialPaymentCalc(drSpecialPayment);

                System.Diagnostics.Debug.Assert(drSpecialPaymentAbzug != null);

                AbsatzPostenSpecialPaymentCalc specialPaymentCalcAbzug = new AbsatzPostenSpecialPaymentCalc(drSpecialPaymentAbzug);

                decimal specialPaymentReferenceLizenzGebuehrenSumme = 0;
                decimal specialPaymentDifference = 0;
                decimal maxValueForPosition = 0;

                // For each payment type, the sign of target minus actual fee decides which of the
                // two positions gets the amount. The types
                // Custom_percentage_strategic_partnership_discount, Default and unknown values
                // choose no position and leave specialPaymentCalc null.
                switch (specialPayment.FK_UmsatzDeklarationPayment)
                {
                    case UmsatzDeklarationPayment.Custom_percentage_Marketing_contribution:
                        // For custom percentage, the target is the sum of each current product's
                        // LizenzGebuehrPaymentVerr. A difference of exactly zero picks neither
                        // position. Only this type passes PaymentProzent on; the product-level
                        // variant below passes 0.
                        if (specialPayment.isCustomPercentage)
                        {
                            for (int li = 0; li < produkteAktuell.Count; li++)
                            {
                                specialPaymentReferenceLizenzGebuehrenSumme += produkteAktuell[li].LizenzGebuehrPaymentVerr;
                            }
                        }
                        specialPaymentDifference = specialPaymentReferenceLizenzGebuehrenSumme - lizenzGebuehrenSumme;
                        if (specialPaymentDifference < 0)
                        {
                            drSpecialPaymentPosition = drSpecialPaymentAbzug;
                            specialPaymentCalc = specialPaymentCalcAbzug;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, specialPayment.PaymentProzent);
                        }
                        else if (specialPaymentDifference > 0)
                        {
                            drSpecialPaymentPosition = drSpecialPayment;
                            specialPaymentCalc = specialPaymentCalcSelbeSaison;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, specialPayment.PaymentProzent);
                        }
                        break;
                    case UmsatzDeklarationPayment.Custom_percentage_Marketing_contribution_applied_to_product_level:
                        if (specialPayment.isCustomPercentage)
                        {
                            for (int li = 0; li < produkteAktuell.Count; li++)
                            {
                                specialPaymentReferenceLizenzGebuehrenSumme += produkteAktuell[li].LizenzGebuehrPaymentVerr;
                            }
                        }
                        specialPaymentDifference = specialPaymentReferenceLizenzGebuehrenSumme - lizenzGebuehrenSumme;
                        if (specialPaymentDifference < 0)
                        {
                            drSpecialPaymentPosition = drSpecialPaymentAbzug;
                            specialPaymentCalc = specialPaymentCalcAbzug;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, 0);
                        }
                        else if (specialPaymentDifference > 0)
                        {
                            drSpecialPaymentPosition = drSpecialPayment;
                            specialPaymentCalc = specialPaymentCalcSelbeSaison;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, 0);
                        }
                        break;

                    case UmsatzDeklarationPayment.Annual_limit_Marketing_contribution:
                        // For limit types, the target is PaymentWert. With 1000 against fees of
                        // 1200 the difference is -200 and goes to the second position; fees of 800
                        // give 200 for the first. Unlike the percentage types, a zero difference
                        // still selects the first position.
                        specialPaymentDifference = specialPayment.PaymentWert - lizenzGebuehrenSumme;
                        if (specialPaymentDifference < 0)
                        {
                            drSpecialPaymentPosition = drSpecialPaymentAbzug;
                            specialPaymentCalc = specialPaymentCalcAbzug;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, 0);
                        }
                        else
                        {
                            drSpecialPaymentPosition = drSpecialPayment;
                            specialPaymentCalc = specialPaymentCalcSelbeSaison;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, 0);
                        }
                        break;
                    case UmsatzDeklarationPayment.Biannual_limit_Marketing_contribution:
                        specialPaymentDifference = specialPayment.PaymentWert - lizenzGebuehrenSumme;
                        if (specialPaymentDifference < 0)
                        {
                            drSpecialPaymentPosition = drSpecialPaymentAbzug;
                            specialPaymentCalc = specialPaymentCalcAbzug;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, 0);
                        }
                        else
                        {
                            drSpecialPaymentPosition = drSpecialPayment;
                            specialPaymentCalc = specialPaymentCalcSelbeSaison;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, 0);
                        }
                        break;
                    case UmsatzDeklarationPayment.Quarter_limit_Marketing_contribution:
                        specialPaymentDifference = specialPayment.PaymentWert - lizenzGebuehrenSumme;
                        if (specialPaymentDifference < 0)
                        {
                            drSpecialPaymentPosition = drSpecialPaymentAbzug;
                            specialPaymentCalc = specialPaymentCalcAbzug;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, 0);
                        }
                        else
                        {
                            drSpecialPaymentPosition = drSpecialPayment;
                            specialPaymentCalc = specialPaymentCalcSelbeSaison;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, 0);
                        }
                        break;
                    case UmsatzDeklarationPayment.Custom_percentage_strategic_partnership_discount:
                        break;
                    case UmsatzDeklarationPayment.Annual_limit_strategic_partnership_discount:
                        // Strategic partnership limits book PaymentWert itself, not a difference,
                        // on the first position. Every tiered entry is then recalculated with
                        // CalculationOnly set and true as the third argument, where berechneTiered
                        // passes unterUmsatzGrenze.
                        drSpecialPaymentPosition = drSpecialPayment;
                        specialPaymentCalc = specialPaymentCalcSelbeSaison;
                        specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPayment.PaymentWert, dekBuchkurs, verrBuchkurs, 0);
                        for (int i = 0; i < tieredList.Count; i++)
                        {
                            tieredList[i].CalculationOnly = true;
                            tieredList[i].calcValues(dekBuchkurs, verrBuchkurs, true);
                        }
                        break;
                    case UmsatzDeklarationPayment.Biannual_limit_strategic_partnership_discount:
                        drSpecialPaymentPosition = drSpecialPayment;
                        specialPaymentCalc = specialPaymentCalcSelbeSaison;
                        specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPayment.PaymentWert, dekBuchkurs, verrBuchkurs, 0);
                        for (int i = 0; i < tieredList.Count; i++)
                        {
                            tieredList[i].CalculationOnly = true;
                            tieredList[i].calcValues(dekBuchkurs, verrBuchkurs, true);
                        }
                        break;
                    case UmsatzDeklarationPayment.Quarter_limit_strategic_partnership_discount:
                        drSpecialPaymentPosition = drSpecialPayment;
                        specialPaymentCalc = specialPaymentCalcSelbeSaison;
                        specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPayment.PaymentWert, dekBuchkurs, verrBuchkurs, 0);
                        for (int i = 0; i < tieredList.Count; i++)
                        {
                            tieredList[i].CalculationOnly = true;
                            tieredList[i].calcValues(dekBuchkurs, verrBuchkurs, true);
                        }
                        break;
                    case UmsatzDeklarationPayment.Fee_per_site:
                        // PaymentWert already includes the site count. Tiered entries are
                        // recalculated with false as the third argument and without setting
                        // CalculationOnly.
                        drSpecialPaymentPosition = drSpecialPayment;
                        specialPaymentCalc = specialPaymentCalcSelbeSaison;
                        specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPayment.PaymentWert, dekBuchkurs, verrBuchkurs, 0);
                        for (int i = 0; i < tieredList.Count; i++)
                        {
                            tieredList[i].calcValues(dekBuchkurs, verrBuchkurs, false);
                        }
                        break;
                    case UmsatzDeklarationPayment.Annual_limit_Marketing_contribution_Prepaid:
                        // Prepaid limits grant PaymentWert only when umsatzCalc reports the first
                        // period; in later periods the target is 0. For example, with PaymentWert
                        // 3000 and fees of 500, the first period books +2500 on the first position
                        // and later periods book -500 on the second.
                        maxValueForPosition = specialPayment.PaymentWert;
                        if (umsatzCalc.IsFirstOnePeriode)
                        {
                        }
                        else
                        {
                            maxValueForPosition = 0;
                        }
                        specialPaymentDifference = maxValueForPosition - lizenzGebuehrenSumme;
                        if (specialPaymentDifference < 0)
                        {
                            drSpecialPaymentPosition = drSpecialPaymentAbzug;
                            specialPaymentCalc = specialPaymentCalcAbzug;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, 0);
                        }
                        else
                        {
                            drSpecialPaymentPosition = drSpecialPayment;
                            specialPaymentCalc = specialPaymentCalcSelbeSaison;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, 0);
                        }
                        break;
                    case UmsatzDeklarationPayment.Biannual_limit_Marketing_contribution_Prepaid:
                        maxValueForPosition = specialPayment.PaymentWert;
                        if (umsatzCalc.IsFirstOnePeriode)
                        {
                        }
                        else
                        {
                            maxValueForPosition = 0;
                        }
                        specialPaymentDifference = maxValueForPosition - lizenzGebuehrenSumme;
                        if (specialPaymentDifference < 0)
                        {
                            drSpecialPaymentPosition = drSpecialPaymentAbzug;
                            specialPaymentCalc = specialPaymentCalcAbzug;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, 0);
                        }
                        else
                        {
                            drSpecialPaymentPosition = drSpecialPayment;
                            specialPaymentCalc = specialPaymentCalcSelbeSaison;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, 0);
                        }
                        break;
                    case UmsatzDeklarationPayment.Quarter_limit_Marketing_contribution_Prepaid:
                        maxValueForPosition = specialPayment.PaymentWert;
                        if (umsatzCalc.IsFirstOnePeriode)
                        {
                        }
                        else
                        {
                            maxValueForPosition = 0;
                        }
                        specialPaymentDifference = maxValueForPosition - lizenzGebuehrenSumme;
                        if (specialPaymentDifference < 0)
                        {
                            drSpecialPaymentPosition = drSpecialPaymentAbzug;
                            specialPaymentCalc = specialPaymentCalcAbzug;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, 0);
                        }
                        else
                        {
                            drSpecialPaymentPosition = drSpecialPayment;
                            specialPaymentCalc = specialPaymentCalcSelbeSaison;
                            specialPaymentCalc.setPaymentValues(drSpecialPaymentPosition, lizenzGebuehrRelevant, specialPaymentDifference, dekBuchkurs, verrBuchkurs, 0);
                        }
                        break;
                    case UmsatzDeklarationPayment.Default:
                        break;
                    default:
                        break;
                }

                // Only tiered, editable runs write here: the tiered rows through writeTiered, now
                // with the entries recalculated above, then the chosen special payment as a tiered
                // row, and finally both position calculators to their rows, including the one not
                // chosen.
                if (tiered)
                {
                    if (isReadOnly == false)
                    {
                        writeTiered(keineJahresGebuehr, verrBuchkurs, drThreshold, threshold, drJahresGeb, jahresGeb, tieredList);
                        if (specialPaymentCalc != null && drSpecialPaymentPosition != null)
                        {
                            TieredSystemCalc.writeSpecialPayment(DtTieredSystem, specialPaymentCalc, dekBuchkurs, verrBuchkurs);
                        }
                        specialPaymentCalcSelbeSaison.writeValues(drSpecialPayment);
                        specialPaymentCalcAbzug.writeValues(drSpecialPaymentAbzug);
                    }
                }
            }

            System.Diagnostics.Debug.WriteLine("9 " + watch.ElapsedMilliseconds.ToString());
            // The header totals come from calcValuesTiered with the tiered entries in tiered runs,
            // and from calcValues with the discount-scale deduction otherwise. Both receive the
            // special payment calculator, which can be null.
            if (tiered)
            {
                umsatzCalc.calcValuesTiered(drUmsatzDeklaration, tieredList, absatzPostenlist, jahresGeb, threshold, specialPaymentCalc, dekBuchkurs, verrBuchkurs);
            }
            else
            {
                umsatzCalc.calcValues(drUmsatzDeklaration, absatzPostenlist, jahresGeb, threshold, specialPaymentCalc, rabatt);
            }
            System.Diagnostics.Debug.WriteLine("10 " + watch.ElapsedMilliseconds.ToString());

            watch.Stop();

            dtProduktUmsatzdeklarationProdukte.EndLoadData();

            // Read-only runs write the header through writeReadOnlyValues and accept the row, so
            // nothing counts as edited. Editable runs merge the recalculated product copy back
            // into DtProdukte and write all header values.
            if (isReadOnly == true)
            {
                umsatzCalc.writeReadOnlyValues(drUmsatzDeklaration);
                drUmsatzDeklaration.AcceptChanges();
            }
            else
            {
                DtProdukte.Merge(dtProduktUmsatzdeklarationProdukte);
                umsatzCalc.writeValues(drUmsatzDeklaration);
            }

            // Merge with preserveChanges false lets the header's current values replace those of
            // the matching same-season row. MissingSchemaAction.Ignore drops header columns that
            // the same-season table lacks.
            Dt_UmsatzdeklarationSelbeSaison.Merge(this.DtProduktUmsatzDeklaration, false, System.Data.MissingSchemaAction.Ignore);
        }

        /// <summary>
        /// Looks up a license fee for person, article and amount through UmsatzDeklarationLizenzGeb
        /// and returns the first cell of the first row. An empty result or a DBNull cell gives 0.
        /// </summary>
        private decimal getLizGebuehr(string fk_person, string fk_artikel, string menge)
        {
            using (DataTable dt = getDataAccessObject("UmsatzDeklarationLizenzGeb").GetDaten(new string[] { fk_person, fk_artikel, menge }))
            {
                if (dt.Rows.Count > 0)
                    return ToDecimal(dt.Rows[0][0], Decimal.Zero);

                return Convert.ToDecimal(0);
            }
        }

        /// <summary>
        /// Splits the current products into tiered entries, one per share percentage and scale
        /// tier. The running fee starts from the same-season tier-relevant base fee, and a product
        /// that crosses a tier boundary is split proportionally across entries. Products that are
        /// not discount-relevant form one untiered entry per percentage. Rearranging runs keep all
        /// entries and compare their turnover with the ReArrangeValues snapshot. Other runs merge
        /// entries with equal AnteilProzentEffektiv and write the tiered rows when editable. The
        /// sorted list is returned.
        /// </summary>
        private List<TieredSystemCalc> berechneTiered(bool reaarranging, bool isReadOnly, bool keineJahresGebuehr, decimal dekBuchkurs, decimal verrBuchkurs, bool unterUmsatzGrenze, DataTable dtTieredSelbeSaison, List<UmsatzStaffelCalc> staffel, DataRow drThreshold, MindestUmsatzCalc threshold, List<ProduktCalc> produkteAktuell, DataRow drJahresGeb, AbsatzPostenJahresGebCalc jahresGeb)
        {
            List<TieredSystemCalc> list = new List<TieredSystemCalc>();

            // Annual-fee and threshold rows of same-season declarations are left out. Both running
            // sums start from the same tier-relevant base fee.
            DataRow[] rowsSelbeSaison = dtTieredSelbeSaison.Select("isJahresGeb = 0 and isThreshold = 0");

            decimal lizenzGebuehrenSumme = 0;
            decimal lizenzGebuehrenSummeSelbeSaison = 0;
            for (int i = 0; i < rowsSelbeSaison.Length; i++)
            {
                lizenzGebuehrenSumme += ToDecimal(rowsSelbeSaison[i]["LizenzgebuehrTierRelevantBasis"], Decimal.Zero);
                lizenzGebuehrenSummeSelbeSaison += ToDecimal(rowsSelbeSaison[i]["LizenzgebuehrTierRelevantBasis"], Decimal.Zero);
            }

            int currentStaffel = 0;
            decimal up = 0;
            decimal low = 0;

            #region linearLevel ermitteln

            // Finds the first tier whose BisWert exceeds the starting fee. If none does, the loop
            // ends at staffel.Count and the next statement falls back to the last tier. Example:
            // tiers 0–1000, 1000–5000 and 5000–99999 with a start of 3000 select index 1. With an
            // empty scale the index stays 0, and the relevant branch below reads staffel at that
            // index, so relevant products need at least one tier.
            for (currentStaffel = 0; currentStaffel < staffel.Count; currentStaffel++)
            {
                low = ToDecimal(staffel[currentStaffel].VonWert, Decimal.Zero);
                up = ToDecimal(staffel[currentStaffel].BisWert, Decimal.Zero);

                if (up > lizenzGebuehrenSumme)
                {
                    break;
                }
                var abzung = ToDecimal(staffel[currentStaffel].AbzungProzent, Decimal.Zero);
            }

            if (currentStaffel > 0 && staffel.Count == currentStaffel)
                currentStaffel--;

            #endregion


            // The split relies on this sort putting equal AnteilProzent values next to each other
            // in ascending order. A new entry starts only when the share rises, and the asserts
            // check that each product matches the current entry.
            produkteAktuell.Sort();

            //Ohne Jahresgebühr - linear Level
            List<TieredSystemCalc> listRelevant = new List<TieredSystemCalc>();
            List<TieredSystemCalc> listNonRelevant = new List<TieredSystemCalc>();

            TieredSystemCalc tieredCurrentProzent = null;
            TieredSystemCalc tieredNotRelevant = null;

            for (int i = 0; i < produkteAktuell.Count; i++)
            {
                decimal anteilProzent = produkteAktuell[i].AnteilProzent;
                if (produkteAktuell[i].RelevantRabattStaffel)
                {
                    if ((tieredCurrentProzent == null || anteilProzent > tieredCurrentProzent.AnteilProzent))
                    {
                        tieredCurrentProzent = new TieredSystemCalc(anteilProzent, staffel[currentStaffel]);
                        listRelevant.Add(tieredCurrentProzent);
                    }
                    Debug.Assert(anteilProzent == tieredCurrentProzent.AnteilProzent);
                    decimal neuerWertLizenzgebuehr = lizenzGebuehrenSumme + produkteAktuell[i].LizenzgebuehrBasis;
                    decimal neuerWertUmsatz = lizenzGebuehrenSummeSelbeSaison + produkteAktuell[i].SummeUmsatzBasis;
                    // A product with a positive fee that lifts the running fee above the current
                    // upper bound is split while more tiers follow. On the last tier the whole
                    // product goes into the current entry.
                    if (produkteAktuell[i].LizenzgebuehrBasis > 0 && neuerWertLizenzgebuehr > up && currentStaffel < staffel.Count - 1)
                    {
                        while (neuerWertLizenzgebuehr > up && currentStaffel < staffel.Count - 1)
                        {

                            // Example: running fee 800, current tier 0–1000, next tier 1000–5000,
                            // and a product with fee 500 and turnover 5000. The new total of 1300
                            // exceeds 1000, so this tier gets 200. The running fee becomes 1000
                            // and the next tier opens with a fresh entry at the same share.
                            var lizenzGebuehrenLaufend = up - lizenzGebuehrenSumme; // wie weit ist eh noch platz 
                            // Caps the part at the tier width. This matters when the running fee
                            // is still below the tier's lower bound.
                            if (lizenzGebuehrenLaufend > up - low)
                                lizenzGebuehrenLaufend = up - low; // aber nie mehr als der maximale platz

                            decimal z1Diff;
                            var z0Diff = Umrechnen(lizenzGebuehrenLaufend, Decimal.One, dekBuchkurs, 2, out z1Diff);

                            // Turnover is split in the same ratio as the fee and rounded to two
                            // places. In the example, 5000 × 200 / 500 gives 2000.
                            decimal neuerWertLizenzGebuehrRelevantBasisDiff = Decimal.Round(produkteAktuell[i].SummeUmsatzBasis * lizenzGebuehrenLaufend / produkteAktuell[i].LizenzgebuehrBasis, 2);
                            decimal neuerWertLizenzGebuehrRelevantVerr = Decimal.Round(produkteAktuell[i].SummeUmsatz * z0Diff / produkteAktuell[i].LizenzGebuehr, 2);

                            tieredCurrentProzent.addProduktDifferenz(produkteAktuell[i], lizenzGebuehrenLaufend, neuerWertLizenzGebuehrRelevantBasisDiff, dekBuchkurs);

                            lizenzGebuehrenSummeSelbeSaison += neuerWertLizenzGebuehrRelevantBasisDiff;
                            lizenzGebuehrenSumme += lizenzGebuehrenLaufend;
                            currentStaffel++;

                            low = staffel[currentStaffel].VonWert;
                            up = staffel[currentStaffel].BisWert;

                            tieredCurrentProzent = new TieredSystemCalc(anteilProzent, staffel[currentStaffel]);
                            listRelevant.Add(tieredCurrentProzent);
                        }
                        // The rest goes to the newest entry: the fee part from the tier's lower
                        // bound up to the new total, and the turnover part as whatever is left of
                        // the product's turnover. The pieces therefore add up to the product's
                        // full amounts; in the example 300 and 3000, next to 200 and 2000.
                        var lizenzDiff = neuerWertLizenzgebuehr - low;
                        var umsatzDiff = neuerWertUmsatz - lizenzGebuehrenSummeSelbeSaison;
                        tieredCurrentProzent.addProduktDifferenz(produkteAktuell[i], lizenzDiff, umsatzDiff, dekBuchkurs);
                        lizenzGebuehrenSummeSelbeSaison += umsatzDiff;
                        lizenzGebuehrenSumme += lizenzDiff;

                    }
                    else
                    {
                        tieredCurrentProzent.addProdukt(produkteAktuell[i], dekBuchkurs);
                        lizenzGebuehrenSumme = lizenzGebuehrenSumme + produkteAktuell[i].LizenzgebuehrBasis;
                        lizenzGebuehrenSummeSelbeSaison = lizenzGebuehrenSummeSelbeSaison + produkteAktuell[i].SummeUmsatzBasis;
                    }

                    // Whichever path was taken, both running sums end at the totals computed
                    // before the branch.
                    lizenzGebuehrenSumme = neuerWertLizenzgebuehr;
                    lizenzGebuehrenSummeSelbeSaison = neuerWertUmsatz;
                }
                else
                {
                    // Products that are not discount-relevant get one untiered entry per rising
                    // share, built with no scale tier.
                    if ((tieredNotRelevant == null || anteilProzent > tieredNotRelevant.AnteilProzent))
                    {
                        tieredNotRelevant = new TieredSystemCalc(anteilProzent, null);
                        listNonRelevant.Add(tieredNotRelevant);
                    }
                    Debug.Assert(anteilProzent == tieredNotRelevant.AnteilProzent);

                    tieredNotRelevant.addProdukt(produkteAktuell[i], dekBuchkurs);
                }

            }

            // Every entry is calculated with the below-threshold flag. This has to happen before
            // merging and comparing, which read the calculated values.
            for (int i = 0; i < listRelevant.Count; i++)
            {
                listRelevant[i].calcValues(dekBuchkurs, verrBuchkurs, unterUmsatzGrenze);
            }

            for (int i = 0; i < listNonRelevant.Count; i++)
            {
                listNonRelevant[i].calcValues(dekBuchkurs, verrBuchkurs, unterUmsatzGrenze);
            }

            if (reaarranging)
            {
                list.AddRange(listNonRelevant);
                list.AddRange(listRelevant);
            }
            else
            {
                // Entries with the same effective percentage, relevant and non-relevant alike, are
                // combined into the first one met. Dictionary order does not matter, because
                // list.Sort follows.
                Dictionary<decimal, TieredSystemCalc> dict = new Dictionary<decimal, TieredSystemCalc>();
                for (int i = 0; i < listRelevant.Count; i++)
                {
                    var tiered = listRelevant[i];
                    if (dict.ContainsKey(tiered.AnteilProzentEffektiv) == false)
                        dict.Add(tiered.AnteilProzentEffektiv, tiered);
                    else
                        dict[tiered.AnteilProzentEffektiv].combine(tiered);
                }
                for (int i = 0; i < listNonRelevant.Count; i++)
                {
                    var tiered = listNonRelevant[i];
                    if (dict.ContainsKey(tiered.AnteilProzentEffektiv) == false)
                        dict.Add(tiered.AnteilProzentEffektiv, tiered);
                    else
                        dict[tiered.AnteilProzentEffektiv].combine(tiered);
                }

                list.AddRange(dict.Values);
            }
            list.Sort();

            if (reaarranging)
            {
                // For the comparison, only the relevant entries are grouped, by AnteilProzent, so
                // several tiers with one share are combined into a single row.
                Dictionary<decimal, TieredSystemCalc> dict = new Dictionary<decimal, TieredSystemCalc>();
                for (int i = 0; i < listRelevant.Count; i++)
                {
                    var tiered = listRelevant[i];
                    if (dict.ContainsKey(tiered.AnteilProzent) == false)
                        dict.Add(tiered.AnteilProzent, tiered);
                    else
                        dict[tiered.AnteilProzent].combine(tiered);
                }

                var temp = DtReArrangeValues;

                // The snapshot is created only when the table is missing. The first rearranging
                // run therefore records the current turnover per share and relevance with zero
                // difference, and later runs compare against that first state. Each row is
                // accepted right away, so the table never has pending changes.
                if (temp == null)
                {
                    temp = new DataTable("ReArrangeValues");

                    temp.Columns.Add("AnteilProzent", typeof(decimal));
                    temp.Columns.Add("RelevantRabattStaffel", typeof(bool));
                    temp.Columns.Add("SummeUmsatz", typeof(decimal));
                    temp.Columns.Add("Differenz", typeof(decimal));
                    temp.Columns.Add("isDifferent", typeof(decimal));

                    temp.AcceptChanges();
                    
                    addDsTable(temp);
                    
                    for (int i = 0; i < listNonRelevant.Count; i++)
                    {
                        var tiered = listNonRelevant[i];
                        var tempItem = temp.NewRow();
                        tempItem["AnteilProzent"] = tiered.AnteilProzent;
                        tempItem["RelevantRabattStaffel"] = tiered.RelevantRabattStaffel;
                        tempItem["SummeUmsatz"] = tiered.SummeUmsatz;
                        tempItem["Differenz"] = 0;
                        tempItem["isDifferent"] = false;
                        temp.Rows.Add(tempItem);

                        temp.AcceptChanges();
                    }
                    foreach (var tiered in dict.Values)
                    {
                        var tempItem = temp.NewRow();
                        tempItem["AnteilProzent"] = tiered.AnteilProzent;
                        tempItem["RelevantRabattStaffel"] = tiered.RelevantRabattStaffel;
                        tempItem["SummeUmsatz"] = tiered.SummeUmsatz;
                        tempItem["Differenz"] = 0;
                        tempItem["isDifferent"] = false;
                        temp.Rows.Add(tempItem);

                        temp.AcceptChanges();
                    }
                    temp.DefaultView.Sort = "AnteilProzent, RelevantRabattStaffel";
                    temp.AcceptChanges();
                }


                for (int i = 0; i < listNonRelevant.Count; i++)
                {
                    // ToString("F") uses the current culture, so a comma decimal separator is
                    // replaced by the dot the filter syntax expects; a share of 12.5 becomes
                    // 12.50. The bool appears as True or False, which the filter syntax accepts.
                    var r = temp.Select(string.Format("AnteilProzent = {0} and RelevantRabattStaffel = {1}", listNonRelevant[i].AnteilProzent.ToString("F").Replace(',', '.'), listNonRelevant[i].RelevantRabattStaffel));
                    Debug.Assert(r.Length == 1);
                    if (r.Length != 0)
                    {
                        var row = r[0];
                        decimal SummeUmsatzOld = ToDecimal(row["SummeUmsatz"], Decimal.Zero);
                        // Differenz is old minus new turnover. For example, a snapshot of 10000
                        // and a new sum of 9500 give 500, and isDifferent is set for any non-zero
                        // difference.
                        decimal difference = SummeUmsatzOld - listNonRelevant[i].SummeUmsatz;
                        row["Differenz"] = difference;
                        row["isDifferent"] = (decimal.Zero < difference || difference < decimal.Zero) ? true : false;
                    }
                }
                foreach (var tiered in dict.Values)
                {
                    var r = temp.Select(string.Format("AnteilProzent = {0} and RelevantRabattStaffel = {1}", tiered.AnteilProzent.ToString("F").Replace(',', '.'), tiered.RelevantRabattStaffel));
                    Debug.Assert(r.Length == 1);
                    if (r.Length != 0)
                    {
                        var row = r[0];
                        decimal SummeUmsatzOld = ToDecimal(row["SummeUmsatz"], Decimal.Zero);
                        decimal difference = SummeUmsatzOld - tiered.SummeUmsatz;
                        row["Differenz"] = difference;
                        row["isDifferent"] = (decimal.Zero < difference || difference < decimal.Zero) ? true : false;
                    }
                }

                temp.AcceptChanges();
            }
            else
            {
                if (isReadOnly == false)
                {
                    writeTiered(keineJahresGebuehr, verrBuchkurs, drThreshold, threshold, drJahresGeb, jahresGeb, list);
                }
            }
            return list;
        }

        /// <summary>
        /// Writes the tiered entries under the sales position with TieredSystemPosition = 1, or
        /// under Guid.Empty if there is none. It then adds the annual fee row when one applies and
        /// the threshold row when a threshold position exists. Each of these two is converted with
        /// the rate on its own position row, with DBNull counting as 1.
        /// </summary>
        private void writeTiered(bool keineJahresGebuehr, decimal verrBuchkurs, DataRow drThreshold, MindestUmsatzCalc threshold, DataRow drJahresGeb, AbsatzPostenJahresGebCalc jahresGeb, List<TieredSystemCalc> listTiered)
        {
            DataRow[] tieredPos = DtAbsatzPosten.Select("TieredSystemPosition = 1");
            Debug.Assert(tieredPos.Length == 1);
            Guid fk_AbsatzPostenTieredSystem = Guid.Empty;
            if (tieredPos.Length != 0)
            {
                fk_AbsatzPostenTieredSystem = (Guid)tieredPos[0]["FK_UmsatzDeklarationAbsatzPosten"];

            }
            TieredSystemCalc.writeValues(DtTieredSystem, listTiered, fk_AbsatzPostenTieredSystem);
            if (keineJahresGebuehr == false && drJahresGeb != null)
            {
                decimal dekBuchkursJahresGeb = ToDecimal(drJahresGeb["DeklarationBuchKurs"], 1);

                TieredSystemCalc.writeJahresGeb(DtTieredSystem, jahresGeb, dekBuchkursJahresGeb, verrBuchkurs);
            }
            if (drThreshold != null)
            {
                decimal dekBuchkursThreshold = ToDecimal(drThreshold["DeklarationBuchKurs"], 1);

                TieredSystemCalc.writeThresHold(DtTieredSystem, threshold, dekBuchkursThreshold, verrBuchkurs);
            }
        }

        /// <summary>
        /// Computes the discount-scale deduction for non-tiered declarations that have a
        /// RabattPosition row. Otherwise it returns the calculator built from the row, or from
        /// null, without calculating. The relevant base fee is summed over current and same-season
        /// products.
        /// </summary>
        private static AbsatzPostenAbzugCalc berechneRabatt(bool tiered, bool isReadOnly, decimal dekBuchkurs, decimal verrBuchkurs, DataTable dtAbs, DataTable dtProduktUmsatzdeklarationAbsatzPostenSelbeSaison, List<UmsatzStaffelCalc> staffel, List<ProduktCalc> alleProdukte)
        {
            DataRow drAbzug = null;
            var absatzPostenAbzugRows = dtAbs.Select("RabattPosition = 1");
            if (absatzPostenAbzugRows.Length != 0)
                drAbzug = absatzPostenAbzugRows[0];

            AbsatzPostenAbzugCalc absAbzug = new AbsatzPostenAbzugCalc(drAbzug);

            if (drAbzug != null && tiered == false)
            {
                decimal licenseFeeRelevant = 0;
                for (int i = 0; i < alleProdukte.Count; i++)
                {
                    if (alleProdukte[i].RelevantRabattStaffel)
                        licenseFeeRelevant += alleProdukte[i].LizenzgebuehrBasis;
                }

                decimal abzugWert = 0;
                for (int i = 0; i < staffel.Count; i++)
                {
                    decimal von = staffel[i].VonWert;
                    decimal bis = staffel[i].BisWert;
                    decimal prozent = staffel[i].AbzungProzent;

                    decimal diff;
                    // Whole tiers below the fee count in full, and the first tier reaching the fee
                    // counts up to the fee and ends the loop. With tiers 0–1000 at 0% and
                    // 1000–5000 at 10% and a fee of 3000, the result is 0 and then -200, so
                    // abzugWert is -200. If the fee lies below the first reaching tier's lower
                    // bound, the partial difference is negative.
                    if (bis < licenseFeeRelevant)
                    {
                        diff = bis - von;
                        abzugWert -= ((diff * prozent) / 100);
                    }
                    else
                    {
                        diff = licenseFeeRelevant - von;
                        abzugWert -= ((diff * prozent) / 100);
                        break;
                    }
                }

                // Base fees already recorded on the discount positions of same-season declarations
                // are passed to calcAbzuege next to the current totals.
                DataRow[] Selbesaisonwerte = dtProduktUmsatzdeklarationAbsatzPostenSelbeSaison.Select("RabattPosition = 1");
                decimal licenseFeeSelbeSaison = 0;
                for (int i = 0; i < Selbesaisonwerte.Length; i++)
                {
                    licenseFeeSelbeSaison += ToDecimal(Selbesaisonwerte[i]["LizenzgebuehrBasis"], Decimal.Zero);
                }

                absAbzug.calcAbzuege(drAbzug, licenseFeeRelevant, licenseFeeSelbeSaison, abzugWert, dekBuchkurs, verrBuchkurs);
                if (isReadOnly == false)
                    absAbzug.writeValues(drAbzug);
            }

            return absAbzug;
        }

        /// <summary>
        /// Computes the annual fee only when the header allows it and an annual fee position
        /// exists. The turnover of relevant products with positive base turnover is grouped by rate
        /// and converted per group, and the fee is looked up for the position's person and article
        /// with the converted total. Otherwise it returns the bare calculator.
        /// </summary>
        private AbsatzPostenJahresGebCalc berechneJahresGebuehr(DataRow drJahresGeb, bool isReadOnly, bool keineJahresGebuehr, decimal verrBuchkurs, DataTable dtAbs, List<ProduktCalc> alleProdukte)
        {
            AbsatzPostenJahresGebCalc jahresGeb = new AbsatzPostenJahresGebCalc(drJahresGeb);
            if (keineJahresGebuehr == false)
            {
                if (drJahresGeb != null)
                {
                    decimal dekBuchkurs = ToDecimal(drJahresGeb["DeklarationBuchKurs"], 1);
                    string buchwaehrungISO = drJahresGeb["DeklarationWaehrung"].ToString();
                    Dictionary<decimal, decimal> sumBasis = new Dictionary<decimal, decimal>();

                    for (int i = 0; i < alleProdukte.Count; i++)
                    {
                        if (alleProdukte[i].RelevantJahresGebuehr)
                        {
                            // nach buchkurs gruppieren
                            if (alleProdukte[i].SummeUmsatzBasis > 0)
                            {
                                // A product without a currency code, or with rate 0, is grouped
                                // under the position's declaration rate. For example, turnovers of
                                // 100 and 200 at rate 1.1 end up as one entry of 300 under key
                                // 1.1.
                                var buchkurs = alleProdukte[i].JahresGebKurs;
                                if (string.IsNullOrEmpty(alleProdukte[i].JahresGebWaehrungISO) || buchkurs == 0)
                                {
                                    buchkurs = dekBuchkurs;
                                }

                                if (sumBasis.ContainsKey(buchkurs))
                                {
                                    sumBasis[buchkurs] = sumBasis[buchkurs] + alleProdukte[i].SummeUmsatzBasis;
                                }
                                else
                                {
                                    sumBasis.Add(buchkurs, alleProdukte[i].SummeUmsatzBasis);
                                }
                            }
                        }
                    }

                    decimal jahresgebuehrVerr = 0;
                    decimal jahresgebuehrBasis = 0;
                    decimal jahresUmsatzRelevant = 0;
                    // With a source rate of 1 the sum is multiplied by the group rate and rounded
                    // to two places, so 300 at 1.1 gives 330.00 for jahresgebuehrBasis while 300
                    // is added to jahresUmsatzRelevant. At rate 1 the value is only rounded.
                    foreach (decimal kurs in sumBasis.Keys)
                    {
                        decimal rundungsDifferenz;
                        var wert = sumBasis[kurs];
                        var ergBasis = Umrechnen(wert, Decimal.One, kurs, 2, out rundungsDifferenz);
                        jahresUmsatzRelevant += wert;
                        jahresgebuehrVerr += rundungsDifferenz;
                        jahresgebuehrBasis += ergBasis;
                    }

                    decimal jahresgebuehrRelevant = 0;
                    for (int i = 0; i < alleProdukte.Count; i++)
                    {
                        if (alleProdukte[i].RelevantJahresGebuehr)
                        {
                            jahresgebuehrRelevant += alleProdukte[i].SummeUmsatzBasis;
                        }
                    }


                    decimal lizBasis = Umrechnen(jahresUmsatzRelevant, 1, dekBuchkurs, 2, out jahresgebuehrVerr);

                    var FK_Person = ConvertEx.GuidFromValue(drJahresGeb["FK_Person"]);
                    var FK_Artikel = ConvertEx.GuidFromValue(drJahresGeb["FK_Artikel"]);
                    // The fee lookup uses the converted total as its amount. Through the overload
                    // below, that amount becomes a culture-formatted string.
                    var lizenzgebuehr = getLizGebuehr(FK_Person, FK_Artikel, jahresgebuehrBasis);


                    jahresGeb.setJahresGebValues(drJahresGeb, jahresUmsatzRelevant, jahresgebuehrBasis, lizenzgebuehr, dekBuchkurs, verrBuchkurs);

                    if (isReadOnly == false)
                        jahresGeb.writeValues(drJahresGeb);
                }
            }

            return jahresGeb;
        }

        private decimal getLizGebuehr(Guid fk_person, Guid fk_artikel, decimal menge)
        {
            using (DataTable dt = getDataAccessObject("UmsatzDeklarationLizenzGeb").GetDaten(new string[] { fk_person.ToString(), fk_artikel.ToString(), menge.ToString() }))
            {
                if (dt.Rows.Count > 0)
                    return ToDecimal(dt.Rows[0][0], Decimal.Zero);

                return 0;
            }
        }

        /// <summary>
        /// Returns row 0 of the declaration table. It returns null when no table is loaded or the
        /// table has no rows.
        /// </summary>
        public DataRow getUmsatzDeklarationRow()
        {
            var dt = DtProduktUmsatzDeklaration;
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0];
            else
                return null;
        }

        /// <summary>
        /// Runs UmsatzDeklarationExports with the single parameter "1" and returns its table.
        /// </summary>
        public DataTable getExports()
        {
            return getDataAccessObject("UmsatzDeklarationExports").GetDaten(new string[] { "1" });
        }

        /// <summary>
        /// Loads the declaration texts for a language through the Base_ST@Sel procedure. An empty
        /// or null language falls back to the current user's language. A row for "nothing selected"
        /// is added, and the result is stored as hilUmsatzdeklarationTexte in the shared meta set.
        /// </summary>
        public DataTable GetTexte(string sprache)
        {
            DataTable dtMeta = this.DsMeta.Tables["hilUmsatzdeklarationTexte"];
            if (string.IsNullOrEmpty(sprache))
                sprache = Midetec.eCLib.User.Sprache;

            DataTable dt = this.ExecuteProcedur("Base_ST@Sel", new IDataAccessLayerBase.ProzedurParameter[] {
                new ProzedurParameter(){ Name="@StArt", Value="UmsatzdeklarationTexte"
                },
                new ProzedurParameter(){ Name="@Sprache", Value=sprache }
            });
            dt.TableName = "hilUmsatzdeklarationTexte";
            InsertRowForNothingSelected(dt);

            // An existing table is cleared and refilled, so code still holding that table object
            // sees the new texts. The fresh table is then disposed. Otherwise the fresh table
            // itself is added.
            if (dtMeta != null)
            {
                dtMeta.Clear();
                dtMeta.Merge(dt);
                dt.Dispose();
            }
            else
            {
                dtMeta = dt;
                this.DsMeta.Tables.Add(dtMeta);
            }

            return dtMeta;
        }

        #region convert

        /// <summary>
        /// DBNull becomes nullVal. Any other value goes to Convert.ToDecimal, which returns 0 for a
        /// plain null and throws for text that is not a number.
        /// </summary>
        public static decimal ToDecimal(object val, decimal nullVal)
        {
            return DBNull.Value.Equals(val) ? nullVal : Convert.ToDecimal(val);
        }

        /// <summary>
        /// Instance wrapper around the static Umrechnen with the same arguments and out value.
        /// </summary>
        public decimal umrechnen(decimal wert, decimal buchkursVon, decimal buchkursNach, int kommaStellen, out decimal rundungsDiff)
        {
            return Umrechnen(wert, buchkursVon, buchkursNach, kommaStellen, out rundungsDiff);
        }
        /// <summary>
        /// Converts by dividing by the source rate, rounding, multiplying by the target rate and
        /// rounding again; a source rate of 0 counts as 1. Different rates give, for example, 100
        /// from 1 to 1.1 = 110.00 with a difference of 0. Equal rates return the rounded value
        /// itself and report the round-trip difference: 10.01 at rates 2 and 2 gives 5.005, rounded
        /// to even as 5.00, then 10.00, so the difference is -0.01 while 10.01 is returned.
        /// </summary>
        public static decimal Umrechnen(decimal wert, decimal buchkursVon, decimal buchkursNach, int kommaStellen, out decimal rundungsDiff)
        {
            if (buchkursVon == Decimal.Zero)
                buchkursVon = Decimal.One;

            var test = (Decimal.Round(((Decimal.Round(wert / buchkursVon, kommaStellen)) * buchkursNach), kommaStellen));

            if (buchkursVon == buchkursNach)
            {
                rundungsDiff = Decimal.Round(Decimal.Round(((Decimal.Round(wert / buchkursVon, kommaStellen)) * buchkursNach), kommaStellen) - wert, kommaStellen);
                return Decimal.Round(wert, kommaStellen);
            }
            else
            {
                rundungsDiff = Decimal.Round(Decimal.Zero, kommaStellen);
                return (Decimal.Round(((Decimal.Round(wert / buchkursVon, kommaStellen)) * buchkursNach), kommaStellen));
            }
        }

        /// <summary>
        /// For each named column, writes the value converted from declaration to settlement rate
        /// into the column plus "Verr" and the rounding difference into the column plus "RD". It
        /// returns the last converted value, or 0 when the row is null or no names are given.
        /// </summary>
        public static decimal NachVerr(DataRow dr, decimal dekBuchkurs, decimal verrBuchkurs, params string[] columNames)
        {
            decimal ret = 0;
            if (dr != null)
            {
                decimal resDiff;
                for (int i = 0; i < columNames.Length; i++)
                {
                    dr[columNames[i] + "Verr"] = ret = Umrechnen(ToDecimal(dr[columNames[i]], Decimal.Zero), dekBuchkurs, verrBuchkurs, 2, out resDiff);
                    dr[columNames[i] + "RD"] = resDiff;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reverse of NachVerr: converts each column plus "Verr" from settlement to declaration
        /// rate back into the plain column, again setting "RD". The return value follows the same
        /// rule.
        /// </summary>
        public static decimal VonVerr(DataRow dr, decimal dekBuchkurs, decimal verrBuchkurs, params string[] columNames)
        {
            decimal ret = 0;
            if (dr != null)
            {
                decimal resDiff;
                for (int i = 0; i < columNames.Length; i++)
                {
                    dr[columNames[i]] = ret = Umrechnen(ToDecimal(dr[columNames[i] + "Verr"], Decimal.Zero), verrBuchkurs, dekBuchkurs, 2, out resDiff);
                    dr[columNames[i] + "RD"] = resDiff;
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes each named column, divided by the rate, into the column plus "Basis". For
        /// example, 220 at rate 1.1 gives 200.00. No rounding difference is kept, and the last
        /// converted value is returned.
        /// </summary>
        public static decimal NachBasis(DataRow dr, decimal buchkurs, params string[] columnNames)
        {
            decimal ret = 0;
            if (dr != null)
            {
                decimal resDiff;
                for (int i = 0; i < columnNames.Length; i++)
                {
                    dr[columnNames[i] + "Basis"] = ret = Umrechnen(ToDecimal(dr[columnNames[i]], Decimal.Zero), buchkurs, Decimal.One, 2, out resDiff);
                }

            }
            return ret;
        }

        #endregion
    }
}
