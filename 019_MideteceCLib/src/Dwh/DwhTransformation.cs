namespace Midetec.eCLib.Dwh
{
	/// <summary>
	/// Beschreibung einer Plugin-DLL
	/// </summary>
	public class DwhTransformation
	{
		/// <summary>
		/// Der Name des Plugins
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Die Beschreibung des Plugins
		/// </summary>
		public string Description { get; set; }
		/// <summary>
		/// Der Typ des Transformations-Objektes (muss von TransformationBase erben)
		/// </summary>
		public string TargetType { get; set; }
		/// <summary>
		/// Die Properties des Objektes
		/// </summary>
		public DwhTransformationProperty[] Properties { get; set; }
	}
	/// <summary>
	/// Beschreibung einer Transformations-Property
	/// </summary>
	public class DwhTransformationProperty
	{
		/// <summary>
		/// Der Name der Property (muss gleich dem Property-Name des Ziel-Objektes sein)
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Die Beschreibung der Property
		/// </summary>
		public string Description { get; set; }
	}
}
