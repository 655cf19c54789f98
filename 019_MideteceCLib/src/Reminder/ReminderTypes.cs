
namespace Midetec.eCLib.Reminder
{
    /// <summary>
    /// enum for the procedure execution status int tblJobLog.FK_ExecutionStatus  
    /// </summary>
    public enum ExecutionStatus
    {
        /// <summary>
        /// unknow execution state 
        /// </summary>
        None = 0,
        /// <summary>
        ///  job was started 
        /// </summary>
        Started = 1,
        /// <summary>
        /// job was started but not finished
        /// </summary>
        Ready = 2,
        /// <summary>
        /// job was stared but comes with an error
        /// </summary>
        Error = 3,
        /// <summary>
        /// job was successful executed 
        /// </summary>
        Executed = 4
    }
    /// <summary>
    /// enum for the parent execution mode if the jobs depend to each other int tblJobJobConnector.FK_ParentExecutionMode
    /// </summary>
    public enum ReminderSettingParentExecMode
    {
        /// <summary>
        /// unknow execution mode
        /// </summary>
        None = 0,
        /// <summary>
        /// run always no mater what the parent execution status was 
        /// </summary>  
        Always = 3157722,
        /// <summary>
        /// run only when the parent jobs was successful 
        /// </summary>
        OnSuccess = 3157723,
    }
}
