/*
 * Modal search dialog that offers its filtered result table and has an event for a completed
 * person search.
 */
using System.Data;
using System.Windows.Forms;
namespace ValnoVio.eCInterfaces
{
	public delegate void PersonSucheAbgeschlossenEventHandler(PersonSucheAbgeschlossenEventArgs e);

	public interface IeCFormSuche
	{
		event PersonSucheAbgeschlossenEventHandler PersonSucheAbgeschlossen;

		DataTable DtFilterErg
		{
			get;
		}

		DialogResult ShowDialog();
	}
}
