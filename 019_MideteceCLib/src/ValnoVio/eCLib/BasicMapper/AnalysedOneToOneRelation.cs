/*
 * Marks a one-to-one relation; unlike the other two kinds, it can also be built from a type alone,
 * which leaves the related column unset.
 */
using System;

namespace ValnoVio.eCLib.BasicMapper
{
    public class AnalysedOneToOneRelation : AnalysedRelation
    {
        public AnalysedOneToOneRelation(Type relatedColumnType) : 
            base(relatedColumnType)
        {
        }

        public AnalysedOneToOneRelation(String relatedColumn, Type relatedColumnType) : 
            base(relatedColumn, relatedColumnType)
        {
        }
    }
}
