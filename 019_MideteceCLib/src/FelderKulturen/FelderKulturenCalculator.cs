/*
 * Keeps one area in three units at once. Setting any of Flaeche1, Flaeche2 or Flaeche3 converts
 * the value to the other two using the FaktorMasseinheit factors from the options helper.
 * FlaecheSave and FlaecheSave_String read and write whichever unit SaveEinheit selects, and round
 * on read to AnzSaveKomma places. The string properties format with a per-unit format string and
 * parse input, treating null or empty text as zero.
 */
using System;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.FelderKulturen
{
	/// <summary>
	/// Summary description for FelderKulturenCalculator.
	/// </summary>
	public class FelderKulturenCalculator 
	{
		/// <summary>
		/// Supplies the factors, formats, SaveEinheit and AnzSaveKomma. Every setter and getter
		/// below dereferences it, so a calculator built with a null helper fails on first use.
		/// </summary>
		private FelderKulturenOptionsHelper _objFelderKulturenOptionsHelper;

		/// <summary>
		/// The three values stay consistent because each public setter rewrites all three together.
		/// The fields are never set alone.
		/// </summary>
		private decimal _Flaeche1, _Flaeche2, _Flaeche3;

		public FelderKulturenCalculator()
		{
			_objFelderKulturenOptionsHelper = new FelderKulturenOptionsHelper(null); 
		}

		public FelderKulturenCalculator(FelderKulturenOptionsHelper objFelderKulturenOptionsHelper)
		{
			this._objFelderKulturenOptionsHelper = objFelderKulturenOptionsHelper;
		}

		public decimal Flaeche1
		{
			get { return this._Flaeche1; }
			set 
			{ 
				this._Flaeche1 = value; 
				// Converts by dividing by the source unit's factor and then multiplying by the
				// target unit's factor. With FaktorMasseinheit1 = 1 and FaktorMasseinheit2 = 100,
				// setting Flaeche1 = 2.5 gives Flaeche2 = 2.5 / 1 * 100 = 250. A factor of zero in
				// the divisor throws DivideByZeroException.
				this._Flaeche2 = value / this._objFelderKulturenOptionsHelper.FaktorMasseinheit1 * this._objFelderKulturenOptionsHelper.FaktorMasseinheit2;
				this._Flaeche3 = value / this._objFelderKulturenOptionsHelper.FaktorMasseinheit1 * this._objFelderKulturenOptionsHelper.FaktorMasseinheit3;
			}
		}

		public decimal Flaeche2
		{
			get { return this._Flaeche2; }
			set 
			{ 
				this._Flaeche2 = value;
				this._Flaeche1 = value / this._objFelderKulturenOptionsHelper.FaktorMasseinheit2 * this._objFelderKulturenOptionsHelper.FaktorMasseinheit1;
				this._Flaeche3 = value / this._objFelderKulturenOptionsHelper.FaktorMasseinheit2 * this._objFelderKulturenOptionsHelper.FaktorMasseinheit3;
			}
		}
		public decimal Flaeche3
		{
			get { return this._Flaeche3; }
			set 
			{ 
				this._Flaeche3 = value;
				this._Flaeche1 = value / this._objFelderKulturenOptionsHelper.FaktorMasseinheit3 * this._objFelderKulturenOptionsHelper.FaktorMasseinheit1;
				this._Flaeche2 = value / this._objFelderKulturenOptionsHelper.FaktorMasseinheit3 * this._objFelderKulturenOptionsHelper.FaktorMasseinheit2;
			}
		}

		public decimal FlaecheSave
		{
			get 
			{ 
				decimal d;

				// Any SaveEinheit other than 1, 2 or 3 yields -1, which then passes through the
				// same rounding.
				if (this._objFelderKulturenOptionsHelper.SaveEinheit == 1) 
					d = this.Flaeche1; 
				else if (this._objFelderKulturenOptionsHelper.SaveEinheit == 2)
					d = this.Flaeche2;
				else if (this._objFelderKulturenOptionsHelper.SaveEinheit == 3)
					d = this.Flaeche3;
				else
					d = decimal.MinusOne; 

				// Math.Round on a decimal uses round-half-to-even by default. With AnzSaveKomma =
				// 2, the value 2.125 becomes 2.12. AnzSaveKomma must lie between 0 and 28, or
				// Round throws.
				return Math.Round(d, this._objFelderKulturenOptionsHelper.AnzSaveKomma);
			}        
			set 
			{ 
				// For a SaveEinheit outside 1 to 3, the setter leaves all three values unchanged.
				if (this._objFelderKulturenOptionsHelper.SaveEinheit == 1) 
					this.Flaeche1 = value; 
				else if (this._objFelderKulturenOptionsHelper.SaveEinheit == 2)
					this.Flaeche2 = value;
				else if (this._objFelderKulturenOptionsHelper.SaveEinheit == 3)
					this.Flaeche3 = value;

			}
		}

		public string Flaeche1_String
		{
			// Formats the stored value as is, without the AnzSaveKomma rounding that FlaecheSave
			// applies.
			get { return (_Flaeche1).ToString(_objFelderKulturenOptionsHelper.FormatEinheit1);}
            // decimal.Parse uses the current culture's separators. Whitespace-only or non-numeric
            // text is not caught by the empty check and throws FormatException.
            set { if (value == null || value == string.Empty) Flaeche1 = decimal.Zero; else Flaeche1 = decimal.Parse(value); }
		}

		public string Flaeche2_String
		{
			get { return (_Flaeche2).ToString(_objFelderKulturenOptionsHelper.FormatEinheit2);}
			set { if (value == null || value == string.Empty) Flaeche2 = decimal.Zero; else Flaeche2 = decimal.Parse(value); }
		}

		public string Flaeche3_String
		{
			get { return (_Flaeche3).ToString(_objFelderKulturenOptionsHelper.FormatEinheit3);}
			set { if (value == null || value == string.Empty) Flaeche3 = decimal.Zero; else Flaeche3 = decimal.Parse(value); }
		}


		public string FlaecheSave_String
		{
			get 
			{ 
				decimal d;

				if (this._objFelderKulturenOptionsHelper.SaveEinheit == 1) 
					d = this.Flaeche1; 
				else if (this._objFelderKulturenOptionsHelper.SaveEinheit == 2)
					d = this.Flaeche2;
				else if (this._objFelderKulturenOptionsHelper.SaveEinheit == 3)
					d = this.Flaeche3;
				else
					d = decimal.MinusOne; 

				return Math.Round(d, this._objFelderKulturenOptionsHelper.AnzSaveKomma).ToString();
			}        
			set 
			{ 
				decimal d;
				// Empty or null text stores 0 in the selected unit. Other text goes through the
				// same culture-dependent decimal.Parse as the per-unit string setters.
				if (value == null || value == string.Empty) d = 0; else d = decimal.Parse(value); 
				
				if (this._objFelderKulturenOptionsHelper.SaveEinheit == 1) 
					this.Flaeche1 = d; 
				else if (this._objFelderKulturenOptionsHelper.SaveEinheit == 2)
					this.Flaeche2 = d;
				else if (this._objFelderKulturenOptionsHelper.SaveEinheit == 3)
					this.Flaeche3 = d;
			}
		}

		/// <summary>
		/// Returns 0 for an unknown unit, whereas FlaecheSave returns -1 in that case.
		/// </summary>
		public decimal GetFlaecheOnEinheit(int Einheit)
		{
			decimal d = 0;

			if (Einheit == 1) 
				return this.Flaeche1; 
			else if (Einheit == 2)
				return this.Flaeche2;
			else if (Einheit == 3)
				return this.Flaeche3;

			return d;
		}

	}
}
