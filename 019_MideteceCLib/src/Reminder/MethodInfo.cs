using System;

namespace Midetec.eCLib.Reminder
{ 
    /// <summary>
    /// Describes a web-service method: its name, action, procedures and parameter names.
    /// </summary>
    public class MethodInfo
    {
        public Guid PK_WSMethod { get; set;}


        public string MethodName { get; set; }

        /// <summary>
        /// contains the call type and difination of the usage.
        /// </summary>
        public ExecuteAction Action_ { get; set; }


        /// <summary>
        /// Procedures whose action is anything other than the insert action.
        /// </summary>
        public string[] SelProcedures { get; set; }


        public string[] InsProcedures { get; set; }


        public ParameterInfo[] MethodParameters { get; set; }
    }
}
