/*
 * Wraps one data row as an ST entry, with ID and Name inherited from STObject.
 */
using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class AbweichungKategorie : STObject
    {
        public AbweichungKategorie(DataRow row)
            : base(row)
        {
        }
    }
}
