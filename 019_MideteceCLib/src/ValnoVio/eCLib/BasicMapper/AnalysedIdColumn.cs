/*
 * Subclass of AnalysedColumn adding no members; both constructors pass their arguments unchanged
 * to the matching base constructors.
 */
using System.Data;
using DataAccessLayerBase;

namespace ValnoVio.eCLib.BasicMapper
{
    public class AnalysedIdColumn : AnalysedColumn
    {
        public AnalysedIdColumn(string columnName, string fieldName)
            : base(columnName, fieldName)
        {
        }

        /// <summary>
        /// Overload that also forwards an explicit SqlDbType to the base.
        /// </summary>
        public AnalysedIdColumn(string columnName, string fieldName, SqlDbType sqlDbType)
            : base(columnName, fieldName, sqlDbType)
        {
        }
    }
}
