/*
 * Enums for transfer direction, loader kind and progress state; Download, DOWNLOAD and Upload
 * alias task values.
 */
namespace Ecert.Onsite.Document
{
	public enum DocumentTaskType
	{
		DowloadTask = 0,
		UploadTask = 1,
		Download = DowloadTask,
		DOWNLOAD = DowloadTask,
		Upload = UploadTask
	}

	public enum LoaderType
	{
		Downloader = 0,
		Uploader = 1
	}

	public enum DocumentStatus
	{
		Undefined = 0,
		NotStated = 1,
		Running = 2,
		Finished = 3
	}
}
