/*
 * Attribute that carries one settable string Identifier, which its only constructor sets.
 */
using System;

namespace Midetec.eCLib.Filters
{
    public class FilterAttribute : System.Attribute
    {
        public FilterAttribute(string identifier)
        {
            this.Identifier = identifier;
        }

        public string Identifier
        {
            get;
            set;
        }
    }
}
