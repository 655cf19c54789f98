namespace ValnoVio.eCInterfaces.Controls
{
    /// <summary>
    /// Marker for the arguments an IGridCommand executes with.
    /// </summary>
    public interface IGridCommandArgument
    {
    }
}
