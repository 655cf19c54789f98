/*
 * Marks a field as a one-to-many link, holding the related type and its foreign-key column. The
 * column is exposed as RelatedColumn, the name the Analyser reads.
 */
using System;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// Attribute for One to many Relation
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class OneToManyRelation: BaseAttributes
    {

        private Type relatedType;
        private string relatedFKColumn;

        public Type RelatedType
        {
            get { return relatedType; }
            set { relatedType = value; }
        }


        public string RelatedColumn
        {
            get { return relatedFKColumn; }
            set { relatedFKColumn = value; }
        }

        public OneToManyRelation( Type relatedType, string relatedFKColumn)
        {
            this.relatedType = relatedType;
            this.relatedFKColumn = relatedFKColumn;
        }

    }
}
