/*
 * Runs a queue of operations against one shared transfer item as a unit, undoing finished ones
 * when a later one fails. Operations queued with Add stay queued across Commit calls until Clear.
 * Commit performs them in insertion order, records each success, and on failure compensates the
 * recorded ones, returning one of three outcomes with the deciding Result.
 */
using System;
using System.Collections.Generic;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    class CompensatingTransaction<T> where T : KeyItem
    {
        private List<ICompensatable<T>> compensableTransactions;
        private List<ICompensatable<T>> performedTransactions;

        public CompensatingTransaction()
        {
            this.compensableTransactions = new List<ICompensatable<T>>();
        }

        ~CompensatingTransaction()
        {
        }

        public virtual void Dispose()
        {
        }

        public void Add(ICompensatable<T> operation)
        {
            this.compensableTransactions.Add(operation);
        }

        public void Clear()
        {
            this.compensableTransactions.Clear();
        }

        public TotalResult Commit(TransferItemComposite<T> transferItemComposite)
        {
            Result tempResult = new Result();
            try
            {
                // Rebuilt on every Commit, so rollback only touches operations that succeeded in
                // this call.
                performedTransactions = new List<ICompensatable<T>>();
                foreach (ICompensatable<T> compensableTransaction in compensableTransactions)
                {
                    Result result = compensableTransaction.Perform(transferItemComposite);
                    // The failing operation is never recorded, so it is not compensated; the throw
                    // reuses the rollback path taken when Perform itself throws.
                    if (!result.Ok_)
                    {
                        tempResult = result;
                        throw new PerformErrorException();
                    }

                    // A soft error ends the run with no rollback: earlier work stays and later
                    // operations are skipped.
                    if (result.OkButErrorReturned_)
                    {
                        tempResult = result;
                        break;
                    }

                    this.performedTransactions.Add(compensableTransaction);
                }
                return new TotalResult(CompensatingTransactionResult.NoRollback, tempResult);
            }
            catch (Exception ex)
            {
                try
                {
                    tempResult.Ok_ = false;
                    tempResult.ResultMessage_ = ex.Message;
                    // Undoes in the order performed: with A and B done and C failing, A is
                    // compensated, then B.
                    foreach (ICompensatable<T> performedTransaction in performedTransactions)
                    {
                        performedTransaction.Compensate(transferItemComposite);
                    }
                    return new TotalResult(CompensatingTransactionResult.RollbackOk, tempResult);
                }
                // An exception raised while compensating
                catch (Exception ex2)
                {
                    // The first compensation failure ends the loop, so later recorded operations
                    // stay uncompensated.
                    tempResult.ResultMessage_ = ex2.Message;
                    return new TotalResult(CompensatingTransactionResult.RollbackError, tempResult);
                }
            }
        }
    }
}
