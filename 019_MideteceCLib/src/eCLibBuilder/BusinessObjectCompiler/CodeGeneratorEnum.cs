namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
	/// <summary>
	/// This enumerate determines the serialization methods to be created for each table.
	/// Use the value -1 to specify that no methods are to be created for the complete serialization.
	/// </summary>
	public enum CodeGeneratorEnum
	{
		/// <summary>
		/// create a Method for the metadata read
		/// </summary>
		GetMetaDaten = 0,
		/// <summary>
		/// create a Method for the data read
		/// </summary>
		GetDaten = 1,
		/// <summary>
		/// create a Method for the data insert and update
		/// </summary>
		UpdateDaten = 2
	}
}
