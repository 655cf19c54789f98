using System;

namespace Midetec.eCLib
{
    /// <summary>
    /// Marks a business class or method with the layer allowed to call it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public class MethodsSecurity : Attribute
    {
        public enum SecurityAllocations { BUSINESS_LAYER }

        public MethodsSecurity(SecurityAllocations allocation)
        {
            Allocation = allocation;
        }

        public SecurityAllocations Allocation { get; private set; }
    }
}
