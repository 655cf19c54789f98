namespace Midetec.eCLib.Reminder.TransmissionJob
{
    /// <summary>
    /// Send, Resend and Error use numbers other than those of RestDataStatus, so never cast between
    /// the two enums.
    /// </summary>
    public enum TransmissionStatus
    {
        /// <summary>
        /// eCert generated 
        /// </summary>
        Generated = 3112769,
        /// <summary>
        /// Data send successfully 
        /// </summary>
        Send = 3112770,
        /// <summary>
        /// Retransmitted
        /// </summary>
        Resend = 3112771,
        /// <summary>
        /// error
        /// </summary>
        Error = 3112772,
    }
}
