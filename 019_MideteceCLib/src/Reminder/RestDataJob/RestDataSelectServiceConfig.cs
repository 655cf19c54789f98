/*
 * Describes one service of a REST import run as RestDataSelect.Select loads it.
 */
using ValnoVio.eCInterfaces.DataContracts;
using System;
using System.Collections.Generic;

namespace Midetec.eCLib.Reminder.RestDataJob
{
    public class RestDataSelectServiceConfig
    {
        public Guid PK_RestDataSelectServiceConfig { get; set; }
        public Guid FK_RestDataSelect { get; set; }
        public string Service { get; set; }
        public string TempTable { get; set; }
        /// <summary>
        /// Column names read for TempTable, in the order the query returned them.
        /// </summary>
        public List<string> TempTableColumns { get; set; }
        public string ProcedureToExecuteAfter { get; set; }
        /// <summary>
        /// Copied from the parent config, so every service of a run carries the same run key.
        /// </summary>
        public int FK_RestDataSelectImport { get; set; }
        public ValnoVio.eCInterfaces.DataContracts.Action Action { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
