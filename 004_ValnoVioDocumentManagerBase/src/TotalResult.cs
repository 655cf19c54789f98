namespace ValnoVio.DocumentManagerBase
{
    /// <summary>
    /// enthält in jeder Instanzklasse das Ergebnis der Ausführung
    /// und zusätzlich unter Umständen noch die Instanzklasse CompensatingTransactionManager.CompensatingTransactionResult
    /// </summary>
    public class TotalResult
    {
        #region members
        
        /// <summary>
        /// Ergebnis der Ausführung der Funtion (Resulttype), hier sind Daten, die zurückgeliefert
        /// wurden, enthalten, und Details über den Erfolg bzw. den Mißerfolg der Aktion
        /// </summary>
        private Result result_;

        /// <summary>
        /// Kompensationstransaktion und dessen Erfolg
        /// </summary>
        private CompensatingTransactionResult transactionResult_;

        #endregion

        #region properties

        /// <summary>
        /// Ergebnis der Datenbankaktion
        /// </summary>
        public CompensatingTransactionResult TransactionResult_
        {
            get
            {
                return transactionResult_;
            }
            set
            {
                transactionResult_ = value;
            }
        }

        /// <summary>
        /// Ergebnis der Ausführung der Funtion (Resulttype), hier sind Daten, die zurückgeliefert
        /// wurden, enthalten, und Details über den Erfolg bzw. den Mißerfolg der Aktion
        /// </summary>
        public Result Result_
        {
            get
            {
                return result_;
            }
            set
            {
                result_ = value;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Result_ stays null when this constructor is used.
        /// </summary>
        public TotalResult(CompensatingTransactionResult compenstingTransactionResult)
        {
            transactionResult_ = compenstingTransactionResult;
        }

        public TotalResult(CompensatingTransactionResult compenstingTransactionResult, Result result)
        {
            transactionResult_ = compenstingTransactionResult;
            result_ = result;
        }

        #endregion
    }
}
