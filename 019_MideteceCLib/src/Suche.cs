using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using System.Web;

namespace Midetec.eCLib
{
	/// <summary>
	/// Zusammenfassende Beschreibung für Suche.
	/// </summary>
	public class Suche
	{
		/// <summary>
		/// The class holds no state and no members.
		/// </summary>
		public Suche()
		{
		}
	}
}
