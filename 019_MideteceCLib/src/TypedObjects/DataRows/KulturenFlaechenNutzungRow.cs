/*
 * Wraps one DataRow and exposes each column as a typed property, so callers use properties instead
 * of column names. The class keeps no state beyond the row reference. Every getter calls FieldI
 * with a fixed column name and a type argument. Every setter passes its value to SetFieldI under
 * that same name.
 */
using System;
using System.Data;
using Midetec.Core.Data;

namespace Midetec.eCLib.TypedObjects.DataRows
{
	/// <summary>
	/// Build it over a row from a table that has every column named below. The type argument given
	/// for each property is what the getter asks FieldI to return for that column.
	/// </summary>
	public class KulturenFlaechenNutzungRow
	{
		/// <summary>
		/// Only the constructor sets this, so a wrapper stays bound to one row. The constructor has
		/// no null check and stores the row as given.
		/// </summary>
		public DataRow Row { get; private set; }

		public KulturenFlaechenNutzungRow(DataRow row)
		{
			Row = row;
		}

		/// <summary>
		/// Each column name appears twice as a string literal, once in the getter and once in the
		/// setter. A rename must change both, or reads and writes will name different columns.
		/// </summary>
		public Guid PK_FlaechenNutzung
		{
			get => Row.FieldI<Guid>("PK_FlaechenNutzung");
			set => Row.SetFieldI("PK_FlaechenNutzung", value);
		}

		public Guid? FK_Landwirt
		{
			get => Row.FieldI<Guid?>("FK_Landwirt");
			set => Row.SetFieldI("FK_Landwirt", value);
		}

		public Guid? FK_Kultur
		{
			get => Row.FieldI<Guid?>("FK_Kultur");
			set => Row.SetFieldI("FK_Kultur", value);
		}

		public Guid? FK_Sorte
		{
			get => Row.FieldI<Guid?>("FK_Sorte");
			set => Row.SetFieldI("FK_Sorte", value);
		}

		/// <summary>
		/// This key is requested as int? rather than Guid?, like FK_Zone, FK_EinheitPrognose and
		/// FK_EinheitErtrag.
		/// </summary>
		public int? FK_Kulturart
		{
			get => Row.FieldI<int?>("FK_Kulturart");
			set => Row.SetFieldI("FK_Kulturart", value);
		}

		/// <summary>
		/// This property is declared non-nullable, so the getter asks FieldI for a plain bool.
		/// Dauerkultur, Mehrfachnutzung, SonstigeNutzung, SonstigeEinheit and IsCopy do the same.
		/// Del is requested as bool?.
		/// </summary>
		public bool HauptNutzung
		{
			get => Row.FieldI<bool>("HauptNutzung");
			set => Row.SetFieldI("HauptNutzung", value);
		}

		/// <summary>
		/// GesamtFlaeche and the three numbered Flaeche columns are independent. Nothing here
		/// derives or checks one from the others.
		/// </summary>
		public decimal? GesamtFlaeche
		{
			get => Row.FieldI<decimal?>("GesamtFlaeche");
			set => Row.SetFieldI("GesamtFlaeche", value);
		}

		public decimal? Flaeche1
		{
			get => Row.FieldI<decimal?>("Flaeche1");
			set => Row.SetFieldI("Flaeche1", value);
		}

		public decimal? Flaeche2
		{
			get => Row.FieldI<decimal?>("Flaeche2");
			set => Row.SetFieldI("Flaeche2", value);
		}

		public decimal? Flaeche3
		{
			get => Row.FieldI<decimal?>("Flaeche3");
			set => Row.SetFieldI("Flaeche3", value);
		}

		public bool Dauerkultur
		{
			get => Row.FieldI<bool>("Dauerkultur");
			set => Row.SetFieldI("Dauerkultur", value);
		}

		public bool Mehrfachnutzung
		{
			get => Row.FieldI<bool>("Mehrfachnutzung");
			set => Row.SetFieldI("Mehrfachnutzung", value);
		}

