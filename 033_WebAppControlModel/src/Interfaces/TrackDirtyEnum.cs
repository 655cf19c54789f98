namespace WebApp.ControlModel.Interfaces
{
    /// <summary>
    /// NotSet is first and so is the default value. It means the caller gave no choice.
    /// </summary>
    public enum TrackDirtyEnum
    {
        /// <summary>
        /// Value is not set by caller or not available
        /// </summary>
        NotSet,
        False,
        True,
        IfDataObjectIsSet,
        DoNotTrack,
        // Names the controls use.
        DontTrackDirty = DoNotTrack,
        OnInit,
        Rows
    }
}
