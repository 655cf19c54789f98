using System;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// Hold the related Column.
    /// If not set this Relation is a starting point of a BKO.
    /// </summary>
    public abstract class AnalysedRelation
    {
        private String relatedColumn;

        private Type relatedColumnType;

        public String RelatedColumn
        {
            get { return relatedColumn; }
            set { relatedColumn = value; }
        }

        public Type RelatedColumnType
        {
            get { return relatedColumnType; }
            set { relatedColumnType = value; }
        }

        /// <summary>
        /// RelatedColumn stays null here. Per the summary, that makes the relation a starting
        /// point.
        /// </summary>
        public AnalysedRelation(Type relatedColumnType) 
        {
            this.relatedColumnType = relatedColumnType;
        }

        /// <summary>
        /// The chained constructor sets the type first, then the column.
        /// </summary>
        public AnalysedRelation(String relatedColumn, Type relatedColumnType) : this(relatedColumnType)
        {
            this.relatedColumn = relatedColumn;
        }
    }
}
