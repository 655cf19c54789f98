namespace ValnoVio.Shared.CustomFields
{
    /// <summary>
    /// Marks the objects of a custom-field definition: the field set and its fields.
    /// </summary>
    public interface ICustomFieldObject
    {
    }
}
