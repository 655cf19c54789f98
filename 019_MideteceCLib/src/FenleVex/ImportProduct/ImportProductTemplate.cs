/*
 * Loads, extends and saves import product template rows. Each row links an assigned user to an
 * import product and to the current person. AddTemplate adds such a row only if the pair is not
 * present yet, and UpdateData writes the table in a transaction.
 */
using System;
using System.Data;
using Midetec.Core.Data;

namespace Midetec.eCLib.FenleVex.ImportProduct
{
    public class ImportProductTemplate : eCDataLib
    {
        public ImportProductTemplate()
        {
        }

        /// <summary>
        /// Meisst bei übernahme von mehreren Anfragen im Anfragepaket.
        /// Bei der ersten Anfrage muss aber an Ende noch die Speicherung gemacht werden.
        /// </summary>
        /// <param name="ds"></param>
        public ImportProductTemplate(DataSet ds)
        {
            // Uses the passed DataSet as DsDaten, so rows added here land in the caller's set,
            // where a single UpdateData can save them.
            DsDaten = ds;
        }

        #region Table Names

        public const string DataTableName = "ImportProductTemplate";
        #endregion

        #region Tables

        public DataTable DtImportProductTemplate
        {
            get
            {
                return DsDaten.Tables[DataTableName];
            }
        }

        #endregion

        public void GetDaten(Guid fkUser, Guid fkImportProduct, Guid pkImportProductTemplate, Guid fkPersonExporteur, Guid fkPersonKontrollstelle)
        {
            // The parameter order differs from the method's: template key first, then the user,
            // product, exporter and Kontrollstelle keys.
            FillDaten(DataTableName, new string[]{ 
                pkImportProductTemplate.ToString(), 
                fkUser.ToString(), 
                fkImportProduct.ToString(),
                fkPersonExporteur.ToString(),
                fkPersonKontrollstelle.ToString()
            });

        }

        public void AddTemplate(Guid ticketUser, Guid fkImportProduct, Guid fkPersonCurrent)
        {
            // Deleted rows are skipped, since their fields can no longer be read. A live row with
            // the same assigned user and product makes the call return early, so repeated calls
            // add at most one row per pair.
            foreach (DataRow dr in DtImportProductTemplate.Rows)
            {
                if (dr.RowState == DataRowState.Deleted)
                    continue;

                if (dr.FieldI<Guid>("FK_AssignedUser") == ticketUser && 
                    dr.FieldI<Guid>("FK_ImportProduct") == fkImportProduct)
                        return;
            }

            DataRow drNew = DtImportProductTemplate.NewRow();

            drNew.SetFieldI("PK_ImportProductTemplate", Midetec.Core.GuidEx.NewCombGuid());
            drNew.SetFieldI("FK_AssignedUser", ticketUser);
            drNew.SetFieldI("FK_ImportProduct", fkImportProduct);
            drNew.SetFieldI("FK_Person", fkPersonCurrent);

            DtImportProductTemplate.Rows.Add(drNew);
        }

        public void UpdateData()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(DataTableName, true);
            // On failure the transaction is rolled back, and the exception is rethrown unchanged.
            BeginnTran();
            try
            {
                dao.Update(DsDaten.Tables[DataTableName]);
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }
    }
}
