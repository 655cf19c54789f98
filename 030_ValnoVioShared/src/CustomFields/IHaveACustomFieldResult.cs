namespace ValnoVio.Shared.CustomFields
{
    /// <summary>An Interface with a result as object. In all Implementers the Result has a type that can be verified at runtime.</summary>
    public interface IHaveACustomFieldResult
    {
        /// <summary>Set the result.</summary>
        /// <param name="result">The typed and expected result.</param>
        /// <returns>True if the result was okay.</returns>
        bool SetResult(object result);

        /// <summary>Get the result. </summary>
        /// <remarks>The object has any type. Cast it to the expected type or use in a conversion.</remarks>
        /// <returns>an object, null if the result is unexpected or wrong typed.</returns>
        object GetResult();
    }
}
