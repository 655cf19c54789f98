using System.Collections.Generic;

namespace Midetec.ProzedurAdapter.Cache
{
    /// <summary>
    /// Holds the adapters the builder has created: ad-hoc adapters by name and the two adapter
    /// trees (module, main category, characteristic), with and without module assignment.
    /// Getters return null for what has not been set yet.
    /// </summary>
    public interface IProzedurAdapterCache
    {
        void Clear();

        IDataAccessProzedurAdapter GetAdhocAdapter(string name);
        void SetAdhocAdapter(string name, IDataAccessProzedurAdapter value);

        Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> GetAdapterOhneModul();
        void SetAdapterOhneModul(Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> value);

        Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> GetAdapterMitModul();
        void SetAdapterMitModul(Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> value);
    }
}
