/*
 * Manages memberships, their categories and category dues, and the memberships held by one person,
 * split into current and historical rows. Categories and dues are loaded per parent key on demand
 * and narrowed through DefaultView.RowFilter, so rows already fetched stay in DsDaten. Update
 * writes whichever of the four editable tables are present, in one transaction. The metadata
 * carries four helper tables plus a hilMembership list with a nothing-selected row.
 */
namespace Midetec.eCLib
{
    using ValnoVio.eCInterfaces;
    using System;
    using System.Data;
    using System.Linq;

    public class Membershipverwaltung : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public Membershipverwaltung() : base() { }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet localMetaDs = DsMeta;

            try
            {
                localMetaDs.Tables.Add(GetHilfsDatenLeer("MembershipCategory", StDeletedRow.Show));
                localMetaDs.Tables.Add(GetHilfsDatenLeer("MembershipDues", StDeletedRow.Show));
                localMetaDs.Tables.Add(GetHilfsDatenLeer("MembershipReceivingMethod", StDeletedRow.Show));
                localMetaDs.Tables.Add(GetHilfsDatenLeer("MembershipResourceGuide", StDeletedRow.Show));

                //Hilfsdatensatz für DDLMembership
                var metaDataSet = getDataAccessObject("Membership");
                // The same data access object receives True here and False in GetDaten. The
                // nothing-selected row is inserted before the table joins the metadata.
                DataTable tblTemp = metaDataSet.GetDaten(new string[] { true.ToString() });
                tblTemp.TableName = "hilMembership";
                InsertRowForNothingSelected(tblTemp);
                localMetaDs.Tables.Add(tblTemp);
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet localDs = new DataSet();

            try
            {
                // DsDaten is not cleared first, so repeated calls merge into the existing tables.
                // Rows are matched by primary key where one exists; matches are updated and the
                // rest appended.
                DsDaten.Merge(RegisterAutoSetPK(addDsTable("Membership", false.ToString())));
                DsDaten.Merge(addDsTable("MembershipZuCategory", param));
                DsDaten.Merge(addDsTable("MembershipZuCategoryZuDues", param));
                DsDaten.Merge(addDsTable("MembershipDetail", param));
                DsDaten.Merge(addDsTable("MembershipSuche"));
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        public void GetDatenZuPerson(string PK_Person)
        {
            var metaDataSet = getDataAccessObject("MembershipZuPerson");
            DataTable tblTemp = metaDataSet.GetDaten(new string[] { PK_Person });

            // Clone copies only the schema, so both result tables keep the column layout even when
            // no rows match.
            DataTable currentMemberships = tblTemp.Clone();
            var ds = new DataSet();
            // Rows with RowStateID 0 count as current and rows above 0 as history; a negative
            // value lands in neither table. Merging the selected rows creates a table only when at
            // least one row matched, hence the Count check.
            ds.Merge(tblTemp.Select("RowStateID = 0"));
            if(ds.Tables.Count > 0)
                currentMemberships.Merge(ds.Tables[0]);

            DataTable oldMemberships = tblTemp.Clone();
            ds = new DataSet();
            ds.Merge(tblTemp.Select("RowStateID > 0"));
            if (ds.Tables.Count > 0)
                oldMemberships.Merge(ds.Tables[0]);

            currentMemberships.TableName = "MembershipZuPerson";
            oldMemberships.TableName = "MembershipZuPersonHistory";

            // History is cleared before the current table because the relation below makes it a
            // child table. DataTable.Clear throws when enforced child rows would be orphaned.
            // Merging even an empty table adds it, so both tables exist together.
            if (DsDaten.Tables.Contains("MembershipZuPerson"))
            {
                DsDaten.Tables["MembershipZuPersonHistory"].Clear();  
                DsDaten.Tables["MembershipZuPerson"].Clear();
            }
            DsDaten.Merge(currentMemberships);
            DsDaten.Merge(oldMemberships);

            // The relation is added only once. With these columns it also adds a unique constraint
            // on the current table's ID_MembershipZuPerson and a foreign-key constraint on the
            // history table, so each history row needs a matching current row.
            if(!DsDaten.Relations.Contains("MembershipZuPersonHistory"))
                DsDaten.Relations.Add("MembershipZuPersonHistory",
                    DsDaten.Tables["MembershipZuPerson"].Columns["ID_MembershipZuPerson"],
                    DsDaten.Tables["MembershipZuPersonHistory"].Columns["ID_MembershipZuPerson"]
                );
        }

        public void LoadMembershipZuCategory(string PK_Membership, bool Detached)
        {
            string filter = "FK_Membership = '" + PK_Membership + "'";

            // Detached uses 1=2, a filter that no row satisfies, so the view shows nothing without
            // touching the table's rows.
            if (Detached)
                filter = "1=2";
            else
            {
                // Rows are fetched only when none for this membership are present yet, so edits to
                // rows already loaded are kept.
                DataRow[] existingDetails = DsDaten.Tables["MembershipZuCategory"].Select(filter);

                if (existingDetails.Length == 0)
                {
                    addDsTable("MembershipZuCategory", "MembershipZuCategory", true, PK_Membership);
                }
            }

            DsDaten.Tables["MembershipZuCategory"].DefaultView.RowFilter = filter;
        }

        public void LoadMembershipZuCategoryZuDues(string PK_MembershipZuCategory)
        {
            DataRow[] existingDetails = DsDaten.Tables["MembershipZuCategoryZuDues"].Select("FK_MembershipZuCategory = '" + PK_MembershipZuCategory + "'");

            if (existingDetails.Length == 0)
            {
                DsDaten.Merge(addDsTable("MembershipZuCategoryZuDues", "MembershipZuCategoryZuDues", true, true, new string[] { PK_MembershipZuCategory }));
            }

            // Follows the same load-once rule as the category method, but keyed by
            // FK_MembershipZuCategory, and the fetched table is merged into DsDaten.
            DsDaten.Tables["MembershipZuCategoryZuDues"].DefaultView.RowFilter = "FK_MembershipZuCategory = '" + PK_MembershipZuCategory + "'";
        }

        public void Update()
        {
            try
            {
                var daoSaveMembership = getDataAccessObject("Membership", true);
                var daoMembershipZuCategory = getDataAccessObject("MembershipZuCategory", true);
                var daoMembershipZuCategoryZuDues = getDataAccessObject("MembershipZuCategoryZuDues", true);
                var daoMembershipZuPerson = getDataAccessObject("MembershipZuPerson", true);
                BeginnTran();

                // Each table is written only if a load has created it, in the order memberships,
                // categories, dues, person memberships. The history table is not written.
                if (DsDaten.Tables.Contains("Membership"))
                    daoSaveMembership.Update(DsDaten.Tables["Membership"]);
                if (DsDaten.Tables.Contains("MembershipZuCategory"))
                    daoMembershipZuCategory.Update(DsDaten.Tables["MembershipZuCategory"]);
                if (DsDaten.Tables.Contains("MembershipZuCategoryZuDues"))
                    daoMembershipZuCategoryZuDues.Update(DsDaten.Tables["MembershipZuCategoryZuDues"]);
                if (DsDaten.Tables.Contains("MembershipZuPerson"))
                    daoMembershipZuPerson.Update(DsDaten.Tables["MembershipZuPerson"]);
                CommitTran();
            }
            catch (Exception exp)
            {
                RollBackTran();
                throw exp;
            }
        }
    }
}
