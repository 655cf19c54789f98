/*
 * Plain property classes whose names match the keys of a geocoding JSON reply, so
 * JavaScriptSerializer can fill them. The root holds a status string and an array of results. Each
 * result has address components, a formatted address, geometry (a location, a location type and a
 * viewport of two corners), a place id and types.
 */
using System;
using System.Web.Script.Serialization;

namespace Midetec.eCLib.MidetecGoogleMaps
{
    /// <summary>
    /// Return-Object der MidetecGoogleMaps Komponente
    /// </summary>
    public class MidetecGoogleMapsAddressObject
    {
        public Result[] results { get; set; }
        public string status { get; set; }
    }

    public class Result
    {
        public Address_Components[] address_components { get; set; }
        public string formatted_address { get; set; }
        public Geometry geometry { get; set; }
        public string place_id { get; set; }
        public string[] types { get; set; }
        /// <summary>
        /// If the JSON has no PkTemp key, it stays null after deserialisation.
        /// </summary>
        public int? PkTemp { get; set; }
    }

    public class Geometry
    {
        public Location location { get; set; }
        public string location_type { get; set; }
        public Viewport viewport { get; set; }
    }

    public class Location
    {
        /// <summary>
        /// Coordinates are float, which keeps about seven significant digits.
        /// </summary>
        public float lat { get; set; }
        public float lng { get; set; }
    }

    public class Viewport
    {
        public Northeast northeast { get; set; }
        public Southwest southwest { get; set; }
    }

    public class Northeast
    {
        public float lat { get; set; }
        public float lng { get; set; }
    }

    public class Southwest
    {
        public float lat { get; set; }
        public float lng { get; set; }
    }

    public class Address_Components
    {
        public string long_name { get; set; }
        public string short_name { get; set; }
        public string[] types { get; set; }
    }
}
