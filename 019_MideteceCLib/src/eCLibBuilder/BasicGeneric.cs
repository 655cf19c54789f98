/*
 * Generic data object whose tables are named by configuration rather than by code. GetMetaDaten
 * loads the configured lookup tables and invokes configured methods of this object by reflection,
 * collecting DataTable results as meta data. GetDaten clears or keeps DsDaten, merges the data of
 * every named data access object and then adds the meta tables from the last GetMetaDaten call.
 * Update writes the named tables back in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data;

namespace Midetec.eCLib.eCLibBuilder
{
    public class BasicGeneric : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Names of data access objects whose results are merged under the table names they bring.
        /// </summary>
        private string[] getDatenObjects;
        /// <summary>
        /// Data access objects with an optional target table name and an Update flag.
        /// </summary>
        private DatenObjectObjects[] getDatenObjectObjects;
        /// <summary>
        /// Each name is used both to get a data access object and to find its table in DsDaten
        /// during Update.
        /// </summary>
        private string[] updateDatenObjects;

        /// <summary>
        /// Grows during GetDaten with each loaded entry whose Update flag is set, but only when it
        /// is already non-null.
        /// </summary>
        private DatenObjectObjects[] updateDatenObjectObjects;
        private HilfsDatenObject[] hilfsDatenObjects;
        private MethodCallObject[] methodCallObjects;
        private string[] languageDatenObjects;
        private BusinessObjectModel businessObjectModel;
        private bool dontClearDataSet;
        private int fk_Client;

        #region Properties
        public string[] GetDatenObjects
        {
            get { return getDatenObjects; }
            set { getDatenObjects = value; }
        }

        public DatenObjectObjects[] GetDatenObjectObjects
        {
            get { return getDatenObjectObjects; }
            set { getDatenObjectObjects = value; }
        }

        public string[] UpdateDatenObjects
        {
            get { return updateDatenObjects; }
            set { updateDatenObjects = value; }
        }

        public DatenObjectObjects[] UpdateDatenObjectObjects
        {
            get { return updateDatenObjectObjects; }
            set { updateDatenObjectObjects = value; }
        }

        public HilfsDatenObject[] HilfsDatenObjects
        {
            get { return hilfsDatenObjects; }
            set { hilfsDatenObjects = value; }
        }

        public MethodCallObject[] MethodCallObjects
        {
            get { return methodCallObjects; }
            set { methodCallObjects = value; }
        }

        public string[] LanguageDatenObjects
        {
            get { return languageDatenObjects; }
            set { languageDatenObjects = value; }
        }

        public BusinessObjectModel BusinessObjectModel
        {
            get { return businessObjectModel; }
            set { businessObjectModel = value; }
        }

        public bool DontClearDataSet
        {
            get { return dontClearDataSet; }
            set { dontClearDataSet = value; }
        }

        public int FK_Client
        {
            get { return fk_Client; }
            set { fk_Client = value; }
        }
        #endregion

        //Abfrage der Metadaten
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            {
                // The value stored through _DsMeta is static, so it is shared by every
                // BasicGeneric instance.
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }


        public BasicGeneric()
        {
        }


        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
            /***********************************
             * Hilfsdaten aus der DB holen     *
             ***********************************/
            if (HilfsDatenObjects != null && this.HilfsDatenObjects.Length > 0)
            {
                foreach (HilfsDatenObject hilfsDaten in HilfsDatenObjects)
                {
                    // Each lookup table is loaded with its own AddEmptyValue setting and
                    // StDeletedRow.Show.
                    dsMeta.Tables.Add(GetHilfsDaten(hilfsDaten.Object, hilfsDaten.AddEmptyValue, StDeletedRow.Show));
                }
            }

            if (MethodCallObjects != null && MethodCallObjects.Length > 0)
            {
                // Searches public and non-public instance methods of the runtime type.
                MethodInfo[] methodInfos = this.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                foreach (MethodCallObject methodCallObject in MethodCallObjects)
                {
                    // With overloads, the method is chosen by the exact runtime types of the given
                    // parameters; with one match it is taken by name. A name with no match is
                    // skipped without error.
                    int count = methodInfos.Where(m => m.Name == methodCallObject.MethodToCall).Count();

                    MethodInfo methodInfo = null;
                    if (count > 1)
                    {
                        List<Type> types = new List<Type>();
                        methodCallObject.Paramters.ForEach(o => types.Add(o.GetType()));
                        methodInfo = this.GetType().GetMethod(methodCallObject.MethodToCall, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, types.ToArray(), null);
                        GenerateMethodCall(methodInfo, methodCallObject, dsMeta);
                    }
                    else if (count == 1)
                    {
                        methodInfo = this.GetType().GetMethod(methodCallObject.MethodToCall, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                        GenerateMethodCall(methodInfo, methodCallObject, dsMeta);
                    }
                }
            }

            DsMetaDaten = dsMeta;
        }

        /// <summary>
        /// Invokes the method only if the parameters fit. With equal counts, each value must be
        /// assignable to its declared type. Otherwise, a method with exactly one array parameter
        /// gets all values packed into an array of its element type, so two strings for
        /// Load(string[]) become one string[2]. With one value and one array parameter the counts
        /// are equal, so the value is checked against the array type itself.
        /// </summary>
        private void GenerateMethodCall(MethodInfo methodInfo, MethodCallObject methodCallObject, DataSet ds)
        {
            if (methodInfo != null)
            {
                bool match = true;
                List<object> methodCallParameter = new List<object>();
                ParameterInfo[] parameterInfos = methodInfo.GetParameters();
                if (parameterInfos.Length == methodCallObject.Paramters.Count)
                {
                    int i = 0;
                    foreach (ParameterInfo parameterInfo in parameterInfos)
                    {
                        object param = methodCallObject.Paramters[i];
                        // The declared parameter type must be assignable from the given value's
                        // type, so exact and derived types match.
                        if (!parameterInfo.ParameterType.IsAssignableFrom(param.GetType()))
                        {
                            match = false;
                            break;
                        }
                        i++;
                    }
                    methodCallParameter = methodCallObject.Paramters;
                }
                else
                {
                    if (parameterInfos.Length == 1 && parameterInfos[0].ParameterType.IsArray)
                    {
                        Array values = Array.CreateInstance(parameterInfos[0].ParameterType.GetElementType(), methodCallObject.Paramters.Count);
                        Array.Copy(methodCallObject.Paramters.ToArray(), values, values.Length);
                        methodCallParameter.Add(values);
                    }
                    else
                        match = false;
                }

                if (match)
                {
                    // A non-null result is kept in ReturnValue for the caller. Only a result whose
                    // type is exactly DataTable, not a subclass, is added to the meta tables.
                    object result = methodInfo.Invoke(this, methodCallParameter.ToArray());
                    if (result != null)
                        methodCallObject.ReturnValue = result;
                    if (result != null && result.GetType() == typeof(DataTable))
                    {
                        ds.Tables.Add((DataTable)result);
                    }
                }
            }
        }

        /// <summary>
        /// Per instance, so the lock in Update only serializes concurrent Update calls on the same
        /// object.
        /// </summary>
        private object updateObject = new object();
        /// <summary>
        /// The order of steps matters. DsDaten is cleared first unless DontClearDataSet is set,
        /// then the named objects are merged, and the meta tables collected by GetMetaDaten are
        /// merged last so they sit beside the data.
        /// </summary>
        public void GetDaten(string[] param)
        {
            /********************************
             *   Ausgabeklasse zurücksetzen  *
            ********************************/
            if (!this.dontClearDataSet)
                DsDaten.Clear();

            // Laden der geforderten Datenobjekte
            if (GetDatenObjects != null && GetDatenObjects.Length > 0)
            {
                foreach (string datenObject in GetDatenObjects)
                {
                    IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(datenObject);
                    dao.FK_Client = this.FK_Client;

                    DsDaten.Merge(dao.GetDaten(param));
                }
            }

            // Laden der geforderten Datenobjekte
            if (GetDatenObjectObjects != null && GetDatenObjectObjects.Length > 0)
            {
                foreach (DatenObjectObjects datenObject in GetDatenObjectObjects)
                {
                    IDataAccessLayerBase.IDataAccessObject dao;

                    dao = dao = getDataAccessObject(datenObject.DatenObject);
                    dao.FK_Client = this.FK_Client;

                    // Without a table name the result is merged under the name the data access
                    // object gives it. With one, the table is renamed before the merge, which lets
                    // the same data access object fill a differently named table.
                    if (datenObject.TableName == null || datenObject.TableName == string.Empty)
                        DsDaten.Merge(dao.GetDaten(param));
                    else
                    {
                        DataTable dt = null;
                        // A null param selects the parameterless GetDaten here, while the unnamed
                        // branch above passes param as it is.
                        if (param == null)
                            dt = dao.GetDaten();
                        else
                            dt = dao.GetDaten(param);
                        dt.TableName = datenObject.TableName;
                        DsDaten.Merge(dt);
                    }

                    // Entries flagged Update are appended to UpdateDatenObjectObjects so that
                    // Update writes their tables too. Each GetDaten call appends again, so
                    // repeated loads add repeated entries, and nothing is added while the array is
                    // null.
                    if (datenObject.Update && this.UpdateDatenObjectObjects != null)
                    {
                        List<DatenObjectObjects> updateDatenObjectObjectList = new List<DatenObjectObjects>(this.UpdateDatenObjectObjects);
                        updateDatenObjectObjectList.Add(datenObject);
                        this.UpdateDatenObjectObjects = updateDatenObjectObjectList.ToArray();
                    }
                }
            }


            // Füge die gladenen Metadaten hinzu.
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Forwards to the base class's procedure call under the public name
        /// ExecuteProcedureNonQuery.
        /// </summary>
        public void ExecuteProcedureNonQuery(string procedure)
        {
            ExecuteProcedurNonQuery(procedure);
        }

        /// <summary>
        /// Same steps as GetDaten(param), but every data access object is queried without
        /// parameters.
        /// </summary>
        public void GetDaten()
        {
            /********************************
             *   Ausgabeklasse zurücksetzen  *
             ********************************/
            if (!this.dontClearDataSet)
                DsDaten.Clear();

            // Laden der geforderten Datenobjekte
            if (GetDatenObjects != null && GetDatenObjects.Length > 0)
            {
                foreach (string datenObject in GetDatenObjects)
                {
                    IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(datenObject);
                    dao.FK_Client = this.FK_Client;

                    DsDaten.Merge(dao.GetDaten());
                }
            }

            // Laden der geforderten Datenobjekte
            if (GetDatenObjectObjects != null && GetDatenObjectObjects.Length > 0)
            {
                foreach (DatenObjectObjects datenObject in GetDatenObjectObjects)
                {
                    IDataAccessLayerBase.IDataAccessObject dao;

                    dao = dao = getDataAccessObject(datenObject.DatenObject);
                    dao.FK_Client = this.FK_Client;

                    if (datenObject.TableName == null || datenObject.TableName == string.Empty)
                        DsDaten.Merge(dao.GetDaten());
                    else
                    {
                        DataTable dt = dao.GetDaten();
                        dt.TableName = datenObject.TableName;
                        DsDaten.Merge(dt);
                    }

                    if (datenObject.Update && this.UpdateDatenObjectObjects != null)
                    {
                        List<DatenObjectObjects> updateDatenObjectObjectList = new List<DatenObjectObjects>(this.UpdateDatenObjectObjects);
                        updateDatenObjectObjectList.Add(datenObject);
                        this.UpdateDatenObjectObjects = updateDatenObjectObjectList.ToArray();
                    }
                }
            }


            // Füge die gladenen Metadaten hinzu.

            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            lock (updateObject)
            {
                try
                {
                    BeginnTran();
                    // Each name serves as both the data access object and the table name; a name
                    // with no loaded table is skipped.
                    if (UpdateDatenObjects != null && UpdateDatenObjects.Length > 0)
                    {
                        foreach (string updateDatenObject in UpdateDatenObjects)
                        {
                            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(updateDatenObject, true);
                            if (DsDaten.Tables.Contains(updateDatenObject))
                                dao.Update(DsDaten.Tables[updateDatenObject]);
                        }
                    }

                    if (UpdateDatenObjectObjects != null && UpdateDatenObjectObjects.Length > 0)
                    {
                        foreach (DatenObjectObjects updateDatenObject in UpdateDatenObjectObjects)
                        {
                            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(updateDatenObject.DatenObject, true);
                            // A configured table name is preferred, falling back to the data
                            // access object's name. If neither table is loaded, nothing is written
                            // for that entry.
                            if (DsDaten.Tables.Contains(updateDatenObject.TableName))
                                dao.Update(DsDaten.Tables[updateDatenObject.TableName]);
                            else if (DsDaten.Tables.Contains(updateDatenObject.DatenObject))
                                dao.Update(DsDaten.Tables[updateDatenObject.DatenObject]);
                        }
                    }
                    CommitTran();

                }
                catch
                {
                    // Any failure rolls back the whole transaction and rethrows.
                    RollBackTran();
                    throw;
                }
            }
        }
    }
}
