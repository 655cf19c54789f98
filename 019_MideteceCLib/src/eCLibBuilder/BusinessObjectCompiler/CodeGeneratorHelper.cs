using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using IDataAccessLayerBase;
using System.Reflection.Emit;


namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
    /// <summary>
    /// Klasse bietet statische Methoden, mit der CodeGeneration durchgeführt wird.
    /// OpCodes sind mapping in Assmebliy (.NET Code) und werden in Metadaten zugewiesenden Feldern abgelegt. Es gibt über 250 möglichen OpCodes, wir benutzen nur wenige.
    /// Überversur: Ldarg_0 : Lade Paramater 0 (Ist die Instanz der ausgeführten Klasse).
    /// Callvirt : Rufe die virtuelle Methode auf dem Stack auf.
    /// Stloc : Speichere das Ergebnis in der lokalen Variablen
    /// </summary>
    public class CodeGeneratorHelper
    {
        /// <summary>
        /// Shared by IfCondition and AssignVariableCallMethode across calls, so an IfCondition must
        /// be followed by AssignVariableCallMethode on the same ILGenerator before another
        /// IfCondition replaces the label. Null while no IfCondition waits for its label.
        /// </summary>
        private static System.Reflection.Emit.Label? ifLabel;

        
        /// <summary>
        /// Stellt die Instanz des aktuellen Objektes bereit.
        /// </summary>
        public static void LoadThisPointer(ILGenerator il)
        {
            il.Emit(OpCodes.Ldarg_0);            
        }

        /// <summary>
        /// CreateInstance baut das folgende .Net-Code auf.   
        ///    
        /// StorageEntity se = new StorageEntity();
        /// </summary>
        public static void CreateInstance(ILGenerator il, Type type, ref LocalBuilder localVariable)
        {
            // The local is declared here and handed back through the ref parameter, so later
            // helpers must receive this same LocalBuilder to load it.
            localVariable = il.DeclareLocal(type);
            // Needs a public parameterless constructor; without one constructorItem is null and
            // the Newobj emit fails.
            ConstructorInfo constructorItem = type.GetConstructor(new Type[0]);
            il.Emit(OpCodes.Newobj, constructorItem);
            il.Emit(OpCodes.Stloc, localVariable);
            
        }

        /// <summary>
        /// Builds a new instance of type, stores it in a local and leaves this and the local on the
        /// stack for the DsMeta setter, so the generated code assigns the new object to
        /// this.DsMeta.
        /// </summary>
        public static void CreateInstanceDsMeta(ILGenerator il, Type type, ref LocalBuilder localVariable)
        {
            // The setter is looked up as a non-public instance method; a public setter would not
            // be found and setDSMetaInfo would be null.
            MethodInfo setDSMetaInfo = typeof(ExtendedGeneric).GetMethod("set_DsMeta", BindingFlags.Instance | BindingFlags.NonPublic);
            localVariable = il.DeclareLocal(type);
            ConstructorInfo constructorItem = type.GetConstructor(new Type[0]);
            il.Emit(OpCodes.Newobj, constructorItem);
            il.Emit(OpCodes.Stloc, localVariable);

            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldloc, localVariable);

            // A final method cannot be overridden, so a direct call is enough; otherwise callvirt
            // keeps virtual dispatch.
            if (setDSMetaInfo.IsFinal)
            {
                il.Emit(OpCodes.Call, setDSMetaInfo);
            }
            else
            {
                il.Emit(OpCodes.Callvirt, setDSMetaInfo);
            }
        }

        /// <summary>
        /// Instanz aus libObject wird getMethodInfo abgeleitet -> Variable ds = libObjec.getDaten();
        /// </summary>
        public static void CreateLocalInstanceCallMethode(ILGenerator il, Type type, ref LocalBuilder localVariable, Type classType, string MethodeName, string LibObjectName)
        {
            localVariable = il.DeclareLocal(type);

            // Only an overload taking exactly one string is matched; with no such method,
            // methodInfo is null and the IsStatic check throws.
            MethodInfo methodInfo = classType.GetMethod(MethodeName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(string) }, null);
            if (!methodInfo.IsStatic) //wenn methode nicht static ist es wird this instance benötigt
            { 
                LoadThisPointer(il);
            }  
            il.Emit(OpCodes.Ldstr, LibObjectName);
            // Callvirt is emitted even for a static method, which the runtime rejects, so this
            // path expects an instance method.
            il.Emit(OpCodes.Callvirt,methodInfo);
            // The method result is cast to the local's type; an object of another type throws
            // InvalidCastException at run time.
            il.Emit(OpCodes.Castclass, type);
            // Stloc_S takes a one-byte index, so this relies on the method declaring fewer than
            // 256 locals.
            il.Emit(OpCodes.Stloc_S, localVariable);
        }

        /// <summary>
        /// Setzt missingSchemaAction auf der lokalen Variablen -> ds.missingSchemaAction = value;
        /// </summary>
        public static void CreateLocalInstanceCallMethode(ILGenerator il, Type type, ref LocalBuilder localVariable, int value)
        {
            il.Emit(OpCodes.Ldloc, localVariable);
            MethodInfo missingSchemaMI = type.GetMethod("set_missingSchemaAction", BindingFlags.Instance | BindingFlags.Public, null, new Type[] { typeof(MissingSchemaAction) }, null);
            // value is pushed as a raw int and must be a defined MissingSchemaAction member, since
            // the setter takes that enum.
            il.Emit(OpCodes.Ldc_I4, value);
            il.Emit(OpCodes.Callvirt, missingSchemaMI);

        }

        /// <summary>
        /// Aufruf der Methode auf dem DataAccessObject mit Parameter -> dataTable = testInterface.methode(args);
        /// </summary>
        public static void AssignVariableCallMethodeWithParameters(ILGenerator il, object thisobject, string MethodeName, ref LocalBuilder testInterface, ref LocalBuilder dataTable)
        {
            il.Emit(OpCodes.Ldloc, testInterface);
            // Argument 1 is the string[] args of the generated GetDaten method, so this overload
            // only fits methods with that signature.
            il.Emit(OpCodes.Ldarg_1);
            MethodInfo methodInfo = typeof(IDataAccessObject).GetMethod(MethodeName, new Type[] {typeof(string[])});
            // A virtual call on an interface method is emitted; the interface method is
            // resolved against the object held in testInterface.
            il.Emit(OpCodes.Callvirt, methodInfo);
            il.Emit(OpCodes.Stloc, dataTable);
        }

        /// <summary>
        /// Aufruf der Methode auf bestimmter Instanz objektn.methode(objektn)
        /// </summary>
        public static void AssignVariableCallMethodeWithParameters(ILGenerator il, object thisobject, Type type, string FieldName, string MethodeName, ref LocalBuilder ds)
        {
            il.Emit(OpCodes.Ldarg_0);
            // The getter is resolved on the runtime type of thisobject, while the generated code
            // loads argument 0, so both must be the same type.
            MethodInfo propertiesMethodInfo = thisobject.GetType().GetMethod("get_" + FieldName);
            il.Emit(OpCodes.Call, propertiesMethodInfo);
            il.Emit(OpCodes.Ldloc, ds);
            MethodInfo methodInfo = type.GetMethod(MethodeName, new Type[] { type });
            il.Emit(OpCodes.Call, methodInfo);
        }
        

        /// <summary>
        /// if statment z.B wenn this.ArtKey != null then gehe weiter zum IlLabel
        /// </summary>
        public static void IfCondition(ILGenerator il, object thisobject, Type type, string FieldName, ref LocalBuilder ds)
        {
            il.Emit(OpCodes.Ldarg_0);
            // A fresh label replaces any earlier one; it is only marked later in
            // AssignVariableCallMethode.
            ifLabel = il.DefineLabel();
            MethodInfo propertiesMethodInfo = thisobject.GetType().GetMethod("get_" + FieldName);
            il.Emit(OpCodes.Call, propertiesMethodInfo);
            // When the property value is non-null or true, the code jumps past the next
            // AssignVariableCallMethode call to the label.
            il.Emit(OpCodes.Brtrue,ifLabel.Value);
           
        }

        /// <summary>
        /// setzt das if label
        /// </summary>
        public static void AssignVariableCallMethode(ILGenerator il, object thisobject, Type type, string FieldName, string MethodeName)
        {
            il.Emit(OpCodes.Ldarg_0);
            MethodInfo propertiesMethodInfo = thisobject.GetType().GetMethod("get_" + FieldName);
            il.Emit(OpCodes.Call, propertiesMethodInfo);
            // wird immer aufgerufen
            MethodInfo methodInfo = type.GetMethod(MethodeName);
            il.Emit(OpCodes.Call, methodInfo);
            // Only a label defined by a preceding IfCondition is marked, and only once.
            if (ifLabel != null)
            {
                il.MarkLabel(ifLabel.Value);
                ifLabel = null;
            }
            
        }

        /// <summary>
        /// Aufruf der Methode auf der Tabellensammlung des DataSets -> ds.Tables.Add(dataTable);
        /// </summary>
        public static void AssignVariableCallMethodeWithParameters(ILGenerator il, object thisobject, string FieldName, string MethodeName, ref LocalBuilder ds,ref LocalBuilder dataTable)
        {
            il.Emit(OpCodes.Ldloc, ds);
            // With FieldName "Tables" and MethodeName "Add" this emits ds.Tables.Add(dataTable).
            MethodInfo dataTablesInfo = typeof(DataSet).GetMethod("get_" + FieldName);
            il.Emit(OpCodes.Call, dataTablesInfo);
            MethodInfo methodInfo = typeof(DataTableCollection).GetMethod(MethodeName, new Type[] { typeof(DataTable) });
            il.Emit(OpCodes.Ldloc, dataTable);
            il.Emit(OpCodes.Call, methodInfo);
        }

        /// <summary>
        /// Wird für Aufruf der Instanzmethode mit den parameter verwendet.
        /// z.B.
        /// dsMeta.Document.Merge GetMetaDatenDocument()
        /// </summary>
        public static void AssignVariableCallMethodeWithParameters(ILGenerator il, object thisobject, string FieldName, string MethodeName, ref LocalBuilder dsMeta,string InnerMethodeName,string name, bool hasNullValue)
        {
            il.Emit(OpCodes.Ldloc, dsMeta);
            MethodInfo dataTablesInfo = typeof(DataSet).GetMethod("get_" + FieldName);
            il.Emit(OpCodes.Call, dataTablesInfo);
            MethodInfo methodInfo = typeof(DataTableCollection).GetMethod(MethodeName, new Type[] { typeof(DataTable) });

            // Only a non-public instance method taking (string, bool) is matched, called on this.
            MethodInfo innerMethodInfo = typeof(ExtendedGeneric).GetMethod(InnerMethodeName, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(string),typeof(bool) }, null);
            il.Emit(OpCodes.Ldarg_0);//this
            il.Emit(OpCodes.Ldstr, name);
            // The bool becomes 1 or 0 on the stack, for example true gives 1.
            il.Emit(OpCodes.Ldc_I4, Convert.ToInt32(hasNullValue));
            
            // The inner call runs first so its DataTable result is on the stack before the
            // collection method consumes it.
            if (innerMethodInfo.IsFinal)
            {
                il.Emit(OpCodes.Call, innerMethodInfo);
            }
            else
            {
                il.Emit(OpCodes.Callvirt, innerMethodInfo);
            }
            if (methodInfo.IsFinal)
            {
                il.Emit(OpCodes.Call, methodInfo);
            }
            else
            {
                il.Emit(OpCodes.Callvirt, methodInfo);
            }
            
            
        }
        /// <summary>
        /// Wird für Aufruf der Instanzmethode ohne den parameter verwendet.
        /// z.B.
        /// dsMeta.Document.Merge GetMetaDatenDocument()
        /// </summary>
        public static void AssignVariableCallMethodeWithParameters(ILGenerator il, object thisobject, string FieldName, string MethodeName, ref LocalBuilder dsMeta, string InnerMethodeName, string name)
        {
            il.Emit(OpCodes.Ldloc, dsMeta);
            MethodInfo dataTablesInfo = typeof(DataSet).GetMethod("get_" + FieldName);
            il.Emit(OpCodes.Call, dataTablesInfo);
            MethodInfo methodInfo = typeof(DataTableCollection).GetMethod(MethodeName, new Type[] { typeof(DataTable) });

            // Same as the overload above, but the inner method takes only the string name.
            MethodInfo innerMethodInfo = typeof(ExtendedGeneric).GetMethod(InnerMethodeName, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(string) }, null);
            il.Emit(OpCodes.Ldarg_0);//this
            il.Emit(OpCodes.Ldstr, name);
            if (innerMethodInfo.IsFinal)
            {
                il.Emit(OpCodes.Call, innerMethodInfo);
            }
            else
            {
                il.Emit(OpCodes.Callvirt, innerMethodInfo);
            }
            if (methodInfo.IsFinal)
            {
                il.Emit(OpCodes.Call, methodInfo);
            }
            else
            {
                il.Emit(OpCodes.Callvirt, methodInfo);
            }


        }
        /// <summary>
        /// Holt das DataAccessObject -> dao = (Type)this.methode(LibObjectName, true);
        /// </summary>
        public static void UpdateCallgetDataAccessObjectMethode(ILGenerator il, Type type, ref LocalBuilder localVariable, Type classType, string MethodeName, string LibObjectName)
        {
            localVariable = il.DeclareLocal(type);

            // Only an overload taking (string, bool) is matched.
            MethodInfo methodInfo = classType.GetMethod(MethodeName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(string), typeof(bool) }, null);
            if (!methodInfo.IsStatic) //wenn methode nicht static ist es wird this instance benötigt
            {
                LoadThisPointer(il);
            }

            il.Emit(OpCodes.Ldstr, LibObjectName);
            // The bool argument is always passed as true (1).
            il.Emit(OpCodes.Ldc_I4, 1);
            il.Emit(OpCodes.Callvirt, methodInfo);
            il.Emit(OpCodes.Castclass, type);
            // Stloc_S needs a local index below 256.
            il.Emit(OpCodes.Stloc_S, localVariable);
        }

        /// <summary>
        /// Aufruf der parameterlosen Instanzmethode -> this.methode();
        /// </summary>
        public static void UpdateCallMethode(ILGenerator il, Type type, string MethodeName)
        {
            il.Emit(OpCodes.Ldarg_0);
            // An empty parameter list matches only the parameterless overload.
            Type[] parameterTypes = new Type[] { };

            MethodInfo methodInfo = type.GetMethod(MethodeName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameterTypes, null);

            if (methodInfo.IsFinal)
            {
                il.Emit(OpCodes.Call, methodInfo);
            }
            else
            {
                il.Emit(OpCodes.Callvirt, methodInfo);
            }
        }

        /// <summary>
        /// Aufruf der Update-Methode des DataAccessObjects -> dao.methode(this.DsDaten.Tables[TablenName]);
        /// </summary>
        public static void UpdateCallUpdateMethode(ILGenerator il, Type type, ref LocalBuilder localVariable,Type classType, string MethodeName,string TablenName)
        {
            il.Emit(OpCodes.Ldloc, localVariable);
            MethodInfo methodInfo = typeof(IDataAccessObject).GetMethod(MethodeName, new Type[] { typeof(DataTable) });

            // DsDaten is resolved on type, which must be the type of argument 0.
            MethodInfo DsDatenMethodInfo = type.GetMethod("get_DsDaten");
            MethodInfo dataTablesMethodInfo = typeof(DataSet).GetMethod("get_Tables");
            MethodInfo dataTableMethodInfo = typeof(DataTableCollection).GetMethod("get_Item",new Type[] {typeof(string)});

            // A static getter needs no this on the stack.
            if (!DsDatenMethodInfo.IsStatic) //wenn methode nicht static ist es wird this instance benötigt
            {
                il.Emit(OpCodes.Ldarg_0);
            }
            if (DsDatenMethodInfo.IsFinal)
            {
                il.Emit(OpCodes.Call, DsDatenMethodInfo);
            }
            else
            {
                il.Emit(OpCodes.Callvirt, DsDatenMethodInfo);
            }
            if (dataTablesMethodInfo.IsFinal)
            {
                il.Emit(OpCodes.Call, dataTablesMethodInfo);
            }
            else
            {
                il.Emit(OpCodes.Callvirt, dataTablesMethodInfo);
            }
            // The table is looked up by name through the string indexer; an unknown name gives
            // null.
            il.Emit(OpCodes.Ldstr, TablenName);
            if (dataTableMethodInfo.IsFinal)
            {
                il.Emit(OpCodes.Call, dataTableMethodInfo);
            }
            else
            {
                il.Emit(OpCodes.Callvirt, dataTableMethodInfo);
            }
            // The DataTable is on the stack above the DAO local, matching the call's this and
            // argument.
            if (methodInfo.IsFinal)
            {
                il.Emit(OpCodes.Call, methodInfo);
            }
            else
            {
                il.Emit(OpCodes.Callvirt, methodInfo);
            }
           

            
        }

        /// <summary>
        /// Methodenrückgabewert 
        ///
        /// return default(ReturnType);     
        /// </summary>
        public static void LoadNullValue(ILGenerator il)
        {
            // Push a NULL on the evaluation stack
            il.Emit(OpCodes.Ldnull);
        }

        /// <summary>
        /// Emits the return; the stack must hold exactly the method's return value, for example
        /// after LoadNullValue.
        /// </summary>
        public static void ReturnCode(ILGenerator il)
        {
           il.Emit(OpCodes.Ret);
        }
    }
}
