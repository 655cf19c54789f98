/*
 * Builds an instance of an interface type from any object by copying the object's same-named
 * property values. On the first request for an interface, EmitInterfaceType checks that the source
 * object has every interface property, then emits a sealed class with a private backing field and
 * a getter/setter pair per property. The generated type is cached in a static dictionary keyed by
 * the interface type. Each call then instantiates the cached type, and FillProperties copies the
 * values across by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Midetec.ActiveDirectoryAccess.LinqExtentions
{
    public static class AnonymInteface
    {
        /// <summary>
        /// Maps an interface type to the class emitted for it, so each interface is emitted once
        /// per AppDomain and later calls skip emission.
        /// </summary>
        private static Dictionary<Type, Type> dictionary = new Dictionary<Type, Type>();

        public static TInterface Create<TInterface>(object o)
        {
            Type type = null;

            // Because of this cache, the name check in EmitInterfaceType runs only for the first
            // object passed for a given interface; later objects go straight to FillProperties.
            if (dictionary.Keys.Contains(typeof(TInterface)))
            {
                type = dictionary[typeof(TInterface)];
            }
            else
            {
                type = EmitInterfaceType<TInterface>(o);
                dictionary.Add(typeof(TInterface), type);
            }
              
            // No constructor is defined on the emitted type, so CreateType supplies a public
            // parameterless one, which this call uses.
            var result = Activator.CreateInstance(type);
            // The emitted type gives every property a setter, so values can be copied in even when
            // the interface declares a property get-only.
            FillProperties(o, result);

            return (TInterface)result;
        }
        
        
        /// <summary>
        /// Emit a IL-Class that represent the Interface T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="o"></param>
        /// <returns></returns>
        private static Type EmitInterfaceType<T>(object o)
        {
            PropertyInfo[] propertyArray = typeof(T).GetProperties();
            PropertyInfo[] anonymType = o.GetType().GetProperties();

            foreach (PropertyInfo property in propertyArray)
            {
                // Names are compared exactly and property types are not compared; a missing name
                // on the source object aborts emission before anything is defined.
                if (anonymType.Where(anonymerTypeProperty => anonymerTypeProperty.Name == property.Name).Count() == 0)
                {
                    throw new Exception("Interface und anonymer Type does not match.");
                }
            }

            var className = typeof(T).Name + "Impl";

            var name = new AssemblyName("DynamicAssembly");
            // Each emission defines a separate dynamic assembly and module with the same name, so
            // two interfaces never share a module.
            AssemblyBuilder assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.RunAndSave);
            ModuleBuilder moduleBuilder = assemblyBuilder.DefineDynamicModule(name.Name, true);

            TypeBuilder typeBuilder = moduleBuilder.DefineType(
                className,
                TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.Serializable | TypeAttributes.BeforeFieldInit,
                typeof(object));
            
            // Declaring the interface requires every interface method to be implemented before
            // CreateType succeeds; the overrides below provide that.
            typeBuilder.AddInterfaceImplementation(typeof(T));

            foreach (PropertyInfo propertyInfo in propertyArray)
            {
                //Field definieren
                var fieldName = propertyInfo.Name + "_";
                // The backing field is named after the property plus an underscore, e.g. "Name_"
                // for Name, and is typed exactly as the interface property.
                FieldBuilder field = typeBuilder.DefineField(fieldName, propertyInfo.PropertyType, FieldAttributes.Private);

                //Property definieren
                PropertyBuilder getSetter = typeBuilder.DefineProperty(
                    propertyInfo.Name,
                    PropertyAttributes.None,
                    propertyInfo.PropertyType,
                    null);

                //Property Getter und Setter
                MethodAttributes attributeBuilder = MethodAttributes.HideBySig | MethodAttributes.Virtual |
                    MethodAttributes.Family | MethodAttributes.FamANDAssem;

                var getterName = "get_" + propertyInfo.Name;
                MethodBuilder getter = typeBuilder.DefineMethod(getterName, attributeBuilder, propertyInfo.PropertyType, Type.EmptyTypes);
                var setterName = "set_" + propertyInfo.Name;
                MethodBuilder setter = typeBuilder.DefineMethod(setterName, attributeBuilder, null, new Type[] { propertyInfo.PropertyType });

                //Methoden implementieren.
                ILGenerator getMethod = getter.GetILGenerator();
                // Getter IL: push this, load the backing field from it, return that value.
                getMethod.Emit(OpCodes.Ldarg_0);
                getMethod.Emit(OpCodes.Ldfld, field);
                getMethod.Emit(OpCodes.Ret);

                ILGenerator setMethod = setter.GetILGenerator();
                // Setter IL: push this and the incoming value, store the value into the backing
                // field, return.
                setMethod.Emit(OpCodes.Ldarg_0);
                setMethod.Emit(OpCodes.Ldarg_1);
                setMethod.Emit(OpCodes.Stfld, field);
                setMethod.Emit(OpCodes.Ret);

                //Property aufbereiten
                getSetter.SetGetMethod(getter);
                getSetter.SetSetMethod(setter);

                //Methoden überschreiben (Methodenrumpf = body)
                typeBuilder.DefineMethodOverride(
                    getter,
                    typeof(T).GetMethod(getterName));
                // Binds the emitted accessors to the interface methods explicitly; if the
                // interface lacks a setter, GetMethod returns null and the setter stays unbound.
                MethodInfo interfaceSetter = typeof(T).GetMethod(setterName);
                if (interfaceSetter != null)
                {
                    typeBuilder.DefineMethodOverride(
                        setter,
                        interfaceSetter);
                }
            }


            // Finalizes the type; after this the TypeBuilder can no longer be changed, and the
            // returned Type is what the cache holds.
            return typeBuilder.CreateType();
        }

        /// <summary>
        /// Copies every property of the source object by name; a source property with no match on
        /// the created type is skipped.
        /// </summary>
        private static void FillProperties(object o, object createdType)
        {
            var createdProperties = createdType.GetType().GetProperties();
            PropertyInfo[] properties = o.GetType().GetProperties();

            foreach (PropertyInfo anonymeProperty in properties)
            {
                // Matches by exact property name against the emitted type's public properties.
                PropertyInfo target = createdProperties.Where(concreteProperty => concreteProperty.Name == anonymeProperty.Name).FirstOrDefault();
                if (target != null)
                {
                    // The value is assigned as read, so it must be assignable to the interface
                    // property's type or reflection throws.
                    target.SetValue(createdType, anonymeProperty.GetValue(o, null), null);
                }
            }
        }
    }
}
