/*
 * Picks the Mode subclass for a database mode and passes each one only the paths it takes; any
 * other enum value falls back to the productive mode.
 */
using IDataAccessLayerBase;

namespace DocumentDienst
{
	internal static class ModeFactory
	{
		public static Mode CreateInstance(DatabaseModeEnum databaseMode, string produktivPath, string releasePath, string testPath)
		{
			switch (databaseMode)
			{
				case DatabaseModeEnum.Productiv:
					return new ProduktivMode(produktivPath);

				case DatabaseModeEnum.Release:
					return new ReleaseMode(produktivPath, releasePath);

				case DatabaseModeEnum.Test:
					return new TestMode(produktivPath, releasePath, testPath);

				default:
					return new ProduktivMode(produktivPath);
			}
		}
	}
}
