/*
 * Wraps a data row as an ST entry and adds the Reihung position. It reads that position through
 * the Midetec FieldI extension on Row, passing 0 as the default.
 */
using System.Data;

using Midetec.Core.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class STInspectionRiskRating : STObject
    {
        public STInspectionRiskRating(DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>The position.</value>
        public int Reihung
        {
            get
            {
                return this.Row.FieldI<int>("Reihung", 0);
            }
        } 
    }
}
