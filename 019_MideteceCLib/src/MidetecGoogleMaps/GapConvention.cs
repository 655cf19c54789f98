namespace Midetec.eCLib.MidetecGoogleMaps
{
    public class GapConvention
    {
        public enum GapConventionEnum
        {
            km = 0,
            mi = 1
        }

        /// <summary>
        /// Gets the gap convention enum value.
        /// </summary>
        /// <param name="gapConvention">The gap convention.</param>
        /// <returns>convention int value</returns>
        public static int GetGapConventionValue(GapConventionEnum gapConvention)
        {
            // Returns the unit factor per convention: 1000 for km, 1609 for mi; any other value
            // falls back to 1000.
            if (gapConvention == GapConventionEnum.km)
                return 1000;
            else if (gapConvention == GapConventionEnum.mi)
                return 1609;
            else
                return 1000;
        }
    }
}
