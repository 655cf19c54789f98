/*
 * Holds one REST import run setup as built by RestDataSelect.Select.
 */
using ValnoVio.eCInterfaces.DataContracts;
using System;
using System.Collections.Generic;

namespace Midetec.eCLib.Reminder.RestDataJob
{
    public class RestDataSelectConfig
    {
        public Guid PK_RestDataSelectConfig { get; set; }
        public string Name { get; set; }
        public string ProcedureToExecuteAfter { get; set; }
        /// <summary>
        /// 0 when the next-key query did not return exactly one row.
        /// </summary>
        public int FK_RestDataSelectImport { get; set; }
        public ValnoVio.eCInterfaces.DataContracts.Action Action { get; set; }
        public DateTime TimeStamp { get; set; }
        public bool EmailNotificationOnOK { get; set; }
        public bool EmailNotificationOnError { get; set; }
        public bool LoggingJsonActivated { get; set; }
        /// <summary>
        /// Keyed by each service's Order value, so enumerating it follows that order.
        /// </summary>
        public SortedList<int, RestDataSelectServiceConfig> RestDataSelectServiceConfigs { get; set; }
    }
}
