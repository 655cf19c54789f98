/*
 * Marks a field as a many-to-many link to another mapped type, holding the foreign-key column for
 * each side. The Analyser copies only RelatedType and RelatedFKColumn into its analysis.
 */
using System;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// Attribute for many to many Relation
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ManyToManyRelation : BaseAttributes
    {

        private Type relatedType;
        /// <summary>
        /// Foreign-key column that points back to the owning class; the Analyser does not read it.
        /// </summary>
        private string thisFKColumn;
        private string relatedFKColumn;


        public Type RelatedType
        {
            get { return relatedType; }
            set { relatedType = value; }
        }

        public string ThisFKColumn
        {
            get { return thisFKColumn; }
            set { thisFKColumn = value; }
        }

        public string RelatedFKColumn
        {
            get { return relatedFKColumn; }
            set { relatedFKColumn = value; }
        }


        public ManyToManyRelation(Type relatedType, string thisFKColumn, string relatedFKColumn)
        {
            this.relatedType = relatedType;
            this.thisFKColumn = thisFKColumn;
            this.relatedFKColumn = relatedFKColumn;
        }

    }
}
