// Typed report DataSet DefaultReportDatasource, its tables and columns as the report loader fills them.
using System;
using System.Data;

namespace Ecert.Onsite.Modules.InspectionOrder.ReportDatasources
{
    public partial class DefaultReportDatasource : DataSet
    {
        /// <summary>
        /// Builds each of the eleven tables once and adds it to Tables in the order written here,
        /// so Tables[0] is EntryPage and Tables[10] is Deviation. The typed property and the Tables
        /// entry refer to the same instance. Rows added through one are therefore seen through the
        /// other, and the loader can fill the set either by property or by table name.
        /// </summary>
        public DefaultReportDatasource()
        {
            // DataSetName is the name DataSet uses as the root element when the set is written
            // with WriteXml or GetXml, and the name it expects when reading schema-bearing XML
            // back. Changing it changes that XML shape.
            this.DataSetName = "DefaultReportDatasource";
            // The assignment inside Add stores the new table in its property and registers it in
            // the same step. Tables.Add throws DuplicateNameException when two tables share a
            // name. Each table class must therefore keep the distinct name it passes to its base
            // constructor.
            this.Tables.Add(this.EntryPage = new EntryPageDataTable());
            this.Tables.Add(this.Checklist = new ChecklistDataTable());
            this.Tables.Add(this.EntryPagePersons = new EntryPagePersonsDataTable());
            this.Tables.Add(this.ChecklistAltCode = new ChecklistAltCodeDataTable());
            this.Tables.Add(this.DeviationAltCode = new DeviationAltCodeDataTable());
            this.Tables.Add(this.MeasureAltCode = new MeasureAltCodeDataTable());
            this.Tables.Add(this.EntryPageAccompaniment = new EntryPageAccompanimentDataTable());
            this.Tables.Add(this.Sanctions = new SanctionsDataTable());
            this.Tables.Add(this.InspectionTimes = new InspectionTimesDataTable());
            this.Tables.Add(this.FreeGroups = new FreeGroupsDataTable());
            // Deviation is added last, so adding a new table after this line leaves the indexes of
            // the existing eleven unchanged.
            this.Tables.Add(this.Deviation = new DeviationDataTable());
        }

        /// <summary>
        /// The setters are private and only the constructor assigns them, so these properties keep
        /// pointing at the instances created there. If a table is later removed with Tables.Remove
        /// or Tables.Clear, its property still returns that table, which is then no longer part of
        /// the set.
        /// </summary>
        public EntryPageDataTable EntryPage { get; private set; }
        public ChecklistDataTable Checklist { get; private set; }
        public EntryPagePersonsDataTable EntryPagePersons { get; private set; }
        public ChecklistAltCodeDataTable ChecklistAltCode { get; private set; }
        public DeviationAltCodeDataTable DeviationAltCode { get; private set; }
        public MeasureAltCodeDataTable MeasureAltCode { get; private set; }
        public EntryPageAccompanimentDataTable EntryPageAccompaniment { get; private set; }
        public SanctionsDataTable Sanctions { get; private set; }
        public InspectionTimesDataTable InspectionTimes { get; private set; }
        public FreeGroupsDataTable FreeGroups { get; private set; }
        public DeviationDataTable Deviation { get; private set; }

        /// <summary>
        /// Holds the inspection header fields, with one column per property of EntryPageRow.
        /// Nothing here limits the table to a single row, and no key is declared on
        /// InspectionOrderID.
        /// </summary>
        public class EntryPageDataTable : DataTable
        {
            /// <summary>
            /// The string passed to base becomes TableName, which is how the DataSet finds the
            /// table by name. The columns get ordinals 0 to 36 in the order they are added. Each
            /// Columns.Add(name, type) call leaves AllowDBNull true and sets no DefaultValue, so
            /// every column of a fresh row holds DBNull.Value until it is assigned.
            /// </summary>
            public EntryPageDataTable() : base("EntryPage")
            {
                // InspectionOrderID also appears in Checklist, EntryPagePersons and
                // EntryPageAccompaniment. No DataRelation or constraint connects these tables in
                // this set, so any matching between them is done by comparing values.
                this.Columns.Add("InspectionOrderID", typeof(System.Guid));
                this.Columns.Add("InspectedClient", typeof(string));
                this.Columns.Add("InspectedClientFirstName", typeof(string));
                this.Columns.Add("InspectedClientLastName", typeof(string));
                this.Columns.Add("InspectedClientAdrCity", typeof(string));
                this.Columns.Add("InspectedClientAdrCountryCode", typeof(string));
                this.Columns.Add("InspectedClientAdrPostal", typeof(string));
                this.Columns.Add("InspectedClientAdrStreet", typeof(string));
                // InspectionDate and PlannedDate are typed DateTime, so the table converts or
                // rejects values of other types. Their typed getters throw InvalidCastException
                // while the cell is still DBNull.
                this.Columns.Add("InspectionDate", typeof(System.DateTime));
                this.Columns.Add("InspectionNo", typeof(string));
                this.Columns.Add("Inspector", typeof(string));
                this.Columns.Add("InspectorFirstName", typeof(string));
                this.Columns.Add("InspectorLastName", typeof(string));
                this.Columns.Add("Comment", typeof(string));
                this.Columns.Add("Recommendation", typeof(string));
                this.Columns.Add("AdditionalInfo", typeof(string));
                this.Columns.Add("InspectedClientNo1", typeof(string));
                this.Columns.Add("InspectedClientNo2", typeof(string));
                this.Columns.Add("InspectionSaison", typeof(string));
                this.Columns.Add("InspectedClientCountry", typeof(string));
                this.Columns.Add("InspectedClientState", typeof(string));
                this.Columns.Add("InspectionBodyID", typeof(System.Guid));
                this.Columns.Add("ClientIDs", typeof(string));
                // InspectionAnnounced is a bool column with no default. A row whose announcement
                // flag was never set reads as DBNull, and the typed getter then throws instead of
                // returning false.
                this.Columns.Add("InspectionAnnounced", typeof(bool));
                this.Columns.Add("InspectedClientAdditionalInfo", typeof(string));
                this.Columns.Add("InspectedClientEMail", typeof(string));
                this.Columns.Add("InspectedClientPhone", typeof(string));
                this.Columns.Add("InspectedClientMobile", typeof(string));
                this.Columns.Add("InspectedClientHomepage", typeof(string));
                this.Columns.Add("PlannedDate", typeof(System.DateTime));
                this.Columns.Add("Regulations", typeof(string));
                this.Columns.Add("InspectionTypes", typeof(string));
                // InspectionFrom, InspectionFromTime, InspectionTo, InspectionToTime and
                // InspectionDuration are typed object. The table stores whatever CLR value is
                // assigned without converting it, so rows may hold different value types in the
                // same column.
                this.Columns.Add("InspectionFrom", typeof(object));
                this.Columns.Add("InspectionFromTime", typeof(object));
                this.Columns.Add("InspectionTo", typeof(object));
                this.Columns.Add("InspectionToTime", typeof(object));
                this.Columns.Add("InspectionDuration", typeof(object));
            }

