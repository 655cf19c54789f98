/*
 * Carries one queued REST record between RestData.Select and the RestData.Update overloads.
 */
using System;
using ValnoVio.eCInterfaces.DataContracts;

namespace Midetec.eCLib.Reminder.RestDataJob
{
    public class RestDataObject
    {
        public int PK_RestData { get; set; }
        public RestDataStatus Status { get; set; }
        public Guid FK_Object { get; set; }
        public string RestDataTable { get; set; }
        public string RestJsonData { get; set; }
        public string Service { get; set; }
        public ValnoVio.eCInterfaces.DataContracts.Action Action { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// Nullable here, though Select reads FK_ClientValue as a plain int and fails on a null
        /// column.
        /// </summary>
        public int? FK_Client { get; set; }
    }
}
