/*
 * Moves field values of attributed objects to and from rows of an IDataLib data object that
 * BasicBuilder builds. The data table is looked up by the procedure name of the analysed table.
 * Load and Create make the object with Activator.CreateInstance, which needs a parameterless
 * constructor, and then fill its fields from a fetch. Save fetches by the id field's value and
 * inserts when no row comes back or updates when exactly one does. Delete fetches the same way and
 * marks the single row deleted. The id field is matched by name, ignoring case, and other fields
 * are matched through AnalysedClass.FindField.
 */
using System;
using System.Linq;
using System.Reflection;
using ValnoVio.eCInterfaces;
using Midetec.eCLib.eCLibBuilder;
using System.Data;

namespace ValnoVio.eCLib.BasicMapper
{
    public class RelationalAccessor
    {

        /// <summary>
        /// One builder per accessor, used to create a new data object for each operation.
        /// </summary>
        private BasicBuilder basicBuilder = new BasicBuilder();

        /// <summary>
        /// Returns a new RelationalTransaction on every call.
        /// </summary>
        public ITransaction CreateTransaction()
        {
            return new RelationalTransaction();
        }
        public object Load(ObjectIdentifier objectIdentifier, System.Type typeOfObject)
        {
            Object returnObject = Activator.CreateInstance(typeOfObject);


            LoadObject(objectIdentifier, typeOfObject, ref returnObject);

            return returnObject;
        }

        /// <summary>
        /// The data object is registered only for fetching, under the procedure name, and is
        /// queried with the identifier's string form. A field is filled only when the result table
        /// has its column, the result has exactly one row and the value is not DBNull. With zero
        /// rows, for example, the object keeps only its id and constructor defaults.
        /// </summary>
        private void LoadObject(ObjectIdentifier objectIdentifier, System.Type typeofObject, ref object returnObject)
        {

            AnalysedClass analysedClass = AnalyserCacheAccessor.Analyse(typeofObject);
            if (analysedClass != null)
            {

                BusinessObjectModel busObjModel = new BusinessObjectModel();
                busObjModel.GetDatenObjectObjects.Add(new DatenObjectObjects(analysedClass.AnalysedTable.ProcedureName));


                IDataLib iDataLib = basicBuilder.Create(busObjModel);
                iDataLib.GetDaten(new string[] { objectIdentifier.Identifier.ToString() });

                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                FieldInfo[] fields = typeofObject.GetFields(flags);
                foreach (FieldInfo fi in fields)
                {
                    AnalysedColumn ac;
                    if (analysedClass.AnalysedIdColumn.FieldName.ToLower() == fi.Name.ToLower())
                    {
                        ac = analysedClass.AnalysedIdColumn;
                        // The id is assigned before the row check, so it is set even when nothing
                        // was found.
                        fi.SetValue(returnObject, objectIdentifier.Identifier);
                    }
                    else
                    {
                        ac = analysedClass.FindField(fi.Name);
                    }

                    if (ac != null)
                    {
                        if (iDataLib.DsDaten.Tables[analysedClass.AnalysedTable.ProcedureName].Columns.Contains(ac.ColumnName))
                        {
                            if (iDataLib.DsDaten.Tables[analysedClass.AnalysedTable.ProcedureName].Rows.Count == 1)
                            {
                                Object o = iDataLib.DsDaten.Tables[analysedClass.AnalysedTable.ProcedureName].Rows[0][ac.ColumnName];

                                if (o != null && o != System.DBNull.Value)
                                {
                                    fi.SetValue(returnObject, o);
                                }

                            }
                        }
                    }
                }

            }
            LoadInheritance(objectIdentifier, typeofObject, ref returnObject, analysedClass);
            LoadRelations(objectIdentifier, typeofObject, ref returnObject, analysedClass);
        }

        private void LoadInheritance(ObjectIdentifier objectIdentifier, System.Type typeofObject, ref object returnObject, AnalysedClass analysedClass)
        {
 
        }

