/*
 * Loads the user-to-person table into Daten through a data access object that is resolved by its
 * type name. MetaDaten is then merged into the same DataSet.
 */
using IDataAccessLayerBase;

namespace BusinessLayerBase
{
    public class UserZuPerson : BusinessBaseObject
    {
        public UserZuPerson(string objectName)
            : base(objectName)
        { }

        public UserZuPerson(System.Data.DataSet daten, string objectName)
            : base(daten, objectName)
        { }

        public void FillUserZuPerson(string strPK_User, string Name)
        {
            FillUserZuPerson(strPK_User, Name, null);
        }

        /// <summary>
        /// A null or empty webproject selects the two-argument GetDaten call, so the two-argument
        /// FillUserZuPerson and an empty string produce the same load.
        /// </summary>
        public void FillUserZuPerson(string strPK_User, string Name, string webproject)
        {
            IDataAccessObject o = getDataAccessObject("DataAccessLayerBase.UserZuPerson, DataAccessLayerBase");

            if (string.IsNullOrEmpty(webproject))
                Daten.Tables.Add(o.GetDaten(strPK_User, Name));
            else
                Daten.Tables.Add(o.GetDaten(strPK_User, Name, webproject));

            Daten.Merge(MetaDaten);
        }
    }
}
