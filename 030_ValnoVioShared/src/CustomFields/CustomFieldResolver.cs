/*
 * Maps serialized data contract names to CLR types and back, using each type's own name and
 * namespace and resolving them through the assembly that defines T, with found types cached.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.Serialization;
using System.Xml;

namespace ValnoVio.Shared.CustomFields
{
	internal class CustomFieldResolver<T> : DataContractResolver
    {
        private ConcurrentDictionary<string, Type> typeCache = new ConcurrentDictionary<string, Type>();
        public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver)
        {
            var type = typeNamespace + "." + typeName;
            if (typeCache.ContainsKey(type))
            {
                return typeCache[type];
            }
            // Only non-null results are cached, so unknown names repeat this lookup on each call.
            var output = typeof(T).Assembly.GetType(type);
            if (output != null)
            {
                typeCache.TryAdd(type, output);
            }
            return output;
        }
        public override bool TryResolveType(Type type, Type declaredType, DataContractResolver knownTypeResolver, out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
        {
            var tName = type.Name;
            var tNamespace = type.Namespace;
            // Type Foo in namespace A.B is written as name Foo and namespace A.B, which
            // ResolveName joins back into A.B.Foo.
            typeName = new XmlDictionaryString(XmlDictionary.Empty, tName, 0);
            typeNamespace = new XmlDictionaryString(XmlDictionary.Empty, tNamespace, 0);
            return true;
        }
    }
}
