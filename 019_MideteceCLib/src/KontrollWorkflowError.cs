/*
 * Holds one workflow check error with a severity level, message, type text, identifier and a
 * source object recording where it arose. The constructor builds the source and hands it this
 * error, so Source is never null on any instance. The static Create overloads fill these fields,
 * the longer one calling the shorter first.
 */
using System;

namespace Midetec.eCLib
{
    public class KontrollWorkflowError
    {
        #region enum KontrollWorkflowErrorLevelEnum
        public enum KontrollWorkflowErrorLevelEnum
        {
            Fatal = 0,
            Error = 1,
            Warning = 2,
            Info = 3,
            /// <summary>
            /// Undefined (4) is the level of any error whose Level was never set.
            /// </summary>
            Undefined = 4
        }
        #endregion enum KontrollWorkflowErrorLevelEnum

        /// <summary>
        /// Stays Guid.Empty unless the longer Create overload sets it, because PK has no setter.
        /// </summary>
        private Guid _pk;
        private KontrollWorkflowErrorLevelEnum level = KontrollWorkflowErrorLevelEnum.Undefined;
        private string message = null;
        private string type = null;
        private KontrollWorkflowErrorSource source = null;


        #region Constructors (1)

        public KontrollWorkflowError()
        {
            // Created once and exposed read-only, so callers fill its fields instead of replacing
            // it.
            source = new KontrollWorkflowErrorSource(this);
        }

        #endregion Constructors

        #region Properties (4)

        public KontrollWorkflowErrorLevelEnum Level
        {
            get { return level; }
            set { level = value; }
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public KontrollWorkflowErrorSource Source
        {
            get { return source; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        #endregion Properties

        public Guid PK
        {
            get { return _pk; }
        }

        #region Methods (2)

        // Static Methods (2) 

        public static KontrollWorkflowError Create(
            KontrollWorkflowErrorLevelEnum level, string message)
        {
            KontrollWorkflowError error = new KontrollWorkflowError();
            error.Level = level;
            error.Message = message;
            return error;
        }

        public static KontrollWorkflowError Create(
            Guid pk, 
            KontrollWorkflowErrorLevelEnum level, 
            string message, 
            string type, 
            string form, 
            string sectionKey, 
            string key,
            Guid pk_KZA)
        {
            // Calling the short overload first means the source exists before its fields are
            // assigned below.
            KontrollWorkflowError error = Create(level, message);
            // Written straight to the private field, the only route since PK is read-only.
            error._pk = pk;
            error.Type = type;
            error.Source.Form = form;
            error.Source.SectionKey = sectionKey;
            error.Source.Key = key;
            error.Source.PK_KZA = pk_KZA;

            return error;
        }

        #endregion Methods
    }
}
