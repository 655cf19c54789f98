// Typed report DataSet CoopKontrollBerichtDatasource, its tables and columns as the report loader fills them.
using System;
using System.Data;

namespace Ecert.Onsite.Modules.InspectionOrder.ReportDatasources
{
    public partial class CoopKontrollBerichtDatasource : DataSet
    {
        /// <summary>
        /// Builds the seven report tables and registers each one in Tables under its table name
        /// while also storing it in the matching property, so the property and Tables[name] return
        /// the same object. The constructor adds no keys, constraints or relations, so rows are
        /// accepted as they come and any join between the tables is left to the code that reads
        /// them.
        /// </summary>
        public CoopKontrollBerichtDatasource()
        {
            // DataSetName is the name the DataSet carries as its root element when it is written
            // out as XML.
            this.DataSetName = "CoopKontrollBerichtDatasource";
            // The table's own name keeps the ";1" suffix, while the property turns it into "_1"
            // behind a leading underscore. Code that looks a table up by string must use the name
            // with ";1", for example Tables["Report_COOP_KontrollBericht_2007;1"].
            this.Tables.Add(this._Report_COOP_KontrollBericht_2007_1 = new _Report_COOP_KontrollBericht_2007_1DataTable());
            // Adding a table whose name already exists in Tables throws DuplicateNameException;
            // all seven names here differ.
            this.Tables.Add(this.Report_COOP_KontrollBericht_AuditBegleitung = new Report_COOP_KontrollBericht_AuditBegleitungDataTable());
            this.Tables.Add(this._Report_COOP_KontrollBericht_AnwPersonen_1 = new _Report_COOP_KontrollBericht_AnwPersonen_1DataTable());
            // The tables are added in this fixed order, so Tables[0] through Tables[6] follow
            // these seven calls and index 3 is the KontrollErgebnis table.
            this.Tables.Add(this.Report_Coop_KontrollErgebnis_2007 = new Report_Coop_KontrollErgebnis_2007DataTable());
            this.Tables.Add(this._Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1 = new _Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1DataTable());
            this.Tables.Add(this._Report_Coop_KontrollDetails_2007_1 = new _Report_Coop_KontrollDetails_2007_1DataTable());
            // This is the last table added, so after this line Tables.Count is 7.
            this.Tables.Add(this._Report_Coop_KontrollSubDatenkontrolle_1 = new _Report_Coop_KontrollSubDatenkontrolle_1DataTable());
        }

        /// <summary>
        /// The seven table properties have private setters, so only the constructor assigns them; a
        /// table swapped in Tables from outside leaves the property pointing at the old one.
        /// </summary>
        public _Report_COOP_KontrollBericht_2007_1DataTable _Report_COOP_KontrollBericht_2007_1 { get; private set; }
        public Report_COOP_KontrollBericht_AuditBegleitungDataTable Report_COOP_KontrollBericht_AuditBegleitung { get; private set; }
        /// <summary>
        /// Each property returns its typed table, so rows can be added with that table's New and
        /// Add methods without casting Tables[...].
        /// </summary>
        public _Report_COOP_KontrollBericht_AnwPersonen_1DataTable _Report_COOP_KontrollBericht_AnwPersonen_1 { get; private set; }
        public Report_Coop_KontrollErgebnis_2007DataTable Report_Coop_KontrollErgebnis_2007 { get; private set; }
        public _Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1DataTable _Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1 { get; private set; }
        public _Report_Coop_KontrollDetails_2007_1DataTable _Report_Coop_KontrollDetails_2007_1 { get; private set; }
        public _Report_Coop_KontrollSubDatenkontrolle_1DataTable _Report_Coop_KontrollSubDatenkontrolle_1 { get; private set; }

