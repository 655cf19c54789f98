/*
 * Forwards printer-name lookups and resets to a pluggable IPrinterNameResolver, returning names
 * unchanged and skipping resets while none is set.
 */
using System.Drawing.Printing;

namespace ValnoVio.eCInterfaces
{
    public static class PrinterNameResolver
    {
        public static IPrinterNameResolver Resolver { get; set; }

        public static void Reset()
        {
            if (Resolver != null)
                Resolver.Reset();
        }

        public static string ResolvePrinterName(string printerName)
        {
            if (Resolver == null)
                return printerName;

            return Resolver.ResolvePrinterName(printerName);
        }
    }
}