            /// <summary>
            /// DataTable.NewRow creates the row through NewRowFromBuilder below, so this cast
            /// cannot fail. The row it returns is detached, with RowState Detached. It is not in
            /// Rows, and the report does not see it until AddEntryPageRow attaches it.
            /// </summary>
            public EntryPageRow NewEntryPageRow() { return (EntryPageRow)this.NewRow(); }
            /// <summary>
            /// Rows.Add attaches the row and sets RowState to Added. It throws ArgumentException if
            /// the row already belongs to this or another table. The table declares no primary key
            /// or unique constraint, so a second row with the same InspectionOrderID is accepted.
            /// </summary>
            public void AddEntryPageRow(EntryPageRow row) { this.Rows.Add(row); }
            /// <summary>
            /// DataTable uses this type when it creates arrays of rows, such as the results of
            /// Select. Those arrays then hold EntryPageRow elements and can be cast to the typed
            /// array.
            /// </summary>
            protected override Type GetRowType() { return typeof(EntryPageRow); }
            /// <summary>
            /// Every row this table creates passes through here, whether it comes from NewRow,
            /// LoadDataRow, ImportRow, Load or ReadXml. Every row in Rows is therefore an
            /// EntryPageRow, and casting any of them to EntryPageRow succeeds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EntryPageRow(builder); }
        }

