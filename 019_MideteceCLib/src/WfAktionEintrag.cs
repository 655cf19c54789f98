/*
 * Describes one workflow action as a menu entry, taken from a data row. The base class reads the
 * menu columns first; this constructor then adds workflow instance, step, transition and procedure
 * references from the same row.
 */
using System;
using System.Data;
namespace Midetec.eCLib
{
    public class WfAktionEintrag : MenueEintrag
    {
        public WfAktionEintrag(DataRow dr)
            : base(dr)
        {
            // Columns are read through getIfNotDBNull with Guid.Empty or null as the fallback
            // given for each value.
            this.FK_WfInstanz = getIfNotDBNull<Guid>(dr, "FK_WfInstanz", Guid.Empty);
            this.FK_WfSchrittVon = getIfNotDBNull<Guid>(dr, "FK_WfSchrittVon", Guid.Empty);
            this.FK_WfSchrittNach = getIfNotDBNull<Guid>(dr, "FK_WfSchrittNach", Guid.Empty);
            this.FK_WfAktionZuWfSchritt = getIfNotDBNull<Guid>(dr, "FK_WfAktionZuWfSchritt", Guid.Empty);
            this.FK_WfStatusZuWfSchritt = getIfNotDBNull<Guid>(dr, "FK_WfStatusZuWfSchritt", Guid.Empty);
            this.ProcedureBefore = getIfNotDBNull<string>(dr, "ProcedureBefore", null);
            this.ProcedureAfter = getIfNotDBNull<string>(dr, "ProcedureAfter", null);
            this.PK_WfUebergang = getIfNotDBNull<Guid>(dr, "PK_WfUebergang", Guid.Empty);
        }
        public Guid PK_WfUebergang { get; private set; }
        public Guid FK_WfInstanz { get; private set; }
        public Guid FK_WfSchrittVon { get; private set; }
        public Guid FK_WfSchrittNach { get; private set; }
        public Guid FK_WfAktionZuWfSchritt { get; private set; }
        public Guid FK_WfStatusZuWfSchritt { get; private set; }
        public string ProcedureBefore { get; private set; }
        public string ProcedureAfter { get; private set; }
    }
}
