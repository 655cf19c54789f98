/*
 * Holds one possible checklist answer as read from a database row: the link row's key, the result
 * number, the default flag, a hint text, and a value with its data type, description and
 * measurement flag. All fields are set once in the constructor.
 */
using System;

namespace ValnoVio.Shared.Checkliste
{
	public class KontrolleChecklisteAntwort
	{
		public readonly Guid PK_CheckListeZuKontrollErgebnis;
		public readonly int FK_StKontrollErgebnis;
		public readonly bool Standard;
		public readonly string Hinweistext;
		public readonly bool hasHinweisText;

		public readonly decimal Value; 
		public readonly int FK_ValueDataType;
        public readonly string ValueBeschreibung;
        public readonly bool MeasurementField;

		public KontrolleChecklisteAntwort(Guid pk_CheckListeZuKontrollErgebnis, int fk_KontrollErgebnis, bool standard, string hinweistext, decimal value,int fk_DataType, string description, bool measurementField)
		{
			this.PK_CheckListeZuKontrollErgebnis = pk_CheckListeZuKontrollErgebnis;
			this.FK_StKontrollErgebnis = fk_KontrollErgebnis;
			this.Standard = standard;
			this.Hinweistext = hinweistext;
			// Null or whitespace-only text counts as no hint.
			this.hasHinweisText = !string.IsNullOrWhiteSpace(hinweistext);
			this.Value = value;
			FK_ValueDataType = fk_DataType;
            this.ValueBeschreibung = description;
            this.MeasurementField = measurementField;
		}
	}
}
