/*
 * Picks ExtendedFileInfo for paths of 260 or more characters, else FileInfoFacade; a null name
 * throws.
 */
namespace ValnoVio.DocumentManagerBase.ExtendedFile
{
	public static class FileInfoFactory
	{
		public static IFileInfo Create(string filename)
		{
			if (filename.Length >= 260)
			{
				return new ExtendedFileInfo(filename);
			}
			else
			{
				return new FileInfoFacade(filename);
			}
		}
	}
}
