// Typed report DataSet IxberaKontrollBerichtDatasource, its tables and columns as the report loader fills them.
using System;
using System.Data;

namespace Ecert.Onsite.Modules.InspectionOrder.ReportDatasources
{
    public partial class IxberaKontrollBerichtDatasource : DataSet
    {
        public IxberaKontrollBerichtDatasource()
        {
            // DataSetName is the root element name the DataSet uses when it is written with
            // WriteXml or WriteXmlSchema. It is independent of the table names, so renaming it
            // does not change how any table is looked up in Tables.
            this.DataSetName = "IxberaKontrollBerichtDatasource";
            // The assignment inside the Add call puts one instance both in the property and in
            // Tables. Filling EntryPage therefore fills Tables["EntryPage"], and there is no
            // second copy to keep in step. The order of these Add calls fixes positions: Tables[0]
            // is EntryPage and Tables[15] is Deviation, so code that indexes Tables by number
            // depends on this order. Adding a second table under a name already present throws
            // DuplicateNameException, so any new table needs a name of its own.
            this.Tables.Add(this.EntryPage = new EntryPageDataTable());
            this.Tables.Add(this.Addresses = new AddressesDataTable());
            this.Tables.Add(this.GeneralCompanyData = new GeneralCompanyDataDataTable());
            this.Tables.Add(this.Services = new ServicesDataTable());
            this.Tables.Add(this.EntryPagePersons = new EntryPagePersonsDataTable());
            this.Tables.Add(this.EntryPageAccompaniment = new EntryPageAccompanimentDataTable());
            // Sanctions and SanctionsHistory are registered as two separate tables even though
            // their schemas match. Rows in one never appear in the other unless a caller copies
            // them.
            this.Tables.Add(this.Sanctions = new SanctionsDataTable());
            this.Tables.Add(this.SanctionsHistory = new SanctionsHistoryDataTable());
            this.Tables.Add(this.ConfirmationMethod = new ConfirmationMethodDataTable());
            this.Tables.Add(this.ClientGroups = new ClientGroupsDataTable());
            // WorkingTimeDates is added before WorkingTime. Both start empty, and nothing in this
            // constructor connects their EmployeeID or Date columns: no DataRelation, key or
            // constraint is declared for any table here. Rows that belong together are matched
            // only by the code that reads them, by comparing values such as EmployeeID.
            this.Tables.Add(this.WorkingTimeDates = new WorkingTimeDatesDataTable());
            this.Tables.Add(this.WorkingTime = new WorkingTimeDataTable());
            this.Tables.Add(this.Responsibilities = new ResponsibilitiesDataTable());
            this.Tables.Add(this.ResponsibilityServices = new ResponsibilityServicesDataTable());
            this.Tables.Add(this.Checklist = new ChecklistDataTable());
            // Deviation is the last of the sixteen tables created here. After the constructor
            // returns, every property below refers to an empty table with its columns already
            // defined.
            this.Tables.Add(this.Deviation = new DeviationDataTable());
        }

        /// <summary>
        /// The constructor sets these table properties once. Their private setters let outside code
        /// fill, clear and read each table but not replace it. To reload, a caller empties the
        /// existing tables, for example with Clear on the DataSet, and keeps the same instances
        /// that sit in Tables.
        /// </summary>
        public EntryPageDataTable EntryPage { get; private set; }
        public AddressesDataTable Addresses { get; private set; }
        public GeneralCompanyDataDataTable GeneralCompanyData { get; private set; }
        public ServicesDataTable Services { get; private set; }
        public EntryPagePersonsDataTable EntryPagePersons { get; private set; }
        public EntryPageAccompanimentDataTable EntryPageAccompaniment { get; private set; }
        public SanctionsDataTable Sanctions { get; private set; }
        public SanctionsHistoryDataTable SanctionsHistory { get; private set; }
        public ConfirmationMethodDataTable ConfirmationMethod { get; private set; }
        public ClientGroupsDataTable ClientGroups { get; private set; }
        public WorkingTimeDatesDataTable WorkingTimeDates { get; private set; }
        public WorkingTimeDataTable WorkingTime { get; private set; }
        public ResponsibilitiesDataTable Responsibilities { get; private set; }
        public ResponsibilityServicesDataTable ResponsibilityServices { get; private set; }
        public ChecklistDataTable Checklist { get; private set; }
        public DeviationDataTable Deviation { get; private set; }

        /// <summary>
        /// Typed table whose constructor alone defines the schema. Each Columns.Add call creates a
        /// DataColumn with default settings: it allows DBNull, has no default value and is not
        /// unique. A fresh row therefore holds DBNull in all 47 columns until a value is set.
        /// </summary>
        public class EntryPageDataTable : DataTable
        {
            /// <summary>
            /// The name passed to the base constructor becomes TableName, the key under which
            /// Tables["EntryPage"] finds this table. It must stay unique within the DataSet.
            /// </summary>
            public EntryPageDataTable() : base("EntryPage")
            {
                // The column names added here are the exact strings the row properties below use
                // with the indexer. Renaming a column without renaming the matching string in the
                // property makes that property throw ArgumentException, because the column is no
                // longer found.
                this.Columns.Add("InspectionOrderID", typeof(System.Guid));
                this.Columns.Add("InspectedClient", typeof(string));
                this.Columns.Add("InspectedClientAdrCity", typeof(string));
                this.Columns.Add("InspectedClientAdrCountryCode", typeof(string));
                this.Columns.Add("InspectedClientAdrPostal", typeof(string));
                this.Columns.Add("InspectedClientAdrStreet", typeof(string));
                this.Columns.Add("InspectedClientAdrStreet2", typeof(string));
                // A DateTime column stores System.DateTime values. A value assigned through the
                // indexer is converted to DateTime by the column, or rejected with
                // ArgumentException when it cannot be converted.
                this.Columns.Add("InspectionDate", typeof(System.DateTime));
                this.Columns.Add("InspectionNo", typeof(string));
                this.Columns.Add("Inspector", typeof(string));
                this.Columns.Add("InspectorLastname", typeof(string));
                this.Columns.Add("InspectorFirstname", typeof(string));
                this.Columns.Add("Comment", typeof(string));
                this.Columns.Add("Recommendation", typeof(string));
                this.Columns.Add("AdditionalInfo", typeof(string));
                // InspectedClientNo1 and InspectedClientNo2 are two independent string columns;
                // nothing here requires either to be set or makes them differ.
                this.Columns.Add("InspectedClientNo1", typeof(string));
                this.Columns.Add("InspectedClientNo2", typeof(string));
                this.Columns.Add("InspectionSaison", typeof(string));
                this.Columns.Add("InspectedClientCountry", typeof(string));
                this.Columns.Add("InspectedClientState", typeof(string));
                // InspectionBodyID and InspectionBody are set separately, and nothing checks that
                // the name belongs to the ID. The same pair of columns also exists in the Services
                // table.
                this.Columns.Add("InspectionBodyID", typeof(System.Guid));
                this.Columns.Add("InspectionBody", typeof(string));
                this.Columns.Add("ClientIDs", typeof(string));
                // A bool column has three states on a row: true, false, or DBNull when it was
                // never set. Only the first two can be read through the typed property.
                this.Columns.Add("InspectionAnnounced", typeof(bool));
                this.Columns.Add("InspectedClientAdditionalInfo", typeof(string));
                // InspectedClientEMail and InspectedClientMail are distinct column names with
                // separate properties, so writing one leaves the other unchanged.
                this.Columns.Add("InspectedClientEMail", typeof(string));
                this.Columns.Add("InspectedClientAdrMunicipality", typeof(string));
                this.Columns.Add("InspectedClientAdrDistrict", typeof(string));
                this.Columns.Add("InspectedClientAdrName", typeof(string));
                this.Columns.Add("InspectedClientAdrType", typeof(string));
                this.Columns.Add("InspectedClientAdrDeliveryType", typeof(string));
                this.Columns.Add("InspectorMobile", typeof(string));
                this.Columns.Add("InspectorPhone", typeof(string));
                this.Columns.Add("InspectorMail", typeof(string));
                this.Columns.Add("InspectorNo", typeof(string));
                this.Columns.Add("InspectedClientPhone", typeof(string));
                this.Columns.Add("InspectedClientMobile", typeof(string));
                this.Columns.Add("InspectedClientMail", typeof(string));
                this.Columns.Add("Regulations", typeof(string));
                this.Columns.Add("InspectionTypes", typeof(string));
                // A column typed as object accepts a value of any type and hands it back
                // unchanged. Whatever type the loader stores, for example a string in one row and
                // a number in another, is what a reader of the row receives.
                this.Columns.Add("InspectedClientZHJA", typeof(object));
                this.Columns.Add("InspectionTypesZHJA", typeof(string));
                // InspectionFrom, InspectionFromTime, InspectionTo, InspectionToTime and
                // InspectionDuration are all object columns filled independently. Nothing here
                // checks that the duration matches the span between the two ends.
                this.Columns.Add("InspectionFrom", typeof(object));
                this.Columns.Add("InspectionFromTime", typeof(object));
                this.Columns.Add("InspectionTo", typeof(object));
                this.Columns.Add("InspectionToTime", typeof(object));
                this.Columns.Add("InspectionDuration", typeof(object));
            }

