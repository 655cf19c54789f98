using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.eCLibBuilder
{
    /// <summary>
    /// Interface for building an eCDatalayer
    /// </summary>
    public interface IECLibBuilder
    {
        /// <summary>
        /// Methode to create an datalayer
        /// </summary>
        /// <param name="getDatenObjects"></param>
        /// <returns>datalayer</returns>
        IDataLib Create(string[] getDatenObjects);

        /// <summary>
        /// Methode to create an datalayer
        /// </summary>
        /// <param name="getDatenObjects"></param>
        /// <param name="updateObjects"></param>
        /// <returns>datalayer</returns>
        IDataLib Create(string[] getDatenObjects, string[] updateObjects);

        /// <summary>
        /// Methode to create an datalayer
        /// </summary>
        /// <param name="getDatenObjects"></param>
        /// <param name="updateObjects"></param>
        /// <param name="languageDatenObjects"></param>
        /// <returns>datalayer</returns>
        IDataLib Create(string[] getDatenObjects, string[] updateObjects, 
            string[] languageDatenObjects);

        /// <summary>
        /// Methode to create an datalayer
        /// </summary>
        /// <param name="getDatenObjects"></param>
        /// <param name="updateObjects"></param>
        /// <param name="languageDatenObjects"></param>
        /// <param name="hilfsDatenObjects"></param>
        /// <returns>datalayer</returns>
        IDataLib Create(string[] getDatenObjects, string[] updateObjects,
            string[] languageDatenObjects, string[] hilfsDatenObjects);

        /// <summary>
        /// create an datalayer with helper datas
        /// </summary>
        /// <param name="getDatenObjects"></param>
        /// <param name="updateObjects"></param>
        /// <param name="languageDatenObjects"></param>
        /// <param name="hilfsDatenObjects"></param>
        /// <returns></returns>
        IDataLib Create(string[] getDatenObjects, string[] updateObjects,
            string[] languageDatenObjects, HilfsDatenObject[] hilfsDatenObjects);

        /// <summary>
        /// Unlike IBuilderIntern, this interface has no overload taking MethodCallObject[], so
        /// callers who need that must use IBuilderIntern. A literal null as the fourth array
        /// argument is ambiguous here too.
        /// </summary>
        IDataLib Create(string businessObjectsString);

        /// <summary>
        /// Create(null) does not compile, because the string[], string and BusinessObjectModel
        /// overloads all accept null. A null argument needs a cast.
        /// </summary>
        IDataLib Create(BusinessObjectModel buisnessObjectModel);
    }
}
