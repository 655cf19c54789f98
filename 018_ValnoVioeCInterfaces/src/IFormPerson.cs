/*
 * Person form contract: its key, loading data by key string, and updating.
 */
using System;
namespace ValnoVio.eCInterfaces
{
	public interface IFormPerson
	{
		Guid PK_Person
		{
			get;
		}

		void UpdatePerson(bool btnUebernehmen);

		void GetDaten(string pk_person);
	}
}