        private void LoadRelations(ObjectIdentifier objectIdentifier, System.Type typeofObject, ref object returnObject, AnalysedClass analysedClass)
        {
        }

        /// <summary>
        /// This overload of Create takes the procedure name both for fetching and for updating, so
        /// the fetched table can be written back. The loop stops at the id field, and a type
        /// without a matching id field saves nothing. When two or more rows come back, neither
        /// Insert nor Update runs.
        /// </summary>
        public void Save(object objectToSave)
        {
            System.Type type = objectToSave.GetType();
            AnalysedClass analysedClass = AnalyserCacheAccessor.Analyse(type);
            if (analysedClass != null)
            {
                IDataLib iDataLib = basicBuilder.Create(new string[] { analysedClass.AnalysedTable.ProcedureName }, new string[] { analysedClass.AnalysedTable.ProcedureName });

                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                FieldInfo[] fields = type.GetFields(flags);
                foreach (FieldInfo fi in fields)
                {
                    if (analysedClass.AnalysedIdColumn.FieldName.ToLower() == fi.Name.ToLower())
                    {
                        AnalysedColumn ac = analysedClass.AnalysedIdColumn;
                        Object o = fi.GetValue(objectToSave);

                        iDataLib.GetDaten(new string[] { o.ToString() });
                        if (iDataLib.DsDaten.Tables[analysedClass.AnalysedTable.ProcedureName].Rows.Count == 0)
                        {
                            this.Insert(o, objectToSave, iDataLib, analysedClass);
                        }
                        else if (iDataLib.DsDaten.Tables[analysedClass.AnalysedTable.ProcedureName].Rows.Count == 1)
                        {
                            this.Update(objectToSave, iDataLib, analysedClass);
                        }

                        break;
                    }
                }


            }
        }

        /// <summary>
        /// The new row comes from the fetched, empty table, so it has that table's schema. The id
        /// column is set first from the value Save read. A field whose value is null leaves its
        /// column at the row default.
        /// </summary>
        private void Insert(object idValue, object objectToSave, IDataLib iDataLib, AnalysedClass analysedClass)
        {
            System.Type type = objectToSave.GetType();
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo[] fields = type.GetFields(flags);
            DataRow dr = iDataLib.DsDaten.Tables[analysedClass.AnalysedTable.ProcedureName].NewRow();
            dr[analysedClass.AnalysedIdColumn.ColumnName] = idValue;
            foreach (FieldInfo fi in fields)
            {
                AnalysedColumn ac = analysedClass.FindField(fi.Name);
                if (ac != null)
                {
                    if (iDataLib.DsDaten.Tables[analysedClass.AnalysedTable.ProcedureName].Columns.Contains(ac.ColumnName))
                    {
                        Object o = fi.GetValue(objectToSave);
                        if (o != null && o != System.DBNull.Value)
                        {
                            dr[ac.ColumnName] = o;
                        }
                    }
                }
            }
            // The row must be added to the table before Update, because only added rows are
            // inserted.
            iDataLib.DsDaten.Tables[analysedClass.AnalysedTable.ProcedureName].Rows.Add(dr);
            iDataLib.Update();
        }

        /// <summary>
        /// Writes into Rows[0], the single row that Save fetched, then calls Update on the data
        /// object. A field whose value is null leaves the stored value unchanged rather than
        /// clearing it.
        /// </summary>
        private void Update(object objectToSave, IDataLib iDataLib, AnalysedClass analysedClass)
        {
            System.Type type = objectToSave.GetType();
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo[] fields = type.GetFields(flags);
            foreach (FieldInfo fi in fields)
            {
                AnalysedColumn ac;
                if (analysedClass.AnalysedIdColumn.FieldName.ToLower() == fi.Name.ToLower())
                {
                    ac = analysedClass.AnalysedIdColumn;
                }
                else
                {
                    ac = analysedClass.FindField(fi.Name);
                }
                if (ac != null)
                {
                    if (iDataLib.DsDaten.Tables[analysedClass.AnalysedTable.ProcedureName].Columns.Contains(ac.ColumnName))
                    {
                        Object o = fi.GetValue(objectToSave);
                        if (o != null && o != System.DBNull.Value)
                        {
                            iDataLib.DsDaten.Tables[analysedClass.AnalysedTable.ProcedureName].Rows[0][ac.ColumnName] = o;
                        }
                    }
                }
            }
            iDataLib.Update();
        }

