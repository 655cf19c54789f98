/*
 * Assembly-internal holder of relation, field, alias and aggregate strings, with no behavior.
 */
namespace IBusinessLayerBase.Werkzeuge {
	/// <summary>
	///  Hilfstruktur
	/// </summary>
	class FieldInfo {
		public string RelationName;
		public string FieldName;
		public string FieldAlias;
		public string Aggregate;
	}
}
