namespace ValnoVio.Shared.CustomFields
{
    /// <summary>Ability to alter the settings of a Collection Editor.</summary>
    public interface ICollectionEditorController
    {
        /// <summary>
        /// Returns the editor settings for the named property.
        /// </summary>
        CollectionEditorSettings GetSettings(string property);
    }
}
