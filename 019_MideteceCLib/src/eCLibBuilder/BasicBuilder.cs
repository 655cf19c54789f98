/*
 * Creates configured BasicGeneric data objects. Each Create overload makes a new BasicGeneric,
 * copies FK_Client and DontClearDataSet from the builder and fills in the data object names it was
 * given. All overloads except the single-string one also call GetMetaDaten, so lookup tables and
 * method-call results are loaded before the object is returned. Builder settings are read at each
 * call, so changing them affects only objects created later.
 */
using System;
using System.Linq;

namespace Midetec.eCLib.eCLibBuilder
{
    public class BasicBuilder : IBuilderIntern
    {
        /// <summary>
        /// When true, GetDaten on the created objects keeps data already in DsDaten instead of
        /// clearing it first.
        /// </summary>
        private bool dontClearDataSet = false;

        public bool DontClearDataSet
        {
            get { return dontClearDataSet; }
            set { dontClearDataSet = value; }
        }


        /// <summary>
        /// -1 until set; passed to each created object, which sets it on the data access objects it
        /// loads from.
        /// </summary>
        private int fk_Client = -1;

        public int FK_Client
        {
            get { return fk_Client; }
            set { fk_Client = value; }
        }

        
        #region IBuilder Members
        /// <summary>
        /// Sets only the objects to load; with no update names, Update on the result opens and
        /// commits a transaction without writing anything.
        /// </summary>
        public ValnoVio.eCInterfaces.IDataLib Create(string[] getDatenObjects)
        {
            BasicGeneric basicGeneric = new BasicGeneric();
            basicGeneric.FK_Client = FK_Client;
            basicGeneric.DontClearDataSet = this.DontClearDataSet;
            basicGeneric.GetDatenObjects = getDatenObjects;
            basicGeneric.GetMetaDaten();
            return basicGeneric;
        }

        public ValnoVio.eCInterfaces.IDataLib Create(string[] getDatenObjects, string[] updateObjects)
        {
            BasicGeneric basicGeneric = new BasicGeneric();
            basicGeneric.FK_Client = FK_Client;
            basicGeneric.DontClearDataSet = this.DontClearDataSet;
            basicGeneric.GetDatenObjects = getDatenObjects;
            basicGeneric.UpdateDatenObjects = updateObjects;
            basicGeneric.GetMetaDaten();
            return basicGeneric;
        }

        public ValnoVio.eCInterfaces.IDataLib Create(string[] getDatenObjects, string[] updateObjects,
            string[] languageDatenObjects)
        {
            BasicGeneric basicGeneric = new BasicGeneric();
            basicGeneric.FK_Client = FK_Client;
            basicGeneric.DontClearDataSet = this.DontClearDataSet;
            basicGeneric.GetDatenObjects = getDatenObjects;
            basicGeneric.UpdateDatenObjects = updateObjects;
            basicGeneric.LanguageDatenObjects = languageDatenObjects;
            basicGeneric.GetMetaDaten();
            return basicGeneric;
        }

        public ValnoVio.eCInterfaces.IDataLib Create(string[] getDatenObjects, string[] updateObjects,
            string[] languageDatenObjects, string[] hilfsDatenObjects)
        {
            BasicGeneric basicGeneric = new BasicGeneric();
            basicGeneric.FK_Client = FK_Client;
            basicGeneric.DontClearDataSet = this.DontClearDataSet;
            basicGeneric.GetDatenObjects = getDatenObjects;
            basicGeneric.UpdateDatenObjects = updateObjects;
            basicGeneric.LanguageDatenObjects = languageDatenObjects;
            // Each lookup name becomes a HilfsDatenObject without an empty entry. The array must
            // not be null, since its Length is read first.
            HilfsDatenObject[] hilfsDatenObjektArray = new HilfsDatenObject[hilfsDatenObjects.Length];
            int i = 0;
            foreach (string datenObject in hilfsDatenObjects)
            {
                hilfsDatenObjektArray[i] = new HilfsDatenObject(datenObject);
                hilfsDatenObjektArray[i].Object = datenObject;
                hilfsDatenObjektArray[i].AddEmptyValue = false;
                i++;
            }
            basicGeneric.HilfsDatenObjects = hilfsDatenObjektArray;
            basicGeneric.GetMetaDaten();

            return basicGeneric;
        }

