/*
 * Manages training records for one person. GetDaten first resolves the person key from the given
 * parameter, then loads that person's Ausbildung rows and merges DsMetaDaten into DsDaten. Pruefen
 * bulk-inserts a selection of persons under a search ID and reloads the matching assignments.
 * UpdateAusbildungSammel writes the current Ausbildung rows, tagged with that ID, through a
 * separate table, and DeleteID runs a stored procedure with the ID. Each of the last two writes
 * runs in a transaction that is rolled back on failure.
 */
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// ------------------------------------------------------------------------
    /// Klasse: eCLib.Ausbildung
    /// </summary>
    /// <remarks>
    /// ------------------------------------------------------------------------
    /// DataSets contains tables:
    /// 
    /// 
    /// ------------------------------------------------------------------------
    /// </remarks> 
    public class Ausbildung : eCDataLib, IDataLib
    {
        #region Variablen
        /// <summary>
        /// Static, so every instance shares one metadata set.
        /// </summary>
        private static DataSet _dsMeta;

        #endregion Variablen

        #region Properties
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }
        #endregion Properties

        #region Constructors
        public Ausbildung()
            : base() { }
        #endregion Constructors

        #region Functions
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {

                ds.Tables.Add(GetHilfsDaten("AusbildungsStatus", eCDataLib.StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("AusbildungsArt", eCDataLib.StDeletedRow.Show));

            }
            catch (Exception ex)
            {
                throw ex;

            }
        }
        public void GetDaten(string[] param)
        {
            DataSet dsAction = new DataSet();

            try
            {
                IDataAccessObject objAccess = getDataAccessObject("Ausbildung");
                IDataAccessObject objAccessAePK = getDataAccessObject("AusbildungPKPerson");

                // The person lookup comes first because its result decides the key for the
                // Ausbildung query.
                dsAction.Tables.Add(objAccessAePK.GetDaten(param));
                string PK_Person;
                // When the lookup returns rows, PK_Person of the first row is used; otherwise
                // param[0] itself is taken as the person key. For example, param {A} with a lookup
                // row whose PK_Person is P loads Ausbildung for P, while an empty lookup loads it
                // for A.
                if (dsAction.Tables["AusbildungPKPerson"].Rows.Count > 0)
                    PK_Person = dsAction.Tables["AusbildungPKPerson"].Rows[0]["PK_Person"].ToString();
                else
                    PK_Person = param[0];

                // Both results stay in the local set, AusbildungPKPerson first and Ausbildung
                // second.
                dsAction.Tables.Add(objAccess.GetDaten(new string[] { PK_Person }));

                DsDaten.Clear();
                DsDaten.Merge(dsAction);
                // DsMetaDaten is merged after the data, so its tables sit in DsDaten beside the
                // loaded rows.
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Update()
        {
            // The access object is fetched outside the try, so a failure here is not followed by a
            // rollback.
            IDataAccessObject objAccess = getDataAccessObject("Ausbildung");

            try
            {
                BeginnTran();

                // Tables[1] is the second table in DsDaten, which is Ausbildung when GetDaten
                // created the tables in its staging order.
                objAccess.Update(DsDaten.Tables[1]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        //Einzelneinträge sammel
        //Pruefen
        public void Pruefen(DataTable dtSelPerson, Guid PersonensuchID)
        {
            // The copy is trimmed while the loop walks the original's columns, because removing
            // columns from the collection being enumerated would throw.
            DataTable dt = dtSelPerson.Copy();
            // Only fk_person and pk_person survive; names are compared after ToLower, so a column
            // named FK_Person is kept.
            foreach (DataColumn item in dtSelPerson.Columns)
                if (item.ColumnName.ToLower() != "fk_person" && item.ColumnName.ToLower() != "pk_person")
                    dt.Columns.Remove(item.ColumnName);

            // Adding a column with a default value fills it into the rows already in the copy, so
            // every row gets ID equal to PersonensuchID, and AllowDBNull false rejects a row
            // without a value.
            DataColumn dc = new DataColumn("ID", Type.GetType("System.Guid"));
            dc.DefaultValue = PersonensuchID;
            dc.AllowDBNull = false;
            dt.Columns.Add(dc);
            dc = new DataColumn("FK_User", Type.GetType("System.Guid"));
            // new Guid(User) throws a FormatException when User is not a Guid string, before
            // anything is inserted.
            dc.DefaultValue = new Guid(User);
            dc.AllowDBNull = false;
            dt.Columns.Add(dc);

            // The trimmed table is bulk-inserted into AusbildungSammelzuordnung without a
            // BeginnTran around it.
            BulkInsert(dt, "AusbildungSammelzuordnung", false);

            IDataAccessObject objAccessASZ = getDataAccessObject("AusbildungSammelzuordnung");
            string newid = "";
            // newid equals PersonensuchID whenever the selection had rows, because every row
            // carries that default; with an empty selection it stays an empty string.
            if (dt.Rows.Count > 0)
                newid = dt.Rows[0]["ID"].ToString();

            DataTable dtAZ = objAccessASZ.GetDaten(new string[] { newid });

            // An existing table is cleared and refilled in place; on the first call the fetched
            // table is added instead.
            if (DsDaten.Tables.Contains("AusbildungSammelzuordnung"))
            {
                DsDaten.Tables["AusbildungSammelzuordnung"].Clear();
                DsDaten.Tables["AusbildungSammelzuordnung"].Merge(dtAZ);
            }
            else
                DsDaten.Tables.Add(dtAZ);
        }
        /// <summary>
        /// Writes every row of the Ausbildung table, tagged with id, through the AusbildungSammel
        /// access object.
        /// </summary>
        public int UpdateAusbildungSammel(Guid id)
        {
            IDataAccessObject objOccess = getDataAccessObject("AusbildungSammel");

            try
            {
                BeginnTran();


                // Copy keeps each row's state, so the copied rows carry the same pending changes
                // as the Ausbildung table; GetDaten must have loaded that table, or the indexer
                // returns null and Copy throws.
                DataTable dt = DsDaten.Tables["Ausbildung"].Copy();
                DataColumn dc = new DataColumn("ID", Type.GetType("System.Guid"));
                dc.DefaultValue = id;
                dc.AllowDBNull = false;
                dt.Columns.Add(dc);
                // The copy is renamed so Merge adds or updates a separate AusbildungSammel table
                // in DsDaten and leaves Ausbildung untouched.
                dt.TableName = "AusbildungSammel";
                DsDaten.Merge(dt);
                objOccess.Update(DsDaten.Tables["AusbildungSammel"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }

            // The result is always 0 when the write succeeds; failures throw instead.
            return 0;
        }
        public void DeleteID(Guid PersonensuchID)
        {
            try
            {
                BeginnTran();

                // The search ID is passed as the single procedure parameter, named ID.
                ProzedurParameter prParam = new ProzedurParameter("ID", PersonensuchID);

                ExecuteProcedurNonQuery("eCert_AusbildungSammel@Del", prParam);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion Functions
    }
}
