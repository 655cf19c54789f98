/*
 * Builds the lowercase store key from a name and an optional mode, and derives a fallback key by
 * cutting off the last underscore suffix.
 */
using System;

namespace BusinessLayerBase
{
    internal static class LocHelper
    {
        public static string GetName(string name, string mode)
        {
            var sMode = "";
            if (!String.IsNullOrEmpty(mode))
                sMode = "_" + mode.ToLower();

            // The check runs before lowering, so only this exact prefix is stripped; e.g.
            // "lngArtikel" with mode "Edit" gives "artikel_edit".
            if (name.StartsWith("lng")) // kommt bei Direktstart von Officen als Objektname
                return name.Substring(3).ToLower() + sMode;
            return name.ToLower() + sMode;
        }

        public static string GetFallbackName(string name)
        {
            // e.g. "artikel_edit" gives "artikel"; a name without an underscore gives null.
            if (name.Contains("_"))
                return name.Substring(0, name.LastIndexOf("_"));
            return null;
        }
    }
}
