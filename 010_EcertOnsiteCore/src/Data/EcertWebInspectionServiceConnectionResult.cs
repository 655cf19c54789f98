/*
 * Local copy of the server's connection check reply, filled field by field by the web service
 * loader.
 */
namespace Ecert.Onsite.Core.Data
{
    public class EcertWebInspectionServiceConnectionResult
    {
        public bool CheckoutAllowedBySeveralUsers { get; set; }
        public bool EcertWebIsConnected { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }

    }
}
