namespace ValnoVio.DocumentManagerBase
{
    /// <summary>
    /// via Result geben wir die Information über den Erfolg der Übertragung
    /// und eventuelle Fehlermeldungen und Zusatzinformationen zurück
    /// wurde die komplette Übertragung nicht erfolgreich abgeschlossen
    /// so ist Ok false und
    /// die transferArtErrors beinhalten die Fehlerursache
    /// </summary>
    public class Result
    {
        #region members

        /// <summary>
        /// false: bei mindestens einem Part ist die Übertragung fehlgeschlagen
        /// das bedeutet, dass die Long-Transaktion gescheitert ist
        /// true: alle Transaktionen erfolgreich
        /// </summary>
        private bool ok_;

        /// <summary>
        /// Fehlertypen für Ok = false und
        /// Ok = true und (okButErrorReturned_ = true)
        /// </summary>
        private TransferArtErrors transferArtErrors_;

        /// <summary>
        /// Ok = True
        /// es wurde aber ein Fehler zurückgegeben
        /// </summary>
        private bool okButErrorReturned_;

        /// <summary>
        /// Fehlerursache der nicht schwerwiegenden Fehler
        /// </summary>
        private TransferArtErrors okButErrorReturnedtransferArtErrors_;

        /// <summary>
        /// Fehlernachricht
        /// </summary>
        private string resultMessage_;

        #endregion

        #region properties

        /// <summary>
        /// false: bei mindestens einem Part ist die Übertragung fehlgeschlagen
        /// das bedeutet, dass die Long-Transaktion gescheitert ist
        /// true: alle Transaktionen erfolgreich
        /// </summary>
        public bool Ok_
        {
            get
            {
                return ok_;
            }
            set
            {
                ok_ = value;
            }
        }
        
        /// <summary>
        /// gültige Ursachen bei Ok_ = false
        /// </summary>
        public TransferArtErrors TransferArtErrors_
        {
            get
            {
                return transferArtErrors_;
            }
            set
            {
                transferArtErrors_ = value;
            }
        }

        /// <summary>
        /// Ok = True
        /// es wurde aber ein Fehler zurückgegeben
        /// </summary>
        public bool OkButErrorReturned_
        {
            get
            {
                return okButErrorReturned_;
            }
            set
            {
                okButErrorReturned_ = value;
            }
        }

        /// <summary>
        /// Fehlerursache der nicht schwerwiegenden Fehler
        /// </summary>
        public TransferArtErrors OkButErrorReturnedTransferArtErrors_
        {
            get
            {
                return okButErrorReturnedtransferArtErrors_;
            }
            set
            {
                okButErrorReturnedtransferArtErrors_ = value;
            }
        }

        /// <summary>
        /// Fehlernachricht
        /// </summary>
        public string ResultMessage_
        {
            get
            {
                return resultMessage_;
            }
            set
            {
                resultMessage_ = value;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// The default is success with no errors and no message.
        /// </summary>
        public Result()
        {
            ok_ = true;
        }

        /// <summary>
        /// Only sets Ok_. Note that Result(bool, TransferArtErrors) uses its bool for
        /// OkButErrorReturned_ instead.
        /// </summary>
        public Result(bool ok)
        {
            ok_ = ok;
        }

        /// <summary>
        /// An error constructor always sets Ok_ to false.
        /// </summary>
        public Result(TransferArtErrors transferArtErrors)
        {
            ok_ = false;
            transferArtErrors_ = transferArtErrors;
        }

        public Result(TransferArtErrors transferArtErrors, string resultMessage)
            : this(transferArtErrors)
        {
            resultMessage_ = resultMessage;
        }

        /// <summary>
        /// A non-fatal error: Ok_ stays true through this(), and the error goes to the separate
        /// field, leaving TransferArtErrors_ at its default.
        /// </summary>
        public Result(bool okButErrorReturned,
                      TransferArtErrors okButErrorReturnedtransferArtErrors)
            : this()
        {
            okButErrorReturned_ = okButErrorReturned;
            okButErrorReturnedtransferArtErrors_ = okButErrorReturnedtransferArtErrors;
        }

        #endregion
    }
}
