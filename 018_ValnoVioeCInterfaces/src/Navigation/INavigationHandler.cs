namespace ValnoVio.eCInterfaces.Navigation
{
    /// <summary>
    /// Marker for the handlers that jump to a record of another module.
    /// </summary>
    public interface INavigationHandler
    {
    }
}
