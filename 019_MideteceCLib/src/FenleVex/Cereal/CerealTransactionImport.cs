/*
 * Handles import cereal transactions, which have one detail table of import lines. It adds the
 * import article lookup to the meta data, loads existing transactions, and creates new ones,
 * copying the previous transaction's lines when the season names one. It saves the header and
 * lines in one database transaction.
 */
using Midetec.Core.Data;
using IDataAccessLayerBase;
using System;
using System.Data;

namespace Midetec.eCLib.FenleVex.Cereal
{
    public class CerealTransactionImport : CerealTransaction
    {
        public const string DataTableNameImportLine = "CerealTransactionImportLine";

        public CerealTransactionImport()
        {

        }
        public CerealTransactionImport(DataSet ds) : base()
        {
            DsDaten = ds;
        }

        public override void GetMetaDaten()
        {
            // The base call assigns a new meta DataSet, so it must run before the article table is
            // added, or that table would be lost.
            base.GetMetaDaten();
            DataTable dt = GetHilfsDaten("CerealTransactionImportArticle", eCDataLib.StDeletedRow.Show);
            DsMeta.Tables.Add(dt);
        }



        public void GetData(Guid pkTransaction)
        {
            GetTransactionData(pkTransaction);  
            // Lines are loaded by the passed pkTransaction, not by the header's PkTransaction.
            FillDaten(DataTableNameImportLine, new string[] { pkTransaction.ToString() });

        }

        public void NewData(Guid pkPerson)
        {
            NewTransactionData(pkPerson, CerealTransactionType.Import);
            Guid fkPreviousTransaction = Daten.Tables[DataTableNameTransaction].FieldWithCheck<Guid>("FK_PreviousCerealTransaction", 0);

            // Without a previous transaction, the line table is loaded for the new key; otherwise
            // the previous lines are copied as inserts.
            if (fkPreviousTransaction == Guid.Empty)
            {
                FillDaten(DataTableNameImportLine, new string[] { PkTransaction.ToString() });
            }
            else
            {
                FillNewFromPreviousData(fkPreviousTransaction, DataTableNameImportLine);
            }

            SetMod(Daten.Tables[DataTableNameImportLine]);
        }


        public void UpdateData()
        {
            IDataAccessObject daoMain = getDataAccessObject(DataTableNameTransaction, true);
            IDataAccessObject daoImport = getDataAccessObject(DataTableNameImportLine, true);

            // Header, lines and the denormalization are written in this order in one transaction;
            // any failure rolls back and rethrows.
            BeginnTran();
            try
            {

                daoMain.Update(DsDaten.Tables[DataTableNameTransaction]);
                daoImport.Update(DsDaten.Tables[DataTableNameImportLine]);

                UpdateDenormTransaction();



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
