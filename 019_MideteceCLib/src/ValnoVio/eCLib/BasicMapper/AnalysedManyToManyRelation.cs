/*
 * Marks a many-to-many relation; the base class keeps the related column name and type.
 */
using System;

namespace ValnoVio.eCLib.BasicMapper
{
    public class AnalysedManyToManyRelation : AnalysedRelation
    {
        public AnalysedManyToManyRelation(String relatedColumn, Type relatedColumnType) : 
            base(relatedColumn,relatedColumnType)
        {
        }
    }
}
