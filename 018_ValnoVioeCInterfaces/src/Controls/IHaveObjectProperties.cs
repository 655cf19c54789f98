/*
 * Exposes an object's ObjektProperties through a single read-only property.
 */
namespace ValnoVio.eCInterfaces.Controls
{
	public interface IHaveObjectProperties
	{
		ObjektProperties ObjektProperties
		{
			get;
		}
	}
}
