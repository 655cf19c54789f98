/*
 * Wraps one weather row as an ST entry, using STObject's ID and Name.
 */
using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class Witterung : STObject
    {
        public Witterung(DataRow row) : base(row)
        {
        }
    }
}
