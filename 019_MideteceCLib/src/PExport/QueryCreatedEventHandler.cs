/*
 * Gives the handler signature for an event carrying QueryCreatedEventArgs.
 */
namespace Midetec.eCLib.PExport
{
    public delegate void QueryCreatedEventHandler(object sender, QueryCreatedEventArgs e);

}
