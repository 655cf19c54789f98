/*
 * Serializable two-state outcome, OK or Error, for data contracts.
 */
using System.Runtime.Serialization;

namespace ValnoVio.eCInterfaces.DataContracts
{
    [DataContract]
    public enum Status
    {
        [EnumMember]
        OK,
        [EnumMember]
        Error
    }
}
