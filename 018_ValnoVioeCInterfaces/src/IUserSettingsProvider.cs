namespace ValnoVio.eCInterfaces
{
    /// <summary>
    /// Loads and saves user settings, as LoadBehaviour decides.
    /// </summary>
    public interface IUserSettingsProvider
    {
        UserSettingsLoadBehaviour UserSettingsLoadBehaviour
        {
            get;set;
        }

        void LoadUserSettings( Settings settings );
        void SaveUserSettings( Settings settings );
    }

    /// <summary>
    /// Default loads only once, Manual waits for a call, and ForceIfEmpty loads even when the
    /// settings are empty.
    /// </summary>
    public enum UserSettingsLoadBehaviour
    {
        /// <summary>
        /// Default value loads settings only the first time.
        /// </summary>
        Default,

        /// <summary>
        /// Manually load settings.
        /// </summary>
        Manual,

        /// <summary>
        /// Force first load even if settings are empty.
        /// </summary>
        ForceIfEmpty
    }
}
