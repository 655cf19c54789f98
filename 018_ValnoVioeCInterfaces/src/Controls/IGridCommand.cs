/*
 * Generic grid command that takes a typed argument. CanExecuteChanged tells listeners that
 * CanExecute may now give a different answer.
 */
using System;
using System.Runtime.InteropServices;

namespace ValnoVio.eCInterfaces.Controls
{
    [ComVisible(false)]
    [Guid("0A78761E-529B-4772-8197-423426A493EC")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IGridCommand<T> : IDisposable where T : IGridCommandArgument
    {
        event EventHandler CanExecuteChanged;

        bool CanExecute(T parameter);

        void Execute(T parmeter);
    }
}
