/*
 * Gives typed, named access to the columns of one DataRow from the KonZertDienstleistungZuKunde
 * table. The wrapper copies no data: every getter reads its column from the held row on each call
 * through the FieldI helper, and every setter writes straight back through SetFieldI, so the row
 * itself is the only state. Non-nullable properties hand FieldI a fixed fallback (Guid.Empty,
 * DateTime.MinValue, 0 or false), while nullable and string properties hand it null. One method
 * turns an update-kind enum value into the integer stored in FK_UpdateArt.
 */
using System;
using System.Data;
using System.ServiceModel;
using System.Xml.Serialization;
using Midetec.Core.Data;

namespace Midetec.eCLib.TypedObjects.DataRows
{
    /// <summary>
    /// A typed wrapper around the row from the KonZertDienstleistungZuKunde table.
    /// </summary>
    public class KonZertDienstleistungZuKundeRow
    {
        /// <summary>
        /// Only the constructor sets the row, and the private setter stops outside code from
        /// swapping it later. DataRow is a reference type, so edits made through this wrapper and
        /// edits made directly on the row act on the same object, and both views always agree.
        /// </summary>
        public DataRow Row { get; private set; }

        /// <summary>
        /// Stores the given row without checking it or the columns of its table. Any mismatch
        /// between a column name used below and the actual table can only show up when the property
        /// that names that column runs.
        /// </summary>
        public KonZertDienstleistungZuKundeRow(DataRow row)
        {
            Row = row;
        }
        