        /// <summary>
        /// Each property reads and writes its cell through the DataRow string indexer. The literal
        /// must match a column name added in EntryPageDataTable. If it does not, the indexer throws
        /// ArgumentException the first time that property is used.
        /// </summary>
        public class EntryPageRow : DataRow
        {
            /// <summary>
            /// The constructor is internal, so code outside the assembly gets rows only from the
            /// table, through NewEntryPageRow or by loading data.
            /// </summary>
            internal EntryPageRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The getter unboxes the stored value, so it throws InvalidCastException while the
            /// cell is DBNull, as it is on a new row. Boxing a Guid never yields null, so the ??
            /// branch never runs in this setter. Setting the cell to DBNull goes through the
            /// indexer or SetNull instead.
            /// </summary>
            public System.Guid InspectionOrderID { get { return (System.Guid)this["InspectionOrderID"]; } set { this["InspectionOrderID"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Assigning null stores DBNull.Value. Reading the property back then throws
            /// InvalidCastException, because DBNull is not a string. For example, after
            /// row.InspectedClient = null, a read of row.InspectedClient throws. Callers test
            /// row.IsNull("InspectedClient") before reading an optional text column.
            /// </summary>
            public string InspectedClient { get { return (string)this["InspectedClient"]; } set { this["InspectedClient"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientFirstName { get { return (string)this["InspectedClientFirstName"]; } set { this["InspectedClientFirstName"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientLastName { get { return (string)this["InspectedClientLastName"]; } set { this["InspectedClientLastName"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdrCity { get { return (string)this["InspectedClientAdrCity"]; } set { this["InspectedClientAdrCity"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdrCountryCode { get { return (string)this["InspectedClientAdrCountryCode"]; } set { this["InspectedClientAdrCountryCode"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdrPostal { get { return (string)this["InspectedClientAdrPostal"]; } set { this["InspectedClientAdrPostal"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdrStreet { get { return (string)this["InspectedClientAdrStreet"]; } set { this["InspectedClientAdrStreet"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// As with the Guid columns, a DateTime value always boxes to non-null. This setter
            /// therefore always stores a date and cannot return the cell to DBNull.
            /// </summary>
            public System.DateTime InspectionDate { get { return (System.DateTime)this["InspectionDate"]; } set { this["InspectionDate"] = (object)value ?? DBNull.Value; } }
            public string InspectionNo { get { return (string)this["InspectionNo"]; } set { this["InspectionNo"] = (object)value ?? DBNull.Value; } }
            public string Inspector { get { return (string)this["Inspector"]; } set { this["Inspector"] = (object)value ?? DBNull.Value; } }
            public string InspectorFirstName { get { return (string)this["InspectorFirstName"]; } set { this["InspectorFirstName"] = (object)value ?? DBNull.Value; } }
            public string InspectorLastName { get { return (string)this["InspectorLastName"]; } set { this["InspectorLastName"] = (object)value ?? DBNull.Value; } }
            public string Comment { get { return (string)this["Comment"]; } set { this["Comment"] = (object)value ?? DBNull.Value; } }
            public string Recommendation { get { return (string)this["Recommendation"]; } set { this["Recommendation"] = (object)value ?? DBNull.Value; } }
            public string AdditionalInfo { get { return (string)this["AdditionalInfo"]; } set { this["AdditionalInfo"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientNo1 { get { return (string)this["InspectedClientNo1"]; } set { this["InspectedClientNo1"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientNo2 { get { return (string)this["InspectedClientNo2"]; } set { this["InspectedClientNo2"] = (object)value ?? DBNull.Value; } }
            public string InspectionSaison { get { return (string)this["InspectionSaison"]; } set { this["InspectionSaison"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientCountry { get { return (string)this["InspectedClientCountry"]; } set { this["InspectedClientCountry"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientState { get { return (string)this["InspectedClientState"]; } set { this["InspectedClientState"] = (object)value ?? DBNull.Value; } }
            public System.Guid InspectionBodyID { get { return (System.Guid)this["InspectionBodyID"]; } set { this["InspectionBodyID"] = (object)value ?? DBNull.Value; } }
            public string ClientIDs { get { return (string)this["ClientIDs"]; } set { this["ClientIDs"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// bool unboxing from DBNull throws, so a row loaded without this column's value cannot
            /// be read through this property until the flag is set.
            /// </summary>
            public bool InspectionAnnounced { get { return (bool)this["InspectionAnnounced"]; } set { this["InspectionAnnounced"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdditionalInfo { get { return (string)this["InspectedClientAdditionalInfo"]; } set { this["InspectedClientAdditionalInfo"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientEMail { get { return (string)this["InspectedClientEMail"]; } set { this["InspectedClientEMail"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientPhone { get { return (string)this["InspectedClientPhone"]; } set { this["InspectedClientPhone"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientMobile { get { return (string)this["InspectedClientMobile"]; } set { this["InspectedClientMobile"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientHomepage { get { return (string)this["InspectedClientHomepage"]; } set { this["InspectedClientHomepage"] = (object)value ?? DBNull.Value; } }
            public System.DateTime PlannedDate { get { return (System.DateTime)this["PlannedDate"]; } set { this["PlannedDate"] = (object)value ?? DBNull.Value; } }
            public string Regulations { get { return (string)this["Regulations"]; } set { this["Regulations"] = (object)value ?? DBNull.Value; } }
            public string InspectionTypes { get { return (string)this["InspectionTypes"]; } set { this["InspectionTypes"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// For object-typed columns the getter returns the stored object unchanged. An unset
            /// cell therefore comes back as DBNull.Value, not null. A test such as value == null is
            /// false there, while value is DBNull or Convert.IsDBNull(value) detects it.
            /// </summary>
            public object InspectionFrom { get { return (object)this["InspectionFrom"]; } set { this["InspectionFrom"] = (object)value ?? DBNull.Value; } }
            public object InspectionFromTime { get { return (object)this["InspectionFromTime"]; } set { this["InspectionFromTime"] = (object)value ?? DBNull.Value; } }
            public object InspectionTo { get { return (object)this["InspectionTo"]; } set { this["InspectionTo"] = (object)value ?? DBNull.Value; } }
            public object InspectionToTime { get { return (object)this["InspectionToTime"]; } set { this["InspectionToTime"] = (object)value ?? DBNull.Value; } }
            public object InspectionDuration { get { return (object)this["InspectionDuration"]; } set { this["InspectionDuration"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Holds the checklist lines of an inspection order: 18 columns, ordinals 0 to 17 in the
        /// order added. As with the other tables in this set, no key or relation is declared.
        /// </summary>
        public class ChecklistDataTable : DataTable
        {
            public ChecklistDataTable() : base("Checklist")
            {
                this.Columns.Add("InspectionOrderID", typeof(System.Guid));
                this.Columns.Add("InspectionService", typeof(string));
                this.Columns.Add("NotInspected", typeof(bool));
                // Type is a typed int column, so the table converts assigned values to Int32 where
                // it can and rejects those it cannot. A missing value still reads as DBNull, and
                // the typed getter then throws.
                this.Columns.Add("Type", typeof(int));
                // Depth, Code, ChecklistPointID, Ordering and OrderingChapter are typed object and
                // keep whatever value the loader supplies. Comparing them across rows or tables
                // depends on the runtime types stored, not on a declared column type.
                this.Columns.Add("Depth", typeof(object));
                this.Columns.Add("Code", typeof(object));
                this.Columns.Add("Text", typeof(string));
                this.Columns.Add("Name", typeof(string));
                this.Columns.Add("Description", typeof(string));
                this.Columns.Add("Comment", typeof(string));
                this.Columns.Add("InspectionType", typeof(string));
                this.Columns.Add("Regulation", typeof(string));
                // ChecklistPointID is object here but Guid in ChecklistAltCodeDataTable. A boxed
                // Guid stored here still compares equal, by Equals, to the Guid held there, so the
                // two tables can be matched by value.
                this.Columns.Add("ChecklistPointID", typeof(object));
                this.Columns.Add("Criteria", typeof(string));
                this.Columns.Add("NameChecklist", typeof(string));
                this.Columns.Add("Ordering", typeof(object));
                this.Columns.Add("Chapter", typeof(string));
                this.Columns.Add("OrderingChapter", typeof(object));
            }

            /// <summary>
            /// Same flow as NewEntryPageRow. The cast holds because NewRowFromBuilder below builds
            /// ChecklistRow, and the row stays detached until AddChecklistRow.
            /// </summary>
            public ChecklistRow NewChecklistRow() { return (ChecklistRow)this.NewRow(); }
            /// <summary>
            /// Without a key, the same checklist point may be added several times, and each
            /// addition becomes a separate report line.
            /// </summary>
            public void AddChecklistRow(ChecklistRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(ChecklistRow); }
            /// <summary>
            /// Ensures rows created by loading are ChecklistRow as well, so code that casts any row
            /// of this table keeps working.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ChecklistRow(builder); }
        }

        public class ChecklistRow : DataRow
        {
            internal ChecklistRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Unboxes the stored value, so the getter throws InvalidCastException on DBNull. The
            /// setter always stores the Guid, because the boxed value is never null.
            /// </summary>
            public System.Guid InspectionOrderID { get { return (System.Guid)this["InspectionOrderID"]; } set { this["InspectionOrderID"] = (object)value ?? DBNull.Value; } }
            public string InspectionService { get { return (string)this["InspectionService"]; } set { this["InspectionService"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// NotInspected has no default. A new row reads as DBNull, and this getter throws until
            /// the flag is set explicitly to true or false.
            /// </summary>
            public bool NotInspected { get { return (bool)this["NotInspected"]; } set { this["NotInspected"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Type unboxes to int, so the getter throws while the cell is DBNull, and also if a
            /// non-int object was stored through the indexer.
            /// </summary>
            public int Type { get { return (int)this["Type"]; } set { this["Type"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Returns DBNull.Value, not null, while Depth is unset.
            /// </summary>
            public object Depth { get { return (object)this["Depth"]; } set { this["Depth"] = (object)value ?? DBNull.Value; } }
            public object Code { get { return (object)this["Code"]; } set { this["Code"] = (object)value ?? DBNull.Value; } }
            public string Text { get { return (string)this["Text"]; } set { this["Text"] = (object)value ?? DBNull.Value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = (object)value ?? DBNull.Value; } }
            public string Description { get { return (string)this["Description"]; } set { this["Description"] = (object)value ?? DBNull.Value; } }
            public string Comment { get { return (string)this["Comment"]; } set { this["Comment"] = (object)value ?? DBNull.Value; } }
            public string InspectionType { get { return (string)this["InspectionType"]; } set { this["InspectionType"] = (object)value ?? DBNull.Value; } }
            public string Regulation { get { return (string)this["Regulation"]; } set { this["Regulation"] = (object)value ?? DBNull.Value; } }
            public object ChecklistPointID { get { return (object)this["ChecklistPointID"]; } set { this["ChecklistPointID"] = (object)value ?? DBNull.Value; } }
            public string Criteria { get { return (string)this["Criteria"]; } set { this["Criteria"] = (object)value ?? DBNull.Value; } }
            public string NameChecklist { get { return (string)this["NameChecklist"]; } set { this["NameChecklist"] = (object)value ?? DBNull.Value; } }
            public object Ordering { get { return (object)this["Ordering"]; } set { this["Ordering"] = (object)value ?? DBNull.Value; } }
            public string Chapter { get { return (string)this["Chapter"]; } set { this["Chapter"] = (object)value ?? DBNull.Value; } }
            public object OrderingChapter { get { return (object)this["OrderingChapter"]; } set { this["OrderingChapter"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Lists people per inspection order. It has four columns, with InspectionOrderID first. No
        /// key is declared, so one order may have any number of person rows, including identical
        /// ones.
        /// </summary>
        public class EntryPagePersonsDataTable : DataTable
        {
            public EntryPagePersonsDataTable() : base("EntryPagePersons")
            {
                this.Columns.Add("InspectionOrderID", typeof(System.Guid));
                this.Columns.Add("Person", typeof(string));
                this.Columns.Add("ExtendedFunction", typeof(string));
                this.Columns.Add("Function", typeof(string));
            }

            /// <summary>
            /// Creates a detached EntryPagePersonsRow whose four cells start as DBNull.
            /// AddEntryPagePersonsRow attaches it.
            /// </summary>
            public EntryPagePersonsRow NewEntryPagePersonsRow() { return (EntryPagePersonsRow)this.NewRow(); }
            public void AddEntryPagePersonsRow(EntryPagePersonsRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(EntryPagePersonsRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EntryPagePersonsRow(builder); }
        }

        /// <summary>
        /// Same access pattern as the other row classes. Text properties store DBNull for null and
        /// throw on read while the cell is DBNull.
        /// </summary>
        public class EntryPagePersonsRow : DataRow
        {
            internal EntryPagePersonsRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Throws InvalidCastException while unset, so each person row needs InspectionOrderID
            /// before it is read through this property.
            /// </summary>
            public System.Guid InspectionOrderID { get { return (System.Guid)this["InspectionOrderID"]; } set { this["InspectionOrderID"] = (object)value ?? DBNull.Value; } }
            public string Person { get { return (string)this["Person"]; } set { this["Person"] = (object)value ?? DBNull.Value; } }
            public string ExtendedFunction { get { return (string)this["ExtendedFunction"]; } set { this["ExtendedFunction"] = (object)value ?? DBNull.Value; } }
            public string Function { get { return (string)this["Function"]; } set { this["Function"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Maps a checklist point to a code: ChecklistPointID as Guid, CodeID as int, and CodeName
        /// and Code as strings. Here Code is a typed string column, while Code in Checklist is
        /// typed object.
        /// </summary>
        public class ChecklistAltCodeDataTable : DataTable
        {
            public ChecklistAltCodeDataTable() : base("ChecklistAltCode")
            {
                this.Columns.Add("ChecklistPointID", typeof(System.Guid));
                // CodeID is a typed int column. Unset rows throw when read through the CodeID
                // property.
                this.Columns.Add("CodeID", typeof(int));
                this.Columns.Add("CodeName", typeof(string));
                this.Columns.Add("Code", typeof(string));
            }

            /// <summary>
            /// Returns a detached ChecklistAltCodeRow, ready to be filled and passed to
            /// AddChecklistAltCodeRow.
            /// </summary>
            public ChecklistAltCodeRow NewChecklistAltCodeRow() { return (ChecklistAltCodeRow)this.NewRow(); }
            public void AddChecklistAltCodeRow(ChecklistAltCodeRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(ChecklistAltCodeRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ChecklistAltCodeRow(builder); }
        }

        /// <summary>
        /// Accessors follow the shared pattern: value-type getters throw on DBNull, and string
        /// setters turn null into DBNull.
        /// </summary>
        public class ChecklistAltCodeRow : DataRow
        {
            internal ChecklistAltCodeRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The Guid setter cannot clear the cell, because the boxed Guid is never null.
            /// </summary>
            public System.Guid ChecklistPointID { get { return (System.Guid)this["ChecklistPointID"]; } set { this["ChecklistPointID"] = (object)value ?? DBNull.Value; } }
            public int CodeID { get { return (int)this["CodeID"]; } set { this["CodeID"] = (object)value ?? DBNull.Value; } }
            public string CodeName { get { return (string)this["CodeName"]; } set { this["CodeName"] = (object)value ?? DBNull.Value; } }
            public string Code { get { return (string)this["Code"]; } set { this["Code"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Has the same four-column layout as ChecklistAltCode and MeasureAltCode. Only the first
        /// column differs: DeviationID, which the Deviation table also carries as a typed Guid
        /// column.
        /// </summary>
        public class DeviationAltCodeDataTable : DataTable
        {
            public DeviationAltCodeDataTable() : base("DeviationAltCode")
            {
                this.Columns.Add("DeviationID", typeof(System.Guid));
                this.Columns.Add("CodeID", typeof(int));
                this.Columns.Add("CodeName", typeof(string));
                this.Columns.Add("Code", typeof(string));
            }

            /// <summary>
            /// Same detached-row flow as the other New…Row methods.
            /// </summary>
            public DeviationAltCodeRow NewDeviationAltCodeRow() { return (DeviationAltCodeRow)this.NewRow(); }
            public void AddDeviationAltCodeRow(DeviationAltCodeRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(DeviationAltCodeRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DeviationAltCodeRow(builder); }
        }

        /// <summary>
        /// Mirrors ChecklistAltCodeRow, with DeviationID in place of ChecklistPointID.
        /// </summary>
        public class DeviationAltCodeRow : DataRow
        {
            internal DeviationAltCodeRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Throws on read until set. Assigning Guid.Empty stores an actual Guid, not DBNull.
            /// </summary>
            public System.Guid DeviationID { get { return (System.Guid)this["DeviationID"]; } set { this["DeviationID"] = (object)value ?? DBNull.Value; } }
            public int CodeID { get { return (int)this["CodeID"]; } set { this["CodeID"] = (object)value ?? DBNull.Value; } }
            public string CodeName { get { return (string)this["CodeName"]; } set { this["CodeName"] = (object)value ?? DBNull.Value; } }
            public string Code { get { return (string)this["Code"]; } set { this["Code"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Has the same layout as the other two code tables, keyed by MeasureID.
        /// Deviation.MeasureID carries the same column name with the typed Guid column type.
        /// </summary>
        public class MeasureAltCodeDataTable : DataTable
        {
            public MeasureAltCodeDataTable() : base("MeasureAltCode")
            {
                this.Columns.Add("MeasureID", typeof(System.Guid));
                this.Columns.Add("CodeID", typeof(int));
                this.Columns.Add("CodeName", typeof(string));
                this.Columns.Add("Code", typeof(string));
            }

            /// <summary>
            /// Creates a detached MeasureAltCodeRow. AddMeasureAltCodeRow attaches it.
            /// </summary>
            public MeasureAltCodeRow NewMeasureAltCodeRow() { return (MeasureAltCodeRow)this.NewRow(); }
            public void AddMeasureAltCodeRow(MeasureAltCodeRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(MeasureAltCodeRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MeasureAltCodeRow(builder); }
        }

        /// <summary>
        /// Same accessor rules as the other code-table rows.
        /// </summary>
        public class MeasureAltCodeRow : DataRow
        {
            internal MeasureAltCodeRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The Guid getter throws on DBNull, and the setter always stores a Guid.
            /// </summary>
            public System.Guid MeasureID { get { return (System.Guid)this["MeasureID"]; } set { this["MeasureID"] = (object)value ?? DBNull.Value; } }
            public int CodeID { get { return (int)this["CodeID"]; } set { this["CodeID"] = (object)value ?? DBNull.Value; } }
            public string CodeName { get { return (string)this["CodeName"]; } set { this["CodeName"] = (object)value ?? DBNull.Value; } }
            public string Code { get { return (string)this["Code"]; } set { this["Code"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Has the columns of EntryPagePersons plus CoAuditor at ordinal 1. Person,
        /// ExtendedFunction and Function therefore sit at ordinals 2 to 4 here but 1 to 3 in
        /// EntryPagePersons. Code that reads by ordinal cannot treat the two tables alike.
        /// </summary>
        public class EntryPageAccompanimentDataTable : DataTable
        {
            public EntryPageAccompanimentDataTable() : base("EntryPageAccompaniment")
            {
                this.Columns.Add("InspectionOrderID", typeof(System.Guid));
                // CoAuditor is typed object, so it takes any value without conversion and reads
                // back as DBNull.Value when unset.
                this.Columns.Add("CoAuditor", typeof(object));
                this.Columns.Add("Person", typeof(string));
                this.Columns.Add("ExtendedFunction", typeof(string));
                this.Columns.Add("Function", typeof(string));
            }

            /// <summary>
            /// Returns a detached row with all five cells DBNull, until
            /// AddEntryPageAccompanimentRow attaches it.
            /// </summary>
            public EntryPageAccompanimentRow NewEntryPageAccompanimentRow() { return (EntryPageAccompanimentRow)this.NewRow(); }
            public void AddEntryPageAccompanimentRow(EntryPageAccompanimentRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(EntryPageAccompanimentRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EntryPageAccompanimentRow(builder); }
        }

        /// <summary>
        /// Same accessor pattern as EntryPagePersonsRow, with the extra CoAuditor property.
        /// </summary>
        public class EntryPageAccompanimentRow : DataRow
        {
            internal EntryPageAccompanimentRow(DataRowBuilder builder) : base(builder) { }
            public System.Guid InspectionOrderID { get { return (System.Guid)this["InspectionOrderID"]; } set { this["InspectionOrderID"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Returns the stored object unchanged, which is DBNull.Value rather than null while
            /// unset.
            /// </summary>
            public object CoAuditor { get { return (object)this["CoAuditor"]; } set { this["CoAuditor"] = (object)value ?? DBNull.Value; } }
            public string Person { get { return (string)this["Person"]; } set { this["Person"] = (object)value ?? DBNull.Value; } }
            public string ExtendedFunction { get { return (string)this["ExtendedFunction"]; } set { this["ExtendedFunction"] = (object)value ?? DBNull.Value; } }
            public string Function { get { return (string)this["Function"]; } set { this["Function"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Has 21 columns and no ID column. 19 are typed object, while ResponsibleFunction is a
        /// string and Repetition a bool. No key exists, so rows cannot be tied back to other tables
        /// by an ID in this set.
        /// </summary>
        public class SanctionsDataTable : DataTable
        {
            public SanctionsDataTable() : base("Sanctions")
            {
                // Deadline, MaxDate, TimeLimit and LimitName are typed object here, whereas
                // Deviation types TimeLimit as int and LimitName as string. Values copied from
                // Deviation keep their runtime type, and the object column does not convert them.
                this.Columns.Add("Deadline", typeof(object));
                this.Columns.Add("MaxDate", typeof(object));
                this.Columns.Add("TimeLimit", typeof(object));
                this.Columns.Add("LimitName", typeof(object));
                this.Columns.Add("InspectionService", typeof(object));
                this.Columns.Add("InspectionType", typeof(object));
                this.Columns.Add("Result", typeof(object));
                this.Columns.Add("CriteriaType", typeof(object));
                this.Columns.Add("CodeCategory", typeof(object));
                this.Columns.Add("Category", typeof(object));
                this.Columns.Add("PointCode", typeof(object));
                this.Columns.Add("PointText", typeof(object));
                this.Columns.Add("DeviationCode", typeof(object));
                this.Columns.Add("DeviationText", typeof(object));
                this.Columns.Add("MeasureCode", typeof(object));
                this.Columns.Add("MeasureText", typeof(object));
                this.Columns.Add("Sanction", typeof(object));
                this.Columns.Add("Comment", typeof(object));
                this.Columns.Add("ResponsibleMeasure", typeof(object));
                // ResponsibleFunction is the one string column in this table. Its getter throws on
                // DBNull, while the object columns return DBNull.Value.
                this.Columns.Add("ResponsibleFunction", typeof(string));
                // Repetition is a bool with no default, so it reads as DBNull until set.
                this.Columns.Add("Repetition", typeof(bool));
            }

            /// <summary>
            /// Creates a detached SanctionsRow with every cell DBNull.
            /// </summary>
            public SanctionsRow NewSanctionsRow() { return (SanctionsRow)this.NewRow(); }
            public void AddSanctionsRow(SanctionsRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(SanctionsRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SanctionsRow(builder); }
        }

        /// <summary>
        /// Most properties here are object. Their getters never throw on unset cells and return
        /// DBNull.Value instead, but they give no type to the caller.
        /// </summary>
        public class SanctionsRow : DataRow
        {
            internal SanctionsRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Returns DBNull.Value while unset. The stored value may be any type, since the column
            /// is typed object.
            /// </summary>
            public object Deadline { get { return (object)this["Deadline"]; } set { this["Deadline"] = (object)value ?? DBNull.Value; } }
            public object MaxDate { get { return (object)this["MaxDate"]; } set { this["MaxDate"] = (object)value ?? DBNull.Value; } }
            public object TimeLimit { get { return (object)this["TimeLimit"]; } set { this["TimeLimit"] = (object)value ?? DBNull.Value; } }
            public object LimitName { get { return (object)this["LimitName"]; } set { this["LimitName"] = (object)value ?? DBNull.Value; } }
            public object InspectionService { get { return (object)this["InspectionService"]; } set { this["InspectionService"] = (object)value ?? DBNull.Value; } }
            public object InspectionType { get { return (object)this["InspectionType"]; } set { this["InspectionType"] = (object)value ?? DBNull.Value; } }
            public object Result { get { return (object)this["Result"]; } set { this["Result"] = (object)value ?? DBNull.Value; } }
            public object CriteriaType { get { return (object)this["CriteriaType"]; } set { this["CriteriaType"] = (object)value ?? DBNull.Value; } }
            public object CodeCategory { get { return (object)this["CodeCategory"]; } set { this["CodeCategory"] = (object)value ?? DBNull.Value; } }
            public object Category { get { return (object)this["Category"]; } set { this["Category"] = (object)value ?? DBNull.Value; } }
            public object PointCode { get { return (object)this["PointCode"]; } set { this["PointCode"] = (object)value ?? DBNull.Value; } }
            public object PointText { get { return (object)this["PointText"]; } set { this["PointText"] = (object)value ?? DBNull.Value; } }
            public object DeviationCode { get { return (object)this["DeviationCode"]; } set { this["DeviationCode"] = (object)value ?? DBNull.Value; } }
            public object DeviationText { get { return (object)this["DeviationText"]; } set { this["DeviationText"] = (object)value ?? DBNull.Value; } }
            public object MeasureCode { get { return (object)this["MeasureCode"]; } set { this["MeasureCode"] = (object)value ?? DBNull.Value; } }
            public object MeasureText { get { return (object)this["MeasureText"]; } set { this["MeasureText"] = (object)value ?? DBNull.Value; } }
            public object Sanction { get { return (object)this["Sanction"]; } set { this["Sanction"] = (object)value ?? DBNull.Value; } }
            public object Comment { get { return (object)this["Comment"]; } set { this["Comment"] = (object)value ?? DBNull.Value; } }
            public object ResponsibleMeasure { get { return (object)this["ResponsibleMeasure"]; } set { this["ResponsibleMeasure"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Unlike the object properties around it, this getter throws InvalidCastException
            /// while the cell is DBNull.
            /// </summary>
            public string ResponsibleFunction { get { return (string)this["ResponsibleFunction"]; } set { this["ResponsibleFunction"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// bool unboxing throws on DBNull, so unset Repetition cells cannot be read through
            /// this property.
            /// </summary>
            public bool Repetition { get { return (bool)this["Repetition"]; } set { this["Repetition"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Registered as InspectionTimes in the set. This constructor adds no columns, so rows
        /// created here carry no cell values.
        /// </summary>
        public class InspectionTimesDataTable : DataTable
        {
            /// <summary>
            /// Only the table name is set, which leaves the column collection empty.
            /// </summary>
            public InspectionTimesDataTable() : base("InspectionTimes")
            {
            }

            /// <summary>
            /// NewRow still works with no columns and returns a detached InspectionTimesRow.
            /// </summary>
            public InspectionTimesRow NewInspectionTimesRow() { return (InspectionTimesRow)this.NewRow(); }
            /// <summary>
            /// Adding a row to a table without columns succeeds. The row simply holds no data.
            /// </summary>
            public void AddInspectionTimesRow(InspectionTimesRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(InspectionTimesRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new InspectionTimesRow(builder); }
        }

        /// <summary>
        /// Has only the builder constructor and no typed properties, matching the empty column set
        /// of its table.
        /// </summary>
        public class InspectionTimesRow : DataRow
        {
            /// <summary>
            /// The constructor is internal, so rows come only from InspectionTimesDataTable.
            /// </summary>
            internal InspectionTimesRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>
        /// Has five columns: GroupID and GroupST as typed int, Name and MainGroups as object, and
        /// ShowPersonTab as bool. No key is declared, so duplicate GroupID values are accepted.
        /// </summary>
        public class FreeGroupsDataTable : DataTable
        {
            public FreeGroupsDataTable() : base("FreeGroups")
            {
                // GroupID and GroupST are typed int, so assigned values are converted to Int32 or
                // rejected by the table.
                this.Columns.Add("GroupID", typeof(int));
                this.Columns.Add("GroupST", typeof(int));
                this.Columns.Add("Name", typeof(object));
                this.Columns.Add("MainGroups", typeof(object));
                // ShowPersonTab has no default and reads as DBNull until it is set.
                this.Columns.Add("ShowPersonTab", typeof(bool));
            }

            /// <summary>
            /// Returns a detached FreeGroupsRow. AddFreeGroupsRow attaches it.
            /// </summary>
            public FreeGroupsRow NewFreeGroupsRow() { return (FreeGroupsRow)this.NewRow(); }
            public void AddFreeGroupsRow(FreeGroupsRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(FreeGroupsRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new FreeGroupsRow(builder); }
        }

        /// <summary>
        /// Same accessors as the other rows: the int and bool getters throw on DBNull, and the
        /// object getters return DBNull.Value.
        /// </summary>
        public class FreeGroupsRow : DataRow
        {
            internal FreeGroupsRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The unbox to int throws while GroupID is DBNull.
            /// </summary>
            public int GroupID { get { return (int)this["GroupID"]; } set { this["GroupID"] = (object)value ?? DBNull.Value; } }
            public int GroupST { get { return (int)this["GroupST"]; } set { this["GroupST"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Name is typed object, so it returns whatever was stored, or DBNull.Value when unset.
            /// </summary>
            public object Name { get { return (object)this["Name"]; } set { this["Name"] = (object)value ?? DBNull.Value; } }
            public object MainGroups { get { return (object)this["MainGroups"]; } set { this["MainGroups"] = (object)value ?? DBNull.Value; } }
            public bool ShowPersonTab { get { return (bool)this["ShowPersonTab"]; } set { this["ShowPersonTab"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Holds deviations and measures, with 18 columns in ordinals 0 to 17. DeviationID and
        /// MeasureID share names with the first columns of DeviationAltCode and MeasureAltCode.
        /// ChecklistPointID is object, as in Checklist. No relations are declared, so these links
        /// exist only by matching values.
        /// </summary>
        public class DeviationDataTable : DataTable
        {
            public DeviationDataTable() : base("Deviation")
            {
                // ChecklistPointID is typed object here and in Checklist, but Guid in
                // ChecklistAltCode.
                this.Columns.Add("ChecklistPointID", typeof(object));
                this.Columns.Add("DeviationID", typeof(System.Guid));
                // MeasureID is a typed Guid, so a deviation row without a measure reads as DBNull,
                // and its typed getter throws.
                this.Columns.Add("MeasureID", typeof(System.Guid));
                this.Columns.Add("CodeDeviation", typeof(string));
                this.Columns.Add("Deviation", typeof(string));
                this.Columns.Add("Selected", typeof(object));
                this.Columns.Add("Sanction", typeof(string));
                this.Columns.Add("CodeMeasure", typeof(string));
                this.Columns.Add("Measure", typeof(string));
                this.Columns.Add("Repetition", typeof(bool));
                // TimeLimit is a typed int here, while Sanctions stores TimeLimit as object.
                this.Columns.Add("TimeLimit", typeof(int));
                this.Columns.Add("LimitName", typeof(string));
                this.Columns.Add("DateDeviation", typeof(object));
                this.Columns.Add("DeviationStatusID", typeof(object));
                this.Columns.Add("MaxDate", typeof(object));
                this.Columns.Add("Function", typeof(string));
                this.Columns.Add("Comment", typeof(string));
                // ResultID is a typed int column, so unset cells throw when read through ResultID.
                this.Columns.Add("ResultID", typeof(int));
            }

            /// <summary>
            /// Returns a detached DeviationRow with all 18 cells DBNull, until AddDeviationRow
            /// attaches it.
            /// </summary>
            public DeviationRow NewDeviationRow() { return (DeviationRow)this.NewRow(); }
            public void AddDeviationRow(DeviationRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(DeviationRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DeviationRow(builder); }
        }

        /// <summary>
        /// Mixes typed and object properties. The Guid, int, bool and string getters throw on
        /// DBNull, while ChecklistPointID, Selected, DateDeviation, DeviationStatusID and MaxDate
        /// return DBNull.Value.
        /// </summary>
        public class DeviationRow : DataRow
        {
            internal DeviationRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Returns the stored object or DBNull.Value, never throwing on an unset cell.
            /// </summary>
            public object ChecklistPointID { get { return (object)this["ChecklistPointID"]; } set { this["ChecklistPointID"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// The Guid getter throws on DBNull, and the setter always stores the Guid it is given.
            /// </summary>
            public System.Guid DeviationID { get { return (System.Guid)this["DeviationID"]; } set { this["DeviationID"] = (object)value ?? DBNull.Value; } }
            public System.Guid MeasureID { get { return (System.Guid)this["MeasureID"]; } set { this["MeasureID"] = (object)value ?? DBNull.Value; } }
            public string CodeDeviation { get { return (string)this["CodeDeviation"]; } set { this["CodeDeviation"] = (object)value ?? DBNull.Value; } }
            public string Deviation { get { return (string)this["Deviation"]; } set { this["Deviation"] = (object)value ?? DBNull.Value; } }
            public object Selected { get { return (object)this["Selected"]; } set { this["Selected"] = (object)value ?? DBNull.Value; } }
            public string Sanction { get { return (string)this["Sanction"]; } set { this["Sanction"] = (object)value ?? DBNull.Value; } }
            public string CodeMeasure { get { return (string)this["CodeMeasure"]; } set { this["CodeMeasure"] = (object)value ?? DBNull.Value; } }
            public string Measure { get { return (string)this["Measure"]; } set { this["Measure"] = (object)value ?? DBNull.Value; } }
            public bool Repetition { get { return (bool)this["Repetition"]; } set { this["Repetition"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// The unbox to int throws while TimeLimit is DBNull. Check IsNull("TimeLimit") first
            /// when the limit is optional.
            /// </summary>
            public int TimeLimit { get { return (int)this["TimeLimit"]; } set { this["TimeLimit"] = (object)value ?? DBNull.Value; } }
            public string LimitName { get { return (string)this["LimitName"]; } set { this["LimitName"] = (object)value ?? DBNull.Value; } }
            public object DateDeviation { get { return (object)this["DateDeviation"]; } set { this["DateDeviation"] = (object)value ?? DBNull.Value; } }
            public object DeviationStatusID { get { return (object)this["DeviationStatusID"]; } set { this["DeviationStatusID"] = (object)value ?? DBNull.Value; } }
            public object MaxDate { get { return (object)this["MaxDate"]; } set { this["MaxDate"] = (object)value ?? DBNull.Value; } }
            public string Function { get { return (string)this["Function"]; } set { this["Function"] = (object)value ?? DBNull.Value; } }
            public string Comment { get { return (string)this["Comment"]; } set { this["Comment"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Throws InvalidCastException on DBNull, like the other typed int properties.
            /// </summary>
            public int ResultID { get { return (int)this["ResultID"]; } set { this["ResultID"] = (object)value ?? DBNull.Value; } }
        }
    }
}
