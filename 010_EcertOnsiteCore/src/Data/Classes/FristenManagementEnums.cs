// Key values of the deadline management that the offline entries store (FK_FristStatus,
// FK_KontrollModus, FK_Art), under the namespaces the list code names.

namespace Ecert.Core.Services.Sanctions.Server
{
    /// <summary>
    /// Deadline status keys: 1026299 is "offen", 1026303 "erledigt" (the values the deadline
    /// pages set).
    /// </summary>
    public enum eRMStatus
    {
        Pending = 1026299,
        Done = 1026303
    }

    /// <summary>
    /// How an entry came about; offline entries are made by hand.
    /// </summary>
    public enum eRMKontrollModus
    {
        Manuell = 0
    }
}

namespace Ecert.ORM.Dat.BaseClasses
{
    public static class EntityEnums
    {
        /// <summary>
        /// Kind of deadline entry (FK_Art): 2 for the entries of an inspection, 3 for those
        /// entered on a person.
        /// </summary>
        public enum FK_TYPE
        {
            FM_Aktiv = 2,
            FM_Person = 3
        }
    }
}
