/*
 * Person search dialog whose group filter can be set and enabled.
 */
using System.Windows.Forms;
namespace ValnoVio.eCInterfaces
{
	public interface IeCPersonSuche : IeCFormSuche
	{
		int FK_Gruppe
		{
			set;
		}

		bool EnableGruppe
		{
			set;
		}
	}
}
