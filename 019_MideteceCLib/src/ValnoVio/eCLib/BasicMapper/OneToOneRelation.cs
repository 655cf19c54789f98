/*
 * Marks a field as a one-to-one link to another type. The parameterless constructor leaves
 * RelatedType null, and the Analyser passes that null on.
 */
using System;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// Attribute for OneToOne relation
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class OneToOneRelation: BaseAttributes
    {

        private Type relatedType;
        public Type RelatedType
        {
            get { return relatedType; }
            set { relatedType = value; }
        }

        public OneToOneRelation()
        {
        }

        public OneToOneRelation(Type relatedType)
        {
            this.relatedType = relatedType;
        }

    }
}
