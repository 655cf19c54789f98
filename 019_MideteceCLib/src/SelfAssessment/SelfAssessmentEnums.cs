namespace Midetec.eCLib.SelfAssessment
{
    /// <summary>
    /// kind of change of a self assessment data row
    /// </summary>
    public enum SelfAssessmentDataChangeType
    {
        /// <summary>
        /// None is 0, the default of an unset change type.
        /// </summary>
        None = 0,
        Added = 1,
        Modified = 2,
        Deleted = 3
    }

    /// <summary>
    /// kind of a self assessment data row
    /// </summary>
    public enum SelfAssessmentRowType
    {
        /// <summary>
        /// OriginalData is 0, so an unset row type reads as original.
        /// </summary>
        OriginalData = 0,
        /// <summary>
        /// The spelling of the data import for the row as it stands in eCert (it queries RowType = 0).
        /// </summary>
        CurrentData = OriginalData,
        ModifiedData = 1
    }
}
