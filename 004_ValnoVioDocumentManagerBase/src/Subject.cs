using System;

namespace ValnoVio.DocumentManagerBase
{
    /// <summary>
    /// beschreibt das vom Aufrufer gelieferte Subjekt
    /// </summary>
    public class Subject
    {
        /// <summary>
        /// Both values may be null. SubjectDate_ has no default date.
        /// </summary>
        private string subject_;
        private Nullable<DateTime> subjectDate_;

        #region properties

        /// <summary>
        /// Subjekt des letzten Aufrufers
        /// </summary>
        public string Subject_
        {
            get
            {
                return subject_;
            }
            set
            {
                subject_ = value;
            }
        }

        /// <summary>
        /// Date des letzten Aufrufers
        /// </summary>
        public Nullable<DateTime> SubjectDate_
        {
            get
            {
                return subjectDate_;
            }
            set
            {
                subjectDate_ = value;
            }
        }

        #endregion
    }
}
