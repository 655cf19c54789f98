/*
 * Builds an AnalysedClass from the mapping attributes that reflection finds on a type: its table,
 * its id column, its plain columns, its relations and a persistable base class. Analyse creates a
 * new AnalysedClass in the field and then calls the four Analyse steps, each of which writes into
 * that field. The public steps therefore only work after Analyse has created it. An attribute is
 * recognised by comparing its ToString() with a full type name, which for these attributes is
 * their type name, so only an exact attribute type matches and subclasses do not.
 */
using System;
using System.Reflection;

namespace ValnoVio.eCLib.BasicMapper
{
    public class Analyser
    {
        /// <summary>
        /// Result of the latest Analyse call, shared by all the Analyse steps; each call to Analyse
        /// replaces it.
        /// </summary>
        private AnalysedClass analysedClass;

        public AnalysedClass AnalysedClass
        {
            get { return this.analysedClass; }
        }

        /// <summary>
        /// A type without its own Table attribute skips every step and gets back the freshly
        /// created, unfilled AnalysedClass.
        /// </summary>
        public AnalysedClass Analyse(Type type)
        {
            analysedClass = new AnalysedClass();
            if (this.CheckIfClassIsPersitable(type))
            {
                this.AnalyseTable(type);
                this.AnalyseColumns(type);
                this.AnalyseRelations(type);
                this.AnalyseInheritance(type);
            }
            return analysedClass;
        }

        /// <summary>
        /// GetCustomAttributes(false) ignores attributes that are declared only on base classes. A
        /// Table on a parent class does not make the child persistable.
        /// </summary>
        private bool CheckIfClassIsPersitable(Type type)
        {
            Object [] attr = type.GetCustomAttributes(false);
            foreach (Object o in attr)
            {
                if (o.ToString() == "ValnoVio.eCLib.BasicMapper.Table")
                    return true ;
            }
            return false;
        }


        /// <summary>
        /// For each instance field, public or not, the column name falls back to the field name
        /// when ColumnName is null or empty. For example, [Column("")] on field "price" gives
        /// AnalysedColumn("price", "price"). If several fields carry IdColumn, the last one visited
        /// replaces the earlier ones.
        /// </summary>
        public void AnalyseColumns(Type type)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo[] fields = type.GetFields(flags);
            foreach (FieldInfo fi in fields)
            {
                Object[] attr = fi.GetCustomAttributes(false);
                foreach (Object o in attr)
                {
                    // Exact name comparison keeps an IdColumn field from also being added as a
                    // plain Column, even though IdColumn derives from Column.
                    if (o.ToString() == "ValnoVio.eCLib.BasicMapper.IdColumn")
                    {
                        if (!String.IsNullOrEmpty(((IdColumn)o).ColumnName))
                            this.analysedClass.AnalysedIdColumn = new AnalysedIdColumn(((IdColumn)o).ColumnName, fi.Name);
                        else
                            this.analysedClass.AnalysedIdColumn = new AnalysedIdColumn(fi.Name, fi.Name);
                    }
                    if (o.ToString() == "ValnoVio.eCLib.BasicMapper.Column")
                    {
                        if (!String.IsNullOrEmpty(((Column)o).ColumnName))
                            this.analysedClass.AddAnalysedColumn(new AnalysedColumn(((Column)o).ColumnName, fi.Name));
                        else
                            this.analysedClass.AddAnalysedColumn(new AnalysedColumn(fi.Name, fi.Name));
                    }
                }
            }

        }


        /// <summary>
        /// The base class is analysed by a separate Analyser, so that analysis does not overwrite
        /// this one's field. That analyser's own AnalyseInheritance continues up the chain for as
        /// long as the classes stay persistable. The base result is not stored in AnalyserCache.
        /// </summary>
        public void AnalyseInheritance(Type type)
        {
            analysedClass.BaseClassType = type.BaseType;
            if (CheckIfClassIsPersitable(analysedClass.BaseClassType))
            {
                analysedClass.BaseAnalysedClass = new Analyser().Analyse(analysedClass.BaseClassType);
            }
        }

        /// <summary>
        /// Only the pieces each relation attribute holds are copied. One-to-one keeps only the
        /// related type, one-to-many keeps RelatedColumn and the type, and many-to-many keeps
        /// RelatedFKColumn and the type. ThisFKColumn is not passed on.
        /// </summary>
        public void AnalyseRelations(Type type)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo[] fields = type.GetFields(flags);
            foreach (FieldInfo fi in fields)
            {
                Object[] attr = fi.GetCustomAttributes(false);
                foreach (Object o in attr)
                {
                    
                    if (o.ToString() == "ValnoVio.eCLib.BasicMapper.OneToOneRelation")
                    {
                        this.analysedClass.AddAnalysedRelations(new AnalysedOneToOneRelation(((OneToOneRelation)o).RelatedType));
                    }
                    if (o.ToString() == "ValnoVio.eCLib.BasicMapper.OneToManyRelation")
                    {
                        this.analysedClass.AddAnalysedRelations(new AnalysedOneToManyRelation(((OneToManyRelation)o).RelatedColumn, ((OneToManyRelation)o).RelatedType));
                    }
                    if (o.ToString() == "ValnoVio.eCLib.BasicMapper.ManyToManyRelation")
                    {
                        this.analysedClass.AddAnalysedRelations(new AnalysedManyToManyRelation(((ManyToManyRelation)o).RelatedFKColumn , ((ManyToManyRelation)o).RelatedType));
                    }

                }
            }
        }

        /// <summary>
        /// With an empty TableName the class name becomes the table, and no procedure name is
        /// passed. Otherwise both the table name and the procedure name from the attribute are
        /// used.
        /// </summary>
        public void AnalyseTable(Type type)
        {
            Object[] attr = type.GetCustomAttributes(false);
            foreach (Object o in attr)
            {
                if (o.ToString() == "ValnoVio.eCLib.BasicMapper.Table")
                {
                    if (!String.IsNullOrEmpty(((Table)o).TableName))
                        this.analysedClass.AnalysedTable = new AnalysedTable(((Table)o).TableName, ((Table)o).ProcedureName);
                    else
                        this.analysedClass.AnalysedTable = new AnalysedTable(type.Name);
                }
            }
        }





    }
}
