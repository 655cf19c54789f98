/*
 * Serializable error codes that separate a general error from a missing print job, a missing Word
 * template and document service failures.
 */
namespace ValnoVio.eCInterfaces.DataContracts
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum ErrorStatus
    {
        [EnumMember]
        Error,
        [EnumMember]
        PrintJobIDNotfoundError,
        [EnumMember]
        WordTemplateNotfoundError,
        [EnumMember]
        DocumentServiceNotAvailable,
        [EnumMember]
        DocumentNotGenerated
    }
}
