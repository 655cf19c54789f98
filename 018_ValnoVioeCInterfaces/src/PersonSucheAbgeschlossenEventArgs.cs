using System;
using System.Data;

namespace ValnoVio.eCInterfaces
{
    /// <summary>
    /// Result of a completed person search; a null DataResult means no search took place.
    /// </summary>
    public class PersonSucheAbgeschlossenEventArgs : EventArgs
    {
        private object _Sender;
        private DataTable _DataResult;
        private object _Tag;


        public PersonSucheAbgeschlossenEventArgs(object Sender, DataTable DataResult)
        {
            _Sender = Sender;
            _DataResult = DataResult;
        }

        
        public PersonSucheAbgeschlossenEventArgs(Object Sender, DataTable DataResult, Object Tag): this(Sender, DataResult)
        {
            _Tag = Tag;
        }

        #region Public properties
        /// <summary>
        /// Das sendende Objekt
        /// </summary>
        public object Sender
        {
            get { return _Sender; }
        }

        /// <summary>
        /// Ergebnis der Suche
        /// </summary>
        public DataTable DataResult
        {
            get { return _DataResult; }
        }

        /// <summary>
        /// True wenn das Suchergebnis etwas enthählt,
        /// false wenn leer
        /// </summary>
        public bool IsResult
        {
            // False both when no search ran and when the search found no rows.
            get { return _DataResult != null && _DataResult.Rows.Count > 0; }
        }

        /// <summary>
        /// Gibt die Anzahl der gefundenen Einträge zurück.
        /// -1 wenn nicht gesucht wurde
        /// </summary>
        public int ResultCount
        {
            get
            {
                // -1 separates "not searched" from an empty result, which gives 0.
                if (_DataResult == null)
                    return -1;
                else
                    return _DataResult.Rows.Count;
            }
        }

        public Object Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }

        #endregion
    }
}
