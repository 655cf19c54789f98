/*
 * Receives callbacks at the start, during the progress and at the finish of a grid export.
 */
namespace ValnoVio.eCInterfaces.Controls
{
	public interface IGridExportProgressHandler
	{
		void OnStart( StartInfo startInfo );

		void OnFinish( );

		void OnProgress( ProgressInfo progressInfo );
	}
}
