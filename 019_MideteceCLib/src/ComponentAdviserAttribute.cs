using System;

namespace Midetec.eCLib
{
    /// <summary>
    /// Names the components that belong to a business class: "resource location | COM adapter
    /// class". Descriptive only; read by reflection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ComponentAdviserAttribute : Attribute
    {
        public ComponentAdviserAttribute(string advice)
        {
            this.Advice = advice;
        }

        public string Advice { get; private set; }
    }
}
