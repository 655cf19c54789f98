/*
 * Loads one row of field-and-crop options into typed private fields and exposes them as
 * properties. The constructor calls ReloadOptions, which gets the row from a FelderKulturenOptions
 * instance, so the row-writing setters can rely on optionRow being set. Most setters update both
 * the cached field and that DataRow, and SaveOptions hands the changes to eclOpt.Update. Three
 * numbered unit slots, each with a factor, a format and a name, are chosen by the integer settings
 * SaveEinheit, KulturenAnsichtEinheit and TreeEinheit through switch-based read-only properties.
 * GetDigits counts decimal places in a number format string.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Midetec.Core.Data;

namespace Midetec.eCLib.FelderKulturen
{
	/// <summary>
	/// Getters only read the cached fields. After ReloadOptions the cache and the row agree, and
	/// most setters keep them in step by writing both.
	/// </summary>
	public class FelderKulturenOptionsHelper
	{
		/// <summary>
		/// Supplies the option row and the FormatFlaeche setting. ReloadOptions creates it when
		/// none was passed in.
		/// </summary>
		private FelderKulturenOptions eclOpt;
		/// <summary>
		/// The row returned by eclOpt.GetDaten in the last ReloadOptions. The setters write into it
		/// directly.
		/// </summary>
		private DataRow optionRow;

		/// <summary>
		/// A null argument is allowed, because ReloadOptions then creates its own
		/// FelderKulturenOptions. Loading happens here, so construction throws when no option row
		/// exists.
		/// </summary>
		public FelderKulturenOptionsHelper(FelderKulturenOptions objFelderKulturenOptions = null)
		{
			eclOpt = objFelderKulturenOptions;
			ReloadOptions();
		}

		/// <summary>
		/// Only eclOpt.Update is called. FormatFlaeche is never written to the option row by its
		/// setter.
		/// </summary>
		public void SaveOptions()
		{
			eclOpt.Update();
		}

		/// <summary>
		/// Re-reads every cached value from the row. The Field&lt;T&gt; calls throw when a column
		/// holds DBNull for a non-nullable type. The FieldI calls supply a second argument of the
		/// expected type instead.
		/// </summary>
		public void ReloadOptions()
		{
			// This must run before LoadEinstellung and GetDaten below, since both use eclOpt.
			if (eclOpt == null)
				eclOpt = new FelderKulturenOptions();
			// The current FormatFlaeche value is passed along with the setting key. The read
			// happens before the row check, so this setting is loaded even when the next step
			// throws.
			_FormatFlaeche = eclOpt.LoadEinstellung("KulturenFlaechenAnzKomma", FormatFlaeche);
			// Inside this method, objData is this local DataRow, not the objData property of the
			// same name.
			var objData = eclOpt.GetDaten();
			if (objData == null)
				throw new Exception("No FelderKulturenOptions found!");
			optionRow = objData;
			// These Field<decimal> reads throw if the column is DBNull, so the row must have these
			// columns filled.
			_FaktorMasseinheit1 = objData.Field<decimal>("FaktorMasseinheit1");
			_FaktorMasseinheit2 = objData.Field<decimal>("FaktorMasseinheit2");
			_FaktorMasseinheit3 = objData.Field<decimal>("FaktorMasseinheit3");
			_FormatEinheit1 = objData.FieldI("FormatEinheit1", String.Empty);
			_FormatEinheit2 = objData.FieldI("FormatEinheit2", String.Empty);
			_FormatEinheit3 = objData.FieldI("FormatEinheit3", String.Empty);
			// SaveEinheit, KulturenAnsichtEinheit and TreeEinheit are read without a range check.
			// A value outside 1 to 3 only shows up later, in the slot-selecting getters.
			_SaveEinheit = objData.Field<int>("SaveEinheit");
			_MasseinheitName1 = objData.FieldI("MasseinheitName1", String.Empty);
			_MasseinheitName2 = objData.FieldI("MasseinheitName2", String.Empty);
			_MasseinheitName3 = objData.FieldI("MasseinheitName3", String.Empty);
			_KulturenAnsichtEinheit = objData.Field<int>("KulturenAnsichtEinheit");
			_TreeEinheit = objData.Field<int>("TreeEinheit");
			_AnzSaveKomma = objData.Field<int>("AnzSaveKomma");
			// Read from the "Ansicht" column, which the setter also writes.
			_FelderKulturenAnsichtsModus = (FelderKulturenAnsicht)objData.FieldI("Ansicht", 0);
			// Read from "FeldStueck", which the setter also writes.
			_ShowFeldStueck = objData.Field<bool>("FeldStueck");
			_ShowEinheit1 = objData.Field<bool>("ShowEinheit1");
			_ShowEinheit2 = objData.Field<bool>("ShowEinheit2");
			_ShowEinheit3 = objData.Field<bool>("ShowEinheit3");
			// EinheitErtragReadOnly and FeldStueckID go through FieldI with false as the supplied
			// value, unlike the neighbouring Field<bool> reads.
			_einheitErtragReadOnly = objData.FieldI("EinheitErtragReadOnly", false);
			_KulturFlaechenNutzungSchnell = objData.Field<bool>("KulturFlaechenNutzungSchnell");
			_FeldStueckZuFlaechennutzungSchnell = objData.Field<bool>("FeldStueckZuFlaechennutzungSchnell");
			_Tree = objData.Field<bool>("Tree");
			_CheckSaved = objData.Field<bool>("CheckSaved");
			_TreeLongName = objData.Field<bool>("TreeLongName");
			// A null or empty stored format is replaced by the constant default, so the tree field
			// name format is never empty right after a reload.
			String format = objData.FieldI("TreeFeldNamenFormat", (string)null);
			if (String.IsNullOrEmpty(format))
				format = defaultFeldNamenFormat;
			_TreeFeldNamenFormat = format;
			// Same fallback for the crop name format, using defaultKulturNamenFormat.
			format = objData.FieldI("TreeKulturNamenFormat", (string)null);
			if (String.IsNullOrEmpty(format))
				format = defaultKulturNamenFormat;
			_TreeKulturNamenFormat = format;
			_StartTab = objData.FieldI("StartTab", 0);
			_FeldStueckID = objData.FieldI("FeldStueckID", false);
			_FeldStueckAllowEditInGrid = objData.Field<bool>("FeldStueckAllowEditInGrid");
			_CheckKulturenGroesse = objData.Field<bool>("CheckKulturenGroesse");
			_UseLastChemieEinsatz = objData.Field<bool>("UseLastChemieEinsatz");
			_ErtragProEinheit = objData.Field<bool>("ErtragProEinheit");
			_UseCatastralCode = objData.Field<bool>("UseCatastralCode");

		}

		/// <summary>
		/// Despite the name, this returns the FelderKulturenOptions source, not the DataRow.
		/// </summary>
		public FelderKulturenOptions objData
		{
			get
			{
				return eclOpt;
			}
		}

		/// <summary>
		/// Counts the '#' and '0' characters from the first '.' onward; the point itself and other
		/// characters are not counted. Example: "#,##0.###0" has its point at index 5, and the tail
		/// ".###0" yields 4. A format without '.' yields 0, and a null formatText throws.
		/// </summary>
		public static int GetDigits(string formatText)
		{
			int digits = 0;
			int posPoint = formatText.IndexOf(".", StringComparison.InvariantCulture);
			if (posPoint >= 0)
			{
				string end = formatText.Substring(posPoint);	// der fuer die Nachkommastelle interessant Teil
				if (end.Length > 0)
					digits = end.Count(c => c == '#' || c == '0');
			}
			return digits;
		}



		private string _FormatFlaeche = "#,##0.###0";

		/// <summary>
		/// Held only in memory: unlike the other settings, the setter does not touch the option
		/// row.
		/// </summary>
		public string FormatFlaeche
		{
			get
			{
				return _FormatFlaeche;
			}
			set
			{
				_FormatFlaeche = value;
			}
		}

		/// <summary>
		/// The stored factor for unit slot 1. Slots 2 and 3 follow the same pattern, and the slot
		/// numbers are what SaveEinheit, KulturenAnsichtEinheit and TreeEinheit select.
		/// </summary>
		private decimal _FaktorMasseinheit1;

		public decimal FaktorMasseinheit1
		{
			get
			{
				return _FaktorMasseinheit1;
			}
			set
			{
				_FaktorMasseinheit1 = value;
				// Writing the row as well as the field means a following ReloadOptions reads back
				// the value just set, not the earlier one.
				optionRow.SetFieldI("FaktorMasseinheit1", value);
			}
		}

		private decimal _FaktorMasseinheit2;

		public decimal FaktorMasseinheit2
		{
			get
			{
				return _FaktorMasseinheit2;
			}
			set
			{
				_FaktorMasseinheit2 = value;
				optionRow.SetFieldI("FaktorMasseinheit2", value);
			}
		}

		private decimal _FaktorMasseinheit3;

		public decimal FaktorMasseinheit3
		{
			get
			{
				return _FaktorMasseinheit3;
			}
			set
			{
				_FaktorMasseinheit3 = value;
				optionRow.SetFieldI("FaktorMasseinheit3", value);
			}
		}

		private string _FormatEinheit1;

		public string FormatEinheit1
		{
			get
			{
				return _FormatEinheit1;
			}
			set
			{
				_FormatEinheit1 = value;
				optionRow.SetFieldI("FormatEinheit1", value);
			}
		}

		private string _FormatEinheit2;

		public string FormatEinheit2
		{
			get
			{
				return _FormatEinheit2;
			}
			set
			{
				_FormatEinheit2 = value;
				optionRow.SetFieldI("FormatEinheit2", value);
			}
		}

		private string _FormatEinheit3;
		
		public string FormatEinheit3
		{
			get
			{
				return _FormatEinheit3;
			}
			set
			{
				_FormatEinheit3 = value;
				optionRow.SetFieldI("FormatEinheit3", value);
			}
		}

		/// <summary>
		/// Returns the format of the slot named by SaveEinheit; for example, SaveEinheit 2 returns
		/// FormatEinheit2. Any value other than 1, 2 or 3 triggers Debug.Fail, which only reports
		/// in builds with DEBUG defined, and then returns slot 1's format.
		/// </summary>
		public string FormatEinheitSave
		{
			get
			{
				switch (_SaveEinheit)
				{
					case 1:
						return _FormatEinheit1;
					case 2:
						return _FormatEinheit2;
					case 3:
						return _FormatEinheit3;
					default:
						Debug.Fail("saveeinheit ist mist");
						return _FormatEinheit1;
				}
			}
		}

		/// <summary>
		/// The slot number 1 to 3 that FormatEinheitSave and MasseinheitNameSave select by. The
		/// setter does not check the range.
		/// </summary>
		private int _SaveEinheit;

		public int SaveEinheit
		{
			get
			{
				return _SaveEinheit;
			}
			set
			{
				_SaveEinheit = value;
				optionRow.SetFieldI("SaveEinheit", value);
			}
		}

		private string _MasseinheitName1;

		public string MasseinheitName1
		{
			get
			{
				return _MasseinheitName1;
			}
			set
			{
				_MasseinheitName1 = value;
				optionRow.SetFieldI("MasseinheitName1", value);
			}
		}

		private string _MasseinheitName2;

		public string MasseinheitName2
		{
			get
			{
				return _MasseinheitName2;
			}
			set
			{
				_MasseinheitName2 = value;
				optionRow.SetFieldI("MasseinheitName2", value);
			}
		}

		private string _MasseinheitName3;

		public string MasseinheitName3
		{
			get
			{
				return _MasseinheitName3;
			}
			set
			{
				_MasseinheitName3 = value;
				optionRow.SetFieldI("MasseinheitName3", value);
			}
		}

		/// <summary>
		/// Same slot selection as FormatEinheitSave, but returns the unit name, again falling back
		/// to slot 1.
		/// </summary>
		public string MasseinheitNameSave
		{
			get
			{
				switch (_SaveEinheit)
				{
					case 1:
						return _MasseinheitName1;
					case 2:
						return _MasseinheitName2;
					case 3:
						return _MasseinheitName3;
					default:
						Debug.Fail("saveeinheit ist mist");
						return _MasseinheitName1;
				}
			}
		}

		private int _KulturenAnsichtEinheit;

		public int KulturenAnsichtEinheit
		{
			get
			{
				return _KulturenAnsichtEinheit;
			}
			set
			{
				_KulturenAnsichtEinheit = value;
				optionRow.SetFieldI("KulturenAnsichtEinheit", value);
			}
		}

		/// <summary>
		/// The slot is chosen by KulturenAnsichtEinheit rather than SaveEinheit. Out-of-range
		/// values fall back to slot 1 after Debug.Fail.
		/// </summary>
		public string KulturenAnsichtEinheitBezeichnung
		{
			get
			{
				switch (_KulturenAnsichtEinheit)
				{
					case 1:
						return _MasseinheitName1;
					case 2:
						return _MasseinheitName2;
					case 3:
						return _MasseinheitName3;
					default:
						Debug.Fail("saveeinheit ist mist");
						return _MasseinheitName1;
				};
			}
		}

		/// <summary>
		/// Format counterpart of KulturenAnsichtEinheitBezeichnung, using the same slot number and
		/// fallback.
		/// </summary>
		public string KulturenAnsichtEinheitFormat
		{
			get {
				switch (_KulturenAnsichtEinheit) {
					case 1:
						return _FormatEinheit1;
					case 2:
						return _FormatEinheit2;
					case 3:
						return _FormatEinheit3;
					default:
						Debug.Fail("saveeinheit ist mist");
						return _FormatEinheit1;
				}
			}
		}

		private int _TreeEinheit;

		public int TreeEinheit
		{
			get
			{
				return _TreeEinheit;
			}
			set
			{
				_TreeEinheit = value;
				optionRow.SetFieldI("TreeEinheit", value);
			}
		}

		/// <summary>
		/// Name of the slot selected by TreeEinheit, with the same fallback to slot 1.
		/// </summary>
		public string TreeEinheitBezeichnung
		{
			get
			{
				switch (_TreeEinheit)
				{
					case 1:
						return _MasseinheitName1;
					case 2:
						return _MasseinheitName2;
					case 3:
						return _MasseinheitName3;
					default:
						Debug.Fail("saveeinheit ist mist");
						return _MasseinheitName1;
				}
			}
		}

		/// <summary>
		/// Format of the slot selected by TreeEinheit. Together with TreeEinheitBezeichnung it
		/// gives a matching name and format pair.
		/// </summary>
		public string TreeEinheitFormat
		{
			get
			{
				switch (_TreeEinheit)
				{
					case 1:
						return _FormatEinheit1;
					case 2:
						return _FormatEinheit2;
					case 3:
						return _FormatEinheit3;
					default:
						Debug.Fail("saveeinheit ist mist");
						return _FormatEinheit1;
				}
			}
		}

		private int _AnzSaveKomma;

		public int AnzSaveKomma
		{
			get
			{
				return _AnzSaveKomma;
			}
			set
			{
				_AnzSaveKomma = value;
				optionRow.SetFieldI("AnzSaveKomma", value);
			}
		}

		private FelderKulturenAnsicht _FelderKulturenAnsichtsModus;
		 /// <summary>
		 /// The enum is stored as its integer value in the Ansicht column. ReloadOptions casts it
		 /// back without checking that the number is a defined member.
		 /// </summary>
		 public FelderKulturenAnsicht FelderKulturenAnsichtsModus
		{
			get
			{
				return _FelderKulturenAnsichtsModus;
			}
			set {
				_FelderKulturenAnsichtsModus = value;
				optionRow.SetFieldI("Ansicht", (int)value);
			}
		}

		private bool _ShowFeldStueck;

		public bool ShowFeldStueck
		{
			get
			{
				return _ShowFeldStueck;
			}
			set
			{
				_ShowFeldStueck = value;
				optionRow.SetFieldI("FeldStueck", value);
			}
		}

		private bool _ShowEinheit1;

		public bool ShowEinheit1
		{
			get
			{
				return _ShowEinheit1;
			}
			set
			{
				_ShowEinheit1 = value;
				optionRow.SetFieldI("ShowEinheit1", value);
			}
		}

		private bool _ShowEinheit2;

		public bool ShowEinheit2
		{
			get
			{
				return _ShowEinheit2;
			}
			set
			{
				_ShowEinheit2 = value;
				optionRow.SetFieldI("ShowEinheit2", value);
			}
		}

		private bool _ShowEinheit3;

		public bool ShowEinheit3
		{
			get
			{
				return _ShowEinheit3;
			}
			set
			{
				_ShowEinheit3 = value;
				optionRow.SetFieldI("ShowEinheit3", value);
			}
		}

		private bool _einheitErtragReadOnly;

		public bool EinheitErtragReadOnly
		{
			get
			{
				return _einheitErtragReadOnly;
			}
			set
			{
				_einheitErtragReadOnly = value;
				optionRow.SetFieldI("EinheitErtragReadOnly", value);
			}
		}

		private bool _KulturFlaechenNutzungSchnell;

		public bool ShowKulturFlaechenNutzungSchnell
		{
			get
			{
				return _KulturFlaechenNutzungSchnell;
			}
			set
			{
				_KulturFlaechenNutzungSchnell = value;
				optionRow.SetFieldI("KulturFlaechenNutzungSchnell", value);
			}
		}

		private bool _FeldStueckZuFlaechennutzungSchnell;

		public bool ShowFeldStueckZuFlaechennutzungSchnell
		{
			get
			{
				return _FeldStueckZuFlaechennutzungSchnell;
			}
			set
			{
				_FeldStueckZuFlaechennutzungSchnell = value;
				optionRow.SetFieldI("FeldStueckZuFlaechennutzungSchnell", value);
			}
		}

		private bool _Tree;

		public bool ShowTree
		{
			get
			{
				return _Tree;
			}
			set
			{
				_Tree = value;
				optionRow.SetFieldI("Tree", value);
			}
		}

		private bool _CheckSaved;

		public bool CheckSaved
		{
			get
			{
				return _CheckSaved;
			}
			set
			{
				_CheckSaved = value;
				optionRow.SetFieldI("CheckSaved", value);
			}
		}

		private bool _TreeLongName;

		public bool TreeLongName
		{
			get
			{
				return _TreeLongName;
			}
			set
			{
				_TreeLongName = value;
				optionRow.SetFieldI("TreeLongName", value);
			}
		}


		private string _TreeFeldNamenFormat;

		public string TreeFeldLongNameFormat
		{
			get
			{
				return _TreeFeldNamenFormat;
			}
			// A null or empty value leaves the cached format unchanged but is still written to the
			// row. A following ReloadOptions then replaces it with defaultFeldNamenFormat.
			set
			{
				if (!string.IsNullOrEmpty(value))
					_TreeFeldNamenFormat = value;
				optionRow.SetFieldI("TreeFeldNamenFormat", value);
			}
		}

		private string _TreeKulturNamenFormat;

		public string TreeKulturLongNameFormat
		{
			get
			{
				return _TreeKulturNamenFormat;
			}
			// There is no empty check here: an empty value is cached as given until ReloadOptions
			// substitutes defaultKulturNamenFormat.
			set
			{
				_TreeKulturNamenFormat = value;
				optionRow.SetFieldI("TreeKulturNamenFormat", value);
			}
		}

		private bool _FeldStueckID;

		public bool ShowAndUseFeldStueckID
		{
			get
			{
				return _FeldStueckID;
			}
			set
			{
				_FeldStueckID = value;
				optionRow.SetFieldI("FeldStueckID", value);
			}
		}

		/// <summary>
		/// A fixed value exposed through ShowAndUseFeldStueckDBString. It is never read from or
		/// written to the option row.
		/// </summary>
		private string StringForUseFeldIDInDB = "---";

		public string ShowAndUseFeldStueckDBString
		{
			get
			{
				return StringForUseFeldIDInDB;
			}
		}

		private bool _FeldStueckAllowEditInGrid;		// soll eine freieNummer im Grid eingebbar sein

		public bool FeldStueckAllowEditInGrid
		{
			get
			{
				return _FeldStueckAllowEditInGrid;
			}
			set
			{
				_FeldStueckAllowEditInGrid = value;
				optionRow.SetFieldI("FeldStueckAllowEditInGrid", value);
			}
		}

		private int _StartTab;

		public int StartTab
		{
			get
			{
				return _StartTab;
			}
			set
			{
				_StartTab = value;
				optionRow.SetFieldI("StartTab", value);
			}
		}

		/// <summary>
		/// Typed view of StartTab. The setter goes through StartTab, so the row is updated too. The
		/// cast does not check that the stored number is a defined member.
		/// </summary>
		public FelderKulturenStartTab StartTabType {
			get {
				return (FelderKulturenStartTab)StartTab;
			}
			set {
				StartTab = (int)value;
			}
		}

		private bool _CheckKulturenGroesse;

		public bool CheckKulturenGroesse
		{
			get
			{
				return _CheckKulturenGroesse;
			}
			set
			{
				_CheckKulturenGroesse = value;
				optionRow.SetFieldI("CheckKulturenGroesse", value);
			}
		}

		private bool _UseLastChemieEinsatz;

		public bool UseLastChemieEinsatz
		{
			get
			{
				return _UseLastChemieEinsatz;
			}
			set
			{
				_UseLastChemieEinsatz = value;
				optionRow.SetFieldI("UseLastChemieEinsatz", value);
			}
		}

		private bool _ErtragProEinheit;

		public bool UseErtragProEinheit
		{
			get
			{
				return _ErtragProEinheit;
			}
			set
			{
				_ErtragProEinheit = value;
				optionRow.SetFieldI("ErtragProEinheit", value);
			}
		}

		private bool _UseCatastralCode;

		public bool UseCatastralCode
		{
			get
			{
				return _UseCatastralCode;
			}
			set
			{
				_UseCatastralCode = value;
				optionRow.SetFieldI("UseCatastralCode", value);
			}
		}

		// Default der Feldnamen ("<Nr> -- <N> -- <Size>")
		private const string defaultFeldNamenFormat = "<Nr> -- <N> -- <Size>";
		/// <summary>
		/// ReloadOptions uses this when TreeKulturNamenFormat is null or empty. It uses the same
		/// angle-bracket placeholder style as the field name default above.
		/// </summary>
		private const string defaultKulturNamenFormat = "<N> <S1>-- <S><S2> -- <Size>";

	}
}