		public DateTime? Pflanzdatum
		{
			get => Row.FieldI<DateTime?>("Pflanzdatum");
			set => Row.SetFieldI("Pflanzdatum", value);
		}

		public DateTime? ErnteRodungAm
		{
			get => Row.FieldI<DateTime?>("ErnteRodungAm");
			set => Row.SetFieldI("ErnteRodungAm", value);
		}

		public bool? Del
		{
			get => Row.FieldI<bool?>("Del");
			set => Row.SetFieldI("Del", value);
		}

		public DateTime? TimeStamp
		{
			get => Row.FieldI<DateTime?>("TimeStamp");
			set => Row.SetFieldI("TimeStamp", value);
		}

		public Guid? FK_User
		{
			get => Row.FieldI<Guid?>("FK_User");
			set => Row.SetFieldI("FK_User", value);
		}

		public string Anmerkung
		{
			get => Row.FieldI<string>("Anmerkung");
			set => Row.SetFieldI("Anmerkung", value);
		}

		/// <summary>
		/// This is the only date requested as non-nullable DateTime. Pflanzdatum, ErnteRodungAm and
		/// TimeStamp are all DateTime?.
		/// </summary>
		public DateTime TimeStampAnl
		{
			get => Row.FieldI<DateTime>("TimeStampAnl");
			set => Row.SetFieldI("TimeStampAnl", value);
		}

		public Guid? FK_UserAnl
		{
			get => Row.FieldI<Guid?>("FK_UserAnl");
			set => Row.SetFieldI("FK_UserAnl", value);
		}

		public Guid? FK_Konzertsaison
		{
			get => Row.FieldI<Guid?>("FK_Konzertsaison");
			set => Row.SetFieldI("FK_Konzertsaison", value);
		}

		public int? FK_Zone
		{
			get => Row.FieldI<int?>("FK_Zone");
			set => Row.SetFieldI("FK_Zone", value);
		}

		public bool SonstigeNutzung
		{
			get => Row.FieldI<bool>("SonstigeNutzung");
			set => Row.SetFieldI("SonstigeNutzung", value);
		}

		public bool SonstigeEinheit
		{
			get => Row.FieldI<bool>("SonstigeEinheit");
			set => Row.SetFieldI("SonstigeEinheit", value);
		}

		/// <summary>
		/// Prognose and PrognoseProz are requested as non-nullable decimal. Every other decimal
		/// here is decimal?.
		/// </summary>
		public decimal Prognose
		{
			get => Row.FieldI<decimal>("Prognose");
			set => Row.SetFieldI("Prognose", value);
		}

		public decimal PrognoseProz
		{
			get => Row.FieldI<decimal>("PrognoseProz");
			set => Row.SetFieldI("PrognoseProz", value);
		}

		public int? FK_EinheitPrognose
		{
			get => Row.FieldI<int?>("FK_EinheitPrognose");
			set => Row.SetFieldI("FK_EinheitPrognose", value);
		}

		public string AnmerkungIntern
		{
			get => Row.FieldI<string>("AnmerkungIntern");
			set => Row.SetFieldI("AnmerkungIntern", value);
		}

		public decimal? Ertrag
		{
			get => Row.FieldI<decimal?>("Ertrag");
			set => Row.SetFieldI("Ertrag", value);
		}

		public int? FK_EinheitErtrag
		{
			get => Row.FieldI<int?>("FK_EinheitErtrag");
			set => Row.SetFieldI("FK_EinheitErtrag", value);
		}

		/// <summary>
		/// FK_CopyFrom and IsCopy are separate columns, and setting one leaves the other unchanged.
		/// </summary>
		public Guid? FK_CopyFrom
		{
			get => Row.FieldI<Guid?>("FK_CopyFrom");
			set => Row.SetFieldI("FK_CopyFrom", value);
		}

		public bool IsCopy
		{
			get => Row.FieldI<bool>("IsCopy");
			set => Row.SetFieldI("IsCopy", value);
		}
	}
}
