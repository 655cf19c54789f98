/*
 * Numeric codes for data-service failures, numbered explicitly from 1 to 5.
 */
namespace Ecert.Onsite.Core.Data
{
    public enum DataServiceExceptionCode
    {
        LoginWithOlderVersion = 1,

        LoginFailed = 2,

        UploadNotFound = 3,

        ReleaseModeActive = 4,

        SessionInvalid = 5,
    }
}
