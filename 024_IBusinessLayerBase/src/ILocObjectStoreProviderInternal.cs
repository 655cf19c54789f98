/*
 * Contract that supplies the localization store instance that LocObjectStoreProvider hands out.
 */
namespace IBusinessLayerBase {
	public interface ILocObjectStoreProviderInternal {
		ILocObjectStore GetInstance();
	}
}
