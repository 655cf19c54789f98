namespace Midetec.eCLib.Reminder.RestDataJob
{
    /// <summary>
    ///  the status in the wsclientdataimport table tblWSClientDataImport14
    /// </summary>
    public enum RestDataStatus
    {
        /// <summary>
        /// Importdata waiting 
        /// </summary>
        Pending = 3089649,
        /// <summary>
        /// Data wurden verarbeitet.
        /// </summary>
        Send = 3089650,
        /// <summary>
        /// Fehler wurde festgestellt. 
        /// </summary>
        Error = 3089651,
        /// <summary>
        /// Erneut zu verarbeiten.       
        /// </summary>
        Resend = 3089652
    }
}
