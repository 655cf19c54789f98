using System.Collections;

namespace IBusinessLayerBase {
	/// <summary>
	/// Non-generic IEnumerable, so foreach yields object and items need a cast.
	/// LocObjectStoreProvider looks attributes up with TryGet, so a missing attribute gives null
	/// there. Get and the indexer make no such promise here. Merge and MergeTranslation clone
	/// attributes that are not yet known rather than adding the same instances.
	/// </summary>
	public interface ILocObject : IEnumerable {
		/// <summary>
		/// Gets or sets the UI name of this object.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Gets or sets the mode of this object.
		/// </summary>
		string Mode { get; set; }

		/// <summary>
		/// Gets or sets the store reference of this attribute.
		/// </summary>
		ILocObjectStore Root { get; set; }

		/// <summary>
		/// Gets all attributes of this object.
		/// </summary>
		ILocAttribute[] All { get; }

		/// <summary>
		/// Gets the attribute with the given name in this object.
		/// </summary>
		ILocAttribute this[string name] { get; }

		/// <summary>
		/// Gets the attribute with the given name in this object.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		ILocAttribute Get(string name);

		/// <summary>
		/// Tries to get an attribute. Returns null if not found.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		ILocAttribute TryGet(string name);

		/// <summary>
		/// Creates a new attribute using the given setup and adds it to this object.
		/// </summary>
		/// <param name="name">The attribute name.</param>
		/// <param name="text">The attribute text.</param>
		/// <param name="visible">Is that attribute visible?</param>
		/// <param name="enabled">Is that attribute enabled?</param>
		/// <returns>The newly created attribute.</returns>
		ILocAttribute Create(string name, string text, bool visible, bool enabled);

		/// <summary>
		/// Gets the text of the attribute with the given name. Returns null if not found.
		/// </summary>
		/// <param name="name">The attribute name.</param>
		/// <returns>The text.</returns>
		string GetText(string name);

		/// <summary>
		/// Gets the text of the attribute with the given name. Returns the given default value if not found.
		/// </summary>
		/// <param name="name">The attribute name.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns>The text.</returns>
		string GetText(string name, string defaultValue);

		/// <summary>
		/// Gets the tooltip of the attribute with the given name. Returns null if not found.
		/// </summary>
		/// <param name="name">The attribute name.</param>
		/// <returns>The tooltip.</returns>
		string GetToolTip(string name);

		/// <summary>
		/// Gets the tooltip of the attribute with the given name. Returns the given default value if not found.
		/// </summary>
		/// <param name="name">The attribute name.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns>The tooltip.</returns>
		string GetToolTip(string name, string defaultValue);

		/// <summary>
		/// Copies this object into a new independent clone object.
		/// </summary>
		/// <returns>The clone object.</returns>
		ILocObject Copy();

		/// <summary>
		/// Copies this object into a new independent clone object.
		/// </summary>
		/// <param name="name">The new name for this object.</param>
		/// <returns>The clone object.</returns>
		ILocObject Copy(string name);

		/// <summary>
		/// Adds a new attribute to this object.
		/// </summary>
		/// <param name="attribute">The attribute to add.</param>
		void Add(ILocAttribute attribute);

		/// <summary>
		/// Merges this object with the given one creating a clone if an attribute is not already known.
		/// </summary>
		void Merge(ILocObject obj);

		/// <summary>
		/// Merges this object with the given one creating a clone if an attribute is not already known.
		/// If OverwriteWhenExists is set, overwrite the value of the attribute with the value obj has.
		/// </summary>
		void Merge(ILocObject obj, bool OverwriteWhenExists);

		/// <summary>
		/// Merges this object with the given one creating a clone if an attribute is not already known.
		/// Only set those values that have merely a text, if ignoreExisting is false, all text / tooltips are overwritten.
		/// </summary>
		void MergeTranslation(ILocObject obj, bool ignoreExisting = false);

		/// <summary>
		/// Tries to specify whether an attribute for the given name exists within this object.
		/// </summary>
		/// <param name="name">The attribute name.</param>
		/// <returns>True if the attribute exists, false if not.</returns>
		bool Contains(string name);
	}
}