        #region Properties
        /// <summary>
        /// PK_KonZertDienstleistungZuKunde
        /// </summary>
        public Guid PK_KonZertDienstleistungZuKunde
        {
            // Each accessor names its column with a string literal equal to the property name.
            // Renaming the property does not rename the column, and a misspelt literal still
            // compiles. Guid.Empty is the fallback passed here, so the key getter returns a plain
            // Guid that callers compare against Guid.Empty rather than null.
            get { return Row.FieldI("PK_KonZertDienstleistungZuKunde", Guid.Empty); }
            set { Row.SetFieldI("PK_KonZertDienstleistungZuKunde", value); }
        }
        /// <summary>
        /// FK_Kunde
        /// </summary>
        public Guid FK_Kunde
        {
            // FK_Kunde is a non-nullable Guid like the key, unlike the other Guid foreign keys
            // below, so callers get the Guid.Empty fallback instead of null.
            get { return Row.FieldI("FK_Kunde", Guid.Empty); }
            set { Row.SetFieldI("FK_Kunde", value); }
        }
        /// <summary>
        /// FK_KonZertDienstleistung
        /// </summary>
        public Guid? FK_KonZertDienstleistung
        {
            // The explicit type argument is needed because a bare null gives the compiler nothing
            // to infer the type from. The non-nullable accessors above can omit it, since their
            // fallback, for example Guid.Empty, already fixes the type. The setter passes null
            // through as given when the property is cleared.
            get { return Row.FieldI<Guid?>("FK_KonZertDienstleistung", null); }
            set { Row.SetFieldI("FK_KonZertDienstleistung", value); }
        }
        /// <summary>
        /// KontrollvertragSeit
        /// </summary>
        public DateTime? KontrollvertragSeit
        {
            // KontrollvertragSeit and KontrollvertragEnde are read and written independently, and
            // this class does not check that one comes before the other. The same holds for the
            // InaktivVon/InaktivBis and DienstleistungVon/DienstleistungBis pairs below.
            get { return Row.FieldI<DateTime?>("KontrollvertragSeit", null); }
            set { Row.SetFieldI("KontrollvertragSeit", value); }
        }
        /// <summary>
        /// KontrollvertragEnde
        /// </summary>
        public DateTime? KontrollvertragEnde
        {
            get { return Row.FieldI<DateTime?>("KontrollvertragEnde", null); }
            set { Row.SetFieldI("KontrollvertragEnde", value); }
        }
        /// <summary>
        /// UnunterbrochenKundeSeit
        /// </summary>
        public DateTime? UnunterbrochenKundeSeit
        {
            get { return Row.FieldI<DateTime?>("UnunterbrochenKundeSeit", null); }
            set { Row.SetFieldI("UnunterbrochenKundeSeit", value); }
        }
        /// <summary>
        /// FK_Einstufung
        /// </summary>
        public int? FK_Einstufung
        {
            // Integer foreign keys such as this one use int? with a null fallback, so an unset
            // value stays distinct from a stored 0.
            get { return Row.FieldI<int?>("FK_Einstufung", null); }
            set { Row.SetFieldI("FK_Einstufung", value); }
        }
        /// <summary>
        /// FK_KonrollvertragsStatus
        /// </summary>
        public int? FK_KonrollvertragsStatus
        {
            get { return Row.FieldI<int?>("FK_KonrollvertragsStatus", null); }
            set { Row.SetFieldI("FK_KonrollvertragsStatus", value); }
        }
        /// <summary>
        /// FK_KontrollStelle
        /// </summary>
        public Guid? FK_KontrollStelle
        {
            get { return Row.FieldI<Guid?>("FK_KontrollStelle", null); }
            set { Row.SetFieldI("FK_KontrollStelle", value); }
        }
        /// <summary>
        /// InaktivVon
        /// </summary>
        public DateTime? InaktivVon
        {
            get { return Row.FieldI<DateTime?>("InaktivVon", null); }
            set { Row.SetFieldI("InaktivVon", value); }
        }
        /// <summary>
        /// InaktivBis
        /// </summary>
        public DateTime? InaktivBis
        {
            get { return Row.FieldI<DateTime?>("InaktivBis", null); }
            set { Row.SetFieldI("InaktivBis", value); }
        }
        /// <summary>
        /// DienstleistungVon
        /// </summary>
        public DateTime? DienstleistungVon
        {
            get { return Row.FieldI<DateTime?>("DienstleistungVon", null); }
            set { Row.SetFieldI("DienstleistungVon", value); }
        }
        /// <summary>
        /// DienstleistungBis
        /// </summary>
        public DateTime? DienstleistungBis
        {
            get { return Row.FieldI<DateTime?>("DienstleistungBis", null); }
            set { Row.SetFieldI("DienstleistungBis", value); }
        }
        /// <summary>
        /// TimeStampAnl
        /// </summary>
        public DateTime TimeStampAnl
        {
            // This time stamp returns DateTime.MinValue as its fallback rather than null, so
            // callers testing for an unset value compare against DateTime.MinValue.
            get { return Row.FieldI("TimeStampAnl", DateTime.MinValue); }
            set { Row.SetFieldI("TimeStampAnl", value); }
        }
        /// <summary>
        /// FK_UserAnl
        /// </summary>
        public Guid? FK_UserAnl
        {
            get { return Row.FieldI<Guid?>("FK_UserAnl", null); }
            set { Row.SetFieldI("FK_UserAnl", value); }
        }
        /// <summary>
        /// Del
        /// </summary>
        public bool? Del
        {
            // Del is nullable, so three results can come back: true, false, or null when FieldI
            // uses its fallback. Callers treating it as a plain flag must decide how null counts.
            get { return Row.FieldI<bool?>("Del", null); }
            set { Row.SetFieldI("Del", value); }
        }
        /// <summary>
        /// FK_User
        /// </summary>
        public Guid? FK_User
        {
            get { return Row.FieldI<Guid?>("FK_User", null); }
            set { Row.SetFieldI("FK_User", value); }
        }
        /// <summary>
        /// TimeStamp
        /// </summary>
        public DateTime TimeStamp
        {
            // Like TimeStampAnl, this stamp is non-nullable with DateTime.MinValue as its
            // fallback. Nothing in this class fills it in on its own; it changes only through this
            // setter.
            get { return Row.FieldI("TimeStamp", DateTime.MinValue); }
            set { Row.SetFieldI("TimeStamp", value); }
        }
        /// <summary>
        /// Concert-Saison
        /// </summary>
        public Guid? FK_KonzertSaison
        {
            get { return Row.FieldI<Guid?>("FK_KonzertSaison", null); }
            set { Row.SetFieldI("FK_KonzertSaison", value); }
        }
        /// <summary>
        /// KontrollvertragRetour
        /// </summary>
        public DateTime? KontrollvertragRetour
        {
            get { return Row.FieldI<DateTime?>("KontrollvertragRetour", null); }
            set { Row.SetFieldI("KontrollvertragRetour", value); }
        }
        /// <summary>
        /// Betrag1
        /// </summary>
        public decimal? Betrag1
        {
            // The seven Betrag columns and Prozent1 are decimal?, so amounts keep exact decimal
            // values without binary rounding, and null stays distinct from 0.
            get { return Row.FieldI<decimal?>("Betrag1", null); }
            set { Row.SetFieldI("Betrag1", value); }
        }
        /// <summary>
        /// Betrag2
        /// </summary>
        public decimal? Betrag2
        {
            get { return Row.FieldI<decimal?>("Betrag2", null); }
            set { Row.SetFieldI("Betrag2", value); }
        }
        /// <summary>
        /// Betrag3
        /// </summary>
        public decimal? Betrag3
        {
            get { return Row.FieldI<decimal?>("Betrag3", null); }
            set { Row.SetFieldI("Betrag3", value); }
        }
        /// <summary>
        /// Betrag4
        /// </summary>
        public decimal? Betrag4
        {
            get { return Row.FieldI<decimal?>("Betrag4", null); }
            set { Row.SetFieldI("Betrag4", value); }
        }
        /// <summary>
        /// Betrag5
        /// </summary>
        public decimal? Betrag5
        {
            get { return Row.FieldI<decimal?>("Betrag5", null); }
            set { Row.SetFieldI("Betrag5", value); }
        }
        /// <summary>
        /// Betrag6
        /// </summary>
        public decimal? Betrag6
        {
            get { return Row.FieldI<decimal?>("Betrag6", null); }
            set { Row.SetFieldI("Betrag6", value); }
        }
        /// <summary>
        /// Betrag7
        /// </summary>
        public decimal? Betrag7
        {
            get { return Row.FieldI<decimal?>("Betrag7", null); }
            set { Row.SetFieldI("Betrag7", value); }
        }
        /// <summary>
        /// Prozent1
        /// </summary>
        public decimal? Prozent1
        {
            get { return Row.FieldI<decimal?>("Prozent1", null); }
            set { Row.SetFieldI("Prozent1", value); }
        }
        /// <summary>
        /// Text1
        /// </summary>
        public string Text1
        {
            // string is a reference type, so null is both the fallback and a value the setter can
            // write. An empty string and null are different results here.
            get { return Row.FieldI<string>("Text1", null); }
            set { Row.SetFieldI("Text1", value); }
        }
        /// <summary>
        /// FK_RahmenVertrag
        /// </summary>
        public Guid? FK_RahmenVertrag
        {
            get { return Row.FieldI<Guid?>("FK_RahmenVertrag", null); }
            set { Row.SetFieldI("FK_RahmenVertrag", value); }
        }
        /// <summary>
        /// Datum1
        /// </summary>
        public DateTime? Datum1
        {
            // Datum1 to Datum14 are fourteen independent nullable date slots with identical read
            // and write logic. Adding another slot means repeating this pattern with a new column
            // literal.
            get { return Row.FieldI<DateTime?>("Datum1", null); }
            set { Row.SetFieldI("Datum1", value); }
        }
        /// <summary>
        /// Datum2
        /// </summary>
        public DateTime? Datum2
        {
            get { return Row.FieldI<DateTime?>("Datum2", null); }
            set { Row.SetFieldI("Datum2", value); }
        }
        /// <summary>
        /// Datum3
        /// </summary>
        public DateTime? Datum3
        {
            get { return Row.FieldI<DateTime?>("Datum3", null); }
            set { Row.SetFieldI("Datum3", value); }
        }
        /// <summary>
        /// Datum4
        /// </summary>
        public DateTime? Datum4
        {
            get { return Row.FieldI<DateTime?>("Datum4", null); }
            set { Row.SetFieldI("Datum4", value); }
        }
        /// <summary>
        /// Datum5
        /// </summary>
        public DateTime? Datum5
        {
            get { return Row.FieldI<DateTime?>("Datum5", null); }
            set { Row.SetFieldI("Datum5", value); }
        }
        /// <summary>
        /// Datum6
        /// </summary>
        public DateTime? Datum6
        {
            get { return Row.FieldI<DateTime?>("Datum6", null); }
            set { Row.SetFieldI("Datum6", value); }
        }
        /// <summary>
        /// Datum7
        /// </summary>
        public DateTime? Datum7
        {
            get { return Row.FieldI<DateTime?>("Datum7", null); }
            set { Row.SetFieldI("Datum7", value); }
        }
        /// <summary>
        /// Datum8
        /// </summary>
        public DateTime? Datum8
        {
            get { return Row.FieldI<DateTime?>("Datum8", null); }
            set { Row.SetFieldI("Datum8", value); }
        }
        /// <summary>
        /// Datum9
        /// </summary>
        public DateTime? Datum9
        {
            get { return Row.FieldI<DateTime?>("Datum9", null); }
            set { Row.SetFieldI("Datum9", value); }
        }
        /// <summary>
        /// Datum10
        /// </summary>
        public DateTime? Datum10
        {
            get { return Row.FieldI<DateTime?>("Datum10", null); }
            set { Row.SetFieldI("Datum10", value); }
        }
        /// <summary>
        /// Datum11
        /// </summary>
        public DateTime? Datum11
        {
            get { return Row.FieldI<DateTime?>("Datum11", null); }
            set { Row.SetFieldI("Datum11", value); }
        }
        /// <summary>
        /// Datum12
        /// </summary>
        public DateTime? Datum12
        {
            get { return Row.FieldI<DateTime?>("Datum12", null); }
            set { Row.SetFieldI("Datum12", value); }
        }
        /// <summary>
        /// Datum13
        /// </summary>
        public DateTime? Datum13
        {
            get { return Row.FieldI<DateTime?>("Datum13", null); }
            set { Row.SetFieldI("Datum13", value); }
        }
        /// <summary>
        /// Datum14
        /// </summary>
        public DateTime? Datum14
        {
            get { return Row.FieldI<DateTime?>("Datum14", null); }
            set { Row.SetFieldI("Datum14", value); }
        }
        /// <summary>
        /// FK_Level
        /// </summary>
        public int? FK_Level
        {
            get { return Row.FieldI<int?>("FK_Level", null); }
            set { Row.SetFieldI("FK_Level", value); }
        }
        /// <summary>
        /// JaNein1
        /// </summary>
        public bool? JaNein1
        {
            // JaNein1 to JaNein4 follow the same three-state bool? pattern as Del, with null as
            // the fallback.
            get { return Row.FieldI<bool?>("JaNein1", null); }
            set { Row.SetFieldI("JaNein1", value); }
        }
        /// <summary>
        /// JaNein2
        /// </summary>
        public bool? JaNein2
        {
            get { return Row.FieldI<bool?>("JaNein2", null); }
            set { Row.SetFieldI("JaNein2", value); }
        }
        /// <summary>
        /// JaNein3
        /// </summary>
        public bool? JaNein3
        {
            get { return Row.FieldI<bool?>("JaNein3", null); }
            set { Row.SetFieldI("JaNein3", value); }
        }
        /// <summary>
        /// JaNein4
        /// </summary>
        public bool? JaNein4
        {
            get { return Row.FieldI<bool?>("JaNein4", null); }
            set { Row.SetFieldI("JaNein4", value); }
        }
        /// <summary>
        /// Alter
        /// </summary>
        public int Alter
        {
            // Alter is a non-nullable int with 0 as its fallback. If FieldI returns the fallback,
            // callers see 0, the same as a stored 0, so the two cannot be told apart through this
            // property.
            get { return Row.FieldI("Alter", 0); }
            set { Row.SetFieldI("Alter", value); }
        }
        /// <summary>
        /// Text2
        /// </summary>
        public string Text2
        {
            get { return Row.FieldI<string>("Text2", null); }
            set { Row.SetFieldI("Text2", value); }
        }
        /// <summary>
        /// AktivInSaison
        /// </summary>
        public bool AktivInSaison
        {
            // This is a non-nullable bool with false as its fallback, so an unset AktivInSaison
            // reads the same as an explicit false.
            get { return Row.FieldI("AktivInSaison", false); }
            set { Row.SetFieldI("AktivInSaison", value); }
        }
        /// <summary>
        /// FrequenzProSaison
        /// </summary>
        public int? FrequenzProSaison
        {
            // FrequenzProSaison and FrequenzProSaisonJahre are separate nullable integers, and no
            // relation between them is enforced here.
            get { return Row.FieldI<int?>("FrequenzProSaison", null); }
            set { Row.SetFieldI("FrequenzProSaison", value); }
        }
        /// <summary>
        /// FrequenzProSaisonJahre
        /// </summary>
        public int? FrequenzProSaisonJahre
        {
            get { return Row.FieldI<int?>("FrequenzProSaisonJahre", null); }
            set { Row.SetFieldI("FrequenzProSaisonJahre", value); }
        }
        /// <summary>
        /// Nummer2
        /// </summary>
        public int? Nummer2
        {
            get { return Row.FieldI<int?>("Nummer2", null); }
            set { Row.SetFieldI("Nummer2", value); }
        }
        /// <summary>
        /// referenzkonzertdienstleistungzukundecopy
        /// </summary>
        public Guid? FK_ReferenzKonzertdienstleistungzukundeCopy
        {
            get { return Row.FieldI<Guid?>("FK_ReferenzKonzertdienstleistungzukundeCopy", null); }
            set { Row.SetFieldI("FK_ReferenzKonzertdienstleistungzukundeCopy", value); }
        }
        /// <summary>
        /// IsZBDMaster
        /// </summary>
        public bool IsZBDMaster
        {
            // IsZBDMaster and LockedForZBD are independent non-nullable flags that fall back to
            // false. Setting one does not change the other.
            get { return Row.FieldI("IsZBDMaster", false); }
            set { Row.SetFieldI("IsZBDMaster", value); }
        }
        /// <summary>
        /// LockedForZBD
        /// </summary>
        public bool LockedForZBD
        {
            get { return Row.FieldI("LockedForZBD", false); }
            set { Row.SetFieldI("LockedForZBD", value); }
        }
        /// <summary>
        /// Bezahlt
        /// </summary>
        public bool? Bezahlt
        {
            // Bezahlt and BezahltAm are stored separately. Marking the row paid does not fill in
            // BezahltAm, and clearing BezahltAm leaves the flag as it was.
            get { return Row.FieldI<bool?>("Bezahlt", null); }
            set { Row.SetFieldI("Bezahlt", value); }
        }
        /// <summary>
        /// BezahltAm
        /// </summary>
        public DateTime? BezahltAm
        {
            get { return Row.FieldI<DateTime?>("BezahltAm", null); }
            set { Row.SetFieldI("BezahltAm", value); }
        }
        /// <summary>
        /// FK_Leitfaden
        /// </summary>
        public Guid? FK_Leitfaden
        {
            get { return Row.FieldI<Guid?>("FK_Leitfaden", null); }
            set { Row.SetFieldI("FK_Leitfaden", value); }
        }
        /// <summary>
        /// FK_ProspectInfo
        /// </summary>
        public int? FK_ProspectInfo
        {
            get { return Row.FieldI<int?>("FK_ProspectInfo", null); }
            set { Row.SetFieldI("FK_ProspectInfo", value); }
        }
        /// <summary>
        /// Text3
        /// </summary>
        public string Text3
        {
            get { return Row.FieldI<string>("Text3", null); }
            set { Row.SetFieldI("Text3", value); }
        }
        /// <summary>
        /// Scopes and Scopes2 are plain strings with a null fallback. This class stores and returns
        /// their contents as given, with no parsing or splitting.
        /// </summary>
        public string Scopes
        {
            get { return Row.FieldI<string>("Scopes", null); }
            set { Row.SetFieldI("Scopes", value); }
        }
        /// <summary>
        /// Source
        /// </summary>
        public int? Source
        {
            get { return Row.FieldI<int?>("Source", null); }
            set { Row.SetFieldI("Source", value); }
        }
        /// <summary>
        /// ServiceActive
        /// </summary>
        public bool? ServiceActive
        {
            // ServiceActive is nullable, unlike AktivInSaison above, so it can return null as a
            // third state.
            get { return Row.FieldI<bool?>("ServiceActive", null); }
            set { Row.SetFieldI("ServiceActive", value); }
        }
        /// <summary>
        /// Scopes2
        /// </summary>
        public string Scopes2
        {
            get { return Row.FieldI<string>("Scopes2", null); }
            set { Row.SetFieldI("Scopes2", value); }
        }
        /// <summary>
        /// COPY FROM
        /// </summary>
        public Guid? FK_CopyFrom
        {
            // FK_CopyFrom and IsCopy below are kept in separate columns, and this class does not
            // link them. Assigning a source key leaves IsCopy untouched, so callers that want both
            // to agree must set each one.
            get { return Row.FieldI<Guid?>("FK_CopyFrom", null); }
            set { Row.SetFieldI("FK_CopyFrom", value); }
        }
        /// <summary>
        /// IS COPY
        /// </summary>
        public bool IsCopy
        {
            get { return Row.FieldI("IsCopy", false); }
            set { Row.SetFieldI("IsCopy", value); }
        }
        /// <summary>
        /// FK_InspectionRiskRating
        /// </summary>
        public int? FK_InspectionRiskRating
        {
            // FK_InspectionRiskRating follows the nullable int pattern, so null and 0 remain
            // distinct.
            get { return Row.FieldI<int?>("FK_InspectionRiskRating", null); }
            set { Row.SetFieldI("FK_InspectionRiskRating", value); }
        }
        /// <summary>
        /// This is a non-nullable int with 0 as its fallback. SetUpdateArt below writes it from the
        /// enum, while assigning it directly accepts any int, including values with no matching
        /// enum member.
        /// </summary>
        public int FK_UpdateArt
        {
            get { return Row.FieldI("FK_UpdateArt", 0); }
            set { Row.SetFieldI("FK_UpdateArt", value); }
        }

        /// <summary>
        /// Stores the numeric value of the given update kind. For a member whose underlying value
        /// is 2, FK_UpdateArt, and through it the column, receives 2.
        /// </summary>
        public void SetUpdateArt(KonZertDienstleistungZuKunde.DienstleistungZuKundeUpdateArt art)
        {
            // The explicit cast is required because C# does not convert an enum to int implicitly.
            // The conversion keeps the member's numeric value, so renumbering the enum changes
            // what is stored for the same member name.
            FK_UpdateArt = (int)art;
        }
        #endregion
    }
}
