/*
 * Marks a one-to-many relation; the base class keeps the related column name and type.
 */
using System;

namespace ValnoVio.eCLib.BasicMapper
{
    public class AnalysedOneToManyRelation : AnalysedRelation
    {
        public AnalysedOneToManyRelation(String relatedColumn, Type relatedColumnType) : 
            base(relatedColumn,relatedColumnType)
        {
        }
    }
}
