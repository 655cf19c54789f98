/*
 * Wraps the Guid of a mapped object; the parameterless constructor leaves it Guid.Empty.
 */
using System;

namespace ValnoVio.eCLib.BasicMapper
{
    public class ObjectIdentifier
    {
        private Guid identifier;
        public Guid Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

        public ObjectIdentifier()
        {
        }

        public ObjectIdentifier(Guid identifier)
        {
            this.identifier = identifier;
        }


    }
}
