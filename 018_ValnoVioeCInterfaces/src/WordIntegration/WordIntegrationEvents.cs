/*
 * Event handler signatures for a created document and a closed document.
 */
namespace ValnoVio.eCInterfaces.WordIntegration
{
    public delegate void DocumentCreatedEventHandler(object sender, DocumentCreatedEventArgs e);
    public delegate void DocumentClosedEventHandler(object sender, DocumentClosedEventArgs e);
}
