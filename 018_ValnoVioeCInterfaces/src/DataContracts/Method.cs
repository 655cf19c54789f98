/*
 * HTTP verbs a request may use: POST or GET.
 */
namespace ValnoVio.eCInterfaces.DataContracts
{
    public enum Method
    {
        POST,
        GET
    };
}
