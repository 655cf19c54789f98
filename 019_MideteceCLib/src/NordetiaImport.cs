/*
 * Records one import run. ImportData adds a header row with a fresh key, the current time and the
 * joined file names, and saves it through Update. It then bulk-inserts the caller's rows stamped
 * with that key into NordetiaImportDaten. Finally it runs a stored procedure with the key and the
 * current user's PK_Person. MaxImportedId reads the highest recorded file id, and GetDatenSchema
 * returns whatever the schema data access object yields.
 */
using System;
using System.Data;
using System.Collections.Generic;

using ValnoVio.eCInterfaces;
using DocumentManagerBase;
using IDataAccessLayerBase;
using DocUtil;
using System.Linq;

namespace Midetec.eCLib
{
    /// <Remarks>
    /// IDataLib ist ein eCDataLib
    /// </Remarks>
    public class NordetiaImport : eCDataLib, IDataLib
    {
        private const string NordetiaImport_ = "NordetiaImport";

        public DataTable GetDatenSchema()
        {
            IDataAccessObject dao = getDataAccessObject("NordetiaImportDatenSchema");
            return dao.GetDaten();
        }

        public int MaxImportedId()
        {
            IDataAccessObject dao = getDataAccessObject("NordetiaImportMaxImportedId");
            var dtMaxImportedId = dao.GetDaten();
            // Returns 0 unless exactly one row comes back; a null value in that row makes
            // Field<int> throw.
            if(dtMaxImportedId.Rows.Count == 1)
            {
                return dtMaxImportedId.Rows[0].Field<int>("MaxImportedFileId");
            }
            return 0;
        }

        public void ImportData(DataTable dataTableNordetiaImportDaten)
        {
            DataTable dt = addDsTable(NordetiaImport_, null);

            DateTime nowDateTime = DateTime.Now;
            
            DataRow dr = dt.NewRow();
            Guid fK_NordetiaImport = Guid.NewGuid();
            dr["PK_NordetiaImport"] = fK_NordetiaImport;
            dr["Date"] = nowDateTime;
            dr["Error"] = 0;
            // Joins the file names with ", "; for example, "a.csv" and "b.csv" give "a.csv,
            // b.csv". An empty input gives an empty string.
            dr["ImportedFileNames"] = dataTableNordetiaImportDaten.AsEnumerable().Aggregate(string.Empty, (seed, dr1) => (seed != string.Empty) ? seed + ", " + dr1.Field<string>("ImportedFileName") : dr1.Field<string>("ImportedFileName"), str => str);
            // Max is only called when rows exist, since Max throws on an empty sequence.
            if (dataTableNordetiaImportDaten.AsEnumerable().ToList<DataRow>().Count > 0)
            {
                int MaxImportedFileId = dataTableNordetiaImportDaten.AsEnumerable().Max(dr1 => dr1.Field<int>("ImportedFileId"));
                dr["MaxImportedFileId"] = MaxImportedFileId;
            }
            // An empty input leaves MaxImportedFileId unset and marks the run as an error.
            if (dataTableNordetiaImportDaten.AsEnumerable().ToList<DataRow>().Count == 0)
            {
                dr["Error"] = true;
            }
            dt.Rows.Add(dr);
            //insert
            this.Update();

            // The header has already been committed by this point, so the bulk insert and the
            // procedure run outside that transaction.
            this.BulkInsert(this.PrepareDataTableForBulkInsert(dataTableNordetiaImportDaten, fK_NordetiaImport), "NordetiaImportDaten", false);
            
            List<ProzedurParameter> list = new List<ProzedurParameter>()
            {
                new ProzedurParameter("@FK_NordetiaImport", fK_NordetiaImport),
                new ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person)
            };

            ExecuteProcedurNonQuery("eCert_NordetiaImport@Import", list.ToArray(), 300);
        }

        /// <summary>
        /// Changes the caller's table in place and returns the same instance; the table must have
        /// an FK_NordetiaImport column.
        /// </summary>
        private DataTable PrepareDataTableForBulkInsert(DataTable dt, Guid FK_NordetiaImport)
        {
            foreach (DataRow dr in dt.Rows)
            {
                dr["FK_NordetiaImport"] = FK_NordetiaImport;
            }
            return dt;
        }

        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject(NordetiaImport_, true);
            try
            {
                // A failed save rolls back and rethrows.
                BeginnTran();
                dao.Update(this.DsDaten.Tables[NordetiaImport_]);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }


        public void GetDaten(string[] param)
        {
        }
    }
}
