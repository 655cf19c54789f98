using Midetec.eCLib;

namespace ValnoVio.eCLib.Person
{
    /// <summary>
    /// Profile data of a person (data-access object "PersonProfile"); the IFS dashboard merges it
    /// beside the person's standard data.
    /// </summary>
    public class PersonProfile : eCDataLib
    {
        public const string DataTableName = "PersonProfile";

        /// <summary>
        /// Loads the profile of the person; the second value is handed on to the procedure as given
        /// (null: no restriction).
        /// </summary>
        public void GetDaten(string pkPerson, string filter)
        {
            FillDaten(DataTableName, new string[] { pkPerson, filter });
        }
    }
}
