/*
 * An empty attribute, visible only inside this assembly, carrying no data.
 */
using System;
using System.Runtime.Serialization;

namespace WebApp.Interfaces
{
    class DataContractAttribute : Attribute
    {
        public DataContractAttribute() { }
    }
}
