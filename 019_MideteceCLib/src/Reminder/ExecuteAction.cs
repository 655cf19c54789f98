namespace Midetec.eCLib.Reminder
{
    /// <summary>
    /// declare the type of execution, on the storeproc
    /// </summary>
    public enum ExecuteAction
    {
        /// <summary>
        /// Sel is 0, so an ExecuteAction left unset means Sel.
        /// </summary>
        Sel = 0,
        Ins = 1
    }
}
