/*
 * Declares an empty class with no members.
 */
namespace Midetec.eCLib.Reminder
{
	public class UsdaImportCertificationData
	{
	}

}