            /// <summary>
            /// NewRow creates the row through NewRowFromBuilder below, so the cast to EntryPageRow
            /// always succeeds. The returned row is detached: it has this table's columns but is
            /// not in Rows until it is passed to AddEntryPageRow. Values can be set while it is
            /// detached.
            /// </summary>
            public EntryPageRow NewEntryPageRow() { return (EntryPageRow)this.NewRow(); }
            /// <summary>
            /// Rows.Add throws ArgumentNullException for null. It throws ArgumentException for a
            /// row already in this table or for a row created by another table, so each row from
            /// NewEntryPageRow can be added once. After the call the row's RowState is Added.
            /// </summary>
            public void AddEntryPageRow(EntryPageRow row) { this.Rows.Add(row); }
            /// <summary>
            /// DataTable uses this type when it builds arrays of this table's rows, so those arrays
            /// can be cast element by element to EntryPageRow.
            /// </summary>
            protected override Type GetRowType() { return typeof(EntryPageRow); }
            /// <summary>
            /// Every row this table creates goes through this factory, both rows from NewRow and
            /// rows created while data is loaded or imported. That is why each row in Rows can be
            /// cast to EntryPageRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EntryPageRow(builder); }
        }

        /// <summary>
        /// Typed accessors over the row's column indexer, one property per column of
        /// EntryPageDataTable. The getters cast or unbox the stored value, so reading a string,
        /// Guid, DateTime or bool property whose column holds DBNull throws InvalidCastException.
        /// Callers check row.IsNull with the column name first. The setters turn a null reference
        /// into DBNull.Value.
        /// </summary>
        public class EntryPageRow : DataRow
        {
            /// <summary>
            /// The constructor is internal, so code outside the assembly obtains rows only through
            /// the table's NewEntryPageRow or NewRow.
            /// </summary>
            internal EntryPageRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Guid is a value type. Boxing it never yields null, so the "?? DBNull.Value" part
            /// never takes effect and this property cannot clear the column; a caller does that
            /// with row["InspectionOrderID"] = DBNull.Value. The same column name appears in
            /// EntryPagePersons, EntryPageAccompaniment and Checklist, and no relation checks that
            /// the values match.
            /// </summary>
            public System.Guid InspectionOrderID { get { return (System.Guid)this["InspectionOrderID"]; } set { this["InspectionOrderID"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Worked case: row.InspectedClient = null stores DBNull.Value. After that,
            /// row.IsNull("InspectedClient") returns true, and reading row.InspectedClient throws
            /// InvalidCastException instead of returning null. The same holds for every string
            /// property of this row.
            /// </summary>
            public string InspectedClient { get { return (string)this["InspectedClient"]; } set { this["InspectedClient"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdrCity { get { return (string)this["InspectedClientAdrCity"]; } set { this["InspectedClientAdrCity"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdrCountryCode { get { return (string)this["InspectedClientAdrCountryCode"]; } set { this["InspectedClientAdrCountryCode"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdrPostal { get { return (string)this["InspectedClientAdrPostal"]; } set { this["InspectedClientAdrPostal"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdrStreet { get { return (string)this["InspectedClientAdrStreet"]; } set { this["InspectedClientAdrStreet"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdrStreet2 { get { return (string)this["InspectedClientAdrStreet2"]; } set { this["InspectedClientAdrStreet2"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Unboxing DBNull to DateTime throws InvalidCastException, so this getter succeeds
            /// only after InspectionDate has been set on the row.
            /// </summary>
            public System.DateTime InspectionDate { get { return (System.DateTime)this["InspectionDate"]; } set { this["InspectionDate"] = (object)value ?? DBNull.Value; } }
            public string InspectionNo { get { return (string)this["InspectionNo"]; } set { this["InspectionNo"] = (object)value ?? DBNull.Value; } }
            public string Inspector { get { return (string)this["Inspector"]; } set { this["Inspector"] = (object)value ?? DBNull.Value; } }
            public string InspectorLastname { get { return (string)this["InspectorLastname"]; } set { this["InspectorLastname"] = (object)value ?? DBNull.Value; } }
            public string InspectorFirstname { get { return (string)this["InspectorFirstname"]; } set { this["InspectorFirstname"] = (object)value ?? DBNull.Value; } }
            public string Comment { get { return (string)this["Comment"]; } set { this["Comment"] = (object)value ?? DBNull.Value; } }
            public string Recommendation { get { return (string)this["Recommendation"]; } set { this["Recommendation"] = (object)value ?? DBNull.Value; } }
            public string AdditionalInfo { get { return (string)this["AdditionalInfo"]; } set { this["AdditionalInfo"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientNo1 { get { return (string)this["InspectedClientNo1"]; } set { this["InspectedClientNo1"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientNo2 { get { return (string)this["InspectedClientNo2"]; } set { this["InspectedClientNo2"] = (object)value ?? DBNull.Value; } }
            public string InspectionSaison { get { return (string)this["InspectionSaison"]; } set { this["InspectionSaison"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientCountry { get { return (string)this["InspectedClientCountry"]; } set { this["InspectedClientCountry"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientState { get { return (string)this["InspectedClientState"]; } set { this["InspectedClientState"] = (object)value ?? DBNull.Value; } }
            public System.Guid InspectionBodyID { get { return (System.Guid)this["InspectionBodyID"]; } set { this["InspectionBodyID"] = (object)value ?? DBNull.Value; } }
            public string InspectionBody { get { return (string)this["InspectionBody"]; } set { this["InspectionBody"] = (object)value ?? DBNull.Value; } }
            public string ClientIDs { get { return (string)this["ClientIDs"]; } set { this["ClientIDs"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// An unset InspectionAnnounced is DBNull, not false. Reading it then throws, so false
            /// must be stored explicitly when the value is to be read as false.
            /// </summary>
            public bool InspectionAnnounced { get { return (bool)this["InspectionAnnounced"]; } set { this["InspectionAnnounced"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdditionalInfo { get { return (string)this["InspectedClientAdditionalInfo"]; } set { this["InspectedClientAdditionalInfo"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientEMail { get { return (string)this["InspectedClientEMail"]; } set { this["InspectedClientEMail"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdrMunicipality { get { return (string)this["InspectedClientAdrMunicipality"]; } set { this["InspectedClientAdrMunicipality"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdrDistrict { get { return (string)this["InspectedClientAdrDistrict"]; } set { this["InspectedClientAdrDistrict"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdrName { get { return (string)this["InspectedClientAdrName"]; } set { this["InspectedClientAdrName"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdrType { get { return (string)this["InspectedClientAdrType"]; } set { this["InspectedClientAdrType"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientAdrDeliveryType { get { return (string)this["InspectedClientAdrDeliveryType"]; } set { this["InspectedClientAdrDeliveryType"] = (object)value ?? DBNull.Value; } }
            public string InspectorMobile { get { return (string)this["InspectorMobile"]; } set { this["InspectorMobile"] = (object)value ?? DBNull.Value; } }
            public string InspectorPhone { get { return (string)this["InspectorPhone"]; } set { this["InspectorPhone"] = (object)value ?? DBNull.Value; } }
            public string InspectorMail { get { return (string)this["InspectorMail"]; } set { this["InspectorMail"] = (object)value ?? DBNull.Value; } }
            public string InspectorNo { get { return (string)this["InspectorNo"]; } set { this["InspectorNo"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientPhone { get { return (string)this["InspectedClientPhone"]; } set { this["InspectedClientPhone"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientMobile { get { return (string)this["InspectedClientMobile"]; } set { this["InspectedClientMobile"] = (object)value ?? DBNull.Value; } }
            public string InspectedClientMail { get { return (string)this["InspectedClientMail"]; } set { this["InspectedClientMail"] = (object)value ?? DBNull.Value; } }
            public string Regulations { get { return (string)this["Regulations"]; } set { this["Regulations"] = (object)value ?? DBNull.Value; } }
            public string InspectionTypes { get { return (string)this["InspectionTypes"]; } set { this["InspectionTypes"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// For object columns the getter returns the stored object as is. An unset or nulled
            /// column returns DBNull.Value, never null, so a test such as row.InspectedClientZHJA
            /// == null is false for an empty column; "is DBNull" or IsNull gives the right answer.
            /// </summary>
            public object InspectedClientZHJA { get { return (object)this["InspectedClientZHJA"]; } set { this["InspectedClientZHJA"] = (object)value ?? DBNull.Value; } }
            public string InspectionTypesZHJA { get { return (string)this["InspectionTypesZHJA"]; } set { this["InspectionTypesZHJA"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Like InspectedClientZHJA, InspectionFrom and the four object properties after it
            /// return DBNull.Value, not null, when empty, and assigning null stores DBNull.
            /// </summary>
            public object InspectionFrom { get { return (object)this["InspectionFrom"]; } set { this["InspectionFrom"] = (object)value ?? DBNull.Value; } }
            public object InspectionFromTime { get { return (object)this["InspectionFromTime"]; } set { this["InspectionFromTime"] = (object)value ?? DBNull.Value; } }
            public object InspectionTo { get { return (object)this["InspectionTo"]; } set { this["InspectionTo"] = (object)value ?? DBNull.Value; } }
            public object InspectionToTime { get { return (object)this["InspectionToTime"]; } set { this["InspectionToTime"] = (object)value ?? DBNull.Value; } }
            public object InspectionDuration { get { return (object)this["InspectionDuration"]; } set { this["InspectionDuration"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Typed table for address rows, each tied to a person by PersonID. No key or uniqueness is
        /// declared. Several rows can share an AddressID, and several rows for one PersonID can all
        /// have IsDefault true; choosing among them is left to the reader.
        /// </summary>
        public class AddressesDataTable : DataTable
        {
            public AddressesDataTable() : base("Addresses")
            {
                // AddressID and PersonID are Guid columns. Their typed setters, like every
                // value-type setter in this DataSet, can store a value but cannot store DBNull.
                this.Columns.Add("AddressID", typeof(System.Guid));
                this.Columns.Add("PersonID", typeof(System.Guid));
                this.Columns.Add("Street", typeof(string));
                this.Columns.Add("Street2", typeof(string));
                this.Columns.Add("Name", typeof(string));
                this.Columns.Add("Postal", typeof(string));
                this.Columns.Add("City", typeof(string));
                this.Columns.Add("CountryCode", typeof(string));
                this.Columns.Add("Municipality", typeof(string));
                this.Columns.Add("District", typeof(string));
                this.Columns.Add("State", typeof(string));
                this.Columns.Add("Country", typeof(string));
                this.Columns.Add("DeliveryType", typeof(string));
                // AddressType holds text and AddressTypeID holds an int. They are set separately,
                // and nothing here keeps the two consistent.
                this.Columns.Add("AddressType", typeof(string));
                // An int column converts numeric values assigned through the indexer. For example,
                // row["AddressTypeID"] = 3L is stored as the int 3, so the typed getter's unboxing
                // succeeds. A long of 5000000000 does not fit in an int, and the assignment throws
                // ArgumentException.
                this.Columns.Add("AddressTypeID", typeof(int));
                this.Columns.Add("IsDefault", typeof(bool));
                // IsTranslation and Language are independent columns; a row can carry either
                // without the other.
                this.Columns.Add("IsTranslation", typeof(bool));
                this.Columns.Add("Language", typeof(string));
            }

            /// <summary>
            /// Follows the EntryPageDataTable pattern: the cast always holds because
            /// NewRowFromBuilder returns AddressesRow, and the row stays detached until
            /// AddAddressesRow.
            /// </summary>
            public AddressesRow NewAddressesRow() { return (AddressesRow)this.NewRow(); }
            /// <summary>
            /// Rows.Add rejects null, a row already in this table and a row created by another
            /// table.
            /// </summary>
            public void AddAddressesRow(AddressesRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(AddressesRow); }
            /// <summary>
            /// Keeps every row of this table typed as AddressesRow, whichever path created it.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new AddressesRow(builder); }
        }

        /// <summary>
        /// Typed accessors for an Addresses row. Reading any non-object property while its column
        /// is DBNull throws InvalidCastException, and assigning null to a string property stores
        /// DBNull.
        /// </summary>
        public class AddressesRow : DataRow
        {
            internal AddressesRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// A value-type property: "?? DBNull.Value" never applies, so clearing AddressID needs
            /// the indexer with DBNull.Value.
            /// </summary>
            public System.Guid AddressID { get { return (System.Guid)this["AddressID"]; } set { this["AddressID"] = (object)value ?? DBNull.Value; } }
            public System.Guid PersonID { get { return (System.Guid)this["PersonID"]; } set { this["PersonID"] = (object)value ?? DBNull.Value; } }
            public string Street { get { return (string)this["Street"]; } set { this["Street"] = (object)value ?? DBNull.Value; } }
            public string Street2 { get { return (string)this["Street2"]; } set { this["Street2"] = (object)value ?? DBNull.Value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = (object)value ?? DBNull.Value; } }
            public string Postal { get { return (string)this["Postal"]; } set { this["Postal"] = (object)value ?? DBNull.Value; } }
            public string City { get { return (string)this["City"]; } set { this["City"] = (object)value ?? DBNull.Value; } }
            public string CountryCode { get { return (string)this["CountryCode"]; } set { this["CountryCode"] = (object)value ?? DBNull.Value; } }
            public string Municipality { get { return (string)this["Municipality"]; } set { this["Municipality"] = (object)value ?? DBNull.Value; } }
            public string District { get { return (string)this["District"]; } set { this["District"] = (object)value ?? DBNull.Value; } }
            public string State { get { return (string)this["State"]; } set { this["State"] = (object)value ?? DBNull.Value; } }
            public string Country { get { return (string)this["Country"]; } set { this["Country"] = (object)value ?? DBNull.Value; } }
            public string DeliveryType { get { return (string)this["DeliveryType"]; } set { this["DeliveryType"] = (object)value ?? DBNull.Value; } }
            public string AddressType { get { return (string)this["AddressType"]; } set { this["AddressType"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Unboxing to int works only because the column stores an int. The column converts
            /// other numeric types on assignment, and a DBNull value makes this getter throw.
            /// </summary>
            public int AddressTypeID { get { return (int)this["AddressTypeID"]; } set { this["AddressTypeID"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// IsDefault reads DBNull on a row where it was never set, and the getter then throws
            /// instead of returning false.
            /// </summary>
            public bool IsDefault { get { return (bool)this["IsDefault"]; } set { this["IsDefault"] = (object)value ?? DBNull.Value; } }
            public bool IsTranslation { get { return (bool)this["IsTranslation"]; } set { this["IsTranslation"] = (object)value ?? DBNull.Value; } }
            public string Language { get { return (string)this["Language"]; } set { this["Language"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Small typed table holding Title, Description, Code and CategoryID rows. No key is
        /// declared, so several rows can carry the same CategoryID, and readers that group by it
        /// see them all.
        /// </summary>
        public class GeneralCompanyDataDataTable : DataTable
        {
            public GeneralCompanyDataDataTable() : base("GeneralCompanyData")
            {
                this.Columns.Add("Title", typeof(string));
                this.Columns.Add("Description", typeof(string));
                // Code is an object column, so its values keep whatever type they were stored
                // with. Comparing two Code values compares those stored types, so the string "1"
                // and the int 1 are not equal.
                this.Columns.Add("Code", typeof(object));
                // CategoryID is an int column; the column converts other numeric values assigned
                // through the indexer, or rejects them with ArgumentException when they do not
                // fit.
                this.Columns.Add("CategoryID", typeof(int));
            }

            /// <summary>
            /// The cast always holds, since NewRowFromBuilder below returns GeneralCompanyDataRow.
            /// The new row is detached until AddGeneralCompanyDataRow.
            /// </summary>
            public GeneralCompanyDataRow NewGeneralCompanyDataRow() { return (GeneralCompanyDataRow)this.NewRow(); }
            /// <summary>
            /// Rows.Add rejects null, a row already in this table and a row created by another
            /// table.
            /// </summary>
            public void AddGeneralCompanyDataRow(GeneralCompanyDataRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(GeneralCompanyDataRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new GeneralCompanyDataRow(builder); }
        }

        /// <summary>
        /// Typed accessors for a GeneralCompanyData row. Title, Description and CategoryID throw on
        /// DBNull, while Code returns DBNull.Value unchanged.
        /// </summary>
        public class GeneralCompanyDataRow : DataRow
        {
            internal GeneralCompanyDataRow(DataRowBuilder builder) : base(builder) { }
            public string Title { get { return (string)this["Title"]; } set { this["Title"] = (object)value ?? DBNull.Value; } }
            public string Description { get { return (string)this["Description"]; } set { this["Description"] = (object)value ?? DBNull.Value; } }
            public object Code { get { return (object)this["Code"]; } set { this["Code"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// CategoryID is a value-type property: it cannot store DBNull, and it throws when the
            /// column holds DBNull.
            /// </summary>
            public int CategoryID { get { return (int)this["CategoryID"]; } set { this["CategoryID"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Typed table with one row per service line, 15 columns. InspectionBodyID and
        /// InspectionBody repeat the pair on EntryPage, and no relation ties the two tables
        /// together.
        /// </summary>
        public class ServicesDataTable : DataTable
        {
            public ServicesDataTable() : base("Services")
            {
                this.Columns.Add("Version", typeof(string));
                this.Columns.Add("ServiceName", typeof(string));
                this.Columns.Add("InspectionType", typeof(string));
                // NotInspected is a bool column. Unset rows hold DBNull, which is neither true nor
                // false for the typed getter and makes it throw.
                this.Columns.Add("NotInspected", typeof(bool));
                this.Columns.Add("ChecklistName", typeof(string));
                // ContractFrom and OrganicAgency are both DateTime columns. Assigning either
                // through the indexer converts the value to DateTime or throws ArgumentException.
                this.Columns.Add("ContractFrom", typeof(System.DateTime));
                this.Columns.Add("OrganicAgency", typeof(System.DateTime));
                this.Columns.Add("InspectionBodyID", typeof(System.Guid));
                this.Columns.Add("InspectionBody", typeof(string));
                // ContractStatusID as an int and ContractStatus as text are filled independently.
                this.Columns.Add("ContractStatusID", typeof(int));
                this.Columns.Add("ContractStatus", typeof(string));
                this.Columns.Add("InspectionResult", typeof(string));
                this.Columns.Add("Comment", typeof(string));
                // ServiceNameZHJA and InspectionTypeZHJA are separate string columns alongside
                // ServiceName and InspectionType; setting one of a pair leaves the other
                // untouched.
                this.Columns.Add("ServiceNameZHJA", typeof(string));
                this.Columns.Add("InspectionTypeZHJA", typeof(string));
            }

            /// <summary>
            /// The cast always holds because NewRowFromBuilder returns ServicesRow. The row is
            /// detached until AddServicesRow.
            /// </summary>
            public ServicesRow NewServicesRow() { return (ServicesRow)this.NewRow(); }
            public void AddServicesRow(ServicesRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(ServicesRow); }
            /// <summary>
            /// Keeps every row of this table typed as ServicesRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ServicesRow(builder); }
        }

        /// <summary>
        /// Typed accessors for a Services row. Every property here is a string, bool, DateTime,
        /// Guid or int, so each one throws InvalidCastException when its column holds DBNull.
        /// </summary>
        public class ServicesRow : DataRow
        {
            internal ServicesRow(DataRowBuilder builder) : base(builder) { }
            public string Version { get { return (string)this["Version"]; } set { this["Version"] = (object)value ?? DBNull.Value; } }
            public string ServiceName { get { return (string)this["ServiceName"]; } set { this["ServiceName"] = (object)value ?? DBNull.Value; } }
            public string InspectionType { get { return (string)this["InspectionType"]; } set { this["InspectionType"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// NotInspected must be set to true or false before it is read, because DBNull cannot
            /// be unboxed to bool.
            /// </summary>
            public bool NotInspected { get { return (bool)this["NotInspected"]; } set { this["NotInspected"] = (object)value ?? DBNull.Value; } }
            public string ChecklistName { get { return (string)this["ChecklistName"]; } set { this["ChecklistName"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// ContractFrom and OrganicAgency unbox to DateTime and throw on DBNull. Because
            /// DateTime is a value type, their setters can never store DBNull.
            /// </summary>
            public System.DateTime ContractFrom { get { return (System.DateTime)this["ContractFrom"]; } set { this["ContractFrom"] = (object)value ?? DBNull.Value; } }
            public System.DateTime OrganicAgency { get { return (System.DateTime)this["OrganicAgency"]; } set { this["OrganicAgency"] = (object)value ?? DBNull.Value; } }
            public System.Guid InspectionBodyID { get { return (System.Guid)this["InspectionBodyID"]; } set { this["InspectionBodyID"] = (object)value ?? DBNull.Value; } }
            public string InspectionBody { get { return (string)this["InspectionBody"]; } set { this["InspectionBody"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// ContractStatusID unboxes to int. The column's own conversion on assignment is what
            /// guarantees that an int is stored.
            /// </summary>
            public int ContractStatusID { get { return (int)this["ContractStatusID"]; } set { this["ContractStatusID"] = (object)value ?? DBNull.Value; } }
            public string ContractStatus { get { return (string)this["ContractStatus"]; } set { this["ContractStatus"] = (object)value ?? DBNull.Value; } }
            public string InspectionResult { get { return (string)this["InspectionResult"]; } set { this["InspectionResult"] = (object)value ?? DBNull.Value; } }
            public string Comment { get { return (string)this["Comment"]; } set { this["Comment"] = (object)value ?? DBNull.Value; } }
            public string ServiceNameZHJA { get { return (string)this["ServiceNameZHJA"]; } set { this["ServiceNameZHJA"] = (object)value ?? DBNull.Value; } }
            public string InspectionTypeZHJA { get { return (string)this["InspectionTypeZHJA"]; } set { this["InspectionTypeZHJA"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Typed table of person lines: each row carries an InspectionOrderID, a Person and two
        /// function texts. Nothing declares a key, so any number of rows per InspectionOrderID is
        /// allowed, including exact duplicates.
        /// </summary>
        public class EntryPagePersonsDataTable : DataTable
        {
            public EntryPagePersonsDataTable() : base("EntryPagePersons")
            {
                // InspectionOrderID repeats the column of the same name on EntryPage. Readers
                // match the two tables by comparing the Guids themselves.
                this.Columns.Add("InspectionOrderID", typeof(System.Guid));
                this.Columns.Add("Person", typeof(string));
                this.Columns.Add("ExtendedFunction", typeof(string));
                this.Columns.Add("Function", typeof(string));
            }

            /// <summary>
            /// The cast always holds because NewRowFromBuilder returns EntryPagePersonsRow. The row
            /// is detached until AddEntryPagePersonsRow.
            /// </summary>
            public EntryPagePersonsRow NewEntryPagePersonsRow() { return (EntryPagePersonsRow)this.NewRow(); }
            /// <summary>
            /// Rows.Add rejects null, a row already in this table and a row created by another
            /// table.
            /// </summary>
            public void AddEntryPagePersonsRow(EntryPagePersonsRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(EntryPagePersonsRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EntryPagePersonsRow(builder); }
        }

        /// <summary>
        /// Typed accessors for an EntryPagePersons row. The Guid getter and the string getters all
        /// throw InvalidCastException on DBNull.
        /// </summary>
        public class EntryPagePersonsRow : DataRow
        {
            internal EntryPagePersonsRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Value-type property: it can store a Guid, but clearing the column needs the indexer
            /// with DBNull.Value.
            /// </summary>
            public System.Guid InspectionOrderID { get { return (System.Guid)this["InspectionOrderID"]; } set { this["InspectionOrderID"] = (object)value ?? DBNull.Value; } }
            public string Person { get { return (string)this["Person"]; } set { this["Person"] = (object)value ?? DBNull.Value; } }
            public string ExtendedFunction { get { return (string)this["ExtendedFunction"]; } set { this["ExtendedFunction"] = (object)value ?? DBNull.Value; } }
            public string Function { get { return (string)this["Function"]; } set { this["Function"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Same columns as EntryPagePersons, with CoAuditor inserted at the second position.
        /// ItemArray positions therefore differ between the two tables: Person is index 1 in
        /// EntryPagePersons but index 2 here. Copying an ItemArray from one table to the other
        /// would put values in the wrong columns.
        /// </summary>
        public class EntryPageAccompanimentDataTable : DataTable
        {
            public EntryPageAccompanimentDataTable() : base("EntryPageAccompaniment")
            {
                this.Columns.Add("InspectionOrderID", typeof(System.Guid));
                // CoAuditor is a bool column; an unset row holds DBNull, not false.
                this.Columns.Add("CoAuditor", typeof(bool));
                this.Columns.Add("Person", typeof(string));
                this.Columns.Add("ExtendedFunction", typeof(string));
                this.Columns.Add("Function", typeof(string));
            }

            /// <summary>
            /// The cast always holds because NewRowFromBuilder returns EntryPageAccompanimentRow.
            /// The row is detached until AddEntryPageAccompanimentRow.
            /// </summary>
            public EntryPageAccompanimentRow NewEntryPageAccompanimentRow() { return (EntryPageAccompanimentRow)this.NewRow(); }
            public void AddEntryPageAccompanimentRow(EntryPageAccompanimentRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(EntryPageAccompanimentRow); }
            /// <summary>
            /// Keeps every row of this table typed as EntryPageAccompanimentRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EntryPageAccompanimentRow(builder); }
        }

        /// <summary>
        /// Typed accessors for an EntryPageAccompaniment row. Each property reads and writes by
        /// column name, so the extra CoAuditor column does not affect the Person or Function
        /// properties.
        /// </summary>
        public class EntryPageAccompanimentRow : DataRow
        {
            internal EntryPageAccompanimentRow(DataRowBuilder builder) : base(builder) { }
            public System.Guid InspectionOrderID { get { return (System.Guid)this["InspectionOrderID"]; } set { this["InspectionOrderID"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Reading CoAuditor before it has been set throws InvalidCastException, because DBNull
            /// cannot be unboxed to bool.
            /// </summary>
            public bool CoAuditor { get { return (bool)this["CoAuditor"]; } set { this["CoAuditor"] = (object)value ?? DBNull.Value; } }
            public string Person { get { return (string)this["Person"]; } set { this["Person"] = (object)value ?? DBNull.Value; } }
            public string ExtendedFunction { get { return (string)this["ExtendedFunction"]; } set { this["ExtendedFunction"] = (object)value ?? DBNull.Value; } }
            public string Function { get { return (string)this["Function"]; } set { this["Function"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Typed table with 42 columns, most of them typed as object. Only ResponsibleFunction,
        /// Repetition, SanctionType, SanctionLevelSequence and InspectionServiceID have a fixed
        /// type; every other column keeps whatever type the loader stores in it.
        /// </summary>
        public class SanctionsDataTable : DataTable
        {
            public SanctionsDataTable() : base("Sanctions")
            {
                // Deadline, MaxDate and the other date-like columns here are object columns, so a
                // date stored as a DateTime and one stored as a string can sit in the same column.
                // Sorting or comparing them gives the comparison of whatever types were stored.
                this.Columns.Add("Deadline", typeof(object));
                this.Columns.Add("MaxDate", typeof(object));
                this.Columns.Add("TimeLimit", typeof(object));
                this.Columns.Add("LimitName", typeof(object));
                this.Columns.Add("InspectionDate", typeof(object));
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
                this.Columns.Add("RootCauseAnalysis", typeof(object));
                this.Columns.Add("ExtendAnalysis", typeof(object));
                this.Columns.Add("ImplementationCheck", typeof(object));
                this.Columns.Add("ResponsibleFunction", typeof(string));
                // Repetition is one of the few typed columns in this table: a bool, and DBNull
                // until it is set.
                this.Columns.Add("Repetition", typeof(bool));
                this.Columns.Add("SanctionType", typeof(string));
                this.Columns.Add("CertificationDate", typeof(object));
                this.Columns.Add("MeasureDescription", typeof(object));
                this.Columns.Add("PerformanceMethod", typeof(object));
                this.Columns.Add("Status", typeof(object));
                this.Columns.Add("StatusID", typeof(object));
                this.Columns.Add("Number", typeof(object));
                this.Columns.Add("Inspector", typeof(object));
                this.Columns.Add("CertificationOfficer", typeof(object));
                this.Columns.Add("CreatedOn", typeof(object));
                this.Columns.Add("ChangedOn", typeof(object));
                this.Columns.Add("Season", typeof(object));
                this.Columns.Add("FinishedOn", typeof(object));
                this.Columns.Add("ReminderOn", typeof(object));
                this.Columns.Add("Reference", typeof(object));
                // SanctionLevelSequence is an int column, so a DataView sort on it is numeric: 2
                // comes before 10. An object column holding the strings "2" and "10" would sort
                // "10" first.
                this.Columns.Add("SanctionLevelSequence", typeof(int));
                // InspectionServiceID also appears in SanctionsHistory and ResponsibilityServices.
                // No relation is declared, so rows are matched by comparing the Guid values
                // directly.
                this.Columns.Add("InspectionServiceID", typeof(System.Guid));
            }

            /// <summary>
            /// The cast always holds because NewRowFromBuilder returns SanctionsRow. The row is
            /// detached until AddSanctionsRow.
            /// </summary>
            public SanctionsRow NewSanctionsRow() { return (SanctionsRow)this.NewRow(); }
            /// <summary>
            /// Rows.Add rejects null, a row already in this table and a row created by another
            /// table, such as a SanctionsHistoryRow.
            /// </summary>
            public void AddSanctionsRow(SanctionsRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(SanctionsRow); }
            /// <summary>
            /// Keeps every row of this table typed as SanctionsRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SanctionsRow(builder); }
        }

        /// <summary>
        /// Typed accessors for a Sanctions row. The object properties return DBNull.Value when
        /// empty and never throw on read. The string, bool, int and Guid properties throw
        /// InvalidCastException on DBNull.
        /// </summary>
        public class SanctionsRow : DataRow
        {
            internal SanctionsRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Assigning null to any object property here stores DBNull.Value, and reading the
            /// property afterwards returns DBNull.Value, not null.
            /// </summary>
            public object Deadline { get { return (object)this["Deadline"]; } set { this["Deadline"] = (object)value ?? DBNull.Value; } }
            public object MaxDate { get { return (object)this["MaxDate"]; } set { this["MaxDate"] = (object)value ?? DBNull.Value; } }
            public object TimeLimit { get { return (object)this["TimeLimit"]; } set { this["TimeLimit"] = (object)value ?? DBNull.Value; } }
            public object LimitName { get { return (object)this["LimitName"]; } set { this["LimitName"] = (object)value ?? DBNull.Value; } }
            public object InspectionDate { get { return (object)this["InspectionDate"]; } set { this["InspectionDate"] = (object)value ?? DBNull.Value; } }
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
            public object RootCauseAnalysis { get { return (object)this["RootCauseAnalysis"]; } set { this["RootCauseAnalysis"] = (object)value ?? DBNull.Value; } }
            public object ExtendAnalysis { get { return (object)this["ExtendAnalysis"]; } set { this["ExtendAnalysis"] = (object)value ?? DBNull.Value; } }
            public object ImplementationCheck { get { return (object)this["ImplementationCheck"]; } set { this["ImplementationCheck"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// ResponsibleFunction is a string property: null is stored as DBNull, and reading it
            /// back then throws InvalidCastException.
            /// </summary>
            public string ResponsibleFunction { get { return (string)this["ResponsibleFunction"]; } set { this["ResponsibleFunction"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Repetition unboxes to bool and throws on an unset row.
            /// </summary>
            public bool Repetition { get { return (bool)this["Repetition"]; } set { this["Repetition"] = (object)value ?? DBNull.Value; } }
            public string SanctionType { get { return (string)this["SanctionType"]; } set { this["SanctionType"] = (object)value ?? DBNull.Value; } }
            public object CertificationDate { get { return (object)this["CertificationDate"]; } set { this["CertificationDate"] = (object)value ?? DBNull.Value; } }
            public object MeasureDescription { get { return (object)this["MeasureDescription"]; } set { this["MeasureDescription"] = (object)value ?? DBNull.Value; } }
            public object PerformanceMethod { get { return (object)this["PerformanceMethod"]; } set { this["PerformanceMethod"] = (object)value ?? DBNull.Value; } }
            public object Status { get { return (object)this["Status"]; } set { this["Status"] = (object)value ?? DBNull.Value; } }
            public object StatusID { get { return (object)this["StatusID"]; } set { this["StatusID"] = (object)value ?? DBNull.Value; } }
            public object Number { get { return (object)this["Number"]; } set { this["Number"] = (object)value ?? DBNull.Value; } }
            public object Inspector { get { return (object)this["Inspector"]; } set { this["Inspector"] = (object)value ?? DBNull.Value; } }
            public object CertificationOfficer { get { return (object)this["CertificationOfficer"]; } set { this["CertificationOfficer"] = (object)value ?? DBNull.Value; } }
            public object CreatedOn { get { return (object)this["CreatedOn"]; } set { this["CreatedOn"] = (object)value ?? DBNull.Value; } }
            public object ChangedOn { get { return (object)this["ChangedOn"]; } set { this["ChangedOn"] = (object)value ?? DBNull.Value; } }
            public object Season { get { return (object)this["Season"]; } set { this["Season"] = (object)value ?? DBNull.Value; } }
            public object FinishedOn { get { return (object)this["FinishedOn"]; } set { this["FinishedOn"] = (object)value ?? DBNull.Value; } }
            public object ReminderOn { get { return (object)this["ReminderOn"]; } set { this["ReminderOn"] = (object)value ?? DBNull.Value; } }
            public object Reference { get { return (object)this["Reference"]; } set { this["Reference"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// SanctionLevelSequence unboxes to int. It throws on DBNull and cannot store DBNull
            /// through this setter.
            /// </summary>
            public int SanctionLevelSequence { get { return (int)this["SanctionLevelSequence"]; } set { this["SanctionLevelSequence"] = (object)value ?? DBNull.Value; } }
            public System.Guid InspectionServiceID { get { return (System.Guid)this["InspectionServiceID"]; } set { this["InspectionServiceID"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Same column names, types and order as SanctionsDataTable. An ItemArray taken from a
        /// SanctionsRow can be assigned to a SanctionsHistoryRow's ItemArray and each value lands
        /// in the matching column. That holds only while the two constructors keep identical column
        /// lists.
        /// </summary>
        public class SanctionsHistoryDataTable : DataTable
        {
            public SanctionsHistoryDataTable() : base("SanctionsHistory")
            {
                // Each column here mirrors the Sanctions column at the same position. Adding,
                // removing or reordering a column in one table without the other breaks copying by
                // position between them.
                this.Columns.Add("Deadline", typeof(object));
                this.Columns.Add("MaxDate", typeof(object));
                this.Columns.Add("TimeLimit", typeof(object));
                this.Columns.Add("LimitName", typeof(object));
                this.Columns.Add("InspectionDate", typeof(object));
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
                this.Columns.Add("RootCauseAnalysis", typeof(object));
                this.Columns.Add("ExtendAnalysis", typeof(object));
                this.Columns.Add("ImplementationCheck", typeof(object));
                this.Columns.Add("ResponsibleFunction", typeof(string));
                // Repetition is a bool column here as well, DBNull until set.
                this.Columns.Add("Repetition", typeof(bool));
                this.Columns.Add("SanctionType", typeof(string));
                this.Columns.Add("CertificationDate", typeof(object));
                this.Columns.Add("MeasureDescription", typeof(object));
                this.Columns.Add("PerformanceMethod", typeof(object));
                this.Columns.Add("Status", typeof(object));
                this.Columns.Add("StatusID", typeof(object));
                this.Columns.Add("Number", typeof(object));
                this.Columns.Add("Inspector", typeof(object));
                this.Columns.Add("CertificationOfficer", typeof(object));
                this.Columns.Add("CreatedOn", typeof(object));
                this.Columns.Add("ChangedOn", typeof(object));
                this.Columns.Add("Season", typeof(object));
                this.Columns.Add("FinishedOn", typeof(object));
                this.Columns.Add("ReminderOn", typeof(object));
                this.Columns.Add("Reference", typeof(object));
                // SanctionLevelSequence is an int column, so sorting it is numeric, as in
                // Sanctions.
                this.Columns.Add("SanctionLevelSequence", typeof(int));
                // InspectionServiceID is a Guid column, the same name and type as in Sanctions and
                // ResponsibilityServices.
                this.Columns.Add("InspectionServiceID", typeof(System.Guid));
            }

            /// <summary>
            /// The cast always holds because NewRowFromBuilder returns SanctionsHistoryRow. The row
            /// is detached until AddSanctionsHistoryRow.
            /// </summary>
            public SanctionsHistoryRow NewSanctionsHistoryRow() { return (SanctionsHistoryRow)this.NewRow(); }
            /// <summary>
            /// A SanctionsRow cannot be added here directly, because Rows.Add throws for a row
            /// created by another table. Values are copied into a new SanctionsHistoryRow instead.
            /// </summary>
            public void AddSanctionsHistoryRow(SanctionsHistoryRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(SanctionsHistoryRow); }
            /// <summary>
            /// Keeps every row of this table typed as SanctionsHistoryRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SanctionsHistoryRow(builder); }
        }

        /// <summary>
        /// Typed accessors for a SanctionsHistory row, identical in names and behaviour to
        /// SanctionsRow. Object properties return DBNull.Value when empty; the others throw on
        /// DBNull.
        /// </summary>
        public class SanctionsHistoryRow : DataRow
        {
            internal SanctionsHistoryRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Null assigned here is stored as DBNull.Value, and reading the property afterwards
            /// returns DBNull.Value.
            /// </summary>
            public object Deadline { get { return (object)this["Deadline"]; } set { this["Deadline"] = (object)value ?? DBNull.Value; } }
            public object MaxDate { get { return (object)this["MaxDate"]; } set { this["MaxDate"] = (object)value ?? DBNull.Value; } }
            public object TimeLimit { get { return (object)this["TimeLimit"]; } set { this["TimeLimit"] = (object)value ?? DBNull.Value; } }
            public object LimitName { get { return (object)this["LimitName"]; } set { this["LimitName"] = (object)value ?? DBNull.Value; } }
            public object InspectionDate { get { return (object)this["InspectionDate"]; } set { this["InspectionDate"] = (object)value ?? DBNull.Value; } }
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
            public object RootCauseAnalysis { get { return (object)this["RootCauseAnalysis"]; } set { this["RootCauseAnalysis"] = (object)value ?? DBNull.Value; } }
            public object ExtendAnalysis { get { return (object)this["ExtendAnalysis"]; } set { this["ExtendAnalysis"] = (object)value ?? DBNull.Value; } }
            public object ImplementationCheck { get { return (object)this["ImplementationCheck"]; } set { this["ImplementationCheck"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// ResponsibleFunction throws InvalidCastException on read when its column holds
            /// DBNull.
            /// </summary>
            public string ResponsibleFunction { get { return (string)this["ResponsibleFunction"]; } set { this["ResponsibleFunction"] = (object)value ?? DBNull.Value; } }
            public bool Repetition { get { return (bool)this["Repetition"]; } set { this["Repetition"] = (object)value ?? DBNull.Value; } }
            public string SanctionType { get { return (string)this["SanctionType"]; } set { this["SanctionType"] = (object)value ?? DBNull.Value; } }
            public object CertificationDate { get { return (object)this["CertificationDate"]; } set { this["CertificationDate"] = (object)value ?? DBNull.Value; } }
            public object MeasureDescription { get { return (object)this["MeasureDescription"]; } set { this["MeasureDescription"] = (object)value ?? DBNull.Value; } }
            public object PerformanceMethod { get { return (object)this["PerformanceMethod"]; } set { this["PerformanceMethod"] = (object)value ?? DBNull.Value; } }
            public object Status { get { return (object)this["Status"]; } set { this["Status"] = (object)value ?? DBNull.Value; } }
            public object StatusID { get { return (object)this["StatusID"]; } set { this["StatusID"] = (object)value ?? DBNull.Value; } }
            public object Number { get { return (object)this["Number"]; } set { this["Number"] = (object)value ?? DBNull.Value; } }
            public object Inspector { get { return (object)this["Inspector"]; } set { this["Inspector"] = (object)value ?? DBNull.Value; } }
            public object CertificationOfficer { get { return (object)this["CertificationOfficer"]; } set { this["CertificationOfficer"] = (object)value ?? DBNull.Value; } }
            public object CreatedOn { get { return (object)this["CreatedOn"]; } set { this["CreatedOn"] = (object)value ?? DBNull.Value; } }
            public object ChangedOn { get { return (object)this["ChangedOn"]; } set { this["ChangedOn"] = (object)value ?? DBNull.Value; } }
            public object Season { get { return (object)this["Season"]; } set { this["Season"] = (object)value ?? DBNull.Value; } }
            public object FinishedOn { get { return (object)this["FinishedOn"]; } set { this["FinishedOn"] = (object)value ?? DBNull.Value; } }
            public object ReminderOn { get { return (object)this["ReminderOn"]; } set { this["ReminderOn"] = (object)value ?? DBNull.Value; } }
            public object Reference { get { return (object)this["Reference"]; } set { this["Reference"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// A value-type property: it cannot store DBNull and throws when the column holds
            /// DBNull.
            /// </summary>
            public int SanctionLevelSequence { get { return (int)this["SanctionLevelSequence"]; } set { this["SanctionLevelSequence"] = (object)value ?? DBNull.Value; } }
            public System.Guid InspectionServiceID { get { return (System.Guid)this["InspectionServiceID"]; } set { this["InspectionServiceID"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Typed table with four columns. ConfirmationMethodID, Comment and ChecklistPointID are
        /// object columns, and Name is a string.
        /// </summary>
        public class ConfirmationMethodDataTable : DataTable
        {
            public ConfirmationMethodDataTable() : base("ConfirmationMethod")
            {
                this.Columns.Add("ConfirmationMethodID", typeof(object));
                this.Columns.Add("Comment", typeof(object));
                // ChecklistPointID is also an object column in Checklist and Deviation. Matching
                // across those tables compares the stored values with their own types, so a Guid
                // in one table and its string form in another do not compare equal.
                this.Columns.Add("ChecklistPointID", typeof(object));
                this.Columns.Add("Name", typeof(string));
            }

            /// <summary>
            /// The cast always holds because NewRowFromBuilder returns ConfirmationMethodRow. The
            /// row is detached until AddConfirmationMethodRow.
            /// </summary>
            public ConfirmationMethodRow NewConfirmationMethodRow() { return (ConfirmationMethodRow)this.NewRow(); }
            public void AddConfirmationMethodRow(ConfirmationMethodRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(ConfirmationMethodRow); }
            /// <summary>
            /// Keeps every row of this table typed as ConfirmationMethodRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ConfirmationMethodRow(builder); }
        }

        /// <summary>
        /// Typed accessors for a ConfirmationMethod row. Only Name throws on DBNull; the three
        /// object properties return DBNull.Value when empty.
        /// </summary>
        public class ConfirmationMethodRow : DataRow
        {
            internal ConfirmationMethodRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// An empty object property returns DBNull.Value, so callers test with "is DBNull" or
            /// IsNull rather than comparing with null.
            /// </summary>
            public object ConfirmationMethodID { get { return (object)this["ConfirmationMethodID"]; } set { this["ConfirmationMethodID"] = (object)value ?? DBNull.Value; } }
            public object Comment { get { return (object)this["Comment"]; } set { this["Comment"] = (object)value ?? DBNull.Value; } }
            public object ChecklistPointID { get { return (object)this["ChecklistPointID"]; } set { this["ChecklistPointID"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Name is a string property: null is stored as DBNull, and reading it back then throws
            /// InvalidCastException.
            /// </summary>
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// The constructor adds no columns to this table, so its rows carry an empty ItemArray.
        /// </summary>
        public class ClientGroupsDataTable : DataTable
        {
            /// <summary>
            /// Only the table name is set, which is enough for the table to be registered in Tables
            /// under "ClientGroups".
            /// </summary>
            public ClientGroupsDataTable() : base("ClientGroups")
            {
            }

            /// <summary>
            /// The cast always holds because NewRowFromBuilder returns ClientGroupsRow. The row is
            /// detached until AddClientGroupsRow.
            /// </summary>
            public ClientGroupsRow NewClientGroupsRow() { return (ClientGroupsRow)this.NewRow(); }
            public void AddClientGroupsRow(ClientGroupsRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(ClientGroupsRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ClientGroupsRow(builder); }
        }

        /// <summary>
        /// Declares no properties. With no columns in its table, the row indexer has no column name
        /// that it can find.
        /// </summary>
        public class ClientGroupsRow : DataRow
        {
            internal ClientGroupsRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>
        /// Typed table pairing an EmployeeID and a Date with a decimal WorkingTime. No key is
        /// declared, so several rows for the same employee and date can coexist, and any totals are
        /// formed by the code that reads them.
        /// </summary>
        public class WorkingTimeDatesDataTable : DataTable
        {
            public WorkingTimeDatesDataTable() : base("WorkingTimeDates")
            {
                this.Columns.Add("EmployeeID", typeof(System.Guid));
                this.Columns.Add("Date", typeof(System.DateTime));
                this.Columns.Add("Employee", typeof(string));
                // A decimal column keeps exact decimal values. A double assigned through the
                // indexer is converted, so 7.5 is stored as the decimal 7.5.
                this.Columns.Add("WorkingTime", typeof(decimal));
            }

            /// <summary>
            /// The cast always holds because NewRowFromBuilder returns WorkingTimeDatesRow. The row
            /// is detached until AddWorkingTimeDatesRow.
            /// </summary>
            public WorkingTimeDatesRow NewWorkingTimeDatesRow() { return (WorkingTimeDatesRow)this.NewRow(); }
            public void AddWorkingTimeDatesRow(WorkingTimeDatesRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(WorkingTimeDatesRow); }
            /// <summary>
            /// Keeps every row of this table typed as WorkingTimeDatesRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WorkingTimeDatesRow(builder); }
        }

        /// <summary>
        /// Typed accessors for a WorkingTimeDates row. All four properties are typed, so each
        /// throws InvalidCastException when its column holds DBNull.
        /// </summary>
        public class WorkingTimeDatesRow : DataRow
        {
            internal WorkingTimeDatesRow(DataRowBuilder builder) : base(builder) { }
            public System.Guid EmployeeID { get { return (System.Guid)this["EmployeeID"]; } set { this["EmployeeID"] = (object)value ?? DBNull.Value; } }
            public System.DateTime Date { get { return (System.DateTime)this["Date"]; } set { this["Date"] = (object)value ?? DBNull.Value; } }
            public string Employee { get { return (string)this["Employee"]; } set { this["Employee"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// WorkingTime unboxes to decimal. It throws on DBNull and cannot store DBNull through
            /// this setter.
            /// </summary>
            public decimal WorkingTime { get { return (decimal)this["WorkingTime"]; } set { this["WorkingTime"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Typed table of time spans: each row carries an EmployeeID, a Date and From and To
        /// DateTime values. Nothing checks that To is later than From or that both fall on Date.
        /// </summary>
        public class WorkingTimeDataTable : DataTable
        {
            public WorkingTimeDataTable() : base("WorkingTime")
            {
                this.Columns.Add("EmployeeID", typeof(System.Guid));
                this.Columns.Add("Date", typeof(System.DateTime));
                // From and To are full DateTime values, separate from the Date column. Each is
                // converted on assignment through the indexer or rejected with ArgumentException.
                this.Columns.Add("From", typeof(System.DateTime));
                this.Columns.Add("To", typeof(System.DateTime));
            }

            /// <summary>
            /// The cast always holds because NewRowFromBuilder returns WorkingTimeRow. The row is
            /// detached until AddWorkingTimeRow.
            /// </summary>
            public WorkingTimeRow NewWorkingTimeRow() { return (WorkingTimeRow)this.NewRow(); }
            public void AddWorkingTimeRow(WorkingTimeRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(WorkingTimeRow); }
            /// <summary>
            /// Keeps every row of this table typed as WorkingTimeRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WorkingTimeRow(builder); }
        }

        /// <summary>
        /// Typed accessors for a WorkingTime row. Every property is a value type, so none of them
        /// can store DBNull, and each throws when its column holds DBNull.
        /// </summary>
        public class WorkingTimeRow : DataRow
        {
            internal WorkingTimeRow(DataRowBuilder builder) : base(builder) { }
            public System.Guid EmployeeID { get { return (System.Guid)this["EmployeeID"]; } set { this["EmployeeID"] = (object)value ?? DBNull.Value; } }
            public System.DateTime Date { get { return (System.DateTime)this["Date"]; } set { this["Date"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// From and To unbox to DateTime, so both must be set before either is read.
            /// </summary>
            public System.DateTime From { get { return (System.DateTime)this["From"]; } set { this["From"] = (object)value ?? DBNull.Value; } }
            public System.DateTime To { get { return (System.DateTime)this["To"]; } set { this["To"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Typed table of responsibilities. ResponsibilityID is the value that
        /// ResponsibilityServices rows repeat, but no key or relation enforces it, so duplicate IDs
        /// and unmatched service rows are both possible.
        /// </summary>
        public class ResponsibilitiesDataTable : DataTable
        {
            public ResponsibilitiesDataTable() : base("Responsibilities")
            {
                this.Columns.Add("ResponsibilityID", typeof(System.Guid));
                this.Columns.Add("ResponsibilityTypeID", typeof(System.Guid));
                this.Columns.Add("Employee", typeof(string));
                this.Columns.Add("Responsibility", typeof(string));
                // DefaultResponsibility is a bool column. Nothing limits how many rows have it set
                // to true.
                this.Columns.Add("DefaultResponsibility", typeof(bool));
                this.Columns.Add("ResponsibilityPhone", typeof(string));
                this.Columns.Add("ResponsibilityMail", typeof(string));
            }

            /// <summary>
            /// The cast always holds because NewRowFromBuilder returns ResponsibilitiesRow. The row
            /// is detached until AddResponsibilitiesRow.
            /// </summary>
            public ResponsibilitiesRow NewResponsibilitiesRow() { return (ResponsibilitiesRow)this.NewRow(); }
            public void AddResponsibilitiesRow(ResponsibilitiesRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(ResponsibilitiesRow); }
            /// <summary>
            /// Keeps every row of this table typed as ResponsibilitiesRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ResponsibilitiesRow(builder); }
        }

        /// <summary>
        /// Typed accessors for a Responsibilities row. Each property throws InvalidCastException on
        /// DBNull, and the string setters turn null into DBNull.
        /// </summary>
        public class ResponsibilitiesRow : DataRow
        {
            internal ResponsibilitiesRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// ResponsibilityID and ResponsibilityTypeID are Guid properties: they cannot store
            /// DBNull, and they throw when the column holds DBNull.
            /// </summary>
            public System.Guid ResponsibilityID { get { return (System.Guid)this["ResponsibilityID"]; } set { this["ResponsibilityID"] = (object)value ?? DBNull.Value; } }
            public System.Guid ResponsibilityTypeID { get { return (System.Guid)this["ResponsibilityTypeID"]; } set { this["ResponsibilityTypeID"] = (object)value ?? DBNull.Value; } }
            public string Employee { get { return (string)this["Employee"]; } set { this["Employee"] = (object)value ?? DBNull.Value; } }
            public string Responsibility { get { return (string)this["Responsibility"]; } set { this["Responsibility"] = (object)value ?? DBNull.Value; } }
            public bool DefaultResponsibility { get { return (bool)this["DefaultResponsibility"]; } set { this["DefaultResponsibility"] = (object)value ?? DBNull.Value; } }
            public string ResponsibilityPhone { get { return (string)this["ResponsibilityPhone"]; } set { this["ResponsibilityPhone"] = (object)value ?? DBNull.Value; } }
            public string ResponsibilityMail { get { return (string)this["ResponsibilityMail"]; } set { this["ResponsibilityMail"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Typed table linking a ResponsibilityID to a service, given by name and by
        /// InspectionServiceID. Readers join it to Responsibilities by comparing ResponsibilityID
        /// values, since no relation is declared.
        /// </summary>
        public class ResponsibilityServicesDataTable : DataTable
        {
            public ResponsibilityServicesDataTable() : base("ResponsibilityServices")
            {
                this.Columns.Add("ResponsibilityID", typeof(System.Guid));
                this.Columns.Add("InspectionService", typeof(string));
                this.Columns.Add("InspectionServiceID", typeof(System.Guid));
            }

            /// <summary>
            /// The cast always holds because NewRowFromBuilder returns ResponsibilityServicesRow.
            /// The row is detached until AddResponsibilityServicesRow.
            /// </summary>
            public ResponsibilityServicesRow NewResponsibilityServicesRow() { return (ResponsibilityServicesRow)this.NewRow(); }
            public void AddResponsibilityServicesRow(ResponsibilityServicesRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(ResponsibilityServicesRow); }
            /// <summary>
            /// Keeps every row of this table typed as ResponsibilityServicesRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ResponsibilityServicesRow(builder); }
        }

        /// <summary>
        /// Typed accessors for a ResponsibilityServices row. The two Guid properties and the string
        /// property all throw on DBNull.
        /// </summary>
        public class ResponsibilityServicesRow : DataRow
        {
            internal ResponsibilityServicesRow(DataRowBuilder builder) : base(builder) { }
            public System.Guid ResponsibilityID { get { return (System.Guid)this["ResponsibilityID"]; } set { this["ResponsibilityID"] = (object)value ?? DBNull.Value; } }
            public string InspectionService { get { return (string)this["InspectionService"]; } set { this["InspectionService"] = (object)value ?? DBNull.Value; } }
            public System.Guid InspectionServiceID { get { return (System.Guid)this["InspectionServiceID"]; } set { this["InspectionServiceID"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Typed table of 20 columns. Type, Depth, Code, ChecklistPointID, Level, Ordering and
        /// OrderingChapter are object columns and keep the type they were stored with; the rest are
        /// strings, apart from the Guid InspectionOrderID.
        /// </summary>
        public class ChecklistDataTable : DataTable
        {
            public ChecklistDataTable() : base("Checklist")
            {
                this.Columns.Add("InspectionOrderID", typeof(System.Guid));
                this.Columns.Add("InspectionService", typeof(string));
                this.Columns.Add("Type", typeof(object));
                this.Columns.Add("Depth", typeof(object));
                this.Columns.Add("Code", typeof(object));
                this.Columns.Add("Text", typeof(string));
                this.Columns.Add("Name", typeof(string));
                this.Columns.Add("Description", typeof(string));
                this.Columns.Add("Comment", typeof(string));
                this.Columns.Add("InspectionType", typeof(string));
                this.Columns.Add("Regulation", typeof(string));
                this.Columns.Add("ChecklistPointID", typeof(object));
                this.Columns.Add("Criteria", typeof(string));
                this.Columns.Add("NameChecklist", typeof(string));
                this.Columns.Add("VersionChecklist", typeof(string));
                this.Columns.Add("Level", typeof(object));
                // Ordering and OrderingChapter are object columns, so sorting on them follows the
                // stored type. Ints sort 2 before 10, but the strings "2" and "10" sort "10"
                // first.
                this.Columns.Add("Ordering", typeof(object));
                this.Columns.Add("Chapter", typeof(string));
                this.Columns.Add("OrderingChapter", typeof(object));
                // Answer is the last string column; like the others, it holds DBNull until it is
                // set.
                this.Columns.Add("Answer", typeof(string));
            }

            /// <summary>
            /// The cast always holds because NewRowFromBuilder returns ChecklistRow. The row is
            /// detached until AddChecklistRow.
            /// </summary>
            public ChecklistRow NewChecklistRow() { return (ChecklistRow)this.NewRow(); }
            public void AddChecklistRow(ChecklistRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(ChecklistRow); }
            /// <summary>
            /// Keeps every row of this table typed as ChecklistRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ChecklistRow(builder); }
        }

        /// <summary>
        /// Typed accessors for a Checklist row. The object properties return DBNull.Value when
        /// empty, while the Guid and string properties throw InvalidCastException on DBNull.
        /// </summary>
        public class ChecklistRow : DataRow
        {
            internal ChecklistRow(DataRowBuilder builder) : base(builder) { }
            public System.Guid InspectionOrderID { get { return (System.Guid)this["InspectionOrderID"]; } set { this["InspectionOrderID"] = (object)value ?? DBNull.Value; } }
            public string InspectionService { get { return (string)this["InspectionService"]; } set { this["InspectionService"] = (object)value ?? DBNull.Value; } }
            public object Type { get { return (object)this["Type"]; } set { this["Type"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Depth is an object property, like Level: it returns the stored value unchanged, so a
            /// caller that needs a number converts it.
            /// </summary>
            public object Depth { get { return (object)this["Depth"]; } set { this["Depth"] = (object)value ?? DBNull.Value; } }
            public object Code { get { return (object)this["Code"]; } set { this["Code"] = (object)value ?? DBNull.Value; } }
            public string Text { get { return (string)this["Text"]; } set { this["Text"] = (object)value ?? DBNull.Value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = (object)value ?? DBNull.Value; } }
            public string Description { get { return (string)this["Description"]; } set { this["Description"] = (object)value ?? DBNull.Value; } }
            public string Comment { get { return (string)this["Comment"]; } set { this["Comment"] = (object)value ?? DBNull.Value; } }
            public string InspectionType { get { return (string)this["InspectionType"]; } set { this["InspectionType"] = (object)value ?? DBNull.Value; } }
            public string Regulation { get { return (string)this["Regulation"]; } set { this["Regulation"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// ChecklistPointID is the value that Deviation and ConfirmationMethod rows repeat.
            /// Equality follows the stored type, so the same type has to be stored in all three
            /// tables for matches to succeed.
            /// </summary>
            public object ChecklistPointID { get { return (object)this["ChecklistPointID"]; } set { this["ChecklistPointID"] = (object)value ?? DBNull.Value; } }
            public string Criteria { get { return (string)this["Criteria"]; } set { this["Criteria"] = (object)value ?? DBNull.Value; } }
            public string NameChecklist { get { return (string)this["NameChecklist"]; } set { this["NameChecklist"] = (object)value ?? DBNull.Value; } }
            public string VersionChecklist { get { return (string)this["VersionChecklist"]; } set { this["VersionChecklist"] = (object)value ?? DBNull.Value; } }
            public object Level { get { return (object)this["Level"]; } set { this["Level"] = (object)value ?? DBNull.Value; } }
            public object Ordering { get { return (object)this["Ordering"]; } set { this["Ordering"] = (object)value ?? DBNull.Value; } }
            public string Chapter { get { return (string)this["Chapter"]; } set { this["Chapter"] = (object)value ?? DBNull.Value; } }
            public object OrderingChapter { get { return (object)this["OrderingChapter"]; } set { this["OrderingChapter"] = (object)value ?? DBNull.Value; } }
            public string Answer { get { return (string)this["Answer"]; } set { this["Answer"] = (object)value ?? DBNull.Value; } }
        }

        /// <summary>
        /// Typed table of 16 columns describing deviations, each row carrying a ChecklistPointID.
        /// TimeLimit here is an int column, while the column of the same name in Sanctions is an
        /// object column.
        /// </summary>
        public class DeviationDataTable : DataTable
        {
            public DeviationDataTable() : base("Deviation")
            {
                this.Columns.Add("ChecklistPointID", typeof(object));
                this.Columns.Add("CodeDeviation", typeof(string));
                this.Columns.Add("Deviation", typeof(string));
                // Selected is an object column, so its value is whatever the loader stored; it is
                // not forced to bool.
                this.Columns.Add("Selected", typeof(object));
                this.Columns.Add("Sanction", typeof(string));
                this.Columns.Add("CodeMeasure", typeof(string));
                this.Columns.Add("Measure", typeof(string));
                this.Columns.Add("Reference", typeof(string));
                // Repetition is a bool column; it holds DBNull until it is set.
                this.Columns.Add("Repetition", typeof(bool));
                // Because TimeLimit is an int column, a value assigned through the indexer is
                // converted to int. A numeric string such as "14" becomes 14, and a value that
                // does not convert is rejected with ArgumentException.
                this.Columns.Add("TimeLimit", typeof(int));
                this.Columns.Add("LimitName", typeof(string));
                this.Columns.Add("DateDeviation", typeof(object));
                this.Columns.Add("DeviationStatusID", typeof(object));
                this.Columns.Add("MaxDate", typeof(object));
                this.Columns.Add("Function", typeof(string));
                this.Columns.Add("Comment", typeof(string));
            }

            /// <summary>
            /// The cast always holds because NewRowFromBuilder returns DeviationRow. The row is
            /// detached until AddDeviationRow.
            /// </summary>
            public DeviationRow NewDeviationRow() { return (DeviationRow)this.NewRow(); }
            /// <summary>
            /// Rows.Add rejects null, a row already in this table and a row created by another
            /// table.
            /// </summary>
            public void AddDeviationRow(DeviationRow row) { this.Rows.Add(row); }
            protected override Type GetRowType() { return typeof(DeviationRow); }
            /// <summary>
            /// Keeps every row of this table typed as DeviationRow, whichever path created it.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DeviationRow(builder); }
        }

        /// <summary>
        /// Typed accessors for a Deviation row. ChecklistPointID, Selected, DateDeviation,
        /// DeviationStatusID and MaxDate return DBNull.Value when empty; all other properties throw
        /// InvalidCastException on DBNull.
        /// </summary>
        public class DeviationRow : DataRow
        {
            internal DeviationRow(DataRowBuilder builder) : base(builder) { }
            public object ChecklistPointID { get { return (object)this["ChecklistPointID"]; } set { this["ChecklistPointID"] = (object)value ?? DBNull.Value; } }
            public string CodeDeviation { get { return (string)this["CodeDeviation"]; } set { this["CodeDeviation"] = (object)value ?? DBNull.Value; } }
            public string Deviation { get { return (string)this["Deviation"]; } set { this["Deviation"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// An unset Selected returns DBNull.Value, so "is DBNull" distinguishes it from a
            /// stored false or from any other stored value.
            /// </summary>
            public object Selected { get { return (object)this["Selected"]; } set { this["Selected"] = (object)value ?? DBNull.Value; } }
            public string Sanction { get { return (string)this["Sanction"]; } set { this["Sanction"] = (object)value ?? DBNull.Value; } }
            public string CodeMeasure { get { return (string)this["CodeMeasure"]; } set { this["CodeMeasure"] = (object)value ?? DBNull.Value; } }
            public string Measure { get { return (string)this["Measure"]; } set { this["Measure"] = (object)value ?? DBNull.Value; } }
            public string Reference { get { return (string)this["Reference"]; } set { this["Reference"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// Repetition unboxes to bool and throws when the column holds DBNull.
            /// </summary>
            public bool Repetition { get { return (bool)this["Repetition"]; } set { this["Repetition"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// TimeLimit unboxes to int. It cannot store DBNull through this setter and throws on
            /// read when the column holds DBNull.
            /// </summary>
            public int TimeLimit { get { return (int)this["TimeLimit"]; } set { this["TimeLimit"] = (object)value ?? DBNull.Value; } }
            public string LimitName { get { return (string)this["LimitName"]; } set { this["LimitName"] = (object)value ?? DBNull.Value; } }
            public object DateDeviation { get { return (object)this["DateDeviation"]; } set { this["DateDeviation"] = (object)value ?? DBNull.Value; } }
            public object DeviationStatusID { get { return (object)this["DeviationStatusID"]; } set { this["DeviationStatusID"] = (object)value ?? DBNull.Value; } }
            /// <summary>
            /// MaxDate returns the stored object unchanged; a caller that needs a DateTime checks
            /// the stored type before converting.
            /// </summary>
            public object MaxDate { get { return (object)this["MaxDate"]; } set { this["MaxDate"] = (object)value ?? DBNull.Value; } }
            public string Function { get { return (string)this["Function"]; } set { this["Function"] = (object)value ?? DBNull.Value; } }
            public string Comment { get { return (string)this["Comment"]; } set { this["Comment"] = (object)value ?? DBNull.Value; } }
        }
    }
}
