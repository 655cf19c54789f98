/*
 * Map display types and result modes; ROADMAP and GeoCodeAndAddress are zero and therefore the
 * defaults.
 */
namespace Midetec.eCLib.MidetecGoogleMaps
{
    public enum GoogleMapsType
    {
        ROADMAP = 0,
        SATELLITE = 1,
        HYBRID = 2,
        TERRAIN = 3
    }

    public enum MidetecGoogleMapsResultMode
    {
        GeoCodeAndAddress = 0,
        GeoCode = 1
    }
}
