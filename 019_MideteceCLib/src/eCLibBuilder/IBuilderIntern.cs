using ValnoVio.eCLib.Gruppen;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.eCLibBuilder
{
    /// <summary>
    /// this enum type describes the scope of the built
    /// basic => standard scope
    /// extended => extended scope
    /// </summary>
    public enum BuilderLevelEnum { basic, extended }

    /// <summary>
    /// This interface is for using inside the eCert system
    /// </summary>
    public interface IBuilderIntern
    {
        /// <summary>
        /// IBuilderIntern repeats the IECLibBuilder overloads but does not derive from it, so an
        /// implementation must list both interfaces to serve as either.
        /// </summary>
        bool DontClearDataSet { get; set; }

        int FK_Client { get; set; }

        /// <summary>
        /// The array overloads grow one argument at a time, from get objects up to method call
        /// objects.
        /// </summary>
        IDataLib Create(string[] getDatenObjects);

        IDataLib Create(string[] getDatenObjects, string[] updateObjects);

        IDataLib Create(string[] getDatenObjects, string[] updateObjects, 
            string[] languageDatenObjects);

        /// <summary>
        /// A literal null as the fourth argument does not compile here, because it fits both
        /// string[] and HilfsDatenObject[]. Cast it to pick the overload.
        /// </summary>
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
        /// create an datalayer with helper data and methodcall canabilities
        /// </summary>
        /// <param name="getDatenObjects"></param>
        /// <param name="updateObjects"></param>
        /// <param name="languageDatenObjects"></param>
        /// <param name="hilfsDatenObjects"></param>
        /// <param name="methodCallObjects"></param>
        /// <returns></returns>
        IDataLib Create(string[] getDatenObjects, string[] updateObjects,
            string[] languageDatenObjects, HilfsDatenObject[] hilfsDatenObjects,
            MethodCallObject[] methodCallObjects);

        /// <summary>
        /// Methode to create an datalayer with an string of tablenames
        /// </summary>
        /// <param name="businessObjectsString"></param>
        /// <returns>datalayer</returns>
        IDataLib Create(string businessObjectsString);

        /// <summary>
        /// Create datalayer with an BusinessObjectModel instance
        /// </summary>
        /// <param name="buisnessObjectModel"></param>
        /// <returns></returns>
        IDataLib Create(BusinessObjectModel buisnessObjectModel);
    }
}
