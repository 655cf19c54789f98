/*
 * Two grid command argument shapes: one carries a double-clicked data object, the other the
 * selected objects.
 */
using System;

namespace ValnoVio.eCInterfaces.Controls
{
    public interface IDataObjectDoubleClickCommandArgument : IGridCommandArgument
    {
        Object DataObject { get; }
    }

    public interface SelectionChangedCommandArgument : IGridCommandArgument
    {
        Object[] DataObjects { get; }
    }
}
