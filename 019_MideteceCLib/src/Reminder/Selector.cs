/*
 * Optional task filters; TaskSelector sends each null field as a null key.
 */
using System;

namespace Midetec.eCLib.Reminder
{
    public class Selector
    {
        public Guid? PK_WSTask { set; get; }
        public bool? NotExecuted { set; get; }
        public ExecutionStatus? ExecutionStatus_ { set; get; }
    }
}
