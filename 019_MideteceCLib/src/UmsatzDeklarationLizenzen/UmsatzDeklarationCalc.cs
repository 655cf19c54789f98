/*
 * Collects the amounts of one turnover declaration row into totals and writes them back rounded.
 * The constructor reads rates, tiered values and payment values from a DataRow. Then either
 * calcValuesTiered or calcValues fills the totals from the calculated items passed in, and
 * writeValues stores them in a row with the same columns. Most amounts come in four parallel
 * variants (plain, Basis, Verr, RD) that are summed and combined in the same way. Both calc
 * methods write SummeAkontoRD to the row at once, and they add onto the current property values,
 * so a second call on one instance counts the items again.
 */
using Midetec.Core.Data;
using System;
using System.Collections.Generic;
using System.Data;

namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{
	/// <summary>
	/// Holds the result of one calculation. All totals have private setters except the four Tiered
	/// values, which callers may change before writeValues stores them.
	/// </summary>
	public class UmsatzDeklarationCalc : UmsatzCalcBase
	{
		/// <summary>
		/// Rates handed to the base-class Umrechnen. calcValues uses the values read by the
		/// constructor, while calcValuesTiered replaces them with its arguments.
		/// </summary>
		public decimal DeklarationBuchKurs { get; private set; }
		public decimal BuchkursVerr { get; private set; }

		/// <summary>
		/// Category turnover is copied from the item whose key matches fK_CF, fk_NCF or fk_EDU, and
		/// it stays zero when no item matches.
		/// </summary>
		public decimal SummeUmsatzCF { get; private set; }
		public decimal SummeUmsatzCFVerr { get; private set; }
		public decimal SummeUmsatzCFRD { get; private set; }
		public decimal SummeUmsatzCFBasis { get; private set; }

		public decimal SummeUmsatzNCF { get; private set; }
		public decimal SummeUmsatzNCFVerr { get; private set; }
		public decimal SummeUmsatzNCFRD { get; private set; }
		public decimal SummeUmsatzNCFBasis { get; private set; }

		public decimal SummeUmsatzEDU { get; private set; }
		public decimal SummeUmsatzEDUVerr { get; private set; }
		public decimal SummeUmsatzEDURD { get; private set; }
		public decimal SummeUmsatzEDUBasis { get; private set; }

		/// <summary>
		/// Grand turnover totals: calcValues sums every item in lab, and calcValuesTiered sums
		/// every tiered entry.
		/// </summary>
		public decimal SummeUmsatz { get; private set; }
		public decimal SummeUmsatzVerr { get; private set; }
		public decimal SummeUmsatzRD { get; private set; }
		public decimal SummeUmsatzBasis { get; private set; }

		public decimal Lizenzgebuehr { get; private set; }
		public decimal LizenzgebuehrRD { get; private set; }
		public decimal LizenzgebuehrVerr { get; private set; }
		public decimal LizenzgebuehrBasis { get; private set; }

		public decimal SummeAbzug { get; private set; }
		public decimal SummeAbzugRD { get; private set; }
		public decimal SummeAbzugVerr { get; private set; }
		public decimal SummeAbzugBasis { get; private set; }

		/// <summary>
		/// Licence fee plus SummeAbzug, computed the same way in both calc methods.
		/// </summary>
		public decimal LizNachAbzug { get; private set; }
		public decimal LizNachAbzugRD { get; private set; }
		public decimal LizNachAbzugVerr { get; private set; }
		public decimal LizNachAbzugBasis { get; private set; }

		/// <summary>
		/// SummeAkonto and SummeAkontoVerr are read from the row, while the RD and Basis variants
		/// are derived from SummeAkonto.
		/// </summary>
		public decimal SummeAkonto { get; private set; }
		public decimal SummeAkontoRD { get; private set; }
		public decimal SummeAkontoVerr { get; private set; }
		public decimal SummeAkontoBasis { get; private set; }

		/// <summary>
		/// Extra charges taken from the jahresGeb and threshold objects and later added into
		/// SchlussRe.
		/// </summary>
		public decimal nurSchlussRe { get; private set; }
		public decimal nurSchlussReRD { get; private set; }
		public decimal nurSchlussReVerr { get; private set; }
		public decimal nurSchlussReBasis { get; private set; }

		public decimal Gutschrift { get; private set; }
		public decimal GutschriftRD { get; private set; }
		public decimal GutschriftVerr { get; private set; }
		public decimal GutschriftBasis { get; private set; }

		/// <summary>
		/// Final balance: fee plus nurSchlussRe, minus Akonto, plus Abzug. The payment fee is added
		/// only in the tiered path.
		/// </summary>
		public decimal SchlussRe { get; private set; }
		public decimal SchlussReRD { get; private set; }
		public decimal SchlussReVerr { get; private set; }
		public decimal SchlussReBasis { get; private set; }

		/// <summary>
		/// These four have public setters so callers can adjust them after construction.
		/// writeValues writes these four but not TieredDiscountOther.
		/// </summary>
		public decimal TieredRelevantTurnover { get; set; }
		public decimal TieredRelevantLicenseFee { get; set; }
		public decimal TieredDiscount { get; set; }
		public decimal TieredDiscountFull { get; set; }

		public decimal TieredDiscountOther { get; private set; }
		public UmsatzDeklarationPayment FK_UmsatzDeklarationPayment { get; private set; }
		public decimal PaymentProzent { get; private set; }
		public decimal PaymentWert { get; private set; }
		public string PaymentWaehrungISO { get; private set; }

		public bool IsFirstOnePeriode { get; private set; }
		public int CountFacilities { get; private set; }

		/// <summary>
		/// Payment fee: calcValues sums it over the items, and calcValuesTiered copies it from
		/// specialPayment.
		/// </summary>
		public decimal LizenzgebuehrPaymentBasis { get; private set; }
		public decimal LizenzGebuehrPayment { get; private set; }
		public decimal LizenzGebuehrPaymentVerr { get; private set; }
		public decimal LizenzGebuehrPaymentRD { get; private set; }

		/// <summary>
		/// Inputs of the last calc call. AbsatzPosten and Abzug are set only by calcValues, and
		/// ListTiered only by calcValuesTiered.
		/// </summary>
		public List<AbsatzPostenCalc> AbsatzPosten { get; private set; }
		public AbsatzPostenCalc JahesGeb { get; private set; }
		public AbsatzPostenCalc Abzug { get; private set; }
		public List<TieredSystemCalc> ListTiered { get; private set; }

		/// <summary>
		/// Keys compared with each item's FK_UmsatzDeklarationAbsatzPosten to route that item's
		/// amounts into the CF, NCF or EDU sums.
		/// </summary>
		public readonly Guid fK_CF = new Guid("235e2709-73f5-4163-aa4c-96f5a4801469");
		public readonly Guid fk_NCF = new Guid("e09d4604-e438-482b-a987-09ab3b0d7b12");
		public readonly Guid fk_EDU = new Guid("d07a1e2d-f3f6-442e-bf1b-a16200f37718");

		/// <summary>
		/// Reads the starting values from the row. ToDecimal is given 0 as fallback, and FieldI
		/// gets 0 or false as defaults for the payment type, facility count and first-period flag.
		/// </summary>
		public UmsatzDeklarationCalc(DataRow drUmsatz)
		{
			DeklarationBuchKurs = ToDecimal(drUmsatz["DeklarationBuchKurs"], 0);
			BuchkursVerr = ToDecimal(drUmsatz["BuchkursVerr"], 0);

			TieredRelevantTurnover = ToDecimal(drUmsatz["TieredRelevantTurnover"], 0);
			TieredRelevantLicenseFee = ToDecimal(drUmsatz["TieredRelevantLicenseFee"], 0);
			TieredDiscount = ToDecimal(drUmsatz["TieredDiscount"], 0);
			TieredDiscountFull = ToDecimal(drUmsatz["TieredDiscountFull"], 0);
			TieredDiscountOther = ToDecimal(drUmsatz["TieredDiscountOther"], 0);

			// The stored integer is cast to the UmsatzDeklarationPayment enum, and a value with no
			// named member is kept as it is.
			FK_UmsatzDeklarationPayment = (UmsatzDeklarationPayment) drUmsatz.FieldI("FK_UmsatzDeklarationPayment",0);
			PaymentProzent = ToDecimal(drUmsatz["PaymentProzent"], 0);
			PaymentWert = ToDecimal(drUmsatz["PaymentWert"],0);
			PaymentWaehrungISO = drUmsatz["PaymentWaehrungISO"].ToString();

			CountFacilities = drUmsatz.FieldI("CountFacilities", 0);
			IsFirstOnePeriode = drUmsatz.FieldI("IsFirstOne", false);
		}

		/// <summary>
		/// Tiered variant: turnover and fee totals come from listTiered, using the reduced fee. lab
		/// only supplies the CF/NCF/EDU split, and the jahresGeb and threshold fees are converted
		/// from their own BuchKurs to deklarationBuchKurs. Returns this so calls can be chained.
		/// </summary>
		public UmsatzDeklarationCalc calcValuesTiered(
			DataRow drUmsatz
			, List<TieredSystemCalc> listTiered
			, List<AbsatzPostenCalc> lab
			, AbsatzPostenJahresGebCalc jahresGeb
			, MindestUmsatzCalc threshold
			, AbsatzPostenSpecialPaymentCalc specialPayment
			, decimal deklarationBuchKurs
			, decimal buchkursVerr
			)
		{
			// These arguments replace the constructor rates, both for this calculation and for
			// later reads of the properties.
			DeklarationBuchKurs = deklarationBuchKurs;
			BuchkursVerr = buchkursVerr;
			ListTiered = listTiered;
			JahesGeb = jahresGeb;

			Gutschrift = ToDecimal(drUmsatz["Gutschrift"], 0);
			decimal ignore;
			// The Verr variant converts with both rates, and its out value becomes GutschriftRD.
			// The Basis variant passes 1 as the second rate.
			GutschriftVerr = Umrechnen(
				Gutschrift
				, deklarationBuchKurs
				, buchkursVerr
				, 2
				, out ignore);
			GutschriftRD = ignore;
			GutschriftBasis = Umrechnen(
				Gutschrift
				, deklarationBuchKurs
				, 1
				, 2
				, out ignore);

			SummeAkonto = ToDecimal(drUmsatz["SummeAkonto"], 0);
			SummeAkontoVerr = ToDecimal(drUmsatz["SummeAkontoVerr"], 0);
			// RD is the converted amount minus the raw one; for example, a converted 1012.50
			// against 1000 gives 12.50. It is written to the row here unrounded, and again rounded
			// in writeValues.
			SummeAkontoRD = Umrechnen(
				SummeAkonto
				, deklarationBuchKurs
				, buchkursVerr
				, 2
				, out ignore) - SummeAkonto;
			SummeAkontoBasis = Umrechnen(
				SummeAkonto
				, deklarationBuchKurs
				, 1
				, 2
				, out ignore);
			drUmsatz["SummeAkontoRD"] = SummeAkontoRD;

			// Adds onto the current values, so a second call on the same instance counts every
			// tier again.
			for (int i = 0; i < listTiered.Count; i++)
			{
				TieredSystemCalc ts = listTiered[i];

				SummeUmsatz += ts.SummeUmsatz;
				SummeUmsatzBasis += ts.SummeUmsatzBasis;
				SummeUmsatzVerr += ts.SummeUmsatzVerr;
				SummeUmsatzRD += ts.SummeUmsatzRD;

				Lizenzgebuehr += ts.LizenzgebuehrReduziert;
				LizenzgebuehrBasis += ts.LizenzgebuehrReduziertBasis;
				LizenzgebuehrVerr += ts.LizenzgebuehrReduziertVerr;
				LizenzgebuehrRD += ts.LizenzgebuehrReduziertRD;
			}

			// Assignment, not addition: if two items share a category key, the later one wins.
			// Items matching no key are ignored in this path.
			for (int i = 0; i < lab.Count; i++)
			{
				AbsatzPostenCalc apCalc = lab[i];

				if (fK_CF == apCalc.FK_UmsatzDeklarationAbsatzPosten)
				{
					SummeUmsatzCF = apCalc.BeruecksichtigterBetrag;
					SummeUmsatzCFBasis = apCalc.BeruecksichtigterBetragBasis;
					SummeUmsatzCFVerr = apCalc.BeruecksichtigterBetragVerr;
					SummeUmsatzCFRD = apCalc.BeruecksichtigterBetragRD;
				}
				else if (fk_NCF == lab[i].FK_UmsatzDeklarationAbsatzPosten)
				{
					SummeUmsatzNCF = apCalc.BeruecksichtigterBetrag;
					SummeUmsatzNCFBasis = apCalc.BeruecksichtigterBetragBasis;
					SummeUmsatzNCFVerr = apCalc.BeruecksichtigterBetragVerr;
					SummeUmsatzNCFRD = apCalc.BeruecksichtigterBetragRD;
				}
				else if (fk_EDU == lab[i].FK_UmsatzDeklarationAbsatzPosten)
				{
					SummeUmsatzEDU = apCalc.BeruecksichtigterBetrag;
					SummeUmsatzEDUBasis = apCalc.BeruecksichtigterBetragBasis;
					SummeUmsatzEDUVerr = apCalc.BeruecksichtigterBetragVerr;
					SummeUmsatzEDURD = apCalc.BeruecksichtigterBetragRD;
				}
			}
			// SummeAbzug is not set in this path, so its current value, zero on a new instance,
			// enters LizNachAbzug and SchlussRe.
			LizNachAbzug = Lizenzgebuehr + SummeAbzug;
			LizNachAbzugBasis = LizenzgebuehrBasis + SummeAbzugBasis;
			LizNachAbzugRD = LizenzgebuehrRD + SummeAbzugRD;
			LizNachAbzugVerr = LizenzgebuehrVerr + SummeAbzugVerr;

			// Without specialPayment the payment fee keeps its current value.
			if (specialPayment != null)
			{
				LizenzGebuehrPayment = specialPayment.LizenzGebuehr;
				LizenzgebuehrPaymentBasis = specialPayment.LizenzGebuehrBasis;
				LizenzGebuehrPaymentRD = specialPayment.LizenzGebuehrRD;
				LizenzGebuehrPaymentVerr = specialPayment.LizenzGebuehrVerr;
			}

			if (jahresGeb != null)
			{
				// Only the plain value is converted from the object's BuchKurs to
				// deklarationBuchKurs; Basis, RD and Verr are taken as they are.
				nurSchlussRe = this.Umrechnen(
					jahresGeb.LizenzGebuehr
					, jahresGeb.BuchKurs
					, deklarationBuchKurs
					, 2
					, out ignore);
				nurSchlussReBasis = jahresGeb.LizenzGebuehrBasis;
				nurSchlussReRD = jahresGeb.LizenzGebuehrRD;
				nurSchlussReVerr = jahresGeb.LizenzGebuehrVerr;
			}
			// The threshold fee is added only when no special payment is given. Without jahresGeb,
			// it adds onto nurSchlussRe's current value.
			if (specialPayment == null)
				if (threshold != null)
				{
					nurSchlussRe += this.Umrechnen(
						threshold.LizenzGebuehr
						, threshold.BuchKurs
						, deklarationBuchKurs
						, 2
						, out ignore); ;
					nurSchlussReBasis += threshold.LizenzGebuehrBasis;
					nurSchlussReRD += threshold.LizenzGebuehrRD;
					nurSchlussReVerr += threshold.LizenzGebuehrVerr;
				}

			// Example: fee 1000, nurSchlussRe 200, Akonto 300, Abzug -50 and payment 100 give 1000
			// + 200 - 300 - 50 + 100 = 950. SummeAbzug is added, so it lowers the result only when
			// negative.
			SchlussRe = Lizenzgebuehr + nurSchlussRe - SummeAkonto + SummeAbzug + LizenzGebuehrPayment;
			SchlussReBasis = LizenzgebuehrBasis + nurSchlussReBasis - SummeAkontoBasis + SummeAbzugBasis + LizenzgebuehrPaymentBasis;
			SchlussReRD = LizenzgebuehrRD + nurSchlussReRD - SummeAkontoRD + SummeAbzugRD + LizenzGebuehrPaymentRD;
			SchlussReVerr = LizenzgebuehrVerr + nurSchlussReVerr - SummeAkontoVerr + SummeAbzugVerr + LizenzGebuehrPaymentVerr;

			return this;
		}

		/// <summary>
		/// Standard variant: every item in lab adds to the turnover, licence fee and payment fee
		/// totals, and the rates come from the constructor. abzug is read without a null check, so
		/// it must be given. jahresGeb and threshold may be null, and their fees are added without
		/// conversion.
		/// </summary>
		public UmsatzDeklarationCalc calcValues(
			DataRow drUmsatz
			, List<AbsatzPostenCalc> lab
			, AbsatzPostenCalc jahresGeb
			, MindestUmsatzCalc threshold
			, AbsatzPostenSpecialPaymentCalc specialPayment
			, AbsatzPostenCalc abzug)
		{
			AbsatzPosten = lab;
			JahesGeb = jahresGeb;
			Abzug = abzug;

			Gutschrift = ToDecimal(drUmsatz["Gutschrift"], 0);
			decimal ignore;
			GutschriftVerr = Umrechnen(
				Gutschrift
				, DeklarationBuchKurs
				, BuchkursVerr
				, 2
				, out ignore);
			GutschriftRD = ignore;
			GutschriftBasis = Umrechnen(
				Gutschrift
				, DeklarationBuchKurs
				, 1
				, 2
				, out ignore);

            SummeAkonto = ToDecimal(drUmsatz["SummeAkonto"], 0);
			SummeAkontoVerr = ToDecimal(drUmsatz["SummeAkontoVerr"], 0);
            SummeAkontoRD = Umrechnen(
				SummeAkonto
				, DeklarationBuchKurs
				, BuchkursVerr
				, 2
				, out ignore) - SummeAkonto;
			SummeAkontoBasis = Umrechnen(
				SummeAkonto
				, DeklarationBuchKurs
				, 1
				, 2
				, out ignore);
			drUmsatz["SummeAkontoRD"] = SummeAkontoRD;

			// Each item adds to the grand totals and the payment fee. The category sums are
			// assigned instead, so with duplicate keys the last item wins.
			for (int i = 0; i < lab.Count; i++)
			{
				AbsatzPostenCalc apCalc = lab[i];

				SummeUmsatz += apCalc.BeruecksichtigterBetrag;
				SummeUmsatzBasis += apCalc.BeruecksichtigterBetragBasis;
				SummeUmsatzVerr += apCalc.BeruecksichtigterBetragVerr;
				SummeUmsatzRD += apCalc.BeruecksichtigterBetragRD;

				if (fK_CF == apCalc.FK_UmsatzDeklarationAbsatzPosten)
				{
					SummeUmsatzCF = apCalc.BeruecksichtigterBetrag;
					SummeUmsatzCFBasis = apCalc.BeruecksichtigterBetragBasis;
					SummeUmsatzCFVerr = apCalc.BeruecksichtigterBetragVerr;
					SummeUmsatzCFRD = apCalc.BeruecksichtigterBetragRD;
				}
				else if (fk_NCF == lab[i].FK_UmsatzDeklarationAbsatzPosten)
				{
					SummeUmsatzNCF = apCalc.BeruecksichtigterBetrag;
					SummeUmsatzNCFBasis = apCalc.BeruecksichtigterBetragBasis;
					SummeUmsatzNCFVerr = apCalc.BeruecksichtigterBetragVerr;
					SummeUmsatzNCFRD = apCalc.BeruecksichtigterBetragRD;
				}
				else if (fk_EDU == lab[i].FK_UmsatzDeklarationAbsatzPosten)
				{
					SummeUmsatzEDU = apCalc.BeruecksichtigterBetrag;
					SummeUmsatzEDUBasis = apCalc.BeruecksichtigterBetragBasis;
					SummeUmsatzEDUVerr = apCalc.BeruecksichtigterBetragVerr;
					SummeUmsatzEDURD = apCalc.BeruecksichtigterBetragRD;
				}

				LizenzgebuehrPaymentBasis += apCalc.LizenzgebuehrPaymentBasis;
				LizenzGebuehrPayment += apCalc.LizenzGebuehrPayment;
				LizenzGebuehrPaymentVerr += apCalc.LizenzGebuehrPaymentVerr;
				LizenzGebuehrPaymentRD += apCalc.LizenzGebuehrPaymentRD;

				Lizenzgebuehr += apCalc.LizenzGebuehr;
				LizenzgebuehrBasis += apCalc.LizenzGebuehrBasis;
				LizenzgebuehrVerr += apCalc.LizenzGebuehrVerr;
				LizenzgebuehrRD += apCalc.LizenzGebuehrRD;
			}
			SummeAbzug = abzug.LizenzGebuehr;
			SummeAbzugBasis = abzug.LizenzGebuehrBasis;
			SummeAbzugRD = abzug.LizenzGebuehrRD;
			SummeAbzugVerr = abzug.LizenzGebuehrVerr;

			LizNachAbzug = Lizenzgebuehr + SummeAbzug;
			LizNachAbzugBasis = LizenzgebuehrBasis + SummeAbzugBasis;
			LizNachAbzugRD = LizenzgebuehrRD + SummeAbzugRD;
			LizNachAbzugVerr = LizenzgebuehrVerr + SummeAbzugVerr;

			// nurSchlussRe is assigned from jahresGeb and threshold is then added; unlike the
			// tiered path, this does not depend on specialPayment.
			if (jahresGeb != null)
			{
				nurSchlussRe = jahresGeb.LizenzGebuehr;
				nurSchlussReBasis = jahresGeb.LizenzGebuehrBasis;
				nurSchlussReRD = jahresGeb.LizenzGebuehrRD;
				nurSchlussReVerr = jahresGeb.LizenzGebuehrVerr;
			}
			if (threshold != null)
			{
				nurSchlussRe += threshold.LizenzGebuehr;
				nurSchlussReBasis += threshold.LizenzGebuehrBasis;
				nurSchlussReRD += threshold.LizenzGebuehrRD;
				nurSchlussReVerr += threshold.LizenzGebuehrVerr;
			}

			// Same formula as the tiered path but without the payment fee.
			SchlussRe = Lizenzgebuehr + nurSchlussRe - SummeAkonto + SummeAbzug;
			SchlussReBasis = LizenzgebuehrBasis + nurSchlussReBasis - SummeAkontoBasis + SummeAbzugBasis;
			SchlussReRD = LizenzgebuehrRD + nurSchlussReRD - SummeAkontoRD + SummeAbzugRD;
			SchlussReVerr = LizenzgebuehrVerr + nurSchlussReVerr - SummeAkontoVerr + SummeAbzugVerr;

			return this;
		}

		/// <summary>
		/// Writes only the plain and Verr sums for CF, NCF and EDU, rounded to two places through
		/// SetFieldI. writeValues calls it first.
		/// </summary>
		public void writeReadOnlyValues(DataRow drUmsatz)
		{
			drUmsatz.SetFieldI("SummeUmsatzCF", decimal.Round(SummeUmsatzCF, 2));
			drUmsatz.SetFieldI("SummeUmsatzCFVerr", decimal.Round(SummeUmsatzCFVerr, 2));
			drUmsatz.SetFieldI("SummeUmsatzNCF", decimal.Round(SummeUmsatzNCF, 2));
			drUmsatz.SetFieldI("SummeUmsatzNCFVerr", decimal.Round(SummeUmsatzNCFVerr, 2));
			drUmsatz.SetFieldI("SummeUmsatzEDU", decimal.Round(SummeUmsatzEDU, 2));
			drUmsatz.SetFieldI("SummeUmsatzEDUVerr", decimal.Round(SummeUmsatzEDUVerr, 2));
		}

		/// <summary>
		/// Writes all totals rounded to two decimals. decimal.Round uses banker's rounding, so
		/// 2.345 becomes 2.34 and 2.355 becomes 2.36.
		/// </summary>
		public void writeValues(DataRow drUmsatz)
		{


			// BeginEdit and EndEdit group all the writes into one edit of the row, so validation
			// and row-change events are deferred until EndEdit.
			drUmsatz.BeginEdit();

			writeReadOnlyValues(drUmsatz);

			drUmsatz["SummeUmsatz"] = decimal.Round(SummeUmsatz, 2);
			drUmsatz["SummeUmsatzVerr"] = decimal.Round(SummeUmsatzVerr, 2);
			drUmsatz["SummeUmsatzRD"] = decimal.Round(SummeUmsatzRD, 2);
			drUmsatz["SummeUmsatzBasis"] = decimal.Round(SummeUmsatzBasis, 2);

			drUmsatz["SummeAbzug"] = decimal.Round(SummeAbzug, 2);
			drUmsatz["SummeAbzugRD"] = decimal.Round(SummeAbzugRD, 2);
			drUmsatz["SummeAbzugVerr"] = decimal.Round(SummeAbzugVerr, 2);
			drUmsatz["SummeAbzugBasis"] = decimal.Round(SummeAbzugBasis, 2);

			drUmsatz["Lizenzgebuehr"] = decimal.Round(Lizenzgebuehr, 2);
			drUmsatz["LizenzgebuehrRD"] = decimal.Round(LizenzgebuehrRD, 2);
			drUmsatz["LizenzgebuehrVerr"] = decimal.Round(LizenzgebuehrVerr, 2);
			drUmsatz["LizenzgebuehrBasis"] = decimal.Round(LizenzgebuehrBasis, 2);

			drUmsatz["LizNachAbzug"] = decimal.Round(LizNachAbzug, 2);
			drUmsatz["LizNachAbzugRD"] = decimal.Round(LizNachAbzugRD, 2);
			drUmsatz["LizNachAbzugVerr"] = decimal.Round(LizNachAbzugVerr, 2);
			drUmsatz["LizNachAbzugBasis"] = decimal.Round(LizNachAbzugBasis, 2);

			drUmsatz["SummeAkonto"] = decimal.Round(SummeAkonto, 2);
			drUmsatz["SummeAkontoRD"] = decimal.Round(SummeAkontoRD, 2);
			drUmsatz["SummeAkontoVerr"] = decimal.Round(SummeAkontoVerr, 2);
			drUmsatz["SummeAkontoBasis"] = decimal.Round(SummeAkontoBasis, 2);

			drUmsatz["Gutschrift"] = decimal.Round(Gutschrift, 2);
			drUmsatz["GutschriftRD"] = decimal.Round(GutschriftRD, 2);
			drUmsatz["GutschriftVerr"] = decimal.Round(GutschriftVerr, 2);
			drUmsatz["GutschriftBasis"] = decimal.Round(GutschriftBasis, 2);

			drUmsatz["SchlussRe"] = decimal.Round(SchlussRe, 2);
			drUmsatz["SchlussReRD"] = decimal.Round(SchlussReRD, 2);
			drUmsatz["SchlussReVerr"] = decimal.Round(SchlussReVerr, 2);
			drUmsatz["SchlussReBasis"] = decimal.Round(SchlussReBasis, 2);

			drUmsatz["nurSchlussRe"] = decimal.Round(nurSchlussRe, 2);
			drUmsatz["nurSchlussReRD"] = decimal.Round(nurSchlussReRD, 2);
			drUmsatz["nurSchlussReVerr"] = decimal.Round(nurSchlussReVerr, 2);
			drUmsatz["nurSchlussReBasis"] = decimal.Round(nurSchlussReBasis, 2);
			
			// This method always sets this flag to true.
			drUmsatz["artikelVonAbsatzPosten"] = true;


			// TieredDiscountOther is not written back.
			drUmsatz["TieredRelevantTurnover"] = decimal.Round(TieredRelevantTurnover, 2);
			drUmsatz["TieredRelevantLicenseFee"] = decimal.Round(TieredRelevantLicenseFee, 2);
			drUmsatz["TieredDiscount"] = decimal.Round(TieredDiscount, 2);
			drUmsatz["TieredDiscountFull"] = decimal.Round(TieredDiscountFull, 2);

			drUmsatz["LizenzgebuehrPaymentBasis"] = decimal.Round(this.LizenzgebuehrPaymentBasis, 2);
			drUmsatz["LizenzGebuehrPayment"] = decimal.Round(this.LizenzGebuehrPayment, 2);
			drUmsatz["LizenzGebuehrPaymentVerr"] = decimal.Round(this.LizenzGebuehrPaymentVerr, 2);
			drUmsatz["LizenzGebuehrPaymentRD"] = decimal.Round(this.LizenzGebuehrPaymentRD, 2);

			drUmsatz.EndEdit();
		}



	}
}
