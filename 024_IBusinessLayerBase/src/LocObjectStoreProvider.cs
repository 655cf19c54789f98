using System.Linq;

namespace IBusinessLayerBase {

	/// <summary>
	/// Implementation to get the locObject store from BusinessLayer.
	/// </summary>
	public class LocObjectStoreProvider {
		public static ILocObjectStoreProviderInternal InternalProvider { get; set; }

		/// <summary>
		/// Calls GetInstance on each access. It is null while InternalProvider is unset, and the
		/// lookups below then throw NullReferenceException at the indexer.
		/// </summary>
		public static ILocObjectStore Instance {
			get {
				return InternalProvider?.GetInstance();
			}
		}

		/// <summary>
		/// Uses the store's name-only indexer, which returns the null-mode object.
		/// </summary>
		public static ILocAttribute GetLocAttribute(string objekt, string attribute) {
			return Instance[objekt]?.TryGet(attribute);
		}

		public static string GetLocAttributeText(string objekt, string attribute) {
			return GetLocAttribute(objekt, attribute)?.Text;
		}

		/// <summary>
		/// Tries to get the given attributes. Sets the Loc string for the LocSecurity in edit mode according to the first match. 
		/// For example, call this method with { "textAnrede", "textDefaultAnrede" }, objektName "PersonanschriftDreiseitig" and mode "edit".
		/// We have three cases then:
		/// 1) "textAnrede" is in the database. out string Loc is "PersonanschriftDreiseitig.textAnrede" and it returns the ILocAttribute
		/// 2) "textAnrede" is not in the database but "textDefaultAnrede" is. out string Loc is "StandardMethoden.textDefaultAnrede" and it returns the ILocAttribute
		/// 3) None of these strings is in the database. out string Loc is "PersonanschriftDreiseitig.textAnrede" and it returns null.
		/// </summary>
		/// <param name="attributesToTry">The attributes in order of preference/precedence</param>
        /// <param name="objektName">Name des locObjects</param>
        /// <param name="modus">Modus des locObjects</param>
        /// <param name="locSecBindObjectAndAttribute">Set the format "Loc_Objekt.Loc_Attribute" for the locSecBindObject </param>
		/// <param name="isEditMode">Turn on initString,..</param>
		/// <returns></returns>
		public static ILocAttribute TryGetLocAttribute(string[] attributesToTry, string objektName, string modus, out string locSecBindObjectAndAttribute, bool isEditMode)
		{
			var locObj = Instance[objektName, modus];
			ILocAttribute res = null;
			locSecBindObjectAndAttribute = null;
			// Candidates are tried in order, and the first non-null result ends the loop. So res
			// is null after the loop only if nothing matched.
			foreach (var attributeName in attributesToTry)
			{
				res = locObj.TryGet(attributeName);
				if (res != null)
				{
					// Outside edit mode the out value stays null.
					if (!isEditMode)
						break;
					string theLocObjectToBind = res.FromStandardMethoden ? "StandardMethoden" : objektName;
					locSecBindObjectAndAttribute = $"{theLocObjectToBind}.{attributeName}";
					break;
				}
			}
			// With no match, edit mode still gets a binding: the first candidate under objektName.
			if (isEditMode && res == null && attributesToTry != null && attributesToTry.Length > 0)
				locSecBindObjectAndAttribute = $"{objektName}.{attributesToTry[0]}";
			return res;
		}
	}
}
