/*
 * Kind of data operation: select, insert, update, delete or deactivate.
 */
namespace ValnoVio.eCInterfaces.DataContracts
{
	public enum Action
	{ 
		select,
		insert,
		update,
		delete,
        deactivate
	};
}