        public ValnoVio.eCInterfaces.IDataLib Create(string[] getDatenObjects, string[] updateObjects,
            string[] languageDatenObjects, HilfsDatenObject[] hilfsDatenObjects)
        {
            BasicGeneric basicGeneric = new BasicGeneric();
            basicGeneric.FK_Client = FK_Client;
            basicGeneric.DontClearDataSet = this.DontClearDataSet;
            basicGeneric.GetDatenObjects = getDatenObjects;
            basicGeneric.UpdateDatenObjects = updateObjects;
            basicGeneric.LanguageDatenObjects = languageDatenObjects;
            basicGeneric.HilfsDatenObjects = hilfsDatenObjects;
            basicGeneric.GetMetaDaten();

            return basicGeneric;
        }

        /// <summary>
        /// The method calls run inside GetMetaDaten, which is called here, so their results are
        /// ready when the object is returned.
        /// </summary>
        public ValnoVio.eCInterfaces.IDataLib Create(string[] getDatenObjects, string[] updateObjects,
            string[] languageDatenObjects, HilfsDatenObject[] hilfsDatenObjects, MethodCallObject[] methodeCallObjects)
        {
            BasicGeneric basicGeneric = new BasicGeneric();
            basicGeneric.FK_Client = FK_Client;
            basicGeneric.DontClearDataSet = this.DontClearDataSet;
            basicGeneric.GetDatenObjects = getDatenObjects;
            basicGeneric.UpdateDatenObjects = updateObjects;
            basicGeneric.LanguageDatenObjects = languageDatenObjects;
            basicGeneric.HilfsDatenObjects = hilfsDatenObjects;
            basicGeneric.MethodCallObjects = methodeCallObjects;
            basicGeneric.GetMetaDaten();

            return basicGeneric;
        }

        /// <summary>
        /// The string is used as the single name to load. GetMetaDaten is not called here, so no
        /// lookup tables are loaded and no method calls run until a caller does so.
        /// </summary>
        public ValnoVio.eCInterfaces.IDataLib Create(string businessObjectsString)
        {
            BasicGeneric basicGeneric = new BasicGeneric();
            basicGeneric.FK_Client = FK_Client;
            basicGeneric.DontClearDataSet = this.DontClearDataSet;
            basicGeneric.GetDatenObjects = new string[] { businessObjectsString};

            return basicGeneric;
        }

        /// <summary>
        /// Every list of the model is copied with ToArray, so none of them may be null. The model
        /// itself is not stored in the BusinessObjectModel property.
        /// </summary>
        public ValnoVio.eCInterfaces.IDataLib Create(BusinessObjectModel buisnessObjectModel)
        {
            BasicGeneric basicGeneric = new BasicGeneric();
            basicGeneric.FK_Client = FK_Client;
            basicGeneric.DontClearDataSet = this.DontClearDataSet;
            basicGeneric.GetDatenObjects = buisnessObjectModel.GetDatenObjects.ToArray();
            basicGeneric.UpdateDatenObjectObjects = buisnessObjectModel.UpdateObjectObjects.ToArray();
            basicGeneric.GetDatenObjectObjects = buisnessObjectModel.GetDatenObjectObjects.ToArray();
            basicGeneric.UpdateDatenObjects = buisnessObjectModel.UpdateObjects.ToArray();
            basicGeneric.LanguageDatenObjects = buisnessObjectModel.LanguageDatenObjects.ToArray();
            basicGeneric.HilfsDatenObjects = buisnessObjectModel.HilfsDatenObjects.ToArray();
            basicGeneric.MethodCallObjects = buisnessObjectModel.MethodCallObjects.ToArray();
            basicGeneric.GetMetaDaten();

            return basicGeneric;
        }
        #endregion
    }
}
