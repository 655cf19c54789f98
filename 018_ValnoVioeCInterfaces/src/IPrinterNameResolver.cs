/*
 * Maps a printer name to the name to use, with a Reset call.
 */
namespace ValnoVio.eCInterfaces
{
	public interface IPrinterNameResolver
	{
		string ResolvePrinterName( string printerName );
		void Reset( );
	}
}
