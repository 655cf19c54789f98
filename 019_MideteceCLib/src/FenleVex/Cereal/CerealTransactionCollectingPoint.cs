/*
 * Handles collecting-point cereal transactions, which have two detail tables, lines and mixed
 * seeds, on top of the shared header. GetData loads an existing transaction. NewData creates one
 * for a person and either copies the previous transaction's detail rows or loads empty tables.
 * UpdateData saves the header, the details and the denormalized data in one database transaction.
 */
using Midetec.Core.Data;
using IDataAccessLayerBase;
using System;
using System.Data;

namespace Midetec.eCLib.FenleVex.Cereal
{
    public class CerealTransactionCollectingPoint : CerealTransaction
    {
        public const string DataTableNameLine = "CerealTransactionCollectingPointLine";
        public const string DataTableNameMixedSeeds = "CerealTransactionCollectingPointMixedSeeds";

        public CerealTransactionCollectingPoint() : base()
        {
        }


        /// <summary>
        /// Uses the given DataSet as DsDaten, so tables that are already loaded are worked on
        /// directly.
        /// </summary>
        public CerealTransactionCollectingPoint(DataSet ds) : base()
        {
            DsDaten = ds;
        }


        public void GetData(Guid pkTransaction)
        {
            GetTransactionData(pkTransaction);
            // The details are loaded by the header's PkTransaction, which is Guid.Empty unless
            // exactly one header row was loaded.
            FillDaten(DataTableNameLine, new string[] { PkTransaction.ToString() });
            FillDaten(DataTableNameMixedSeeds, new string[] { PkTransaction.ToString() });
            SetDefaultValues();
        }

        public void NewData(Guid pkPerson)
        {
            NewTransactionData(pkPerson, CerealTransactionType.Sammelstelle);

            Guid fkPreviousTransaction = Daten.Tables[DataTableNameTransaction].FieldWithCheck<Guid>("FK_PreviousCerealTransaction", 0);

            // Without a previous transaction, the detail tables are loaded for the new, not yet
            // saved key; otherwise the previous rows are copied as inserts for the new header.
            if (fkPreviousTransaction == Guid.Empty)
            {
                FillDaten(DataTableNameLine, new string[] { PkTransaction.ToString() });
                FillDaten(DataTableNameMixedSeeds, new string[] { PkTransaction.ToString() });
            }
            else
            {
                FillNewFromPreviousData(fkPreviousTransaction, DataTableNameLine);
                FillNewFromPreviousData(fkPreviousTransaction, DataTableNameMixedSeeds);
            }

            SetMod(Daten.Tables[DataTableNameLine]);
            SetMod(Daten.Tables[DataTableNameMixedSeeds]);
            SetDefaultValues();
        }

        private void SetDefaultValues()
        {
            // Makes mixed-seed rows added later point to the current transaction without setting
            // the key by hand; it is set after both loading and creating.
            Daten.Tables[DataTableNameMixedSeeds].Columns["FK_CerealTransaction"].DefaultValue = PkTransaction;
        }


        public void UpdateData()
        {
            // Header, lines, mixed seeds and the denormalization are written in this order inside
            // one transaction, so the header precedes the rows that reference it. Any failure
            // rolls everything back and rethrows.
            IDataAccessObject daoMain = getDataAccessObject(DataTableNameTransaction, true);
            IDataAccessObject daoLine = getDataAccessObject(DataTableNameLine, true);
            IDataAccessObject daoMixedSeeds = getDataAccessObject(DataTableNameMixedSeeds, true);
            BeginnTran();
            try
            {

                daoMain.Update(DsDaten.Tables[DataTableNameTransaction]);
                daoLine.Update(DsDaten.Tables[DataTableNameLine]);
                daoMixedSeeds.Update(DsDaten.Tables[DataTableNameMixedSeeds]);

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
