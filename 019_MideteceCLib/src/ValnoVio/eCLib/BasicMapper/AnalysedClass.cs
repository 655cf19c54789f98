/*
 * Describes one mapped class: its table, its column list, a separate id column, its relations and
 * an optional link to a base class. The Find methods search only this instance's own column list
 * and never follow BaseAnalysedClass.
 */
using System;
using System.Collections.Generic;

namespace ValnoVio.eCLib.BasicMapper
{
    public class AnalysedClass
    {
        private Type baseClassType;

        private AnalysedClass baseAnalysedClass;

        private AnalysedTable analysedTable;

        private List<AnalysedColumn> analysedColumns = new List<AnalysedColumn>();

        /// <summary>
        /// Kept apart from analysedColumns, so FindColumn and FindField only see the id column if
        /// it was also added to that list.
        /// </summary>
        private AnalysedIdColumn analysedIdColumn;

        private List<AnalysedRelation> analysedRelations = new List<AnalysedRelation>();

        public Type BaseClassType
        {
            get { return baseClassType; }
            set { baseClassType = value; }
        }

        public AnalysedClass BaseAnalysedClass
        {
            get { return baseAnalysedClass; }
            set { baseAnalysedClass = value; }
        }

        public AnalysedTable AnalysedTable
        {
            get { return analysedTable; }
            set { analysedTable = value; }
        }

        public List<AnalysedColumn> AnalysedColumns
        {
            get { return analysedColumns; }
            set { analysedColumns = value; }
        }

        public AnalysedIdColumn AnalysedIdColumn
        {
            get { return analysedIdColumn; }
            set { analysedIdColumn = value; }
        }

        public List<AnalysedRelation> AnalysedRelations
        {
            get { return analysedRelations; }
            set { analysedRelations = value; }
        }

        /// <summary>
        /// Returns the first column whose ColumnName equals name by ordinal, case-sensitive
        /// comparison, or null when none matches. A later duplicate is never returned.
        /// </summary>
        public AnalysedColumn FindColumn(String name)
        {
            return analysedColumns.Find(delegate(AnalysedColumn analysedColumn)
            {
                if (analysedColumn.ColumnName == name)
                {
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Same search as FindColumn, but on FieldName.
        /// </summary>
        public AnalysedColumn FindField(String name)
        {
            return analysedColumns.Find(delegate(AnalysedColumn analysedColumn)
            {
                if (analysedColumn.FieldName == name)
                {
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Appends with no duplicate check to whichever list AnalysedColumns currently holds.
        /// </summary>
        public void AddAnalysedColumn(AnalysedColumn analysedColumn)
        {
            analysedColumns.Add(analysedColumn);
        }

        public void AddAnalysedRelations(AnalysedRelation analysedRelation)
        {
            analysedRelations.Add(analysedRelation);
        }
    }
}
