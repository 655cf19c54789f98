using System;
using System.IO;

namespace Ecert.Onsite.Core.Services
{
	/// <summary>
	/// Result of an extraction of a zip file.
	/// Call Cleanup or Dispose to delete temp directory.
	/// </summary>
	public class ExtractionResult : IDisposable
	{
		public FileInfo[] ExtractedFiles { get; set; }
		public DirectoryInfo TempDirectory { get; set; }

		public void Cleanup()
		{
			// Every error, including a missing directory, is swallowed, so Cleanup never throws.
			try
			{
				if (TempDirectory.Exists)
					TempDirectory.Delete(true);
			}
			catch
			{
			}
		}

		public void Dispose()
		{
			Cleanup();
		}
	}
}
