/*
 * Exception that carries a DataServiceExceptionCode. The coded constructor and FromCode build the
 * message from the code's name, and the parameterless constructor leaves Code at its default.
 */
using System;

namespace Ecert.Onsite.Core.Data
{
    public class DataServiceException : Exception
    {
        public DataServiceException()
            : base()
        {
        }

        public DataServiceException(DataServiceExceptionCode code)
            : base("ServiceException." + code.ToString())
        {
            this.Code = code;
        }

        public static DataServiceException FromCode(DataServiceExceptionCode code)
        {
            return new DataServiceException(code);
        }

        public DataServiceExceptionCode Code
        {
            get;
            set;
        }
    }
}