        /// <summary>
        /// A typed table: its constructor fixes the name and the columns, and the overrides below
        /// make every row it creates a typed row, so fields can be read through named properties
        /// instead of string indexers. The other six tables below follow the same pattern with
        /// their own columns.
        /// </summary>
        public class _Report_COOP_KontrollBericht_2007_1DataTable : DataTable
        {
            /// <summary>
            /// The base constructor sets TableName, which is the key the table has in the DataSet's
            /// Tables collection.
            /// </summary>
            public _Report_COOP_KontrollBericht_2007_1DataTable() : base("Report_COOP_KontrollBericht_2007;1")
            {
                // No DefaultValue is set on any column, so every field of a new row starts as
                // DBNull until it is assigned.
                this.Columns.Add("PK_KonZertSammelauftrag", typeof(System.Guid));
                this.Columns.Add("Last_PK_KonZertAuftrag", typeof(System.Guid));
                this.Columns.Add("Last_ErfGrad", typeof(decimal));
                // A column typed object takes a value of any type, so this date field is not
                // checked as a date when it is set, and its property returns whatever was stored,
                // DBNull included.
                this.Columns.Add("Last_Kontrolldatum", typeof(object));
                this.Columns.Add("KontrollstelleVorname", typeof(string));
                this.Columns.Add("KontrollstelleNachname", typeof(string));
                this.Columns.Add("KontrollstelleStrasse", typeof(string));
                this.Columns.Add("KontrollstellePLZ", typeof(string));
                this.Columns.Add("KontrollstelleOrt", typeof(string));
                this.Columns.Add("Nummer1", typeof(string));
                this.Columns.Add("Nummer2", typeof(string));
                this.Columns.Add("Anrede", typeof(string));
                this.Columns.Add("Titel", typeof(string));
                this.Columns.Add("Nachname", typeof(string));
                this.Columns.Add("Vorname", typeof(string));
                this.Columns.Add("Strasse", typeof(string));
                this.Columns.Add("Land", typeof(string));
                this.Columns.Add("PLZ", typeof(string));
                this.Columns.Add("Ort", typeof(string));
                this.Columns.Add("Betriebstyp", typeof(string));
                this.Columns.Add("GeschäftsführerVorname", typeof(string));
                this.Columns.Add("GeschäftsführerNachname", typeof(string));
                this.Columns.Add("Verkaufsgruppe", typeof(string));
                this.Columns.Add("Verkaufsregion", typeof(string));
                this.Columns.Add("Bezeichnung", typeof(string));
                this.Columns.Add("KontrollorVorname", typeof(string));
                this.Columns.Add("KontrollorNachname", typeof(string));
                this.Columns.Add("Kontrolldatum", typeof(object));
                this.Columns.Add("Empfehlungen", typeof(string));
                this.Columns.Add("Format", typeof(string));
                this.Columns.Add("KontrolleVonZeit", typeof(object));
                this.Columns.Add("KontrolleBisZeit", typeof(object));
                // erfgrad and Abzug are decimals; the row getters throw while a field is still
                // DBNull, so a row whose loader left them empty cannot be read through these
                // properties.
                this.Columns.Add("erfgrad", typeof(decimal));
                this.Columns.Add("Abzug", typeof(decimal));
                this.Columns.Add("Gesamteindruck", typeof(string));
                this.Columns.Add("Staerken", typeof(string));
                this.Columns.Add("Schwaechen", typeof(string));
                this.Columns.Add("Gesamtfrist", typeof(string));
                // The two check flags are bool columns; like the other value-type columns they can
                // hold DBNull, but their properties can neither return nor write it.
                this.Columns.Add("Check1", typeof(bool));
                this.Columns.Add("Check2", typeof(bool));
            }

            /// <summary>
            /// NewRow calls NewRowFromBuilder below, so the cast to the typed row holds; the new
            /// row stays detached until it is passed to the Add method.
            /// </summary>
            public _Report_COOP_KontrollBericht_2007_1Row New_Report_COOP_KontrollBericht_2007_1Row() { return (_Report_COOP_KontrollBericht_2007_1Row)this.NewRow(); }
            /// <summary>
            /// Rows.Add throws for a row that is already in a table, so each row from the New
            /// method can be added once.
            /// </summary>
            public void Add_Report_COOP_KontrollBericht_2007_1Row(_Report_COOP_KontrollBericht_2007_1Row row) { this.Rows.Add(row); }
            /// <summary>
            /// Tells the DataTable base which row class this table holds.
            /// </summary>
            protected override Type GetRowType() { return typeof(_Report_COOP_KontrollBericht_2007_1Row); }
            /// <summary>
            /// The base calls this for every row the table creates, NewRow included, so all rows of
            /// the table are of the typed row class.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new _Report_COOP_KontrollBericht_2007_1Row(builder); }
        }