        /// <summary>
        /// The data object is registered for both fetching and updating under the procedure name.
        /// Only an exact single match is marked deleted. Update runs even when no row was marked.
        /// </summary>
        public void Delete(object objectToDelete)
        {
            System.Type type = objectToDelete.GetType();
            AnalysedClass analysedClass = AnalyserCacheAccessor.Analyse(type);
            if (analysedClass != null)
            {
                BusinessObjectModel busObjModel = new BusinessObjectModel();
                busObjModel.GetDatenObjectObjects.Add(new DatenObjectObjects(analysedClass.AnalysedTable.ProcedureName));
                busObjModel.UpdateObjectObjects.Add(new DatenObjectObjects(analysedClass.AnalysedTable.ProcedureName));
                IDataLib iDataLib = basicBuilder.Create(busObjModel);

                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                FieldInfo[] fields = type.GetFields(flags);
                foreach (FieldInfo fi in fields)
                {
                    if (analysedClass.AnalysedIdColumn.FieldName.ToLower() == fi.Name.ToLower())
                    {
                        AnalysedColumn ac = analysedClass.AnalysedIdColumn;
                        Object o = fi.GetValue(objectToDelete);

                        iDataLib.GetDaten(new string[] { o.ToString() });
                        if (iDataLib.DsDaten.Tables[analysedClass.AnalysedTable.ProcedureName].Rows.Count == 1)
                        {
                            iDataLib.DsDaten.Tables[analysedClass.AnalysedTable.ProcedureName].Rows[0].Delete();
                        }

                        break;
                    }
                }

                iDataLib.Update();
            }
        }

        /// <summary>
        /// Makes a new instance in which, at most, the id field is set; no row is read into it.
        /// </summary>
        public object Create(ObjectIdentifier objectIdentifier, System.Type typeOfObject)
        {
            Object returnObject = Activator.CreateInstance(typeOfObject);
            CreateObject(objectIdentifier, typeOfObject, ref returnObject);
            return returnObject;
        }
        private void CreateObject(ObjectIdentifier objectIdentifier, System.Type typeofObject, ref object returnObject)
        {

            AnalysedClass analysedClass = AnalyserCacheAccessor.Analyse(typeofObject);
            if (analysedClass != null)
            {
                BusinessObjectModel busObjModel = new BusinessObjectModel();
                busObjModel.GetDatenObjectObjects.Add(new DatenObjectObjects(analysedClass.AnalysedTable.ProcedureName));


                IDataLib iDataLib = basicBuilder.Create(busObjModel);
                // The fetch uses DBNull.Value's string form as its parameter instead of an
                // identifier, and only the column metadata of the result is read afterwards.
                iDataLib.GetDaten(new string[] { System.DBNull.Value.ToString() });

                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                FieldInfo[] fields = typeofObject.GetFields(flags);
                foreach (FieldInfo fi in fields)
                {
                    AnalysedColumn ac;
                    if (analysedClass.AnalysedIdColumn.FieldName.ToLower() == fi.Name.ToLower())
                    {
                        ac = analysedClass.AnalysedIdColumn;
                        if (iDataLib.DsDaten.Tables[analysedClass.AnalysedTable.ProcedureName].Columns.Contains(ac.ColumnName))
                        {
                            // The identifier is assigned only when the id column's DataType is
                            // Guid. For example, an int key column leaves the id field at its
                            // default.
                            if (iDataLib.DsDaten.Tables[analysedClass.AnalysedTable.ProcedureName].Columns[ac.ColumnName].DataType == typeof(System.Guid))
                                fi.SetValue(returnObject, objectIdentifier.Identifier);
                        }
                    }
                }
            }
        }
    }
}
