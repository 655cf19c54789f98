/*
 * Reads objects, attributes and their localized texts through several data access objects, mostly
 * returning the tables directly. Only GetDaten merges into DsDaten, after renaming the loaded
 * table to "UserEditMode". Update does nothing.
 */
using ValnoVio.eCInterfaces;
using System.Data;
using Midetec.Core.Data;

namespace Midetec.eCLib.Allgemein
{
    public class UserEditMode : eCDataLib, IDataLib
    {
        public void GetDaten(string[] param)
        {
            var dt = getDataAccessObject("UserEditObjectAttributes").GetDaten(new string[] { "0" });
            dt.TableName = "UserEditMode";
            DsDaten.Merge(dt);
        }

        public int? LoadObjekt(string objectName, bool createIfNotExists = false)
        {
            string objectNameStripped = objectName;
            // Names longer than three characters are also sent with their first three characters
            // removed, so "frmOrder" is sent as "frmOrder" and "Order"; shorter names are sent
            // twice unchanged. Only the first row's PK_Objekt is used, and an empty result gives
            // null.
            if (objectName.Length > 3)
            {
                objectNameStripped = objectName.Substring(3);
            }

            var table = getDataAccessObject("UserEditObject").GetDaten(new string[] { objectName, objectNameStripped });
            if (table.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                return table.Rows[0].Field<int?>("PK_Objekt");
            }
        }

        public DataTable GetUserEditModeLanguage(int? pk_Attribut)
        {
            // pk_Attribut must have a value, because .Value throws InvalidOperationException on
            // null. The language is always "en-gb", and the table is renamed
            // "UserEditModeEnglisch".
            var table = getDataAccessObject("UserEditModeLanguage").GetDaten(new string[] { pk_Attribut.Value.ToString(), "en-gb" });
            table.TableName = "UserEditModeEnglisch";
            return table;
        }

        public DataTable LoadAttributes()
        {
            return getDataAccessObject("UserEditObjectAttributesSchema").GetDaten();
        }
        public DataTable LoadAttributes(int pk_Object)
        {
            return getDataAccessObject("UserEditAllAttributes").GetDaten(new string[] { pk_Object.ToString() });
        }
        public DataTable LoadAttributes(int pk_Object, string bezeichnung)
        {
            return getDataAccessObject("UserEditAllAttributes").GetDaten(new string[] { pk_Object.ToString(), bezeichnung });
        }
        public DataTable LoadAttributes(string objectName, string bezeichnung)
        {
            return getDataAccessObject("UserEditObjectAttributes").GetDaten(new string[] { objectName, bezeichnung });
        }
        public DataTable LoadAttributes(string bezeichnung)
        {
            // Passes null as the first parameter and bezeichnung as the second to the same data
            // access object the key-based overloads use.
            return getDataAccessObject("UserEditAllAttributes").GetDaten(new string[] { null, bezeichnung });
        }

        public DataTable AttributesLocalization(int pk_Attribute)
        {
            return getDataAccessObject("UserEditAllAttributesLocalization").GetDaten(new string[] { pk_Attribute.ToString() });
        }

        public DataTable AttributesLocalization(int pk_Attribute, string sprache)
        {
            return getDataAccessObject("UserEditAllAttributesLocalization").GetDaten(new string[] { pk_Attribute.ToString(), sprache });
        }

        public void Update()
        {
        }
    }
}
