namespace IBusinessLayerBase {
	/// <summary>
	/// The name-only indexer and Contains(name) assume null mode. An object stored with a mode is
	/// reached only with that mode, or through TryGet with fallback. Add overwrites on equal name
	/// and mode, so the store holds at most one object per pair.
	/// </summary>
	public interface ILocObjectStore {
		/// <summary>
		/// Gets all objects currently stored.
		/// </summary>
		ILocObject[] All { get; }

		/// <summary>
		/// Gets the object for the given name assuming that the mode is null.
		/// </summary>
		ILocObject this[string name] { get; }

		/// <summary>
		/// Gets the object for the given name and mode.
		/// </summary>
		ILocObject this[string name, string mode] { get; }

		/// <summary>
		/// Clears the whole store.
		/// </summary>
		void Clear();

		/// <summary>
		/// Tries to specify whether an object with the given name and null mode exists.
		/// </summary>
		/// <param name="name">The object name.</param>
		/// <returns>True if the object exists, false if not.</returns>
		bool Contains(string name);

		/// <summary>
		/// Tries to specify whether an object with the given name and mode exists.
		/// </summary>
		/// <param name="name">The object name.</param>
		/// <param name="mode">The mode of the object.</param>
		/// <returns>True if the object exists, false if not.</returns>
		bool Contains(string name, string mode);

		/// <summary>
		/// Adds a new object to the store.
		/// If a object with the same name and mode exits, it is overwritten.
		/// </summary>
		/// <param name="obj">The object to add.</param>
		void Add(ILocObject obj);

		/// <summary>
		/// Adds a clone of an existing object as a new object.
		/// </summary>
		/// <param name="source">The object name (null mode) to clone.</param>
		/// <param name="name">The new name for the cloned object.</param>
		/// <returns>The newly created object.</returns>
		ILocObject AddClone(string source, string name);

		/// <summary>
		/// Adds a clone of an existing object as a new object.
		/// </summary>
		/// <param name="obj">The object to clone.</param>
		/// <param name="name">The new name for the cloned object.</param>
		/// <returns>The newly created object.</returns>
		ILocObject AddClone(ILocObject obj, string name);

		/// <summary>
		/// Tries to get the object of the given name assuming that the mode is null. Returns null if it doesn't exist.
		/// </summary>
		ILocObject TryGet(string name);

		/// <summary>
		/// Tries to get the object of the given name and mode. Returns null if it doesn't exist.
		/// </summary>
		ILocObject TryGet(string name, string mode);

		/// <summary>
		/// Tries to get the object of the given name and mode. If fallback is set, the null mode object is returned if the object in the given mode doesn't exist.
		/// </summary>
		ILocObject TryGet(string name, string mode, bool fallback);

		/// <summary>
		/// Specifies whether the store loads LOC objects on demand.
		/// </summary>
		bool LoadingEnabled { get; set; }
	}
}
