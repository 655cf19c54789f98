using System;

namespace Midetec.DataServices
{
    /// <summary>
    /// Base of every data service. A service type names its builder with DataServiceBuilderAttribute
    /// and its configuration type with DataServiceConfigurationAttribute.
    /// </summary>
    public abstract class DataService
    {
        /// <summary>
        /// Hands the configuration to the builder named by the service's DataServiceBuilderAttribute.
        /// </summary>
        public void Build(object configuration)
        {
            DataServiceBuilderAttribute attr = DataServiceBuilderAttribute.GetAttribute(GetType());
            if (attr == null)
                throw new InvalidOperationException("Attribute DataServiceBuilderAttribute is not set on type " + GetType().FullName);

            ((DataServiceBuider)Activator.CreateInstance(attr.BuilderType)).Build(this, configuration);
        }
    }

    /// <summary>
    /// Describes a service that IDataServiceLoader.LoadService can fetch by its Identifier.
    /// </summary>
    public class DataServiceInfo
    {
        public Guid Identifier { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Fills a DataService from its configuration object.
    /// </summary>
    public abstract class DataServiceBuider
    {
        public abstract void Build(DataService service, object o);
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class DataServiceBuilderAttribute : Attribute
    {
        public DataServiceBuilderAttribute(Type builderType)
        {
            BuilderType = builderType;
        }

        public Type BuilderType { get; private set; }

        public static DataServiceBuilderAttribute GetAttribute(Type serviceType)
        {
            return (DataServiceBuilderAttribute)Attribute.GetCustomAttribute(serviceType, typeof(DataServiceBuilderAttribute));
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class DataServiceConfigurationAttribute : Attribute
    {
        public DataServiceConfigurationAttribute(Type configurationType)
        {
            ConfigurationType = configurationType;
        }

        public Type ConfigurationType { get; private set; }

        public static DataServiceConfigurationAttribute GetAttribute(Type serviceType)
        {
            return (DataServiceConfigurationAttribute)Attribute.GetCustomAttribute(serviceType, typeof(DataServiceConfigurationAttribute));
        }
    }
}
