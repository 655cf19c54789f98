using System;
using System.Collections.Generic;
using System.Reflection;

namespace torvoZa.UI.Localization
{
    /// <summary>
    /// Caches the types, shared instances and properties the tree builders look up by name.
    /// </summary>
    public static class ReflectionOptimizer
    {
        static readonly object s_lock = new object();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static readonly Dictionary<string, object> s_instances = new Dictionary<string, object>();
        static readonly Dictionary<Type, Dictionary<string, PropertyInfo>> s_properties = new Dictionary<Type, Dictionary<string, PropertyInfo>>();

        /// <summary>
        /// Resolves a type by its (assembly qualified) name; types of this assembly need no assembly
        /// name. Returns null for a type that cannot be loaded unless throwOnError is set.
        /// </summary>
        public static Type GetType(string typeName, bool throwOnError)
        {
            lock (s_lock)
            {
                Type type;
                if (!s_types.TryGetValue(typeName, out type) || (type == null && throwOnError))
                {
                    type = Type.GetType(typeName, throwOnError);
                    s_types[typeName] = type;
                }

                return type;
            }
        }

        /// <summary>
        /// Creates an instance of the named type with the given constructor arguments (null for
        /// none). With cache set, one instance per type name is created and then shared.
        /// </summary>
        public static T GetOrCreateInstance<T>(string typeName, object[] args, bool cache)
        {
            lock (s_lock)
            {
                object instance;
                if (!cache || !s_instances.TryGetValue(typeName, out instance))
                {
                    instance = Activator.CreateInstance(GetType(typeName, true), args);
                    if (cache)
                    {
                        s_instances.Add(typeName, instance);
                    }
                }

                return (T)instance;
            }
        }

        /// <summary>
        /// Returns the public instance property of the type, or null when it has none by that name.
        /// </summary>
        public static PropertyInfo GetProperty(Type type, string name)
        {
            lock (s_lock)
            {
                Dictionary<string, PropertyInfo> properties;
                if (!s_properties.TryGetValue(type, out properties))
                {
                    properties = new Dictionary<string, PropertyInfo>();
                    s_properties.Add(type, properties);
                }

                PropertyInfo info;
                if (!properties.TryGetValue(name, out info))
                {
                    info = type.GetProperty(name);
                    properties.Add(name, info);
                }

                return info;
            }
        }
    }
}
