/*
 * Holds two settable timestamps, Zugang and LetzterChemieeinsatz, together with a constant name
 * string equal to the class name.
 */
using System;

namespace Midetec.eCLib.FelderKulturen
{
    public class FieldsCropsDetailLastEditParameter
    {
        public const string FieldsCropsDetailLastEditParameterName = "FieldsCropsDetailLastEditParameter";

        public FieldsCropsDetailLastEditParameter()
        {
        }

        public DateTime Zugang { get; set; }

        public DateTime LetzterChemieeinsatz { get; set; }
    }
}
