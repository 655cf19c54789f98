namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Settings read before login, which decide how the login screen behaves.
    /// </summary>
    public class PreLoginSettings
    {
        /// <summary>
        /// Fremdlogin mit Webverfahren erlaubt?
        /// </summary>
        public bool FremdLoginUseWeb { get; set; }
        /// <summary>
        /// Webverfahren URI
        /// </summary>
        public string FremdLoginWebUrl { get; set; }
        /// <summary>
        /// Message to display on login screen.
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Hash-Algorithmus
        /// </summary>
        public int SettingHashingAlgorithmInt { get; set; }
    }
}