        public class _Report_COOP_KontrollBericht_2007_1Row : DataRow
        {
            /// <summary>
            /// Internal, and the shown code creates these rows only from the table's
            /// NewRowFromBuilder.
            /// </summary>
            internal _Report_COOP_KontrollBericht_2007_1Row(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Value-type setters box the value before the null test, and a boxed Guid is never
            /// null, so this setter always stores the Guid and never DBNull; to clear the field,
            /// assign DBNull.Value through the row's indexer. The getter casts straight from the
            /// field and throws InvalidCastException while the field is DBNull, so check
            /// IsNull("PK_KonZertSammelauftrag") first.
            /// </summary>
            public System.Guid PK_KonZertSammelauftrag { get { return (System.Guid)this["PK_KonZertSammelauftrag"]; } set { this["PK_KonZertSammelauftrag"] = (object)value ?? DBNull.Value; } }
            public System.Guid Last_PK_KonZertAuftrag { get { return (System.Guid)this["Last_PK_KonZertAuftrag"]; } set { this["Last_PK_KonZertAuftrag"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Setting 12.5m stores 12.5 as a boxed decimal, and reading it back casts that box to
            /// decimal again; a field still holding DBNull fails that cast.
            /// </summary>
            public decimal Last_ErfGrad { get { return (decimal)this["Last_ErfGrad"]; } set { this["Last_ErfGrad"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// An object property: a null passed in is stored as DBNull, and the getter's cast
            /// never throws, so an empty field comes back as DBNull.Value.
            /// </summary>
            public object Last_Kontrolldatum { get { return (object)this["Last_Kontrolldatum"]; } set { this["Last_Kontrolldatum"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// String setters store null as DBNull, but the getter does not map it back: reading an
            /// empty field throws InvalidCastException instead of returning null.
            /// </summary>
            public string KontrollstelleVorname { get { return (string)this["KontrollstelleVorname"]; } set { this["KontrollstelleVorname"] = (object)value ?? DBNull.Value; } }
            public string KontrollstelleNachname { get { return (string)this["KontrollstelleNachname"]; } set { this["KontrollstelleNachname"] = (object)value ?? DBNull.Value; } }
            public string KontrollstelleStrasse { get { return (string)this["KontrollstelleStrasse"]; } set { this["KontrollstelleStrasse"] = (object)value ?? DBNull.Value; } }
            public string KontrollstellePLZ { get { return (string)this["KontrollstellePLZ"]; } set { this["KontrollstellePLZ"] = (object)value ?? DBNull.Value; } }
            public string KontrollstelleOrt { get { return (string)this["KontrollstelleOrt"]; } set { this["KontrollstelleOrt"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Nummer1 and Nummer2 are strings, not numbers, so any text, leading zeros included,
            /// is kept exactly as written.
            /// </summary>
            public string Nummer1 { get { return (string)this["Nummer1"]; } set { this["Nummer1"] = (object)value ?? DBNull.Value; } }
            public string Nummer2 { get { return (string)this["Nummer2"]; } set { this["Nummer2"] = (object)value ?? DBNull.Value; } }
            public string Anrede { get { return (string)this["Anrede"]; } set { this["Anrede"] = (object)value ?? DBNull.Value; } }
            public string Titel { get { return (string)this["Titel"]; } set { this["Titel"] = (object)value ?? DBNull.Value; } }
            public string Nachname { get { return (string)this["Nachname"]; } set { this["Nachname"] = (object)value ?? DBNull.Value; } }
            public string Vorname { get { return (string)this["Vorname"]; } set { this["Vorname"] = (object)value ?? DBNull.Value; } }
            public string Strasse { get { return (string)this["Strasse"]; } set { this["Strasse"] = (object)value ?? DBNull.Value; } }
            public string Land { get { return (string)this["Land"]; } set { this["Land"] = (object)value ?? DBNull.Value; } }
            public string PLZ { get { return (string)this["PLZ"]; } set { this["PLZ"] = (object)value ?? DBNull.Value; } }
            public string Ort { get { return (string)this["Ort"]; } set { this["Ort"] = (object)value ?? DBNull.Value; } }
            public string Betriebstyp { get { return (string)this["Betriebstyp"]; } set { this["Betriebstyp"] = (object)value ?? DBNull.Value; } }
            public string GeschäftsführerVorname { get { return (string)this["GeschäftsführerVorname"]; } set { this["GeschäftsführerVorname"] = (object)value ?? DBNull.Value; } }
            public string GeschäftsführerNachname { get { return (string)this["GeschäftsführerNachname"]; } set { this["GeschäftsführerNachname"] = (object)value ?? DBNull.Value; } }
            public string Verkaufsgruppe { get { return (string)this["Verkaufsgruppe"]; } set { this["Verkaufsgruppe"] = (object)value ?? DBNull.Value; } }
            public string Verkaufsregion { get { return (string)this["Verkaufsregion"]; } set { this["Verkaufsregion"] = (object)value ?? DBNull.Value; } }
            public string Bezeichnung { get { return (string)this["Bezeichnung"]; } set { this["Bezeichnung"] = (object)value ?? DBNull.Value; } }
            public string KontrollorVorname { get { return (string)this["KontrollorVorname"]; } set { this["KontrollorVorname"] = (object)value ?? DBNull.Value; } }
            public string KontrollorNachname { get { return (string)this["KontrollorNachname"]; } set { this["KontrollorNachname"] = (object)value ?? DBNull.Value; } }
            public object Kontrolldatum { get { return (object)this["Kontrolldatum"]; } set { this["Kontrolldatum"] = (object)value ?? DBNull.Value; } }
            public string Empfehlungen { get { return (string)this["Empfehlungen"]; } set { this["Empfehlungen"] = (object)value ?? DBNull.Value; } }
            public string Format { get { return (string)this["Format"]; } set { this["Format"] = (object)value ?? DBNull.Value; } }
            public object KontrolleVonZeit { get { return (object)this["KontrolleVonZeit"]; } set { this["KontrolleVonZeit"] = (object)value ?? DBNull.Value; } }
            public object KontrolleBisZeit { get { return (object)this["KontrolleBisZeit"]; } set { this["KontrolleBisZeit"] = (object)value ?? DBNull.Value; } }
            public decimal erfgrad { get { return (decimal)this["erfgrad"]; } set { this["erfgrad"] = (object)value ?? DBNull.Value; } }
            public decimal Abzug { get { return (decimal)this["Abzug"]; } set { this["Abzug"] = (object)value ?? DBNull.Value; } }
            public string Gesamteindruck { get { return (string)this["Gesamteindruck"]; } set { this["Gesamteindruck"] = (object)value ?? DBNull.Value; } }
            public string Staerken { get { return (string)this["Staerken"]; } set { this["Staerken"] = (object)value ?? DBNull.Value; } }
            public string Schwaechen { get { return (string)this["Schwaechen"]; } set { this["Schwaechen"] = (object)value ?? DBNull.Value; } }
            public string Gesamtfrist { get { return (string)this["Gesamtfrist"]; } set { this["Gesamtfrist"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Setting false stores false, never DBNull, so once a row is given a value here it
            /// cannot return to empty through this property.
            /// </summary>
            public bool Check1 { get { return (bool)this["Check1"]; } set { this["Check1"] = (object)value ?? DBNull.Value; } }
            public bool Check2 { get { return (bool)this["Check2"]; } set { this["Check2"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Same typed-table pattern with three columns; this table name has no ";1" suffix, so the
        /// name and the property match.
        /// </summary>
        public class Report_COOP_KontrollBericht_AuditBegleitungDataTable : DataTable
        {
            public Report_COOP_KontrollBericht_AuditBegleitungDataTable() : base("Report_COOP_KontrollBericht_AuditBegleitung")
            {
                // Its three columns are the same as those of the AnwPersonen table below, so the
                // field values of a row can be moved between the two tables through ItemArray.
                this.Columns.Add("FK_KonzertSammelauftrag", typeof(System.Guid));
                this.Columns.Add("BegleitungName", typeof(string));
                this.Columns.Add("Funktion", typeof(string));
            }

            /// <summary>
            /// New and Add pair for the AuditBegleitung table, working as for the table above.
            /// </summary>
            public Report_COOP_KontrollBericht_AuditBegleitungRow NewReport_COOP_KontrollBericht_AuditBegleitungRow() { return (Report_COOP_KontrollBericht_AuditBegleitungRow)this.NewRow(); }
            public void AddReport_COOP_KontrollBericht_AuditBegleitungRow(Report_COOP_KontrollBericht_AuditBegleitungRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(Report_COOP_KontrollBericht_AuditBegleitungRow); }
            /// <summary>
            /// Makes every row of this table a Report_COOP_KontrollBericht_AuditBegleitungRow,
            /// which the cast in the New method depends on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new Report_COOP_KontrollBericht_AuditBegleitungRow(builder); }
        }

        public class Report_COOP_KontrollBericht_AuditBegleitungRow : DataRow
        {
            internal Report_COOP_KontrollBericht_AuditBegleitungRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Reading FK_KonzertSammelauftrag on a row without a Guid throws InvalidCastException,
            /// so check IsNull first.
            /// </summary>
            public System.Guid FK_KonzertSammelauftrag { get { return (System.Guid)this["FK_KonzertSammelauftrag"]; } set { this["FK_KonzertSammelauftrag"] = (object)value ?? DBNull.Value; } }
            public string BegleitungName { get { return (string)this["BegleitungName"]; } set { this["BegleitungName"] = (object)value ?? DBNull.Value; } }
            public string Funktion { get { return (string)this["Funktion"]; } set { this["Funktion"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// The AnwPersonen table has the same columns as AuditBegleitung, but its table name keeps
        /// the ";1" suffix.
        /// </summary>
        public class _Report_COOP_KontrollBericht_AnwPersonen_1DataTable : DataTable
        {
            public _Report_COOP_KontrollBericht_AnwPersonen_1DataTable() : base("Report_COOP_KontrollBericht_AnwPersonen;1")
            {
                this.Columns.Add("FK_KonzertSammelauftrag", typeof(System.Guid));
                this.Columns.Add("BegleitungName", typeof(string));
                this.Columns.Add("Funktion", typeof(string));
            }

            public _Report_COOP_KontrollBericht_AnwPersonen_1Row New_Report_COOP_KontrollBericht_AnwPersonen_1Row() { return (_Report_COOP_KontrollBericht_AnwPersonen_1Row)this.NewRow(); }
            public void Add_Report_COOP_KontrollBericht_AnwPersonen_1Row(_Report_COOP_KontrollBericht_AnwPersonen_1Row row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(_Report_COOP_KontrollBericht_AnwPersonen_1Row); }
            /// <summary>
            /// Rows of this table are of their own row class, so they cannot be added to
            /// AuditBegleitung even though the columns match; Rows.Add throws for a row created by
            /// another table.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new _Report_COOP_KontrollBericht_AnwPersonen_1Row(builder); }
        }

        public class _Report_COOP_KontrollBericht_AnwPersonen_1Row : DataRow
        {
            internal _Report_COOP_KontrollBericht_AnwPersonen_1Row(DataRowBuilder builder) : base(builder) { }
            public System.Guid FK_KonzertSammelauftrag { get { return (System.Guid)this["FK_KonzertSammelauftrag"]; } set { this["FK_KonzertSammelauftrag"] = (object)value ?? DBNull.Value; } }
            public string BegleitungName { get { return (string)this["BegleitungName"]; } set { this["BegleitungName"] = (object)value ?? DBNull.Value; } }
            public string Funktion { get { return (string)this["Funktion"]; } set { this["Funktion"] = (object)value ?? DBNull.Value; } }
        }

        public class Report_Coop_KontrollErgebnis_2007DataTable : DataTable
        {
            /// <summary>
            /// The table name is used as is, without a ";1" suffix, so
            /// Tables["Report_Coop_KontrollErgebnis_2007"] finds it.
            /// </summary>
            public Report_Coop_KontrollErgebnis_2007DataTable() : base("Report_Coop_KontrollErgebnis_2007")
            {
                // Here the key column is spelled PK_Konzertsammelauftrag with a lower-case s,
                // unlike FK_KonzertSammelauftrag in the two tables above, and the properties keep
                // each spelling exactly.
                this.Columns.Add("PK_Konzertsammelauftrag", typeof(System.Guid));
                this.Columns.Add("PK_Konzertauftrag", typeof(System.Guid));
                this.Columns.Add("FK_Konzertdienstleistung", typeof(System.Guid));
                this.Columns.Add("ID_Checkliste", typeof(System.Guid));
                // FK_Kontrolle, PK_KontrolleCheckListe and Code are typed object, so they may hold
                // values of differing types, while the Guid-typed ID_Checkliste beside them is
                // checked when set.
                this.Columns.Add("FK_Kontrolle", typeof(object));
                this.Columns.Add("KDLBezeichnung", typeof(string));
                this.Columns.Add("NichtKontrolliert", typeof(bool));
                this.Columns.Add("PK_KontrolleCheckListe", typeof(object));
                this.Columns.Add("Code", typeof(object));
                this.Columns.Add("Modul", typeof(string));
                this.Columns.Add("Erfuellungsgrad", typeof(decimal));
                this.Columns.Add("Abzug", typeof(decimal));
                this.Columns.Add("NichtRelevant", typeof(bool));
                // ErfuellungsgradLast is an int column while Erfuellungsgrad is a decimal, so the
                // two are read through properties of different types.
                this.Columns.Add("ErfuellungsgradLast", typeof(int));
                this.Columns.Add("NichtRelevantLast", typeof(bool));
                this.Columns.Add("FakeZeilenNr", typeof(int));
            }

            public Report_Coop_KontrollErgebnis_2007Row NewReport_Coop_KontrollErgebnis_2007Row() { return (Report_Coop_KontrollErgebnis_2007Row)this.NewRow(); }
            public void AddReport_Coop_KontrollErgebnis_2007Row(Report_Coop_KontrollErgebnis_2007Row row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(Report_Coop_KontrollErgebnis_2007Row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new Report_Coop_KontrollErgebnis_2007Row(builder); }
        }

        /// <summary>
        /// Typed row for the KontrollErgebnis table; each property reads and writes the column of
        /// the same name.
        /// </summary>
        public class Report_Coop_KontrollErgebnis_2007Row : DataRow
        {
            internal Report_Coop_KontrollErgebnis_2007Row(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The Guid properties of this row throw on an empty field like all value-type
            /// properties, which here covers the four key columns from PK_Konzertsammelauftrag
            /// through ID_Checkliste.
            /// </summary>
            public System.Guid PK_Konzertsammelauftrag { get { return (System.Guid)this["PK_Konzertsammelauftrag"]; } set { this["PK_Konzertsammelauftrag"] = (object)value ?? DBNull.Value; } }
            public System.Guid PK_Konzertauftrag { get { return (System.Guid)this["PK_Konzertauftrag"]; } set { this["PK_Konzertauftrag"] = (object)value ?? DBNull.Value; } }
            public System.Guid FK_Konzertdienstleistung { get { return (System.Guid)this["FK_Konzertdienstleistung"]; } set { this["FK_Konzertdienstleistung"] = (object)value ?? DBNull.Value; } }
            public System.Guid ID_Checkliste { get { return (System.Guid)this["ID_Checkliste"]; } set { this["ID_Checkliste"] = (object)value ?? DBNull.Value; } }
            public object FK_Kontrolle { get { return (object)this["FK_Kontrolle"]; } set { this["FK_Kontrolle"] = (object)value ?? DBNull.Value; } }
            public string KDLBezeichnung { get { return (string)this["KDLBezeichnung"]; } set { this["KDLBezeichnung"] = (object)value ?? DBNull.Value; } }
            public bool NichtKontrolliert { get { return (bool)this["NichtKontrolliert"]; } set { this["NichtKontrolliert"] = (object)value ?? DBNull.Value; } }
            public object PK_KontrolleCheckListe { get { return (object)this["PK_KontrolleCheckListe"]; } set { this["PK_KontrolleCheckListe"] = (object)value ?? DBNull.Value; } }
            public object Code { get { return (object)this["Code"]; } set { this["Code"] = (object)value ?? DBNull.Value; } }
            public string Modul { get { return (string)this["Modul"]; } set { this["Modul"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// A row with Erfuellungsgrad set to 80 and Abzug left unset returns 80 for the first
            /// property and throws on reading the second.
            /// </summary>
            public decimal Erfuellungsgrad { get { return (decimal)this["Erfuellungsgrad"]; } set { this["Erfuellungsgrad"] = (object)value ?? DBNull.Value; } }
            public decimal Abzug { get { return (decimal)this["Abzug"]; } set { this["Abzug"] = (object)value ?? DBNull.Value; } }
            public bool NichtRelevant { get { return (bool)this["NichtRelevant"]; } set { this["NichtRelevant"] = (object)value ?? DBNull.Value; } }
            public int ErfuellungsgradLast { get { return (int)this["ErfuellungsgradLast"]; } set { this["ErfuellungsgradLast"] = (object)value ?? DBNull.Value; } }
            public bool NichtRelevantLast { get { return (bool)this["NichtRelevantLast"]; } set { this["NichtRelevantLast"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// FakeZeilenNr is the last KontrollErgebnis column, an int that has to be set before
            /// it can be read.
            /// </summary>
            public int FakeZeilenNr { get { return (int)this["FakeZeilenNr"]; } set { this["FakeZeilenNr"] = (object)value ?? DBNull.Value; } }
        }

        public class _Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1DataTable : DataTable
        {
            /// <summary>
            /// A two-column text table; both properties are strings, so a null written in is stored
            /// as DBNull.
            /// </summary>
            public _Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1DataTable() : base("Report_COOP_KontrollBericht_AllgemeineAngaben_2007;1")
            {
                this.Columns.Add("Anforderung", typeof(string));
                this.Columns.Add("AngabenText", typeof(string));
            }

            public _Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1Row New_Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1Row() { return (_Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1Row)this.NewRow(); }
            public void Add_Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1Row(_Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1Row row) { this.Rows.Add(row); }
            /// <summary>
            /// These overrides tie this table to its own row class, as in the tables above.
            /// </summary>
            protected override Type GetRowType() { return typeof(_Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1Row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new _Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1Row(builder); }
        }

        public class _Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1Row : DataRow
        {
            internal _Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1Row(DataRowBuilder builder) : base(builder) { }
            public string Anforderung { get { return (string)this["Anforderung"]; } set { this["Anforderung"] = (object)value ?? DBNull.Value; } }
            public string AngabenText { get { return (string)this["AngabenText"]; } set { this["AngabenText"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// The details table mixes casings in its keys: FK_KontrollSammelAuftrag, and
        /// pk_konzertauftrag and fk_konzertdienstleistung in lower case.
        /// </summary>
        public class _Report_Coop_KontrollDetails_2007_1DataTable : DataTable
        {
            /// <summary>
            /// The table name has the ";1" suffix, and the property turns the semicolon into _1.
            /// </summary>
            public _Report_Coop_KontrollDetails_2007_1DataTable() : base("Report_Coop_KontrollDetails_2007;1")
            {
                this.Columns.Add("FK_KontrollSammelAuftrag", typeof(System.Guid));
                // The only DateTime column in the DataSet: its getter throws while the field is
                // DBNull, and its setter always stores a date.
                this.Columns.Add("KontrollorFertigDatum", typeof(System.DateTime));
                this.Columns.Add("pk_konzertauftrag", typeof(System.Guid));
                this.Columns.Add("fk_konzertdienstleistung", typeof(System.Guid));
                this.Columns.Add("KDLBezeichnung", typeof(string));
                this.Columns.Add("NichtKontrolliert", typeof(bool));
                // PK_KontrolleCheckListe and Code are typed object here as they are in
                // KontrollErgebnis.
                this.Columns.Add("PK_KontrolleCheckListe", typeof(object));
                this.Columns.Add("PK_Checkliste", typeof(System.Guid));
                // Art is an int column, so its getter needs a value to be present, as with every
                // value-type property.
                this.Columns.Add("Art", typeof(int));
                this.Columns.Add("Code", typeof(object));
                this.Columns.Add("Modul", typeof(string));
                this.Columns.Add("ModulCode", typeof(object));
                this.Columns.Add("ErfGrad1", typeof(decimal));
                // A second module set (Modul2, ModulCode2, ErfGrad2) mirrors the first with the
                // same types: string, object and decimal.
                this.Columns.Add("Modul2", typeof(string));
                this.Columns.Add("ModulCode2", typeof(object));
                this.Columns.Add("ErfGrad2", typeof(decimal));
                this.Columns.Add("Frage", typeof(string));
                this.Columns.Add("Abweichungsstufe", typeof(string));
                this.Columns.Add("Abweichung", typeof(string));
                this.Columns.Add("Massnahme", typeof(string));
                this.Columns.Add("Bemerkung", typeof(string));
                // Frist is typed object, so the deadline is stored in whatever type the loader
                // supplies.
                this.Columns.Add("Frist", typeof(object));
            }

            /// <summary>
            /// Same New and Add pair as in the other tables: the New method gives a detached typed
            /// row, and the Add method appends it once.
            /// </summary>
            public _Report_Coop_KontrollDetails_2007_1Row New_Report_Coop_KontrollDetails_2007_1Row() { return (_Report_Coop_KontrollDetails_2007_1Row)this.NewRow(); }
            public void Add_Report_Coop_KontrollDetails_2007_1Row(_Report_Coop_KontrollDetails_2007_1Row row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(_Report_Coop_KontrollDetails_2007_1Row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new _Report_Coop_KontrollDetails_2007_1Row(builder); }
        }

        public class _Report_Coop_KontrollDetails_2007_1Row : DataRow
        {
            /// <summary>
            /// Typed row of the KontrollDetails table, created only through the table's
            /// NewRowFromBuilder.
            /// </summary>
            internal _Report_Coop_KontrollDetails_2007_1Row(DataRowBuilder builder) : base(builder) { }
            public System.Guid FK_KontrollSammelAuftrag { get { return (System.Guid)this["FK_KontrollSammelAuftrag"]; } set { this["FK_KontrollSammelAuftrag"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Setting a DateTime always stores a date; DateTime.MinValue is stored as a real date,
            /// not as empty.
            /// </summary>
            public System.DateTime KontrollorFertigDatum { get { return (System.DateTime)this["KontrollorFertigDatum"]; } set { this["KontrollorFertigDatum"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// The lower-case name pk_konzertauftrag is kept, so the property name matches the
            /// column exactly.
            /// </summary>
            public System.Guid pk_konzertauftrag { get { return (System.Guid)this["pk_konzertauftrag"]; } set { this["pk_konzertauftrag"] = (object)value ?? DBNull.Value; } }
            public System.Guid fk_konzertdienstleistung { get { return (System.Guid)this["fk_konzertdienstleistung"]; } set { this["fk_konzertdienstleistung"] = (object)value ?? DBNull.Value; } }
            public string KDLBezeichnung { get { return (string)this["KDLBezeichnung"]; } set { this["KDLBezeichnung"] = (object)value ?? DBNull.Value; } }
            public bool NichtKontrolliert { get { return (bool)this["NichtKontrolliert"]; } set { this["NichtKontrolliert"] = (object)value ?? DBNull.Value; } }
            public object PK_KontrolleCheckListe { get { return (object)this["PK_KontrolleCheckListe"]; } set { this["PK_KontrolleCheckListe"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// PK_Checkliste is a Guid column here, while PK_KontrolleCheckListe beside it is typed
            /// object.
            /// </summary>
            public System.Guid PK_Checkliste { get { return (System.Guid)this["PK_Checkliste"]; } set { this["PK_Checkliste"] = (object)value ?? DBNull.Value; } }
            public int Art { get { return (int)this["Art"]; } set { this["Art"] = (object)value ?? DBNull.Value; } }
            public object Code { get { return (object)this["Code"]; } set { this["Code"] = (object)value ?? DBNull.Value; } }
            public string Modul { get { return (string)this["Modul"]; } set { this["Modul"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// ModulCode returns the stored object as it is, and callers cast it to whatever type
            /// was stored.
            /// </summary>
            public object ModulCode { get { return (object)this["ModulCode"]; } set { this["ModulCode"] = (object)value ?? DBNull.Value; } }
            public decimal ErfGrad1 { get { return (decimal)this["ErfGrad1"]; } set { this["ErfGrad1"] = (object)value ?? DBNull.Value; } }
            public string Modul2 { get { return (string)this["Modul2"]; } set { this["Modul2"] = (object)value ?? DBNull.Value; } }
            public object ModulCode2 { get { return (object)this["ModulCode2"]; } set { this["ModulCode2"] = (object)value ?? DBNull.Value; } }
            public decimal ErfGrad2 { get { return (decimal)this["ErfGrad2"]; } set { this["ErfGrad2"] = (object)value ?? DBNull.Value; } }
            public string Frage { get { return (string)this["Frage"]; } set { this["Frage"] = (object)value ?? DBNull.Value; } }
            public string Abweichungsstufe { get { return (string)this["Abweichungsstufe"]; } set { this["Abweichungsstufe"] = (object)value ?? DBNull.Value; } }
            public string Abweichung { get { return (string)this["Abweichung"]; } set { this["Abweichung"] = (object)value ?? DBNull.Value; } }
            public string Massnahme { get { return (string)this["Massnahme"]; } set { this["Massnahme"] = (object)value ?? DBNull.Value; } }
            public string Bemerkung { get { return (string)this["Bemerkung"]; } set { this["Bemerkung"] = (object)value ?? DBNull.Value; } }
            public object Frist { get { return (object)this["Frist"]; } set { this["Frist"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// The SubDatenkontrolle table holds entries numbered by EintragIndex with text columns
        /// named Loc...; the constructor sets no unique key, so repeated indexes are accepted.
        /// </summary>
        public class _Report_Coop_KontrollSubDatenkontrolle_1DataTable : DataTable
        {
            public _Report_Coop_KontrollSubDatenkontrolle_1DataTable() : base("Report_Coop_KontrollSubDatenkontrolle;1")
            {
                this.Columns.Add("EintragIndex", typeof(int));
                this.Columns.Add("Code", typeof(object));
                this.Columns.Add("CodeNumeric", typeof(object));
                this.Columns.Add("Modul", typeof(string));
                // AnmerkungZuKontrollpunkt is typed decimal, and its property returns a decimal
                // that throws on DBNull.
                this.Columns.Add("AnmerkungZuKontrollpunkt", typeof(decimal));
                this.Columns.Add("LocDatenkontrolle", typeof(string));
                this.Columns.Add("LocModul", typeof(string));
                this.Columns.Add("LocSubmodul", typeof(string));
                // Every column whose name starts with Loc is a string, and its setter stores null
                // as DBNull.
                this.Columns.Add("LocBetragInCHF", typeof(string));
                this.Columns.Add("LocTotal", typeof(string));
                this.Columns.Add("LocAbweichungstext", typeof(string));
                this.Columns.Add("LocKorrekturmasznahmenErledigt", typeof(string));
                this.Columns.Add("LocLaufweg", typeof(string));
                this.Columns.Add("LocDatum", typeof(string));
                this.Columns.Add("LocVisum", typeof(string));
                this.Columns.Add("LocVL", typeof(string));
                this.Columns.Add("LocGF", typeof(string));
                this.Columns.Add("LocQS", typeof(string));
            }

            /// <summary>
            /// New and Add for the SubDatenkontrolle rows; each new row is detached, and all its
            /// fields are DBNull until they are set.
            /// </summary>
            public _Report_Coop_KontrollSubDatenkontrolle_1Row New_Report_Coop_KontrollSubDatenkontrolle_1Row() { return (_Report_Coop_KontrollSubDatenkontrolle_1Row)this.NewRow(); }
            public void Add_Report_Coop_KontrollSubDatenkontrolle_1Row(_Report_Coop_KontrollSubDatenkontrolle_1Row row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(_Report_Coop_KontrollSubDatenkontrolle_1Row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new _Report_Coop_KontrollSubDatenkontrolle_1Row(builder); }
        }

        /// <summary>
        /// Typed row of the SubDatenkontrolle table, following the same pattern as every other row
        /// class here.
        /// </summary>
        public class _Report_Coop_KontrollSubDatenkontrolle_1Row : DataRow
        {
            internal _Report_Coop_KontrollSubDatenkontrolle_1Row(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// EintragIndex is an int, so reading it on a row where it was never set throws
            /// InvalidCastException.
            /// </summary>
            public int EintragIndex { get { return (int)this["EintragIndex"]; } set { this["EintragIndex"] = (object)value ?? DBNull.Value; } }
            public object Code { get { return (object)this["Code"]; } set { this["Code"] = (object)value ?? DBNull.Value; } }
            public object CodeNumeric { get { return (object)this["CodeNumeric"]; } set { this["CodeNumeric"] = (object)value ?? DBNull.Value; } }
            public string Modul { get { return (string)this["Modul"]; } set { this["Modul"] = (object)value ?? DBNull.Value; } }
            public decimal AnmerkungZuKontrollpunkt { get { return (decimal)this["AnmerkungZuKontrollpunkt"]; } set { this["AnmerkungZuKontrollpunkt"] = (object)value ?? DBNull.Value; } }
            public string LocDatenkontrolle { get { return (string)this["LocDatenkontrolle"]; } set { this["LocDatenkontrolle"] = (object)value ?? DBNull.Value; } }
            public string LocModul { get { return (string)this["LocModul"]; } set { this["LocModul"] = (object)value ?? DBNull.Value; } }
            public string LocSubmodul { get { return (string)this["LocSubmodul"]; } set { this["LocSubmodul"] = (object)value ?? DBNull.Value; } }
            public string LocBetragInCHF { get { return (string)this["LocBetragInCHF"]; } set { this["LocBetragInCHF"] = (object)value ?? DBNull.Value; } }
            public string LocTotal { get { return (string)this["LocTotal"]; } set { this["LocTotal"] = (object)value ?? DBNull.Value; } }
            public string LocAbweichungstext { get { return (string)this["LocAbweichungstext"]; } set { this["LocAbweichungstext"] = (object)value ?? DBNull.Value; } }
            public string LocKorrekturmasznahmenErledigt { get { return (string)this["LocKorrekturmasznahmenErledigt"]; } set { this["LocKorrekturmasznahmenErledigt"] = (object)value ?? DBNull.Value; } }
            public string LocLaufweg { get { return (string)this["LocLaufweg"]; } set { this["LocLaufweg"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// LocDatum is a string column, so a date here is whatever text the loader puts in, not
            /// a DateTime.
            /// </summary>
            public string LocDatum { get { return (string)this["LocDatum"]; } set { this["LocDatum"] = (object)value ?? DBNull.Value; } }
            public string LocVisum { get { return (string)this["LocVisum"]; } set { this["LocVisum"] = (object)value ?? DBNull.Value; } }
            public string LocVL { get { return (string)this["LocVL"]; } set { this["LocVL"] = (object)value ?? DBNull.Value; } }
            public string LocGF { get { return (string)this["LocGF"]; } set { this["LocGF"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// The last Loc column; like the others it returns the stored string and throws only
            /// when the field is DBNull.
            /// </summary>
            public string LocQS { get { return (string)this["LocQS"]; } set { this["LocQS"] = (object)value ?? DBNull.Value; } }
        }
    }
}
