/*
 * Reads, creates and saves submission records held in the single table named by TABLE_NAME. Each
 * read clears the working data, merges in the rows from the data access object and then the
 * metadata. GetNewSubmission marks a fetched row as added so that a later Update inserts it, and
 * Update writes the table inside a transaction that is rolled back on failure.
 */
using System;
using System.Data;

using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

using Midetec.eCLib;

namespace Midetec.eCLib
{
    public class CFHSubmission : eCDataLib, IDataLib
    {
        private static System.Data.DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set
            {
                _dsMeta = value;
            }
        }

        /// <summary>
        /// Name of both the data access object and the working table that Update writes.
        /// </summary>
        public static string TABLE_NAME = "CFHSubmission";

        public CFHSubmission() : base()
        { }

        /// <summary>
        /// Wraps an existing DataSet as the working data instead of loading it.
        /// </summary>
        public CFHSubmission(DataSet daten)
            : this()
        {
            Daten = daten;
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet DsAll = DsMeta;

            try
            {
                DsAll.Tables.Add(GetHilfsDatenLeer("CFHSubmissionStatus", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public Guid GetNewSubmission(string pk_person)
        {
            IDataAccessObject dao = getDataAccessObject(TABLE_NAME);
            DsDaten.Clear();

            // A null first parameter with the person key yields a template row; it needs at least
            // one row, since row 0 is read without a check.
            DataTable tb = dao.GetDaten(new[] { (string)null, pk_person });
            // Marking the row as added makes a later Update insert it rather than treat it as an
            // existing record.
            tb.Rows[0].SetAdded();

            DsDaten.Merge(tb);
            DsDaten.Merge(DsMetaDaten);

            // Den neuen PK hinzugefügten Datensatz
            Guid new_pk = (Guid)tb.Rows[0]["PK_CFHSubmission"];

            return new_pk;
        }

        public void GetDaten(string[] param)
        {
            IDataAccessObject dao = getDataAccessObject(TABLE_NAME);
            DsDaten.Clear();

            DataTable tb = dao.GetDaten(param);

            DsDaten.Merge(tb);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Same steps as GetDaten; only the caller's parameters differ.
        /// </summary>
        public void GetDatenSuche(string[] param)
        {
            IDataAccessObject dao = getDataAccessObject(TABLE_NAME);
            DsDaten.Clear();
            DataTable tb = dao.GetDaten(param);

            DsDaten.Merge(tb);
            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            // The second argument's effect is not visible here; the object is created before the
            // try, so a failure there skips the rollback.
            IDataAccessObject dao = getDataAccessObject(TABLE_NAME, true);

            try
            {
                BeginnTran();
                    
                dao.Update(DsDaten.Tables[TABLE_NAME]);
                CommitTran();

            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
