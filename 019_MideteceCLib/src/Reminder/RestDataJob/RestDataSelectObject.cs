/*
 * Carries the state of one service call within a run into RestDataSelect.Update.
 */
using System;

namespace Midetec.eCLib.Reminder.RestDataJob
{
    public class RestDataSelectObject
    {
        /// <summary>
        /// Set by Update when it creates the status record; reusing the object lets later calls
        /// update that record.
        /// </summary>
        public Guid PK_RestDataSelect { get; set; }
        public Guid FK_RestDataSelectConfig { get; set; }
        public Guid FK_RestDataSelectServiceConfig { get; set; }
        public int FK_RestDataSelectImport { get; set; }
        public string RestDataTable { get; set; }
        public string RestJsonData { get; set; }
        public string Service { get; set; }
        public ValnoVio.eCInterfaces.DataContracts.Action Action { get; set; }
        public string ErrorMessage { get; set; }
        public bool LoggingJsonActivated { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
